/*
 * Asset for LookAroundCamera. It holds a look direction offset, an angular rate multiplied by
 * elapsed time to give a yaw in degrees, a perspective offset and a field of view defaulting to
 * 60.
 */
using UnityEngine;

namespace match.cutscene {
	[CreateAssetMenu(fileName = "new - StaticCamera", menuName = "Wscs/Match/カットシーン/見まわしカメラ")]
	internal class CutSceneLookAroundCameraConfig : CutSceneCameraConfig {
		public Vector3 LookAtOffset;
		public float AngulerVelocity;
		public Vector2 PerspectiveOffset;
		public float FieldOfView;

		public CutSceneLookAroundCameraConfig() {
			FieldOfView = 60.0f;
		}
	}
}
