/*
 * Holds the end-of-match result of the special match mode, which carries only the EP reward and
 * the experience reward. Both are shared result types that the RTG end-match node also uses. Each
 * is built lazily as a child keyed by its name and then cached.
 */
namespace Ws.WorkData.Result.Mode.SpMatch.EndMatch
{
    /// <summary>
    /// <para>対戦回りのリザルト情報を保持するノードです。</para>
    /// </summary>
    [System.Serializable]
    public sealed class EndMatchWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Null until the matching property is read.
        /// </summary>
        private global::Ws.WorkData.Result.Common.EpRewardWork _epreward;
        private global::Ws.WorkData.Result.Common.ExpRewardWork _expreward;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>試合結果報酬情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.EpRewardWork EpReward {
            get {
                if (_epreward != null) {
                    return _epreward;
                }
                // Created with this node as parent, so the EpReward entry is resolved under the
                // special match result rather than the RTG one.
                return _epreward = new global::Ws.WorkData.Result.Common.EpRewardWork(this, "EpReward");
            }
        }
        /// <summary>
        /// <para>経験値表示</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.ExpRewardWork ExpReward {
            get {
                if (_expreward != null) {
                    return _expreward;
                }
                // Same pattern for the experience reward node, built once per instance.
                return _expreward = new global::Ws.WorkData.Result.Common.ExpRewardWork(this, "ExpReward");
            }
        }

        #endregion


        #region 関数

        public EndMatchWork() : base() { }
        public EndMatchWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public EndMatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
