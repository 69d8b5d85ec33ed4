/*
 * Holds the result of fetching the user's previous special league ranking, wrapping a single
 * UserRankingWork child. Its shape is the same as GetUserRankingWork, so code that reads one
 * user-ranking node can read either.
 */
namespace Ws.WorkData.Result.Mode.SpLeague
{
    /// <summary>
    /// <para>スペシャルリーグ前回個人ランキング情報取得結果</para>
    /// </summary>
    [System.Serializable]
    public sealed class GetPrevUserRankingWork : WorkNode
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
                // Built once under the UserRanking key relative to this node. It therefore stays
                // separate from the entry with the same key under the current-ranking sibling.
                return _userranking = new global::Ws.WorkData.Result.Mode.SpLeague.UserRankingWork(this, "UserRanking");
            }
        }

        #endregion


        #region 関数

        public GetPrevUserRankingWork() : base() { }
        public GetPrevUserRankingWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public GetPrevUserRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
