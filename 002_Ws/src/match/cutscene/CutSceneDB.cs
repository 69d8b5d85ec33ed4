/*
 * Asset storing cut scenes keyed by string through the KeyValueStore base.
 */
using UnityEngine;
namespace match.cutscene {
	[CreateAssetMenu(fileName = "new - CutSceneDB", menuName = "Wscs/Match/DB/カットシーンDB")]
	internal class CutSceneDB : KeyValueStore<string, CutScene> {
	}
}
