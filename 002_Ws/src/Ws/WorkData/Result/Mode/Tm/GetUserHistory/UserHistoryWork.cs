/*
 * Describes one past Tm tournament result of the user. It covers the entry's index, the tournament
 * ID and number, whether the user reached the finals, the best rank and score, and the qualifier
 * start and finals end times. All values are read from the data on each access. The numbers and
 * the flag have explicit defaults; the two times do not.
 */
namespace Ws.WorkData.Result.Mode.Tm.GetUserHistory
{
    /// <summary>
    /// <para>ユーザ大会成績情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class UserHistoryWork : WorkNode
    {
        #region プロパティ

        /// <summary>
        /// <para>過去成績のindex</para>
        /// </summary>
        public uint Index {
            get { return GetUint("Index", 0); }
        }
        /// <summary>
        /// <para>大会ID</para>
        /// </summary>
        public uint TmId {
            // TmId and TmNo are separate keys, and nothing here maps one to the other.
            get { return GetUint("TmId", 0); }
        }
        /// <summary>
        /// <para>大会番号</para>
        /// </summary>
        public uint TmNo {
            get { return GetUint("TmNo", 0); }
        }
        /// <summary>
        /// <para>決勝進出フラグ</para>
        /// </summary>
        public bool IsFinalist {
            // False is the fallback, so an absent flag reads as not a finalist.
            get { return GetBool("IsFinalist", false); }
        }
        /// <summary>
        /// <para>ベストランク</para>
        /// </summary>
        public uint BestRank {
            // Best rank and best score are independent reads; neither is derived from the other
            // here.
            get { return GetUint("BestRank", 0); }
        }
        /// <summary>
        /// <para>ベストのスコア</para>
        /// </summary>
        public uint BestTotalEpHiScore {
            get { return GetUint("BestTotalEpHiScore", 0); }
        }
        /// <summary>
        /// <para>予選開始日時</para>
        /// </summary>
        public global::System.DateTime QualifiersStartDt {
            // Both times come from GetDateTime with only the key passed, so the result for an
            // absent key is whatever the base class returns.
            get { return GetDateTime("QualifiersStartDt"); }
        }
        /// <summary>
        /// <para>決勝終了日時</para>
        /// </summary>
        public global::System.DateTime FinalsEndDt {
            get { return GetDateTime("FinalsEndDt"); }
        }

        #endregion


        #region 関数

        public UserHistoryWork() : base() { }
        public UserHistoryWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public UserHistoryWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
