/*
 * Gives typed, read-only access to the end-of-match result data of the RTG mode through nine child
 * nodes, each bound to an entry of the same name under this node. Every child is built on the
 * first read of its property, through the parent-and-key constructor, and is then kept in a
 * private field, so repeated reads return the same instance. The class reads no scalar values of
 * its own. It only routes access to the reward popups, the stage unlock dialog, the EP and
 * experience rewards, the gacha bonus and the client-side last result.
 */
namespace Ws.WorkData.Result.Mode.Rtg.EndMatch
{
    /// <summary>
    /// <para>対戦回りのリザルト情報を保持するノードです。</para>
    /// </summary>
    [System.Serializable]
    public sealed class EndMatchWork : WorkNode
    {
        #region メンバ変数

        /// <summary>
        /// Backing fields for the lazily built children. Each stays null until its property is
        /// first read, and nothing in this class resets it.
        /// </summary>
        private global::Ws.WorkData.Result.Common.CommonRewardPopupWork _scorelessrewardpopup;
        private global::Ws.WorkData.Result.Common.CommonRewardPopupWork _winptrewardpopup;
        private global::Ws.WorkData.Result.Common.CommonRewardPopupWork _victoryrewardpopup;
        /// <summary>
        /// Unlike its neighbours, this field holds a dialog node type rather than a reward popup
        /// type.
        /// </summary>
        private global::Ws.WorkData.Result.Common.CommonDialogWork _stageunlockpopup;
        private global::Ws.WorkData.Result.Common.CommonRewardPopupWork _stageclearrewardpopup;
        private global::Ws.WorkData.Result.Common.EpRewardWork _epreward;
        private global::Ws.WorkData.Result.Common.ExpRewardWork _expreward;
        private global::Ws.WorkData.Result.Mode.Rtg.EndMatch.RtgGachaWork _rtggacha;
        private global::Ws.WorkData.Result.Mode.Rtg.EndMatch.LastResultWork _lastresult;

        #endregion


        #region プロパティ

        /// <summary>
        /// <para>スコアレスドロー報酬ポップアップ</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.CommonRewardPopupWork ScorelessRewardPopup {
            get {
                // Returns the cached node when one exists, so all callers share one instance bound
                // to this key.
                if (_scorelessrewardpopup != null) {
                    return _scorelessrewardpopup;
                }
                // On the first read, builds the child with this node as parent and the literal
                // key. The same expression stores it in the field, so the next read takes the
                // early return.
                return _scorelessrewardpopup = new global::Ws.WorkData.Result.Common.CommonRewardPopupWork(this, "ScorelessRewardPopup");
            }
        }
        /// <summary>
        /// <para>勝利ポイント付与ポップアップ</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.CommonRewardPopupWork WinPtRewardPopup {
            get {
                if (_winptrewardpopup != null) {
                    return _winptrewardpopup;
                }
                return _winptrewardpopup = new global::Ws.WorkData.Result.Common.CommonRewardPopupWork(this, "WinPtRewardPopup");
            }
        }
        /// <summary>
        /// <para>RTG杯優勝報酬ポップアップ</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.CommonRewardPopupWork VictoryRewardPopup {
            get {
                if (_victoryrewardpopup != null) {
                    return _victoryrewardpopup;
                }
                return _victoryrewardpopup = new global::Ws.WorkData.Result.Common.CommonRewardPopupWork(this, "VictoryRewardPopup");
            }
        }
        /// <summary>
        /// <para>ステージ開放ポップアップ</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.CommonDialogWork StageUnlockPopup {
            get {
                if (_stageunlockpopup != null) {
                    return _stageunlockpopup;
                }
                // Built the same way, but as a CommonDialogWork, so callers get dialog members
                // here rather than reward popup members.
                return _stageunlockpopup = new global::Ws.WorkData.Result.Common.CommonDialogWork(this, "StageUnlockPopup");
            }
        }
        /// <summary>
        /// <para>ステージ報酬表示ポップアップ</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.CommonRewardPopupWork StageClearRewardPopup {
            get {
                if (_stageclearrewardpopup != null) {
                    return _stageclearrewardpopup;
                }
                return _stageclearrewardpopup = new global::Ws.WorkData.Result.Common.CommonRewardPopupWork(this, "StageClearRewardPopup");
            }
        }
        /// <summary>
        /// <para>試合結果報酬情報</para>
        /// </summary>
        public global::Ws.WorkData.Result.Common.EpRewardWork EpReward {
            get {
                if (_epreward != null) {
                    return _epreward;
                }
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
                return _expreward = new global::Ws.WorkData.Result.Common.ExpRewardWork(this, "ExpReward");
            }
        }
        /// <summary>
        /// <para>RtgGacha</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Rtg.EndMatch.RtgGachaWork RtgGacha {
            get {
                if (_rtggacha != null) {
                    return _rtggacha;
                }
                // The gacha child is defined in this namespace and exposes the EP bonus count and
                // rate.
                return _rtggacha = new global::Ws.WorkData.Result.Mode.Rtg.EndMatch.RtgGachaWork(this, "RtgGacha");
            }
        }
        /// <summary>
        /// <para>クライアント専用の直近情報（APIで実際に保持している最終戦情報とは別）</para>
        /// </summary>
        public global::Ws.WorkData.Result.Mode.Rtg.EndMatch.LastResultWork LastResult {
            get {
                if (_lastresult != null) {
                    return _lastresult;
                }
                // The LastResult key is resolved relative to this node, so its entry sits beside
                // the other end-match entries.
                return _lastresult = new global::Ws.WorkData.Result.Mode.Rtg.EndMatch.LastResultWork(this, "LastResult");
            }
        }

        #endregion


        #region 関数

        /// <summary>
        /// Forwards to the base parameterless constructor; no getter in these files calls it.
        /// </summary>
        public EndMatchWork() : base() { }
        /// <summary>
        /// Binds the node to a given dictionary directly instead of to a parent node. The dicKey
        /// argument is optional and defaults to null.
        /// </summary>
        public EndMatchWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        /// <summary>
        /// Parent-and-key form, which RtgWork's EndMatch getter uses to create this node.
        /// </summary>
        public EndMatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
