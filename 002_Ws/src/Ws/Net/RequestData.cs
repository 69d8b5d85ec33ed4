using System;

namespace Ws.Net
{
    /// <summary>
    /// リクエストデータ
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class RequestData<T> where T : RequestBase
    {
        /// <summary>
        /// リクエストパラメータ
        /// </summary>
        public T @params;

        /// <summary>
        /// コマンドの名前 (namespace.command のように ネームスペース付きで指定(推奨))
        /// </summary>
        public string command_name = string.Empty;
        /// <summary>
        /// セッション鍵
        /// </summary>
        public string ssid = string.Empty;
        /// <summary>
        /// リクエストトークン
        /// </summary>
        public string request_token = string.Empty;
        /// <summary>
        /// アプリのバージョン
        /// </summary>
        public string appver = string.Empty;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public RequestData(T t)
        {
            // command_name is NonSerialized on RequestBase, so it is copied here to reach the
            // serialized envelope.
            command_name = t.command_name;
            @params = t;
        }

    }


    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    [Serializable]
    public class RequestBase
    {
        /// <summary>
        /// コマンドの名前 (namespace.command のように ネームスペース付きで指定)
        /// </summary>
        [NonSerialized]
        public readonly string command_name;
        /// <summary>
        /// エラーの時に行く遷移先シーン名称
        /// </summary>
        [NonSerialized]
        public string ErrorTransitionSceneName;

        /// <summary>
        /// バンドルビルドNo
        /// </summary>
        public uint bundle_build_no = 0;

        /// <summary>
        /// APIのバージョン(例:10001)
        /// </summary>
        public int version = 10001;

        /// <summary>コンストラクタ.</summary>
        /// <param name="commandName">コマンドの名前 (namespace.command のように ネームスペース付きで指定)</param>
		public RequestBase(string commandName)
        {
            // Readonly and not serialized; it is set only through this constructor.
            command_name = commandName;
        }

    }
}
