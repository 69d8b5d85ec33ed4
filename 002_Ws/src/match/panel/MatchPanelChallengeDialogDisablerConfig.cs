/*
 * Asset config with no fields, passed to the ChallengeDialogDisablerPanel constructor.
 */
using UnityEngine;

namespace match.panel
{
	[CreateAssetMenu(fileName = "new - MatchPanelChallengeDialogDisablerConfig", menuName = "Wscs/Match/パネルの設定/チャレンジダイアログ禁止")]
	internal class MatchPanelChallengeDialogDisablerConfig : MatchPanelConfig
	{
	}
}
