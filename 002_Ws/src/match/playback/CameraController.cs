/*
 * Keeps a MatchCameraMan in step with playback time. It keeps its own clock. On each update it
 * moves a helper "lookat" object to the ball's AI target position for that time, then passes the
 * elapsed seconds to the camera. That object is the default look-at target. Callers may swap in
 * another object or transform, force a camera ID, or queue a camera reset on the shared
 * TaskScheduler.
 */
using UnityEngine;
using match.camera;


namespace match.playback
{
  class CameraController : BaseClass
  {
    public bool EnableAutoTargeting { get; set; }
    public bool Enable { get; set; }
    MatchCameraMan m_camera;
    TaskScheduler m_scheduler;



    CameraController(MatchCameraMan camera, TaskScheduler scheduler) {
      EnableAutoTargeting = true;
      Enable = true;
      m_camera = camera;
      m_scheduler = scheduler;

      // The helper is parented to the common root transform and becomes the starting target.
      // Passing null to SetLookAtTarget, or calling DisableOverrideCameraLookAtTarget, points the
      // camera back at it.
      m_lookAt = new GameObject("lookat");
      m_lookAt.transform.SetParent(MatchCommon.Common.RootTransform, false);
      m_camera.LookAtTarget = m_lookAt.transform;
    }


    public static CameraController Create(MatchCameraMan camera, TaskScheduler scheduler) {
      return new CameraController(camera, scheduler);
    }


    /// <summary>
    /// Only moves the clock forward; a time at or before the current one is ignored. Example: clock
    /// 5, Skip(8), then Update(8.5) gives the camera a delta of 0.5.
    /// </summary>
    public void Skip(float time)
    {
      if (m_currentTime >= time) {
        return;
      }
      m_currentTime = time;
    }


    public void Reset() {
      m_camera.ResetPosition();
    }


    public void Reset(float aiTime) {
      // Queued with priority 0 and this controller as owner, so a CancelTaskesOnOrAfter call with
      // this owner can drop it.
      m_scheduler.AddTask(aiTime, 0, this, () => {
        m_camera.ResetPosition();
      });
    }


    public void SetLookAtTarget(GameObject rootAt)
    {
      if (!EnableAutoTargeting) {
        return;
      }

      if (rootAt == null) {
        m_camera.LookAtTarget = m_lookAt.transform;
      }
      else {
        m_camera.LookAtTarget = rootAt.transform;
      }
    }


    public void Update(float time, BallController ball) {
      if (!Enable) {
        return;
      }

      var dt = time - m_currentTime;
      m_currentTime = time;

      // The clock still follows a backward time, but the camera gets no negative step: clock 10,
      // Update(9) sets the clock to 9 and passes 0.
      if (dt < 0) {
        dt = 0;
      }

      m_lookAt.transform.position = ball.GetAITargetPos(m_currentTime);
      m_camera.UpdateDelta(dt);
    }


    public void UpdateDelta(float deltaTime, BallController ball) {
      if (!Enable) {
        return;
      }

      // Unlike Update, the delta is added as given, without clamping.
      m_currentTime += deltaTime;

      m_lookAt.transform.position = ball.GetAITargetPos(m_currentTime);
      m_camera.UpdateDelta(deltaTime);
    }


    public void EnableOverrideCamera(MatchCameraID cameraId) {
      m_camera.OverrideCamera = cameraId;
    }


    public void DisableOverrideCamera() {
      m_camera.OverrideCamera = new MatchCameraID();
    }


    public void SetOverrideCameraLookAtTarget(Transform target) {
      m_camera.LookAtTarget = target;
    }


    public void DisableOverrideCameraLookAtTarget() {
      m_camera.LookAtTarget = m_lookAt.transform;
    }


    public void SetPanCtrl(float value) {
      m_camera.PanCtrl = value;
    }


    float m_currentTime;


    GameObject m_lookAt;
  } // CameraController
} // match.playback
