/*
 * Holds a time value and a score array for AI match data.
 */
using defines = CSDEF.MATCH3D;

namespace match.playback.aiparser
{
    class AIMatchInfo
    {
        public float AITime;
        public int[] Score;
    }
}
