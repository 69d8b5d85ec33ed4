/*
 * Names two replay data sources, stored data or playback replay; Data is the zero default.
 */
namespace match.stage
{
    internal enum ReplayDataSource : int
    {
        Data = 0,
        PlaybackReplay = 1,
    }
}
