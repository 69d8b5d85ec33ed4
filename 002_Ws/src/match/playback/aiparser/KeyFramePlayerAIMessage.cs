/*
 * Zero-length player message that does nothing when invoked; its key frame gives AIMessageQueue
 * correction a fixed anchor at its time.
 */
namespace match.playback.aiparser
{
    /// <summary>
    /// 単にタイムラインのキーフレームであることを表現するために使用する
    /// </summary>
    internal class KeyFramePlayerAIMessage : PlayerAIMessage
    {
        public KeyFramePlayerAIMessage(float time, PlayerID playerId)
            : base(time, playerId)
        {
            StartTime = time;
            KeyFrameTime = time;
            EndTime = time;
        }

        public override void Invoke(AIMessageArgs args)
        {
            // do nothing
        }
    }
}
