/*
 * Drives the score panel. It hides the additional-time panel at start, shows it while the reported
 * time is past the threshold, and destroys the whole score object when a penalty shootout starts.
 * The two emblem handlers ask the event manager to show the formation of our side or the other.
 * OnDestroy removes the event subscriptions when an event manager still exists.
 */
using UnityEngine;
using static CSDEF;

namespace match.panel
{
    /// <summary>
    /// スコア用Component.
    /// </summary>
    internal class MatchPanelScoreComponent : MonoBehaviour
    {
        public GameObject AdditionalTimePanel;

        /// <exclude/>
        void OnDestroy()
        {
            MatchEventMan eventMan = MatchEventMan.GetInstance();
            if (eventMan != null)
            {
                eventMan.OnTimeChanged -= this.onTimeChanged;
                eventMan.OnPenaltyShootoutStarted -= this.onPenaltyShootoutStarted;
            }
        }

        /// <exclude/>
        private void Start()
        {
            AdditionalTimePanel.SetActive(false);

            MatchEventMan eventMan = MatchEventMan.GetInstance();
            eventMan.OnTimeChanged += this.onTimeChanged;
            eventMan.OnPenaltyShootoutStarted += this.onPenaltyShootoutStarted;
        }

        /// <summary>
        /// 時間変更監視.
        /// </summary>
        /// <param name="matchHalf">どの半身の時間か.</param>
        /// <param name="time">更新後の時間.</param>
        private void onTimeChanged(match.defines.MatchHalf matchHalf, int time)
        {
            if (this == null)
            {
                return;
            }

            // Example: time 2700 leaves the panel hidden and 2701 shows it; the check does not
            // depend on matchHalf.
            bool unappender = false;

            // 45分を超えたら更新
            if (time > 2700)
            {
                unappender = true;
            }

            // 表示を上書き
            if (unappender)
            {
                AdditionalTimePanel.SetActive(true);
            }
            else
            {
                AdditionalTimePanel.SetActive(false);
            }
        }

        /// <summary>
        /// PK戦開始監視.
        /// </summary>
        private void onPenaltyShootoutStarted()
        {
            if (this == null)
            {
                return;
            }

            // Destroying the object runs OnDestroy, which removes both subscriptions.
            Destroy(gameObject);
        }

        /// <summary>
        /// 自チーム用チームシンボルタップ時イベント.
        /// </summary>
        public void OnOurTeamEmblemClicked()
        {
            onTeamEmblemClicked(match.defines.TeamTarget.Our.GetSide());
        }

        /// <summary>
        /// 敵チーム用チームシンボルタップ時イベント.
        /// </summary>
        public void OnTheirTeamEmblemClicked()
        {
            onTeamEmblemClicked(match.defines.TeamTarget.Their.GetSide());
        }

        /// <summary>
        /// Shared by both emblem buttons; does nothing if this component has been destroyed or no
        /// event manager exists.
        /// </summary>
        private void onTeamEmblemClicked(match.defines.Side side)
        {
            if (this == null)
            {
                return;
            }

            // 選手フォーメーションの表示
            MatchEventMan eventMan = MatchEventMan.GetInstance();
            if (eventMan != null)
            {
                eventMan.InvokeShowFormation(side);
            }
        }
    };
};
