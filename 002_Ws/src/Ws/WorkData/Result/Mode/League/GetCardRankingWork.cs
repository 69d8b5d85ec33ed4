using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// カードランキング取得結果
    /// </summary>
    [Serializable]
    public sealed class GetCardRankingWork : WorkNode
    {
        /// <summary>
        /// カードランキング
        /// </summary>
        private WorkNodeDic<CardRankingWork> _cardranking;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetCardRankingWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetCardRankingWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetCardRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// カードランキング
        /// </summary>
        public WorkNodeDic<CardRankingWork> CardRanking { get { return _cardranking ?? (_cardranking = new WorkNodeDic<CardRankingWork>(this, "CardRanking")); } }
    }
}
