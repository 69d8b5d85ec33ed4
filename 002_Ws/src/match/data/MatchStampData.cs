/*
 * Serializable stamp entry that binds a stamp ID to two sprites.
 */
using UnityEngine;
using System;

namespace match.data
{
    /// <summary>
    /// スタンプデータ.
    /// </summary>
    [Serializable]
    internal struct MatchStampData
    {
        public StampID ID;
        public Sprite Image1;
        public Sprite Image2;
    }
}
