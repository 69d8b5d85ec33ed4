/*
 * Cut-scene camera that leaves the camera's position alone and turns it about the vertical axis.
 * Each UpdateDelta adds to the elapsed time, yaws LookAtOffset by AngulerVelocity times that
 * total, aims along the result, and applies the field of view and perspective offset.
 */
using System;

using UnityEngine;

namespace match.cutscene {
	internal class LookAroundCamera : ICutSceneCamera, IDisposable{
		private CutSceneLookAroundCameraConfig m_config;

		private float m_angle;
		private float m_time;

		public LookAroundCamera(CutSceneLookAroundCameraConfig config) {
			m_config = config;
		}

		public void Dispose() {
		}

		public void UpdateDelta(float deltaTime, Camera camera , Transform target) {
			this.m_time += deltaTime;
			this.m_angle = m_config.AngulerVelocity * m_time;

			var root = camera.gameObject;
			var eye = root.transform.position;
			// With AngulerVelocity 30 and 2 time units elapsed, the offset is yawed 60 degrees.
			var t = eye + Quaternion.Euler(0, this.m_angle, 0) * m_config.LookAtOffset;
			root.transform.rotation = Quaternion.LookRotation(t - eye, Vector3.up);

			camera.fieldOfView = m_config.FieldOfView;
			match.camera.CameraUtil.SetPerspectiveOffset(camera, m_config.PerspectiveOffset.x, m_config.PerspectiveOffset.y, 1.0f, 1.0f);
		}

	}
}
