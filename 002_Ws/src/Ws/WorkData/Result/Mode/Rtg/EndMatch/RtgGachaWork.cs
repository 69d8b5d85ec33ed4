/*
 * Exposes two unsigned EP bonus values from the gacha entry of an RTG end-match result. Both are
 * read fresh on each access with 0 as the fallback.
 */
namespace Ws.WorkData.Result.Mode.Rtg.EndMatch
{
    /// <summary>
    /// <para>RtgGacha</para>
    /// </summary>
    [System.Serializable]
    public sealed class RtgGachaWork : WorkNode
    {
        #region プロパティ

        /// <summary>
        /// <para>Ep加算回数</para>
        /// </summary>
        public uint EpBonusCnt {
            get { return GetUint("EpBonusCnt", 0); }
        }
        /// <summary>
        /// <para>Ep加算率</para>
        /// </summary>
        public uint EpBonusPerGacha {
            // Held as an unsigned whole number, so any rate is an integer; no scaling is applied
            // here.
            get { return GetUint("EpBonusPerGacha", 0); }
        }

        #endregion


        #region 関数

        public RtgGachaWork() : base() { }
        public RtgGachaWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public RtgGachaWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
