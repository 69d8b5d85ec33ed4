/*
 * Serializable player snapshot for replay: a validity flag, a position, a single-float rotation, a
 * primary and a blend animation each with a time and a mirror flag, their blend weight, and an
 * optional head rotation.
 */
using System;
using UnityEngine;

namespace match.replay
{
    /// <summary>
    /// リプレイのプレイヤーデータ.
    /// </summary>
	[Serializable]
    internal struct PlayerReplayData
    {
        public bool Valid;
        public Vector3 Position;
        public float Rotation;

        public anim3d.Anim3D Anim;
        public float AnimTime;
        public bool AnimMirror;

        public anim3d.Anim3D BlendAnim;
        public float BlendAnimTime;
        public bool BlendAnimMirror;

        public float BlendWeight;

        public bool HeadControl;
        public Quaternion HeadRotation;
    }

}
