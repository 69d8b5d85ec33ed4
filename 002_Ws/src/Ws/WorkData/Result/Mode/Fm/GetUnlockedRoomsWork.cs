using System;
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.Fm
{
    /// <summary>
    /// 解放済みフレンドルーム一覧取得APIレスポンス
    /// </summary>
    [Serializable]
    public sealed class GetUnlockedRoomsWork : WorkNode
    {
        /// <summary>
        /// 他ユーザーワーク
        /// </summary>
        private WorkNodeDic<OtherUserWork> _otherusers;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetUnlockedRoomsWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetUnlockedRoomsWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetUnlockedRoomsWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 他ユーザーワーク
        /// </summary>
        public WorkNodeDic<OtherUserWork> OtherUsers { get { return _otherusers ?? (_otherusers = new WorkNodeDic<OtherUserWork>(this, "OtherUsers")); } }
    }
}
