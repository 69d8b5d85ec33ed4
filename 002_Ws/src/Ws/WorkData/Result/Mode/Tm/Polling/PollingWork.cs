/*
 * Exposes one polling result of Tm matchmaking: the rival's rank and user ID, the match room ID,
 * and a flag for failed matching against another person. Each value is read from the data on every
 * access.
 */
namespace Ws.WorkData.Result.Mode.Tm.Polling
{
    /// <summary>
    /// <para>ポーリング情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class PollingWork : WorkNode
    {
        #region プロパティ

        /// <summary>
        /// <para>対戦相手順位</para>
        /// </summary>
        public uint RivalUserRank {
            get { return GetUint("RivalUserRank", 0); }
        }
        /// <summary>
        /// <para>対戦相手ユーザーID</para>
        /// </summary>
        public ulong RivalUserId {
            // 64-bit unsigned ID with 0 as the default.
            get { return GetUlong("RivalUserId", 0); }
        }
        /// <summary>
        /// <para>マッチングルームID</para>
        /// </summary>
        public string MatchRoomId {
            // The only string getter here. It passes null as the default, so callers must handle a
            // null room ID.
            get { return GetStr("MatchRoomId", null); }
        }
        /// <summary>
        /// <para>対人マッチング失敗フラグ</para>
        /// </summary>
        public bool IsMatchingFailed {
            // Defaults to false, so a poll without the flag does not read as a failure.
            get { return GetBool("IsMatchingFailed", false); }
        }

        #endregion


        #region 関数

        public PollingWork() : base() { }
        public PollingWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public PollingWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
