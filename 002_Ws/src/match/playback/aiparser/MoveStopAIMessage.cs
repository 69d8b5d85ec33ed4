/*
 * Ends the player's movement at StartTime through the controller's MoveEnd. It has no key frame
 * and spans 0.01, so queue correction may shift it behind overlapping messages. PlayerInfo.Move
 * may call SetDisable when a new move comes within 0.1, and Invoke then does nothing.
 */
namespace match.playback.aiparser
{
    // 他の予約が入った時には、期間のみ修正する
    // 他の予約が無くなった時には、EndTime = StartTimeにしてInvoke()が起こらないようにする
    // lockは、期間の修正を行っている最中にInvoke()が起こらないようにする為のもの
    internal class MoveStopAIMessage : PlayerAIMessage
    {
        bool m_enable;
        object m_lock = new object();

        public MoveStopAIMessage(float time, PlayerID playerId)
            : base(playerId)
        {
            StartTime = time;
            KeyFrameTime = -1f;
            EndTime = time + 0.01f;
            m_enable = true;
        }

        public override void Invoke(AIMessageArgs args)
        {
            lock (m_lock)
            {
                if (!m_enable)
                {
                    LOG("skip; reject stop.");
                    return;
                }

                var ctrl = args.Man.GetPlayerCtrl(PlayerID);
                if (ctrl == null)
                {
                    LOG("skip; controller not exist.");
                    return;
                }

                ctrl.MoveEnd(StartTime);
            }
        }

        /// <summary>
        /// Nothing here sets m_enable back to true.
        /// </summary>
        public void SetDisable()
        {
            lock (m_lock)
            {
                m_enable = false;
                EndTime = StartTime;
            }
        }
    }
}
