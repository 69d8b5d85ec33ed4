/*
 * Names two replay timing sources, a fixed value or an IReplayTime; Fixed is zero.
 */
namespace match.stage
{
    internal enum ReplayTimeSource : int
    {
        Fixed = 0,
        IReplayTime = 1,
    }
}
