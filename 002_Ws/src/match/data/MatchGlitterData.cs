/*
 * Serializable glitter entry that links a glitter ID to its sprite.
 */
using UnityEngine;
using System;

namespace match.data
{
    /// <summary>
    /// グリッターデータ.
    /// </summary>
    [Serializable]
    internal struct MatchGlitterData
    {
		public GlitterID ID;
		public Sprite Image1;
    }
}
