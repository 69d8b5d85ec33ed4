/*
 * Presents one user's special league standing: the current and previous rank, the win, loss and
 * draw counts, and a keyed collection of ranking entries. Scalar values are looked up on every
 * read with 0 as the default. The collection is created once and cached.
 */
namespace Ws.WorkData.Result.Mode.SpLeague
{
    /// <summary>
    /// <para>スペシャルリーグ個人ランキング情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class UserRankingWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Typed dictionary node of shared league ranking entries, built lazily like the child
        /// nodes elsewhere.
        /// </summary>
        private WorkNodeDic<global::Ws.WorkData.Common.LeagueUserRankingWork> _ranking;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>順位</para>
        /// </summary>
        public uint Rank {
            // A rank of 0 is what the fallback yields, so here it cannot be told apart from a
            // stored 0.
            get { return GetUint("Rank", 0); }
        }
        /// <summary>
        /// <para>前週の順位</para>
        /// </summary>
        public uint PrevRank {
            get { return GetUint("PrevRank", 0); }
        }
        /// <summary>
        /// <para>勝利数</para>
        /// </summary>
        public uint WinCnt {
            // The three counts are independent reads and no total is kept, so callers must add
            // wins, losses and draws themselves.
            get { return GetUint("WinCnt", 0); }
        }
        /// <summary>
        /// <para>敗北数</para>
        /// </summary>
        public uint LoseCnt {
            get { return GetUint("LoseCnt", 0); }
        }
        /// <summary>
        /// <para>引分数</para>
        /// </summary>
        public uint DrawCnt {
            get { return GetUint("DrawCnt", 0); }
        }
        /// <summary>
        /// <para>一つ上の順位のランキング情報</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Common.LeagueUserRankingWork> Ranking {
            get {
                if (_ranking != null) {
                    return _ranking;
                }
                // Wraps the entry named Ranking; the element type is LeagueUserRankingWork from
                // the shared Common namespace.
                return _ranking = new WorkNodeDic<global::Ws.WorkData.Common.LeagueUserRankingWork>(this, "Ranking");
            }
        }

        #endregion


        #region 関数

        public UserRankingWork() : base() { }
        public UserRankingWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public UserRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
