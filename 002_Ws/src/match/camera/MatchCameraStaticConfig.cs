/*
 * Asset holding a fixed camera position and look-at point on top of the base camera config.
 */
using UnityEngine;

namespace match.camera {
	[CreateAssetMenu(fileName = "new - MatchCameraStaticConfig", menuName = "Wscs/Match/カメラの設定/固定カメラ")]
	internal class MatchCameraStaticConfig : MatchCameraConfig {
		public Vector3 Position;
		public Vector3 LookAt;
	}
}
