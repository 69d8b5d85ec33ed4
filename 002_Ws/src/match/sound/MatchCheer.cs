/*
 * Serializable cheer entry that pairs a cheer ID with its sound label.
 */
using UnityEngine;

namespace match.sound
{
    [System.Serializable]
    internal struct MatchCheer
    {
        public MatchCheerID ID;
        public string Label;
    }
}
