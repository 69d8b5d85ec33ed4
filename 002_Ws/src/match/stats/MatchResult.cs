/*
 * Lists three match outcomes; Win comes first, so it is the default value.
 */
namespace match.stats
{
    enum MatchResult
    {
        Win,
        Lose,
        Draw
    }
}
