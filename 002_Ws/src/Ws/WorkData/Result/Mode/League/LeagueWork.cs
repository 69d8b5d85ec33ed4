using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.League
{
    /// <summary>
    /// League
    /// </summary>
    [Serializable]
    public sealed class LeagueWork : WorkNode
    {
        /// <summary>
        /// ランキング取得API
        /// </summary>
        private GetUserRankingWork _getuserranking;
        /// <summary>
        /// 前期ランキング取得API
        /// </summary>
        private GetPrevUserRankingWork _getprevuserranking;
        /// <summary>
        /// カードランキング取得API
        /// </summary>
        private GetCardRankingWork _getcardranking;
        /// <summary>
        /// 前期カードランキング取得API
        /// </summary>
        private GetPrevCardRankingWork _getprevcardranking;
        /// <summary>
        /// リーグデッキ情報取得API
        /// </summary>
        private GetLeagueDeckWork _getleaguedeck;
        /// <summary>
        /// リーグ情報取得API
        /// </summary>
        private GetLeagueDataWork _getleaguedata;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public LeagueWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public LeagueWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public LeagueWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// ランキング取得API
        /// </summary>
        public GetUserRankingWork GetUserRanking { get { return _getuserranking ?? (_getuserranking = new GetUserRankingWork(this, "GetUserRanking")); } }

        /// <summary>
        /// 前期ランキング取得API
        /// </summary>
        public GetPrevUserRankingWork GetPrevUserRanking { get { return _getprevuserranking ?? (_getprevuserranking = new GetPrevUserRankingWork(this, "GetPrevUserRanking")); } }

        /// <summary>
        /// カードランキング取得API
        /// </summary>
        public GetCardRankingWork GetCardRanking { get { return _getcardranking ?? (_getcardranking = new GetCardRankingWork(this, "GetCardRanking")); } }

        /// <summary>
        /// 前期カードランキング取得API
        /// </summary>
        public GetPrevCardRankingWork GetPrevCardRanking { get { return _getprevcardranking ?? (_getprevcardranking = new GetPrevCardRankingWork(this, "GetPrevCardRanking")); } }

        /// <summary>
        /// リーグデッキ情報取得API
        /// </summary>
        public GetLeagueDeckWork GetLeagueDeck { get { return _getleaguedeck ?? (_getleaguedeck = new GetLeagueDeckWork(this, "GetLeagueDeck")); } }

        /// <summary>
        /// リーグ情報取得API
        /// </summary>
        public GetLeagueDataWork GetLeagueData { get { return _getleaguedata ?? (_getleaguedata = new GetLeagueDataWork(this, "GetLeagueData")); } }
    }
}
