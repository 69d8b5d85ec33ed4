/*
 * Carries a page of the Tm ranking: the listed users, the current and maximum page numbers, and a
 * border user. The listed users and the border user are RankingUserWork nodes from this namespace,
 * built lazily. The page numbers are read fresh each time with 0 as the default.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetRanking
{
    /// <summary>
    /// <para>ランキング情報取得結果</para>
    /// </summary>
    [System.Serializable]
    public sealed class GetRankingWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Both fields use RankingUserWork, so list entries and the border user share the same
        /// members.
        /// </summary>
        private WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork> _rankingusers;
        private global::Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork _borderuser;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>ランキング情報</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork> RankingUsers {
            get {
                if (_rankingusers != null) {
                    return _rankingusers;
                }
                return _rankingusers = new WorkNodeDic<global::Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork>(this, "RankingUsers");
            }
        }
        /// <summary>
        /// <para>最大ページ数</para>
        /// </summary>
        public uint MaxPageNo {
            // Both page numbers fall back to 0, so with no page data the result reads as page 0 of
            // 0.
            get { return GetUint("MaxPageNo", 0); }
        }
        /// <summary>
        /// <para>現在ページ数</para>
        /// </summary>
        public uint CurrentPageNo {
            get { return GetUint("CurrentPageNo", 0); }
        }
        /// <summary>
        /// <para>ボーダーユーザー</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork BorderUser {
            get {
                if (_borderuser != null) {
                    return _borderuser;
                }
                // The border user is a single node outside RankingUsers, keyed BorderUser under
                // this result.
                return _borderuser = new global::Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork(this, "BorderUser");
            }
        }

        #endregion


        #region 関数

        public GetRankingWork() : base() { }
        public GetRankingWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public GetRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
