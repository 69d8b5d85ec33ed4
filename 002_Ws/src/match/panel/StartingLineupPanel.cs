/*
 * Chooses the starting-lineup cut scene for a match: the constructor maps the configured team to a
 * side, takes the home or away cut-scene ID and looks the cut scene up once in the cut-scene
 * database. It is exposed as a cut-scene selector with no mirroring; the per-frame panel methods
 * do nothing.
 */
using System;
using UnityEngine;
using match.defines;
using match.playback;
using match.data;
using match.stats;
using match.cutscene;

namespace match.panel
{
internal class StartingLineupPanel: IPanel, match.stage.ICutSceneSelector
{
	// constructor
	public StartingLineupPanel(MatchPanelStartingLineupConfig config)
	{
		// 演出を取得
		match.cutscene.CutSceneID cutSceneId;
		// Any side other than Away, Home included, uses the home lineup.
		switch(TeamTargetEx.GetSide(config.TargetTeam)) {
		case Side.Home:
		default:
			cutSceneId = config.HomeStartingLineup;
			break;
			
		case Side.Away:
			cutSceneId = config.AwayStartingLineup;
			break;
		}
		
		// Looked up once here, so later database changes do not reach this panel.
		CutScene = MatchCommon.Common.CutSceneDB[cutSceneId.ID];
		
		// activate
		Enable = true;
	}
	
	// IDisposable member
	public void Dispose()
	{
		// no-op
	}
	
	// IPanel interface member
	public bool Enable { get; set; }
	public void OnBeforeDisable() {}
	public void UpdateDelta(float deltaTime) {}
	
	// ICutSceneSelector member
	public match.cutscene.CutScene CutScene { get; private set; }
	/// <summary>
	/// The cut scene is never mirrored left-right or between home and away.
	/// </summary>
	public bool IsMirrorLeftRight { get { return false; } }
	public bool IsMirrorHomeAway { get { return false; } }
}

}
