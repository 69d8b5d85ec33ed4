/*
 * Base for messages aimed at one player: PlayerID selects the per-player deque in
 * AIMessageQueue.Push and the controller at invoke time.
 */
namespace match.playback.aiparser
{
    internal abstract class PlayerAIMessage : AIMessage
    {
        protected PlayerAIMessage(float time, PlayerID playerId)
        {
            StartTime = time;
            KeyFrameTime = time;
            EndTime = time;
            PlayerID = playerId;
        }
        /// <summary>
        /// Leaves times at 0 and KeyFrameTime at -1 for the subclass to set.
        /// </summary>
        protected PlayerAIMessage(PlayerID playerId)
        {
            PlayerID = playerId;
        }

        public PlayerID PlayerID { get; private set; }

        #region test
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        protected void LOG(string fmt, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        protected void LOG_INVOKE(params object[] args)
        {
        }
        #endregion
    }
}
