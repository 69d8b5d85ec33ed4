/*
 * Serializable chant entry holding an ID, a sound label and an integer start delay.
 */
using UnityEngine;

namespace match.sound
{
    [System.Serializable]
    internal struct MatchChant
    {
        public MatchChantID ID;
        public string Label;
        public int StartDelayTime;
    }
}
