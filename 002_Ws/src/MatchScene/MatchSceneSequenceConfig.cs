/*
 * ScriptableObject asset that holds the ordered list of cutscene configs.
 */
using UnityEngine;

namespace MatchScene
{
	[CreateAssetMenu(
		fileName = "new-MatchSceneSequenceConfig",
		menuName = "Wscs/Match/2D/MatchSceneSequenceConfig")]
	public class MatchSceneSequenceConfig : ScriptableObject
	{
		// 試合開始前演出を再生する順
		public MatchSceneConfig[] Scenes = new MatchSceneConfig[0];
	}
}
