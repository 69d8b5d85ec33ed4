/*
 * Asset holding third-person camera settings: side and height values, a look-at offset and a trace
 * distance.
 */
using UnityEngine;

namespace match.camera {
	[CreateAssetMenu(fileName = "new - MatchCameraThirdPersonConfig", menuName = "Wscs/Match/カメラの設定/三人称カメラ")]
	internal class MatchCameraThirdPersonConfig : MatchCameraConfig {
		public float Side;
		public float Height;
		public Vector3 LookAtOffset;
		public float TraceDistance;
	}
}
