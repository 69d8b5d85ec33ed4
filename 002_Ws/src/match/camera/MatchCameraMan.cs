/*
 * Picks one camera config: the DB entry named by OverrideCamera, or else the entry at index
 * Controller in a private copy of the configured list. It builds a controller for that config, and
 * every change of selection disposes the old controller and reloads the smoothing values. Each
 * update asks the controller for a target position and look-at point, eases Position toward it
 * with SmoothDamp unless a direct placement is needed, and then moves the Unity camera. Static
 * configs set Position and LookAt once and leave no controller, so later updates change nothing.
 */
using System;
using UnityEngine;

namespace match
{
	using camera;
	using defines;

	/// <summary>
	/// 試合のカメラ: 選んだカメラ (設定の並びの番号、または名前での差し替え) の動きに、なめらかに追従する
	/// </summary>
	internal class MatchCameraMan : IDisposable
	{
		private MatchCameraConfig[] m_cameras;
		private Camera m_camera;
		private ICameraController m_ctrl;
		private int m_controller;
		private MatchCameraID m_overrideCamera;
		private Vector3 m_velocity;
		private float m_positionSmoothTime;
		private float m_maxPositionDampSpeed;

		public Transform LookAtTarget { get; set; }
		public float PanCtrl { get; set; }
		public Vector3 Position { get; private set; }
		public Vector3 LookAt { get; private set; }

		private MatchCameraMan(MatchCameraManConfig config, Camera camera)
		{
			// Cloned so that ReplaceCamera edits this copy and not the shared asset's array.
			m_cameras = (MatchCameraConfig[])config.Cameras.Clone();
			m_camera = camera;
			selectController();
		}

		public static MatchCameraMan Create(MatchCameraManConfig config, Camera camera)
		{
			return new MatchCameraMan(config, camera);
		}

		public void Dispose()
		{
			if (m_ctrl != null)
			{
				m_ctrl.Dispose();
				m_ctrl = null;
			}
		}

		/// <summary>設定の並びのうち使うカメラの番号</summary>
		public int Controller
		{
			get { return m_controller; }
			set
			{
				m_controller = value;
				selectController();
			}
		}

		/// <summary>名前で指定したカメラ (セットプレーなど) に一時的に替える. ID が空なら元に戻す</summary>
		public MatchCameraID OverrideCamera
		{
			get { return m_overrideCamera; }
			set
			{
				m_overrideCamera = value;
				selectController();
			}
		}

		/// <summary>並びの no 番目のカメラを、名前のカメラに替える</summary>
		public void ReplaceCamera(int no, MatchCameraID cameraId)
		{
			MatchCameraConfig config = findCamera(cameraId);
			if (config != null && no < m_cameras.Length)
			{
				m_cameras[no] = config;
				selectController();
			}
		}

		public void SetPositionSmoothParameter(float positionSmoothTime, float maxPositionDampSpeed)
		{
			m_positionSmoothTime = positionSmoothTime;
			m_maxPositionDampSpeed = maxPositionDampSpeed;
		}

		/// <summary>追従をやめて、今の狙いの位置へすぐ置く</summary>
		public void ResetPosition()
		{
			if (m_ctrl != null)
			{
				m_ctrl.Reset();
			}
			m_velocity = Vector3.zero;
			// A zero delta with direct set jumps straight to the controller's position.
			update(0.0f, true);
		}

		public void UpdateDelta(float deltaTime)
		{
			update(deltaTime, false);
		}

		private void update(float deltaTime, bool direct)
		{
			if (m_ctrl == null)
			{
				return;
			}
			Side targetSide = MatchCommon.Common.Stats.BallPlayer.Side;
			// Without a target transform, the last look-at point is fed back, so the camera holds
			// its aim.
			Vector3 targetPos = LookAtTarget != null ? LookAtTarget.position : LookAt;
			m_ctrl.Update(deltaTime, targetSide, targetPos, Position, LookAt);
			// SmoothDamp is also skipped for a zero or negative delta, since there is no time to
			// move over.
			if (direct || m_ctrl.Direct || deltaTime <= 0.0f)
			{
				Position = m_ctrl.Position;
			}
			else
			{
				Position = Vector3.SmoothDamp(Position, m_ctrl.Position, ref m_velocity, m_positionSmoothTime, m_maxPositionDampSpeed, deltaTime);
			}
			LookAt = m_ctrl.LookAt;
			if (m_camera != null)
			{
				// Fix gets the smoothed position before it is written to the transform.
				m_ctrl.Fix(targetSide, Position, LookAt, m_camera);
				m_camera.transform.position = Position;
				m_camera.transform.LookAt(LookAt);
			}
		}

		private MatchCameraConfig findCamera(MatchCameraID cameraId)
		{
			if (string.IsNullOrEmpty(cameraId.ID) || MatchCommon.Common.CameraDB == null)
			{
				return null;
			}
			return MatchCommon.Common.CameraDB[cameraId.ID];
		}

		private void selectController()
		{
			MatchCameraConfig config = findCamera(m_overrideCamera);
			// An override name that resolves wins. Otherwise, an index at or past the list length
			// leaves config null and the camera without a controller.
			if (config == null && m_controller < m_cameras.Length)
			{
				config = m_cameras[m_controller];
			}
			if (m_ctrl != null)
			{
				m_ctrl.Dispose();
				m_ctrl = null;
			}
			if (config == null)
			{
				return;
			}
			// Selecting a camera replaces any values set earlier by SetPositionSmoothParameter.
			m_positionSmoothTime = config.PositionSmoothTime;
			m_maxPositionDampSpeed = config.MaxPositionDampSpeed;
			if (config is MatchCameraVerticalConfig)
			{
				m_ctrl = new VerticalCamera(config as MatchCameraVerticalConfig) { Man = this };
			}
			else if (config is MatchCameraStaticConfig)
			{
				var fixedConfig = config as MatchCameraStaticConfig;
				Position = fixedConfig.Position;
				LookAt = fixedConfig.LookAt;
			}
		}
	}
}
