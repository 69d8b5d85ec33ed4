using System;
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// カードオーナー
    /// </summary>
    [Serializable]
    public sealed class CardRankingWork : WorkNode
    {
        /// <summary>
        /// カード情報
        /// </summary>
        private CardWork _card;
        /// <summary>
        /// チーム情報
        /// </summary>
        private TeamWork _team;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public CardRankingWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public CardRankingWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public CardRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 順位
        /// </summary>
        public uint Rank { get { return GetUint("Rank", 0u); } }
        /// <summary>
        /// カード
        /// </summary>
        public CardWork Card { get { return _card ?? (_card = new CardWork(this, "Card")); } }
        /// <summary>
        /// 通算ゴール数
        /// </summary>
        public uint TotalGoal { get { return GetUint("TotalGoal", 0u); } }
        /// <summary>
        /// 通算アシスト数
        /// </summary>
        public uint TotalAssist { get { return GetUint("TotalAssist", 0u); } }
        /// <summary>
        /// 累計獲得ポイント
        /// </summary>
        public uint TotalEp { get { return GetUint("TotalEp", 0u); } }
        /// <summary>
        /// チーム
        /// </summary>
        public TeamWork Team { get { return _team ?? (_team = new TeamWork(this, "Team")); } }
    }
}
