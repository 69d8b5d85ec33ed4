/*
 * Describes one side of a replay: the team's total power, the Tm rank, the EP earned and the
 * user's profile. The profile is built once on first access. The numbers are read on every access
 * with 0 as the default.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList
{
    /// <summary>
    /// <para>リプレイユーザー情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class ReplayUserWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Common.OtherUserWork _user;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>部隊総力</para>
        /// </summary>
        public uint TeamTotalParam {
            get { return GetUint("TeamTotalParam", 0); }
        }
        /// <summary>
        /// <para>順位</para>
        /// </summary>
        public uint TmRank {
            get { return GetUint("TmRank", 0); }
        }
        /// <summary>
        /// <para>獲得スコア</para>
        /// </summary>
        public uint TotalEp {
            // Named TotalEp like the score total in the match result, but read from this side's
            // own entry.
            get { return GetUint("TotalEp", 0); }
        }
        /// <summary>
        /// <para>ユーザー情報</para>
        /// </summary>
        public global::Ws.WorkData.Common.OtherUserWork User {
            get {
                if (_user != null) {
                    return _user;
                }
                // Same User key and type as in RankingUserWork, but resolved under this side's
                // node.
                return _user = new global::Ws.WorkData.Common.OtherUserWork(this, "User");
            }
        }

        #endregion


        #region 関数

        public ReplayUserWork() : base() { }
        public ReplayUserWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public ReplayUserWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
