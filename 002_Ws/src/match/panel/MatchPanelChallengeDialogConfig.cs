/*
 * Asset config holding the prefab that ChallengeDialogPanel instantiates.
 */
using UnityEngine;

namespace match.panel
{
	[CreateAssetMenu(fileName = "new - MatchPanelChallengeDialogConfig", menuName = "Wscs/Match/パネルの設定/チャレンジダイアログ")]
	internal class MatchPanelChallengeDialogConfig : MatchPanelConfig
	{
		public GameObject Panel;
	}
}
