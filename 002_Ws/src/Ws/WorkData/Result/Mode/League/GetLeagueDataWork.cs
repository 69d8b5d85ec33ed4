using System;
using System.Collections.Generic;
using Ws.WorkData.Result.Common;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// リーグ情報取得結果
    /// </summary>
    [Serializable]
    public sealed class GetLeagueDataWork : WorkNode
    {
        /// <summary>
        /// リーグ報酬ポップアップ
        /// </summary>
        private WorkNodeDic<RewardPopupWork> _rewardpopups;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetLeagueDataWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetLeagueDataWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetLeagueDataWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// リーグ報酬ポップアップ
        /// </summary>
        public WorkNodeDic<RewardPopupWork> RewardPopups { get { return _rewardpopups ?? (_rewardpopups = new WorkNodeDic<RewardPopupWork>(this, "RewardPopups")); } }
    }
}
