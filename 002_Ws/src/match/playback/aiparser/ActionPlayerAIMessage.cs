/*
 * Player message that runs a supplied callback with the player's controller and with its own
 * start, key-frame and end times, read at invoke time so it sees any retiming done by the queue.
 */
namespace match.playback.aiparser
{
    internal class ActionPlayerAIMessage : PlayerAIMessage
    {
        public delegate void MessageHandler(float startTime, float keyFrameTime, float endTime, AIMessageArgs args, PlayerController ctrl);
        MessageHandler m_func;

        public ActionPlayerAIMessage(float time, PlayerID playerId, MessageHandler func)
            : base(time, playerId)
        {
            m_func = func;
        }

        /// <summary>
        /// Explicit span; a key frame of -1 leaves the message keyless for queue correction.
        /// </summary>
        public ActionPlayerAIMessage(float startTime, float keyFrameTime, float endTime, PlayerID playerId, MessageHandler func)
            : base(playerId)
        {
            StartTime = startTime;
            KeyFrameTime = keyFrameTime;
            EndTime = endTime;
            m_func = func;
        }

        /// <summary>
        /// Skips when the manager has no controller for this player.
        /// </summary>
        public override void Invoke(AIMessageArgs args)
        {
            var ctrl = args.Man.GetPlayerCtrl(PlayerID);
            if (ctrl == null)
            {
                LOG("skip; controller not exist.");
                return;
            }

            m_func(StartTime, KeyFrameTime, EndTime, args, ctrl);
        }
    }
}
