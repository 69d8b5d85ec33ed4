/*
 * Asset holding the tuning values VerticalCamera reads. These cover distance, side clamp, height
 * and look-at offset for placement, the height-trace threshold and smoothing used by Fix, and
 * switches for round moving, pan, third-person and playback-speed sync. It also holds the
 * area-control presets, roll rate and reset timings. The constructor seeds Distance 10, Height 5
 * and Side 10, which serialized asset values then replace.
 */
using UnityEngine;

namespace match.camera {
	[CreateAssetMenu(fileName = "new - MatchCameraVerticalConfig", menuName = "Wscs/Match/カメラの設定/縦カメラ")]
	internal class MatchCameraVerticalConfig : MatchCameraConfig {
		public float Distance;
		public float Side;
		public float Height;
		public Vector3 LookAtOffset;
		public Vector2 DefensePerspectiveOffset;
		/// <summary>
		/// Fraction of screen height; Fix starts raising the look-at once the requested point
		/// projects at or above it.
		/// </summary>
		public float LookAtVerticalTraceThreshold;
		public float MaxHeightDampSpeed;
		public float HeightSmoothTime;
		public float HeightTraceSpeed;
		public bool RoundMoving;
		public float RoundCenterOffset;
		public bool PanCtrl;
		public bool ThirdPersonMode;
		public bool SyncPlaybackSpeed;
		public float MaxHeight;

		public bool AreaCtrl;
		public Vector3 AttackingLeft;
		public Vector3 AttackingRight;
		public Vector3 AttackingCenterLeft;
		public Vector3 AttackingCenterRight;
		public Vector3 AttackingCenter;

		public float AreaCtrlInvokeRate;
		/// <summary>
		/// Seconds over which smoothing parameters blend back after returning to Normal; a rejected
		/// roll stays blocked this long.
		/// </summary>
		public float AreaCtrlResetTime;
		public float AreaCtrlDisableRadius;
		public float AreaCtrlMinModeKeepTime;
		public float AreaCtrlResetMaxPositionDampSpeed;
		public float AreaCtrlResetPositionSmoothTime;

		public MatchCameraVerticalConfig() {
			Distance = 10.0f;
			Height = 5.0f;
			Side = 10.0f;
		}
	}
}
