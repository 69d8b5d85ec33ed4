using System;
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// ランキング取得結果
    /// </summary>
    [Serializable]
    public sealed class UserRankingWork : WorkNode
    {
        /// <summary>
        /// リーグ個人ランキング情報
        /// </summary>
        private WorkNodeDic<LeagueUserRankingWork> _ranking;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public UserRankingWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public UserRankingWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public UserRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 順位
        /// </summary>
        public uint Rank { get { return GetUint("Rank", 0u); } }
        /// <summary>
        /// 前回順位（ない場合は0）
        /// </summary>
        public uint PrevRank { get { return GetUint("PrevRank", 0u); } }
        /// <summary>
        /// 勝利数
        /// </summary>
        public uint WinCnt { get { return GetUint("WinCnt", 0u); } }
        /// <summary>
        /// 敗北数
        /// </summary>
        public uint LoseCnt { get { return GetUint("LoseCnt", 0u); } }
        /// <summary>
        /// 引き分け数
        /// </summary>
        public uint DrawCnt { get { return GetUint("DrawCnt", 0u); } }
        /// <summary>
        /// リーグ個人ランキング情報
        /// </summary>
        public WorkNodeDic<LeagueUserRankingWork> Ranking { get { return _ranking ?? (_ranking = new WorkNodeDic<LeagueUserRankingWork>(this, "Ranking")); } }
    }
}
