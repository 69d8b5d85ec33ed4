/*
 * Holds the match entry result, which exposes only the time from which the next matching request
 * may be made.
 */
namespace Ws.WorkData.Result.Mode.Tm.EnterMatch
{
    /// <summary>
    /// <para>対戦エントリー情報のノードです。</para>
    /// </summary>
    [System.Serializable]
    public sealed class EnterMatchWork : WorkNode
    {
        #region プロパティ

        /// <summary>
        /// <para>次回マッチング申請可能日時</para>
        /// </summary>
        public global::System.DateTime NextEntryAvailableDt {
            // Unlike the numeric getters, this GetDateTime call receives no default argument.
            get { return GetDateTime("NextEntryAvailableDt"); }
        }

        #endregion


        #region 関数

        public EnterMatchWork() : base() { }
        public EnterMatchWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public EnterMatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
