/*
 * Marks where a match was suspended, from none through finished.
 */
namespace match
{
    /// <summary>
    /// 試合の中断に使うステート.
    /// </summary>
    internal enum MatchSuspendState
    {
        None,
        FirstHalf,
        SecondHalf,
        Finished,
    }
}
