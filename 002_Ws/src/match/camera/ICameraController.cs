/*
 * Declares a disposable match camera controller that is updated each frame toward a target, can be
 * fixed to a given camera, can be reset, and exposes its position, look-at point and offset.
 */
using UnityEngine;

namespace match.camera
{
    internal interface ICameraController : System.IDisposable
    {
        void Update(float deltaTime, defines.Side targetSide, Vector3 targetPos, Vector3 currentPos, Vector3 currentLookAtTarget);
        void Fix(defines.Side targetSide, Vector3 pos, Vector3 lookAt, Camera camera);
        UnityEngine.Vector3 Position{ get; }
        UnityEngine.Vector3 LookAt{ get; }
        Vector2 PerspectiveOffset { get; }
        void Reset();
        bool Direct{ get; }
        MatchCameraMan Man { set; }
    }


}
