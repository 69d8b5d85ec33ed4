/*
 * Describes one replay row: its replay ID, the match time, and the home and away sides. Each side
 * is a ReplayUserWork built lazily and cached. The replay ID is a 64-bit unsigned value read with
 * 0 as the default. The match time comes from GetDateTime with no default argument.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList
{
    /// <summary>
    /// <para>リプレイ一行情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class ReplaySummaryWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Both fields have the same type; the key passed to each constructor decides which side it
        /// reads.
        /// </summary>
        private global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplayUserWork _homeuser;
        private global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplayUserWork _awayuser;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>試合再生ID</para>
        /// </summary>
        public ulong MatchReplayId {
            // Read as a 64-bit value, so IDs beyond the uint range used elsewhere still fit.
            get { return GetUlong("MatchReplayId", 0); }
        }
        /// <summary>
        /// <para>ホーム側情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplayUserWork HomeUser {
            get {
                if (_homeuser != null) {
                    return _homeuser;
                }
                // Home side, keyed HomeUser; the away side below uses AwayUser with the same type.
                return _homeuser = new global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplayUserWork(this, "HomeUser");
            }
        }
        /// <summary>
        /// <para>アウェイ側情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplayUserWork AwayUser {
            get {
                if (_awayuser != null) {
                    return _awayuser;
                }
                return _awayuser = new global::Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplayUserWork(this, "AwayUser");
            }
        }
        /// <summary>
        /// <para>対戦日時</para>
        /// </summary>
        public global::System.DateTime MatchDt {
            get { return GetDateTime("MatchDt"); }
        }

        #endregion


        #region 関数

        public ReplaySummaryWork() : base() { }
        public ReplaySummaryWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public ReplaySummaryWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
