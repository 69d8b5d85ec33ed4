/*
 * Sets the stage playback speed each frame: slow speed while the ball is past a line in its
 * attacking direction, fast speed otherwise, damped between them, with set-play, penalty-shootout,
 * skip and inactive-playback cases taking precedence. A skill with a slow effect also slows the
 * playback manager until its end time, after which the lost time is fed back to the stage. Event
 * handlers only set flags and times; UpdateDelta applies them. With equal or reversed default
 * speeds the panel disables itself and subscribes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using match.cutscene;
using match.data;
using match.stats;
using match.skill;

namespace match.panel
{

internal class SpeedChangerPanel: IPanel
{
	// config
	private MatchPanelSpeedChangerConfig m_config;
	
	// flags
	private float m_fastSpeed;
	/// <summary>
	/// Taken from the playback manager's default minimum and maximum in the constructor.
	/// </summary>
	private float m_slowSpeed;
	
	private float m_speedVelocity;
	/// <summary>
	/// End of a skill slow; at zero, UpdateDelta sets the playback manager speed to 1.0 every
	/// frame.
	/// </summary>
	private float m_slowEndTime;
	
	/// <summary>
	/// Until this time the position-based speed is skipped; float.MaxValue during a penalty
	/// shootout.
	/// </summary>
	private float m_disableEndTime;
	
	private bool m_isSkip;
	private bool m_isPlaybackActive;
	
	/// <summary>
	/// Set only by a first-half time-up out-of-play, and cleared by any other cause.
	/// </summary>
	private bool m_is1stHalfFinished;
	
	// constructor
	public SpeedChangerPanel(MatchPanelSpeedChangerConfig config)
	{
		// clone custom config
		m_config = UnityEngine.Object.Instantiate<MatchPanelSpeedChangerConfig>(config);
		
		m_slowSpeed = match.playback.MatchPlaybackManager.DefaultPlaybackSpeedMin;
		m_fastSpeed = match.playback.MatchPlaybackManager.DefaultPlaybackSpeedMax;
		if(m_fastSpeed <= m_slowSpeed) {
			Enable = false;
			return;
		}
		
		// add event handler
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		eventMan.OnSkillInvoked          += onSkillInvoked;
		eventMan.OnPenaltyShootoutStarted += onPenaltyShootoutStarted;
		eventMan.OnSetplayStarted        += onSetplayStarted;
		eventMan.OnSkipStateChanged      += onSkipStateChanged;
		eventMan.OnPlaybackStateChanged  += onPlaybackStateChanged;
		eventMan.OnOutOfPlayStarted      += onOutOfPlayStarted;
		
		// A NaN velocity marks the first frame, which snaps to the target instead of damping
		// from a stale speed.
		m_speedVelocity = float.NaN;
		
		// activate
		Enable = true;
	}
	
	// IDisposable member
	public void Dispose()
	{
		// Leaves the stage at default speed when the panel goes away.
		match.stage.MatchStageMan.Speed = match.playback.MatchPlaybackManager.DefaultPlaybackSpeed;
		
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		if(eventMan != null) {
			eventMan.OnSkillInvoked          -= onSkillInvoked;
			eventMan.OnPenaltyShootoutStarted -= onPenaltyShootoutStarted;
			eventMan.OnSetplayStarted        -= onSetplayStarted;
			eventMan.OnSkipStateChanged      -= onSkipStateChanged;
			eventMan.OnPlaybackStateChanged  -= onPlaybackStateChanged;
			eventMan.OnOutOfPlayStarted      -= onOutOfPlayStarted;
		}
		
		Util.Dispose(ref m_config);
	}
	
	// IPanel interface member
	public bool Enable { get; set; }
	public void OnBeforeDisable()
	{
		match.stage.MatchStageMan.Speed = match.playback.MatchPlaybackManager.DefaultPlaybackSpeed;
		
		// The next normal-mode frame jumps straight to its target speed.
		m_speedVelocity = float.NaN;
	}
	public void UpdateDelta(float deltaTime)
	{
		// With playback inactive the stage runs at 1.0 after the first half times up, and
		// otherwise at slow speed, doubled under the option.
		if(!m_isPlaybackActive) {
			if(m_is1stHalfFinished) {
				match.stage.MatchStageMan.Speed = 1.0f;
			}
			else {
				float speed = m_slowSpeed;
				if(MatchOption.DoubleSpeedPlayback) {
					speed *= 2.0f;
				}
				
				match.stage.MatchStageMan.Speed = speed;
			}
		}
		else if(m_isSkip) {
			match.stage.MatchStageMan.Speed = 1.0f;
		}
		// 通常処理
		else if(m_disableEndTime <= MatchTime.time) {
			var mpm = MatchCommon.Common.PlaybackManager;
			
			float s = m_fastSpeed;
			
			// ボールの位置取得
			PlayerID ballPlayerId = MatchCommon.Common.Stats.BallPlayer;
			if(ballPlayerId.IsValid) {
				// 着弾
				var bctrl = mpm.GetBallCtrl();
				if(bctrl != null) {
					float x = bctrl.Ball.CurrentPos.x;
					// Ball x projected on the attacking direction of the ball owner's side; with
					// LineX 20 and ball x 40 in that direction, 40 > 32.63 gives slow speed.
					if(x * SideEx.OffenseDir(ballPlayerId.Side).x > 52.63f - m_config.LineX) {
						s = m_slowSpeed;
					}
				}
			}
			
			// The double-speed flag here comes from the playback manager, while the inactive case
			// reads MatchOption.
			if(MatchCommon.Common.PlaybackManager.DoubleSpeedPlayback) {
				s *= 2.0f;
			}

			// スロー演出
			if(!float.IsNaN(m_speedVelocity)) {
				// Damps from the current stage speed, so a set-play or skip that zeroes the
				// velocity resumes smoothly from the speed it left.
				s = Mathf.SmoothDamp(match.stage.MatchStageMan.Speed, s,
					ref m_speedVelocity, m_config.SpeedDampingTime, m_config.MaxSpeedDamping, deltaTime);
			}
			else {
				// First frame after NaN: the target is applied directly and damping starts next
				// frame.
				m_speedVelocity = 0.0f;
			}
			
			match.stage.MatchStageMan.Speed = s;
		}
		
		// スキルスローの終了
		if(m_slowEndTime <= MatchTime.time) {
			// Time lost to the slow after its end is handed back to the stage; with speed 0.25 and
			// 0.1 seconds past the end, 0.075 is added. Once speed is 1.0 the added amount is
			// zero.
			float diff = (MatchTime.time - m_slowEndTime) * (1.0f - MatchCommon.Common.PlaybackManager.Speed);
			match.stage.MatchStageMan.AddRemainStageDeltaTime(diff);
			
			MatchCommon.Common.PlaybackManager.Speed = 1.0f;
		}
	}
		
	private void onSkillInvoked(PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses)
	{
		// Skill slows are ignored during skip and while playback is inactive.
		if(m_isSkip || !m_isPlaybackActive) {
			return;
		}
		
		var effectConfig = MatchCommon.Common.SkillEffectDB[(new match.skill.MatchSkillEffectID(skillId).ID)];
		if(effectConfig == null) {
			return;
		}
		
		// An effect with no positive SlowTime leaves the speed alone.
		if(effectConfig.SlowTime <= 0.0f) {
			return;
		}
		
		// スロー演出の設定
		MatchCommon.Common.PlaybackManager.Speed = effectConfig.SlowSpeed;
		m_slowEndTime = MatchTime.time + effectConfig.SlowTime;
	}

	private void onPenaltyShootoutStarted()
	{
		// Blocks position-based speed until a later set-play start overwrites the end time.
		m_disableEndTime = float.MaxValue;
	}

	private void onSetplayStarted(PlayerID playerId, CSDEF.MATCH.SETPLAY caused)
	{
		// Snaps to slow speed and holds it for SetplaySlowTime; zero velocity lets damping
		// continue from there afterwards.
		m_disableEndTime = MatchTime.time + m_config.SetplaySlowTime;
		
		m_speedVelocity = 0.0f;
		
		// スロー演出
		float s = m_slowSpeed;
		if(MatchCommon.Common.PlaybackManager.DoubleSpeedPlayback) {
			s *= 2.0f;
		}
		
		match.stage.MatchStageMan.Speed = s;
	}
	
	private void onSkipStateChanged(bool enable)
	{
		m_isSkip = enable;
		
		// Zero velocity keeps the next frame from skipping damping as on first use.
		m_speedVelocity = 0.0f;
	}
	
	private void onPlaybackStateChanged(bool active)
	{
		m_isPlaybackActive = active;
	}
	
	// ハーフ終了時のモーション再生終了
	private void onOutOfPlayStarted(match.playback.OutOfPlayCause cause)
	{
		if(cause == match.playback.OutOfPlayCause.Timeup1stHalf) {
			m_is1stHalfFinished = true;
		}
		else {
			m_is1stHalfFinished = false;
		}
	}
}

}
