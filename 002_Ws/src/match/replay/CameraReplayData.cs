/*
 * Serializable replay camera state: a position and the point the camera looks at.
 */
using System;
using UnityEngine;

namespace match.replay
{
    /// <summary>
    /// リプレイのカメラデータ.
    /// </summary>
    [Serializable]
    internal struct CameraReplayData
    {
		public Vector3 Position;
		public Vector3 LookAt;
    }

}
