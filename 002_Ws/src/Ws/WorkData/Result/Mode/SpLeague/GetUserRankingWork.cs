/*
 * Wraps the user's current special league ranking result in one lazily built UserRankingWork
 * child. SpLeagueWork reaches this node through its GetUserRanking property.
 */
namespace Ws.WorkData.Result.Mode.SpLeague
{
    /// <summary>
    /// <para>スペシャルリーグ個人ランキング情報取得結果</para>
    /// </summary>
    [System.Serializable]
    public sealed class GetUserRankingWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Result.Mode.SpLeague.UserRankingWork _userranking;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>自分のランキング情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.SpLeague.UserRankingWork UserRanking {
            get {
                if (_userranking != null) {
                    return _userranking;
                }
                // Creates the child on the first read and stores it, so rank and win counts are
                // then read through the same instance every time.
                return _userranking = new global::Ws.WorkData.Result.Mode.SpLeague.UserRankingWork(this, "UserRanking");
            }
        }

        #endregion


        #region 関数

        public GetUserRankingWork() : base() { }
        public GetUserRankingWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public GetUserRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
