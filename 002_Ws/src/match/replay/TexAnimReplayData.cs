/*
 * Serializable replay record that holds only a texture animation time.
 */
using System;
using UnityEngine;

namespace match.replay
{
    /// <summary>
    /// リプレイのテクスチャアニメデータ.
    /// </summary>
    [Serializable]
    internal struct TexAnimReplayData
    {
        public float Time;
    }

}
