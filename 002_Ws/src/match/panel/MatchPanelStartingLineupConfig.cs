/*
 * Asset holding home and away starting-lineup cut-scene IDs and the team whose side
 * StartingLineupPanel uses to pick one.
 */
using UnityEngine;

namespace match.panel
{
[CreateAssetMenu(fileName = "new - MatchPanelStartingLineupConfig", menuName = "Wscs/Match/パネルの設定/スターティングメンバー")]
internal class MatchPanelStartingLineupConfig: MatchPanelConfig
{
	public match.cutscene.CutSceneID HomeStartingLineup;
	public match.cutscene.CutSceneID AwayStartingLineup;
	
	// チーム指定
	public match.defines.TeamTarget TargetTeam;
};

}
