/*
 * Serializable sense entry holding an ID, a display name, a rank, an integer type and a sprite.
 */
using UnityEngine;
using System;

namespace match.data
{
    /// <summary>
    /// センスデータ.
    /// </summary>
    [Serializable]
    internal struct MatchSenseData
    {
        public SenseID ID;
		public string SenseName;
		public int Rank;
		public int Type;
        public Sprite Image1;
    }
}
