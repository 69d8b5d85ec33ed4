/*
 * Declares the camera assets: a name type for lookups, a base config with smoothing and
 * screen-offset values, a list asset of configs chosen by index, and a name-keyed DB.
 * MatchCameraMan reads the list and the DB, and copies PositionSmoothTime and MaxPositionDampSpeed
 * when a camera is selected.
 */
using System;
using UnityEngine;

namespace match.camera {
	/// <summary>カメラの名前 (DB のキー)</summary>
	[Serializable]
	internal struct MatchCameraID {
		public string ID;
	}

	/// <summary>カメラの設定の基底: 位置の追従のなめらかさと、画面の中心のずらし</summary>
	internal class MatchCameraConfig : DisposableScriptableObject {
		public float PositionSmoothTime = 0.3f;
		public float MaxPositionDampSpeed = 30.0f;
		public Vector2 PerspectiveOffset;
	}

	/// <summary>試合のカメラ: 切り替えて使うカメラの並び</summary>
	[CreateAssetMenu(fileName = "new - MatchCameraManConfig", menuName = "Wscs/Match/カメラの設定/カメラ一覧")]
	internal class MatchCameraManConfig : DisposableScriptableObject {
		public MatchCameraConfig[] Cameras = new MatchCameraConfig[0];
	}

	[CreateAssetMenu(fileName = "new - MatchCameraDB", menuName = "Wscs/Match/DB/カメラDB")]
	internal class MatchCameraDB : KeyValueStore<string, MatchCameraConfig> {
	}

	internal static class CameraUtil {
		/// <summary>
		/// 画面の中心を (x, y) だけずらす (投影行列の中心). 描画が無いので変えるものは無い
		/// </summary>
		public static void SetPerspectiveOffset(Camera camera, float x, float y, float scaleX, float scaleY) {
		}
	}
}
