using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Fm
{
    /// <summary>
    /// フレンドルーム参加APIレスポンス
    /// </summary>
    [Serializable]
    public sealed class EntryRoomWork : WorkNode
    {
        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public EntryRoomWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public EntryRoomWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public EntryRoomWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 入場済みかどうか
        /// </summary>
        public bool IsFound { get { return GetBool("IsFound", false); } }
    }
}
