/*
 * Empty base type for cut-scene camera config assets; CutSceneCamera maps each subclass name to a
 * camera class.
 */
using UnityEngine;

namespace match.cutscene {
	internal class CutSceneCameraConfig : DisposableScriptableObject {
	}
}
