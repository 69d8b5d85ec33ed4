/*
 * Gives the ball a position and rotation to follow while attached. Seek lets an anchor get ready
 * for a playback time; Ball.updateTask retries it on later frames while it returns false. All
 * three implementations here return true at once and read their pose live: a fixed settable pose,
 * one Transform, or two Transforms.
 */
using UnityEngine;

namespace match.playback {

/// <summary>
/// アンカー
/// </summary>
interface IBallAnchor {
    Vector3    Pos { get; }
    Quaternion Rot { get; }

    bool Seek(float time);
}
class SimpleBallAnchor : IBallAnchor {
    public SimpleBallAnchor(Vector3 pos, Quaternion rot) {
        Pos = pos;
        Rot = rot;
    }

    public bool Seek(float time) { return true; }

    /*=====| public property |=================================================*/
    public Vector3    Pos { get; set; }
    public Quaternion Rot { get; set; }
}
class TransformBallAnchor : IBallAnchor {
    private Transform m_transform;

    public TransformBallAnchor(Transform transform) {
        m_transform = transform;
    }

    public bool Seek(float time) { return true; }

    /*=====| public property |=================================================*/
    public Vector3    Pos { get { return m_transform.position; } }
    public Quaternion Rot { get { return m_transform.rotation; } }
}
/// <summary>
/// Position is the midpoint of both transforms, while rotation comes from the first alone.
/// </summary>
class TwoTransformBallAnchor : IBallAnchor {
    private Transform m_transform1;
    private Transform m_transform2;

    public TwoTransformBallAnchor(Transform transform1, Transform transform2) {
        m_transform1 = transform1;
        m_transform2 = transform2;
    }

    public bool Seek(float time) { return true; }

    /*=====| public property |=================================================*/
    public Vector3 Pos { get { return (m_transform1.position + m_transform2.position) / 2.0f; } }
    public Quaternion Rot { get { return m_transform1.rotation; } }
}

} // namespace playback
