/*
 * Root of the RTG result branch, split into the end-of-match result and the RTG gacha execution
 * result. Each branch is created on first access as a child keyed by its property name and then
 * cached. Through EndMatch, callers reach the reward, gacha and last-result nodes of the EndMatch
 * namespace.
 */
namespace Ws.WorkData.Result.Mode.Rtg
{
    /// <summary>
    /// <para>RTG情報を保持するノードです。</para>
    /// </summary>
    [System.Serializable]
    public sealed class RtgWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Null until first read. The getters fill these fields and nothing here clears them.
        /// </summary>
        private global::Ws.WorkData.Result.Mode.Rtg.EndMatch.EndMatchWork _endmatch;
        private global::Ws.WorkData.Result.Mode.Rtg.DoRtgGacha.DoRtgGachaWork _dortggacha;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>対戦リザルト情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Rtg.EndMatch.EndMatchWork EndMatch {
            get {
                if (_endmatch != null) {
                    return _endmatch;
                }
                // Builds the RTG EndMatchWork with this node as parent. That class resolves all
                // its own children beneath this one.
                return _endmatch = new global::Ws.WorkData.Result.Mode.Rtg.EndMatch.EndMatchWork(this, "EndMatch");
            }
        }
        /// <summary>
        /// <para>RTGガチャ実行リザルト情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Rtg.DoRtgGacha.DoRtgGachaWork DoRtgGacha {
            get {
                if (_dortggacha != null) {
                    return _dortggacha;
                }
                // DoRtgGachaWork comes from a sibling namespace; here it is only constructed from
                // this node and the DoRtgGacha key.
                return _dortggacha = new global::Ws.WorkData.Result.Mode.Rtg.DoRtgGacha.DoRtgGachaWork(this, "DoRtgGacha");
            }
        }

        #endregion


        #region 関数

        public RtgWork() : base() { }
        public RtgWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public RtgWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
