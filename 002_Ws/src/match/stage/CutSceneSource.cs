/*
 * Names two cut scene sources, stored data or a selector; Data is the zero default.
 */
namespace match.stage
{
    internal enum CutSceneSource : int
    {
        Data = 0,
        Selector = 1,
    }
}
