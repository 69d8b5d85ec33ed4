/*
 * Holds the Tm end-of-match result: the store coin reward, suggested support users, the EP
 * high-score breakdown, the experience reward and a collection of reward popups. Single children
 * and the two keyed collections follow the same lazy pattern. Each is built on first access with
 * this node as parent and the property name as key, then cached. Unlike the RTG end-match node,
 * popups come as one collection rather than one property per popup kind.
 */
namespace Ws.WorkData.Result.Mode.Tm.EndMatch
{
    /// <summary>
    /// <para>対戦回りのリザルト情報を保持するノードです。</para>
    /// </summary>
    [System.Serializable]
    public sealed class EndMatchWork : WorkNode
    {
        #region メンバ変数

        private global::Ws.WorkData.Result.Common.StoreCoinRewardWork _storecoinreward;
        /// <summary>
        /// Collection of other-user nodes; like every field here, it stays null until read.
        /// </summary>
        private WorkNodeDic<global::Ws.WorkData.Common.OtherUserWork> _supportsuggests;
        private global::Ws.WorkData.Result.Mode.Tm.EndMatch.EpHiScoreResultWork _ephiscoreresult;
        private global::Ws.WorkData.Result.Common.ExpRewardWork _expreward;
        /// <summary>
        /// Popups are held as a collection of RewardPopupWork entries, so how many there are
        /// depends on the data, not on the class.
        /// </summary>
        private WorkNodeDic<global::Ws.WorkData.Result.Common.RewardPopupWork> _rewardpopups;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>ストアコイン報酬情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.StoreCoinRewardWork StoreCoinReward {
            get {
                if (_storecoinreward != null) {
                    return _storecoinreward;
                }
                return _storecoinreward = new global::Ws.WorkData.Result.Common.StoreCoinRewardWork(this, "StoreCoinReward");
            }
        }
        /// <summary>
        /// <para>おうえんすごうでレコメンドユーザー一覧</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Common.OtherUserWork> SupportSuggests {
            get {
                if (_supportsuggests != null) {
                    return _supportsuggests;
                }
                // Wraps the SupportSuggests entry as a typed dictionary of OtherUserWork; element
                // access goes through WorkNodeDic.
                return _supportsuggests = new WorkNodeDic<global::Ws.WorkData.Common.OtherUserWork>(this, "SupportSuggests");
            }
        }
        /// <summary>
        /// <para>EpHiScore情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Tm.EndMatch.EpHiScoreResultWork EpHiScoreResult {
            get {
                if (_ephiscoreresult != null) {
                    return _ephiscoreresult;
                }
                // EpHiScoreResultWork, defined in this namespace, carries the score breakdown for
                // this match.
                return _ephiscoreresult = new global::Ws.WorkData.Result.Mode.Tm.EndMatch.EpHiScoreResultWork(this, "EpHiScoreResult");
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
                return _expreward = new global::Ws.WorkData.Result.Common.ExpRewardWork(this, "ExpReward");
            }
        }
        /// <summary>
        /// <para>ポップアップ表示</para>
        /// </summary>
        public WorkNodeDic<global::Ws.WorkData.Result.Common.RewardPopupWork> RewardPopups {
            get {
                if (_rewardpopups != null) {
                    return _rewardpopups;
                }
                // Built once and reused, so all readers see the same popup collection.
                return _rewardpopups = new WorkNodeDic<global::Ws.WorkData.Result.Common.RewardPopupWork>(this, "RewardPopups");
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
