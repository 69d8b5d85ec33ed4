/*
 * Toggles a skip mode from a UI button and, driven by playback speed and playback state events,
 * keeps the playback manager's SkipSpeed and the frame rate in line with it. Skip speed and the
 * custom frame rate take effect only while skip is on and playback is active; in every other case
 * SkipSpeed is 1.0 and the frame rate is restored. Start subscribes the handlers and OnDestroy
 * removes them, and both OnDisable and OnDestroy restore the frame rate.
 */
using System;
using UnityEngine;
using match.stats;
using match.sound;

namespace match.panel
{
internal class MatchPanelSpeedCtrlComponent: MonoBehaviour
{
	public GameObject SkipMark;
	public float SkipSpeed;
	public int TargetFrameRate;
	
	private bool m_isSkip;
	private bool m_isPlaybackActive;
	
	void OnDestroy()
	{
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		if(eventMan != null) {
			eventMan.OnPlaybackSpeedChanged -= onPlaybackSpeedChanged;
			eventMan.OnPlaybackStateChanged -= onPlaybackStateChanged;
		}
		
		Util.RestoreFrameRate();
	}

	void Start()
	{
		// 初期化
		SkipMark.SetActive(false);
		m_isPlaybackActive = false;
		
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		if(eventMan != null) {
			eventMan.OnPlaybackSpeedChanged += onPlaybackSpeedChanged;
			eventMan.OnPlaybackStateChanged += onPlaybackStateChanged;
		}
	}
	
	void onPlaybackSpeedChanged(float speed)
	{
		// Unity's overloaded == reports a destroyed component as null, so a late event after
		// destruction does nothing.
		if(this == null) {
			return;
		}
		
		updatePlaybackSpeed();
	}
	
	public void OnPlaySE(string label)
	{
		MatchSoundMan.PlaySystemSE(label);
	}
	
	public void OnSkipClicked(UnityEngine.Object sender)
	{
		if(this == null) {
			return;
		}

		// スキップ切り替え
		bool skip = !m_isSkip;
		m_isSkip = skip;
		
		var mpm = MatchCommon.Common.PlaybackManager;
		mpm.Skip = skip;
		SkipMark.SetActive(skip);
		
		// スキップ演出
		updatePlaybackSpeed();
	}

	void updatePlaybackSpeed()
	{
		float speed = match.stage.MatchStageMan.Speed;
		// A stopped stage (speed zero or below) leaves SkipSpeed and the frame rate unchanged
		// until the next event.
		if(speed <= 0.0f) {
			return;
		}
		
		var mpm = MatchCommon.Common.PlaybackManager;
		if(mpm == null) {
			return;
		}

		// Skip only speeds things up while playback is active; a toggled skip with inactive
		// playback keeps 1.0 until the playback state event arrives.
		if(!m_isSkip) {
			mpm.SkipSpeed = 1.0f;
		}
		else if(m_isPlaybackActive) {
			// スキップ演出
			mpm.SkipSpeed = SkipSpeed;
		}
		else {
			mpm.SkipSpeed = 1.0f;
		}
		
		updateTargetFrameRate();
	}
	
	void updateTargetFrameRate()
	{
		// Same condition as the SkipSpeed choice, so the frame rate and the skip speed always
		// switch together.
		if(!m_isSkip || !m_isPlaybackActive) {
			Util.RestoreFrameRate();
		}
		else {
			// A TargetFrameRate of zero or less keeps the current frame rate during skip.
			if(TargetFrameRate > 0) {
				Util.SetFrameRate(TargetFrameRate);
			}
		}
	}
	
	/// <summary>
	/// Disabling the component restores the frame rate, and OnEnable reapplies the current state.
	/// </summary>
	void OnDisable()
	{
		Util.RestoreFrameRate();
	}
	
	void OnEnable()
	{
		updatePlaybackSpeed();
		updateTargetFrameRate();
	}
	
	void onPlaybackStateChanged(bool enable)
	{
		m_isPlaybackActive = enable;
		
		updatePlaybackSpeed();
		updateTargetFrameRate();
	}
}

}
