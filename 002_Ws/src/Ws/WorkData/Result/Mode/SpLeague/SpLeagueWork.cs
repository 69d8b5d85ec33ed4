/*
 * Groups the special league results into two child nodes: the current personal ranking fetch
 * result and the previous one. Both children wrap a UserRankingWork under the same key, and only
 * the two parent keys keep them apart. Each child is created on first access and then reused.
 */
namespace Ws.WorkData.Result.Mode.SpLeague
{
    [System.Serializable]
    public sealed class SpLeagueWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Cached children, one per ranking fetch, each set once on first access.
        /// </summary>
        private global::Ws.WorkData.Result.Mode.SpLeague.GetUserRankingWork _getuserranking;
        private global::Ws.WorkData.Result.Mode.SpLeague.GetPrevUserRankingWork _getprevuserranking;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>個人ランキング取得結果</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.SpLeague.GetUserRankingWork GetUserRanking {
            get {
                if (_getuserranking != null) {
                    return _getuserranking;
                }
                // Current ranking result, keyed GetUserRanking under this node.
                return _getuserranking = new global::Ws.WorkData.Result.Mode.SpLeague.GetUserRankingWork(this, "GetUserRanking");
            }
        }
        /// <summary>
        /// <para>前回の個人ランキング取得結果</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.SpLeague.GetPrevUserRankingWork GetPrevUserRanking {
            get {
                if (_getprevuserranking != null) {
                    return _getprevuserranking;
                }
                // Previous ranking result under its own key; reading it neither creates nor
                // touches the current one.
                return _getprevuserranking = new global::Ws.WorkData.Result.Mode.SpLeague.GetPrevUserRankingWork(this, "GetPrevUserRanking");
            }
        }

        #endregion


        #region 関数

        public SpLeagueWork() : base() { }
        public SpLeagueWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public SpLeagueWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
