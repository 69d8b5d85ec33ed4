/*
 * Serializable ball pose for replay, made of a position and a rotation quaternion.
 */
using System;
using UnityEngine;
using ball_physics = match.ball_physics;

namespace match.replay
{
    /// <summary>
    /// リプレイのボールデータ.
    /// </summary>
    [Serializable]
    internal struct BallReplayData
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }

}
