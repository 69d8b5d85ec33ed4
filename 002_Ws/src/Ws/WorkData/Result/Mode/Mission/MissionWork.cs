using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Mission
{
    /// <summary>
    /// ミッション情報取得結果
    /// </summary>
    [Serializable]
    public sealed class MissionWork : WorkNode
    {
        /// <summary>
        /// 報酬受取api
        /// </summary>
        private ReceiveRewardWork _receivereward;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public MissionWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public MissionWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public MissionWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 報酬受取api
        /// </summary>
        public ReceiveRewardWork ReceiveReward { get { return _receivereward ?? (_receivereward = new ReceiveRewardWork(this, "ReceiveReward")); } }
    }
}
