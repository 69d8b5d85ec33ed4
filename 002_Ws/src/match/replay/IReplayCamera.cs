/*
 * Declares a disposable replay camera that is initialised over a time window and updated from a
 * previous frame, a next frame and a factor r.
 */
namespace match.replay
{

    /// <summary>リプレイカメラ.</summary>
    internal interface IReplayCamera : System.IDisposable
    {
        void Init(ReplayData data, float startTime, float endTime);
        void UpdateDelta(float deltaTime, ReplayFrameData prevFrame, ReplayFrameData postFrame, float r);
    }
}
