/*
 * Holds the user.getMyInfo result as three booleans, IsSuspend, IsDailyLogin and IsReceiveMails,
 * each read with GetBool under a key of the same name. The class lives in the SearchUser namespace
 * together with SearchUserWork, so the single SearchUser using directive in UserWork covers both.
 * UserWork builds this node lazily under GetMyInfo. No values are cached here.
 */
namespace Ws.WorkData.Result.User.SearchUser
{
        /// <summary>
        /// <para>user.getMyInfoアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class GetMyInfoWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public GetMyInfoWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public GetMyInfoWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
                                        : base(rootDic, dicKey)
                {
                }

                /// <summary>
                /// サーバー契約親コンストラクタ
                /// サーバーから渡されるパラメータは独立したJson要素に自動的にツリー化されるため
                /// このコンストラクタは機能しません
                /// </summary>
                /// <param name="parent">親ノードの参照.</param>
                /// <param name="dicKey">親ノードの連想配列キー.</param>
                public GetMyInfoWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// チームのサスペンド状態 (4.3対応)
                /// </summary>
                public bool IsSuspend
                {
                        // None of the three flags is derived on the client. Each getter returns
                        // the stored value for its key.
                        get
                        {
                                // GetBool is called without a default on every access.
                                return GetBool("IsSuspend");
                        }
                }

                /// <summary>
                /// デイリーログイン対象ユーザーか。 (4.3対応)。 サーバー判定
                /// </summary>
                public bool IsDailyLogin
                {
                        // This flag is read independently of IsSuspend, and the class does not
                        // combine the two.
                        get
                        {
                                // The key string must match the property name exactly for the read
                                // to find the value.
                                return GetBool("IsDailyLogin");
                        }
                }

                /// <summary>
                /// 受取済みメールがあるか (4.3対応)。 サーバー判定
                /// </summary>
                public bool IsReceiveMails
                {
                        // This is the last of the three independent flags, and it also takes no
                        // default argument.
                        get
                        {
                                // GetBool is called with the key IsReceiveMails.
                                return GetBool("IsReceiveMails");
                        }
                }

        }

}
