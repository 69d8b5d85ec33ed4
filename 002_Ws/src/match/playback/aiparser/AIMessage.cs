/*
 * Base type for timed playback messages: each spans StartTime to EndTime, may carry a key frame,
 * and does its work in Invoke when the queue releases it.
 */
namespace match.playback.aiparser
{
    internal abstract class AIMessage
    {
        public float StartTime;
        public float EndTime;
        public abstract void Invoke(AIMessageArgs args);
        protected const float AIMessageTime2Second = 1f / 1000f;
        #region debug
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        public void DebugName(string name)
        {
        }
        #endregion

        #region test
        /// <summary>
        /// -1 means no key frame; the queue's correction shifts such messages freely and uses
        /// values of 0 or more as anchors.
        /// </summary>
        public float KeyFrameTime = -1f;

        protected AIMessage() { }
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        protected void LOG(string fmt, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        protected void LOG_CTR(params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        protected void LOG_INVOKE(params object[] args)
        {
        }
        #endregion
    }
}
