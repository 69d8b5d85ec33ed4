/*
 * Shows the penalty shootout score for two teams, index 0 for our side and 1 for the other, as a
 * number and a row of lamps. Start clears the numbers and lamps, stops the chant and subscribes to
 * the kicker-changed and kicked events, which OnDestroy removes. Each kick lights the next lamp as
 * a success or a failure. A success also adds to both the shared stats score and the shown score.
 * Lamps are cleared only when a kicker change finds every team's row full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
    /// <summary>
    /// スコア用Component.
    /// </summary>
    internal class MatchPanelPenaltyShootoutScoreComponent : MonoBehaviour
    {
        /// <summary>
        /// スコアランプ.
        /// </summary>
        [System.Serializable]
        public struct ScoreLamp
        {
            /// <summary>
            /// 消灯(0点)
            /// </summary>
            public Image Off;

            /// <summary>
            /// 失敗(1点)
            /// </summary>
            public Image Failed;

            /// <summary>
            /// 成功(2点)
            /// </summary>
            public Image Success;
        };

        /// <summary>
        /// スコア.
        /// </summary>
        [System.Serializable]
        public struct ScoreParts
        {
            /// <summary>
            /// スコア表記用ラベル.
            /// </summary>
            public Text ScoreText;

            /// <summary>
            /// スコアランプ配列.
            /// </summary>
            public ScoreLamp[] ScoreLamps;
        };

        /// <summary>
        /// Per-team UI, indexed like m_scores and m_kickCount, so it must hold at most the two
        /// entries those arrays get in Start.
        /// </summary>
        public ScoreParts[] Scores;

        /// <summary>
        /// スコア.
        /// </summary>
        private int[] m_scores;

        /// <summary>
        /// キッカー数.
        /// </summary>
        private int[] m_kickCount;

        /// <summary>
        /// スコア最大数.
        /// </summary>
        private const int MaxScore = 99;


        /// <exclude/>
        void OnDestroy()
        {
            // Unsubscribes only when an event manager instance still exists.
            MatchEventMan eventMan = MatchEventMan.GetInstance();
            if (eventMan != null)
            {
                eventMan.OnPenaltyShootoutKickerChanged -= this.onPenaltyShootoutKickerChanged;
                eventMan.OnPenaltyShootoutKicked -= this.onPenaltyShootoutKicked;
            }
        }

        /// <exclude/>
        private void Start()
        {
            // Two slots, one per team, matching the 0/1 team index chosen in
            // onPenaltyShootoutKicked.
            m_scores = new int[2];
            m_kickCount = new int[2];
            for (int i = 0; i < Scores.Length; ++i)
            {
                Scores[i].ScoreText.text = "0";
            }

            // ランプを全部消灯状態に戻す.
            resetLamps();

            // コール中のチャントを止める.
            match.sound.MatchSoundMan.StopChant();

            // イベントマネージャから擬似イベントを受け取るように.
            MatchEventMan eventMan = MatchEventMan.GetInstance();
            eventMan.OnPenaltyShootoutKickerChanged += this.onPenaltyShootoutKickerChanged;
            eventMan.OnPenaltyShootoutKicked += this.onPenaltyShootoutKicked;
        }

        /// <exclude/>
        private void Update()
        {
            // Keeps the excitement point panel hidden every frame while this score is shown.
            MatchPanelMan.SetVisible(PanelLayer.ExcitementPointPanel, false);
        }

        /// <summary>
        /// ランプを全部消灯状態に戻す.
        /// </summary>
        private void resetLamps()
        {
            for (int teamIndex = 0; teamIndex < Scores.Length; ++teamIndex)
            {
                // Kick counts are cleared together with the lamps, because a count is the index of
                // the next lamp to light.
                m_kickCount[teamIndex] = 0;
                for (int lampIndex = 0; lampIndex < Scores[teamIndex].ScoreLamps.Length; ++lampIndex)
                {
                    Scores[teamIndex].ScoreLamps[lampIndex].Off.enabled = true;
                    Scores[teamIndex].ScoreLamps[lampIndex].Success.enabled = false;
                    Scores[teamIndex].ScoreLamps[lampIndex].Failed.enabled = false;
                }
            }
        }

        /// <summary>
        /// キッカー交代イベント.
        /// </summary>
        /// <param name="playerId">キックする選手ID.</param>
        private void onPenaltyShootoutKickerChanged(PlayerID playerId)
        {
            for (int teamIndex = 0; teamIndex < Scores.Length; ++teamIndex)
            {
                // Example: with five lamps per team, counts of 5 and 4 return here; only 5 and 5
                // reach the reset.
                if (m_kickCount[teamIndex] < Scores[teamIndex].ScoreLamps.Length)
                {
                    // 燈されていないランプがある状況ならキッカー交代で初期化しない.
                    // 連続して同点になり延長戦へもつれ込んだ際、残り回数が残っていると続きが表示されない表記誤りを防ぐ.
                    return;
                }
            }

            // ランプを消灯状態に戻す.
            resetLamps();
        }

        /// <summary>
        /// PK成功/失敗イベント.
        /// </summary>
        /// <param name="playerId">キックをした選手ID.</param>
        /// <param name="isSucceeded">成功/失敗.</param>
        private void onPenaltyShootoutKicked(PlayerID playerId, bool isSucceeded)
        {
            int teamIndex;
            // Players on our team's side go to index 0 and all others to index 1.
            if (playerId.Side == TeamTargetEx.GetSide(match.defines.TeamTarget.Our))
            {
                teamIndex = 0;
            }
            else
            {
                teamIndex = 1;
            }

            if (isSucceeded)
            {
                //スコアに反映
                MatchCommon.Common.Stats.PenaltyShootoutScores[teamIndex]++;
                // Only the shown score is capped: after 99 successes the screen stays at 99 while
                // the stats score keeps counting.
                m_scores[teamIndex]++;
                if (m_scores[teamIndex] > MaxScore)
                {
                    m_scores[teamIndex] = MaxScore;
                }

                // スコアの更新
                Scores[teamIndex].ScoreText.text = m_scores[teamIndex].ToString();
            }

            // 次に燈すランプの選択
            int lampIndex = m_kickCount[teamIndex];
            // Kicks past the last lamp still count toward the score but light nothing, and the
            // kick count stays at the lamp count until a kicker change finds all rows full.
            if (lampIndex < Scores[teamIndex].ScoreLamps.Length)
            {
                if (isSucceeded)
                {
                    // 成功を燈す
                    Scores[teamIndex].ScoreLamps[lampIndex].Success.enabled = true;
                }
                else
                {
                    // 失敗を燈す
                    Scores[teamIndex].ScoreLamps[lampIndex].Failed.enabled = true;
                }

                // The Off image is turned off so only the lit image is shown.
                Scores[teamIndex].ScoreLamps[lampIndex].Off.enabled = false;

                // 蹴った回数を加算
                ++m_kickCount[teamIndex];
            }

        }

    };
};
