using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Fm
{
    /// <summary>
    /// フレンドルーム情報取得APIレスポンス
    /// </summary>
    [Serializable]
    public sealed class GetRoomDataWork : WorkNode
    {
        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetRoomDataWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetRoomDataWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetRoomDataWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 削除済みのルームかどうか
        /// </summary>
        public bool IsRoomDeleted { get { return GetBool("IsRoomDeleted", false); } }
    }
}
