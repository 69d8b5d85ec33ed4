/*
 * Swaps the match camera for set-plays: when our side starts a corner or free kick while camera
 * number 0 is active, it turns on a named override camera, and any in-play start turns the
 * override off again. The constructor subscribes the three handlers and Dispose removes them.
 * m_enableCtrl is the only state, set by camera change events.
 */
using System;
using UnityEngine;
using match.camera;
using match.panel;
using match.stage;
using match.cutscene;
using match.data;
using match.stats;
using match.playback;
using match.sound;
using match.skill;
using UnityEngine.UI;

namespace match.panel
{
internal class SetplayCameraChangerPanel: IPanel
{
	/// <summary>
	/// True only while the last camera change reported number 0; starts true.
	/// </summary>
	private bool m_enableCtrl;
	
	// constructor
	public SetplayCameraChangerPanel(MatchPanelSetplayCameraChangerConfig config)
	{
		m_enableCtrl = true;
		
		// add event handler
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		eventMan.OnCameraChanged     += onCameraChanged;
		eventMan.OnInplayStarted     += onInplayStarted;
		eventMan.OnSetplayStarted    += onSetplayStarted;
		
		// activate
		Enable = true;
	}
	
	// IDisposable member
	public void Dispose()
	{
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		// Guarded, since the event manager can already be gone at dispose time.
		if(eventMan != null) {
			eventMan.OnCameraChanged     -= onCameraChanged;
			eventMan.OnInplayStarted     -= onInplayStarted;
			eventMan.OnSetplayStarted    -= onSetplayStarted;
		}
	}
	
	// IPanel interface member
	public bool Enable { get; set; }
	public void OnBeforeDisable() {}
	public void UpdateDelta(float deltaTime) {}
		
	private void onCameraChanged(int no)
	{
		if(no == 0) {
			m_enableCtrl = true;
		}
		else {
			m_enableCtrl = false;
		}
	}

	private void onSetplayStarted(PlayerID playerId, CSDEF.MATCH.SETPLAY cause)
	{
		if(!m_enableCtrl) {
			return;
		}
		
		// Set-plays taken by the other side leave the camera alone.
		if(playerId.Side != TeamTargetEx.GetSide(defines.TeamTarget.Our)) {
			return;
		}
		
		var mpm = MatchCommon.Common.PlaybackManager;

		var ctrl = mpm.GetCameraCtrl();
		if(ctrl == null) {
			return;
		}

		// Causes other than CK, FK_DIRECT and FK_INDIRECT leave the camera unchanged.
		switch(cause) {
		case CSDEF.MATCH.SETPLAY.CK:
			ctrl.EnableOverrideCamera(new camera.MatchCameraID(){ ID = "CornerKick" });
			// Reset follows each override change so the controller starts from the new camera.
			ctrl.Reset();
			break;
		case CSDEF.MATCH.SETPLAY.FK_DIRECT:
		case CSDEF.MATCH.SETPLAY.FK_INDIRECT:
			ctrl.EnableOverrideCamera(new camera.MatchCameraID(){ ID = "FreeKick" });
			ctrl.Reset();
			break;
		}
	}

	private void onInplayStarted(PlayerID playerId, CSDEF.MATCH.SETPLAY cause)
	{
		// Clears the override on every in-play start, whatever the camera number or side.
		var mpm = MatchCommon.Common.PlaybackManager;

		var ctrl = mpm.GetCameraCtrl();
		if(ctrl == null) {
			return;
		}

		ctrl.DisableOverrideCamera();
		ctrl.Reset();
	}
}

}
