/*
 * Serializable voice entry holding a group, a label, a call rate, a priority, a team tendency, and
 * flags for interrupt and drop. Tendency takes the Flag constants: 0 for none, 1 for home and 2
 * for away.
 */
using UnityEngine;

namespace match.sound
{
    [System.Serializable]
    internal struct MatchVoice
    {
        public MatchVoiceGroupID Group;
        public string Label;
        public int CallRate;
        public int Priority;
        public int Tendency;
        public bool AllowInterrupt;
        public bool AllowDrop;

        /// <summary>
        /// Tendency の値: どちらのチームの音声か.
        /// </summary>
        public static class Flag
        {
            public const int Nothing = 0;
            public const int Home = 1;
            public const int Away = 2;
        }
    }
}
