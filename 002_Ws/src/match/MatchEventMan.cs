/*
 * Acts as a shared hub where match systems publish events and listeners subscribe: each event has
 * its own delegate type, a C# event and an Invoke method that raises it. Init and Quit keep a
 * reference count, and the single instance lives until that count drops to zero, while GetInstance
 * creates it on demand. Most Invoke methods fire on every call; the screen-size, time/half and
 * playback-state ones remember the last value and fire only on a change. Every raise discards
 * exceptions thrown by handlers, so a failing listener never reaches the publisher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using match.defines;

namespace match
{
	/// <summary>
	/// メッセージ交換用のシングルトンクラスです。
	/// </summary>
	class MatchEventMan
	{
		/// <summary>
		/// インスタンス化を行い、参照カウントを追跡する
		/// </summary>
		private static MatchEventMan g_instance = null;
		/// <summary>
		/// Number of Init calls not yet matched by Quit; GetInstance never changes it.
		/// </summary>
		private static int g_ref = 0;

		/// <summary>
		/// Seeds the last-seen screen size with the current one, so the first
		/// InvokeScreeSizeChanged fires only if the size changed after construction.
		/// </summary>
		private MatchEventMan() {
			m_prevScreenSize = Util.ScreenSize;
			m_prevTime = 0;
		}

		/// <summary>
		/// <see cref="MatchEventMan"/>のインスタンスを取得します。
		/// </summary>
		/// <returns><see cref="MatchEventMan"/>のインスタンス。</returns>
		public static MatchEventMan GetInstance()
		{
			// Creates the instance lazily without touching g_ref, so an instance made here is
			// still dropped by any Quit that brings the count to zero or below.
			if (g_instance == null)
				g_instance = new MatchEventMan();
			return g_instance;
		}

		public static void Quit()
		{
			// Example: Init, Init, Quit leaves g_ref at 1 and the instance alive; a second Quit
			// brings it to 0 and drops the instance.
			g_ref--;
			if (g_ref <= 0)
			{
				// Dropping the instance drops every handler subscribed to it and its remembered
				// values; a later Init or GetInstance starts with no subscribers.
				g_instance = null;
			}
		}

		public static void Init()
		{
			// Reuses an existing instance, so several owners share one set of subscribers and one
			// set of remembered values.
			if (g_instance == null)
				g_instance = new MatchEventMan();
			g_ref++;
		}

		#region OnScreenSizeChanged

		public delegate void OnScreenSizeChangedHandler( Vector2 size );

		public event OnScreenSizeChangedHandler OnScreenSizeChanged;

		private Vector2 m_prevScreenSize;

		/// <summary>
		/// Compares the current Util.ScreenSize with the last size seen and fires only on a
		/// difference; the new size is stored before notifying, so a handler that calls this again
		/// does not fire it twice.
		/// </summary>
		public void InvokeScreeSizeChanged() {
			var size = Util.ScreenSize;
			if (size != m_prevScreenSize) {
				m_prevScreenSize = size;
				if (OnScreenSizeChanged != null) {
					try {
						// If a handler throws, the exception is dropped and handlers later in the
						// invocation list are not run for this change; since the size is already
						// stored, they are not told later either.
						OnScreenSizeChanged( size );
					} catch (Exception) { }
				}
			}
		}

		#endregion

		#region OnHomeScoreChanged/OnAwayScoreChanged

		public delegate void OnScoreChangedHandler( int score );

		public event OnScoreChangedHandler OnHomeScoreChanged;
		public event OnScoreChangedHandler OnAwayScoreChanged;

		/// <summary>
		/// Home raises OnHomeScoreChanged and any other Side value raises OnAwayScoreChanged. The
		/// score is forwarded unchanged and fires even when it equals the previous score.
		/// </summary>
		public void InvokeScoreChanged( Side side, int score ) {
			if (side == Side.Home) {
				if (OnHomeScoreChanged != null) {
					try {
						OnHomeScoreChanged( score );
					} catch (Exception) { }
				}
			} else {
				if (OnAwayScoreChanged != null) {
					try {
						OnAwayScoreChanged( score );
					} catch (Exception) { }
				}
			}
		}

		#endregion

		#region OnTimeChanged/OnHalfChanged

		public delegate void OnTimeChangedHandler( defines.MatchHalf matchHalf, int time );
		public delegate void OnHalfChangedHandler( defines.MatchHalf matchHalf );

		public event OnTimeChangedHandler OnTimeChanged;
		public event OnHalfChangedHandler OnHalfChanged;

		private int m_prevTime;
		/// <summary>
		/// Starts at the enum's default value and m_prevTime at 0, so the first call with a
		/// different half raises OnHalfChanged.
		/// </summary>
		private MatchHalf m_prevMatchHalf;

		public void InvokeTimeChanged( defines.MatchHalf matchHalf,int time ) {
            // OnHalfChanged is raised before m_prevMatchHalf is updated below and before
            // OnTimeChanged, so half listeners always run first.
            if (m_prevMatchHalf != matchHalf) {
                if (OnHalfChanged != null) {
                    try {
                        OnHalfChanged( matchHalf );
                    } catch (Exception) { }
                }
            }

			// Example: after (half A, 45), a call with (half B, 45) raises OnHalfChanged and then
			// OnTimeChanged, because the half differs even though the time does not; repeating
			// that call raises nothing.
			if (m_prevTime != time || m_prevMatchHalf != matchHalf) {
				m_prevTime = time;
				m_prevMatchHalf = matchHalf;

				if (OnTimeChanged != null) {
					try {
						OnTimeChanged( matchHalf, time );
					} catch (Exception) { }
				}
			}
		}

		#endregion

		#region OnStampReceived

		public delegate void OnStampReceivedHandler( float time, UserID account, StampID stamp );
		public event OnStampReceivedHandler OnStampReceived;

		/// <summary>
		/// The time, sender and stamp are forwarded as given; nothing here orders stamps or filters
		/// duplicates.
		/// </summary>
		public void InvokeStampReceived( float time, UserID account, StampID stamp ) {
			if (OnStampReceived != null) {
				try {
					OnStampReceived( time, account, stamp );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnPlaybackSpeedChanged

		public delegate void OnPlaybackSpeedChangedHandler( float speed );

		public event OnPlaybackSpeedChangedHandler OnPlaybackSpeedChanged;

		/// <summary>
		/// The speed is forwarded with no range check or change check, so setting the same speed
		/// again notifies again.
		/// </summary>
		public void InvokePlaybackSpeedChanged( float speed ) {
			if (OnPlaybackSpeedChanged != null) {
				try {
					OnPlaybackSpeedChanged( speed );
				} catch (Exception) {}
			}
		}

		#endregion

		#region OnSwitchCamera

		public delegate void OnSwitchCameraHandler();

		public event OnSwitchCameraHandler OnSwitchCamera;

		/// <summary>
		/// Carries no payload; unlike InvokeCameraChanged it passes no camera number.
		/// </summary>
		public void InvokeSwitchCamera() {
			if (OnSwitchCamera != null) {
				try {
					OnSwitchCamera();
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnCameraChanged

		public delegate void OnCameraChangedHandler( int no );

		public event OnCameraChangedHandler OnCameraChanged;

		/// <summary>
		/// The number is forwarded unchecked; nothing here gives it a range.
		/// </summary>
		public void InvokeCameraChanged( int no ) {
			if (OnCameraChanged != null) {
				try {
					OnCameraChanged( no );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnExcitementPointGet

		public delegate void OnExcitementPointGetHandler( PlayerID playerId, int point, int includedAdditionalPercent, CSDEF.MATCH.EP_KIND kind );

		public event OnExcitementPointGetHandler OnExcitementPointGet;

		/// <summary>
		/// All four values are forwarded unchanged; no totals are kept here, and team totals are
		/// reported separately through InvokeTeamExcitementPointChanged.
		/// </summary>
		public void InvokeExcitementPointGet( PlayerID playerId, int point, int includedAdditionalPercent,CSDEF.MATCH.EP_KIND kind ) {
			if (OnExcitementPointGet != null) {
				try {
					OnExcitementPointGet( playerId, point, includedAdditionalPercent, kind );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnTeamExcitementPointChanged

		public delegate void OnTeamExcitementPointChangedHandler( Side side,int totalPoint );

		public event OnTeamExcitementPointChangedHandler OnTeamExcitementPointChanged;

		/// <summary>
		/// totalPoint is a total supplied by the caller, not added up by this class, and it fires
		/// even when unchanged.
		/// </summary>
		public void InvokeTeamExcitementPointChanged( Side side,int totalPoint ) {
			if (OnTeamExcitementPointChanged != null) {
				try {
					OnTeamExcitementPointChanged( side, totalPoint );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnExcitementPointEffectEnableChanged

		public delegate void OnExcitementPointEffectEnableChangedHandler( bool enable );

		public event OnExcitementPointEffectEnableChangedHandler OnExcitementPointEffectEnableChanged;

		/// <summary>
		/// Fires on every call, including a repeat of the current flag, because no previous value
		/// is stored.
		/// </summary>
		public void InvokeExcitementPointEffectEnableChanged( bool enable ) {
			if (OnExcitementPointEffectEnableChanged != null) {
				try {
					OnExcitementPointEffectEnableChanged( enable );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpEffectEnableChanged

		public delegate void OnMatchUpEffectEnableChangedHandler( bool enable );

		public event OnMatchUpEffectEnableChangedHandler OnMatchUpEffectEnableChanged;

		/// <summary>
		/// Like the excitement-point flag above, repeats of the same value are not filtered.
		/// </summary>
		public void InvokeMatchUpEffectEnableChanged( bool enable ) {
			if (OnMatchUpEffectEnableChanged != null) {
				try {
					OnMatchUpEffectEnableChanged( enable );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpEnterPlayer

		public delegate void OnMatchUpEnterPlayerHandler( PlayerID playerId );

		public event OnMatchUpEnterPlayerHandler OnMatchUpEnterPlayer;

		/// <summary>
		/// The match-up events (enter player, finish, leave player, enter and leave ball, reset)
		/// are independent; this class enforces no order among them.
		/// </summary>
		public void InvokeMatchUpEnterPlayer( PlayerID playerId ) {
			if (OnMatchUpEnterPlayer != null) {
				try {
					OnMatchUpEnterPlayer( playerId );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpFinished

		public delegate void OnMatchUpFinishedHandler( PlayerID winPlayerId, PlayerID losePlayerId );

		public event OnMatchUpFinishedHandler OnMatchUpFinished;

		/// <summary>
		/// The winner and loser are forwarded in the order given; nothing here checks that they
		/// differ.
		/// </summary>
		public void InvokeMatchUpFinished( PlayerID winPlayerId, PlayerID losePlayerId ) {
			if (OnMatchUpFinished != null) {
				try {
					OnMatchUpFinished( winPlayerId, losePlayerId );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpLeavePlayer

		public delegate void OnMatchUpLeavePlayerHandler( PlayerID playerId );

		public event OnMatchUpLeavePlayerHandler OnMatchUpLeavePlayer;

		public void InvokeMatchUpLeavePlayer( PlayerID playerId ) {
			if (OnMatchUpLeavePlayer != null) {
				try {
					OnMatchUpLeavePlayer( playerId );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpEnterBall

		public delegate void OnMatchUpEnterBallHandler( defines.Side side );

		public event OnMatchUpEnterBallHandler OnMatchUpEnterBall;

		/// <summary>
		/// Only the side is passed on; the leave-ball event below carries no side at all.
		/// </summary>
		public void InvokeMatchUpEnterBall( defines.Side side ) {
			if (OnMatchUpEnterBall != null) {
				try {
					OnMatchUpEnterBall( side );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpLeaveBall

		public delegate void OnMatchUpLeaveBallHandler();

		public event OnMatchUpLeaveBallHandler OnMatchUpLeaveBall;

		public void InvokeMatchUpLeaveBall() {
			if (OnMatchUpLeaveBall != null) {
				try {
					OnMatchUpLeaveBall();
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnMatchUpReset

		public delegate void OnMatchUpResetHandler();

		public event OnMatchUpResetHandler OnMatchUpReset;

		/// <summary>
		/// Reset carries no data and changes no state here; listeners drop their own match-up
		/// state.
		/// </summary>
		public void InvokeMatchUpReset() {
			if (OnMatchUpReset != null) {
				try {
					OnMatchUpReset();
				} catch (Exception) { }
			}
		}

		#endregion

		#region DebugOnRecordMatchUpPoint

		public delegate void DebugOnRecordMatchUpPointHandler( PlayerID playerId, ulong point );

		public event DebugOnRecordMatchUpPointHandler DebugOnRecordMatchUpPoint;

		[System.Diagnostics.Conditional( "DEBUG" )]
		public void DebugInvokeRecordMatchUpPoint( PlayerID playerId, ulong point ) {
		}

		#endregion

		#region OnPlayerChanged

		public delegate void OnPlayerChangedHandler( defines.Side side, int inPlayerNo, int outPlayerNo );

		public event OnPlayerChangedHandler OnPlayerChanged;

		/// <summary>
		/// Player numbers are forwarded as plain ints for the given side; nothing here checks them
		/// against a roster.
		/// </summary>
		public void InvokePlayerChanged( defines.Side side, int inPlayerNo, int outPlayerNo ) {
			if (OnPlayerChanged != null) {
				try {
					OnPlayerChanged( side, inPlayerNo, outPlayerNo );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnSkillInvoked

		public delegate void OnSkillInvokedHandler( PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses );

		public event OnSkillInvokedHandler OnSkillInvoked;

		/// <summary>
		/// The senses list is passed by reference, so a handler that changes it changes the
		/// caller's list and what later handlers in the list see.
		/// </summary>
		public void InvokeSkillInvoked( PlayerID playerId, SkillID skillId, List<SenseID> effectiveSenses ) {
			if (OnSkillInvoked != null) {
				try {
					OnSkillInvoked( playerId, skillId, effectiveSenses );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnSkillFinished

		public delegate void OnSkillFinishedHandler( PlayerID playerId );

		public event OnSkillFinishedHandler OnSkillFinished;

		/// <summary>
		/// Reports only the player, so a listener tracking several active skills must match this to
		/// its earlier OnSkillInvoked by PlayerID.
		/// </summary>
		public void InvokeSkillFinished( PlayerID playerId ) {
			if (OnSkillFinished != null) {
				try {
					OnSkillFinished( playerId );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnCaptainChanged

		public delegate void OnCaptainChangedHandler( PlayerID playerId );
		public event OnCaptainChangedHandler OnCaptainChanged;

		public void InvokeCaptainChanged( PlayerID playerId ) {
			if (OnCaptainChanged != null) {
				try {
					OnCaptainChanged( playerId );
				} catch (Exception) { }
			}
		}

		#endregion

		#region OnSkipStateChanged

		public delegate void OnSkipStateChangedHandler( bool enable );
		public event OnSkipStateChangedHandler OnSkipStateChanged;

		/// <summary>
		/// Fires on every call; the skip flag is not remembered here.
		/// </summary>
		public void InvokeSkipStateChanged( bool enable ) {
			if (OnSkipStateChanged != null) {
				try {
					OnSkipStateChanged( enable );
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnHUDVisibleChanged
		public delegate void OnHUDVisibleChangedHandler( bool visible );
		public event OnHUDVisibleChangedHandler OnHUDVisibleChanged;

		/// <summary>
		/// Fires on every call, including a repeat of the current visibility.
		/// </summary>
		public void InvokeHUDVisibleChanged( bool visible ) {
			if (OnHUDVisibleChanged != null) {
				try {
					OnHUDVisibleChanged( visible );
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnPlaybackStateChanged
		public delegate void OnPlaybackStateChangedHandler( bool active );
		public event OnPlaybackStateChangedHandler OnPlaybackStateChanged;
		/// <summary>
		/// Starts false, so calling InvokePlaybackStateChanged(false) before any true call raises
		/// nothing; only real transitions notify.
		/// </summary>
		private bool m_playbackState;
		
		public void InvokePlaybackStateChanged( bool active ) {
			// Example: true, true, false raises the event twice, for the first true and for the
			// false.
			if (m_playbackState != active) {
				m_playbackState = active;
				if (OnPlaybackStateChanged != null) {
					try {
						OnPlaybackStateChanged( active );
					} catch (Exception) { }
				}
			}
		}
		#endregion

		#region OnApplicationPauseStateChanged
		public delegate void OnApplicationPauseStateChangedHandler( bool pause );
		public event OnApplicationPauseStateChangedHandler OnApplicationPauseStateChanged;

		/// <summary>
		/// Unlike playback state, pause is not remembered, so repeated pause or resume calls each
		/// notify.
		/// </summary>
		public void InvokeApplicationPauseStateChanged( bool pause ) {
			if (OnApplicationPauseStateChanged != null) {
				try {
					OnApplicationPauseStateChanged( pause );
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnApplicationSyncFailed
		public delegate void OnApplicationSyncFailedHandler();
		public event OnApplicationSyncFailedHandler OnApplicationSyncFailed;

		/// <summary>
		/// Carries no detail about the failure; listeners only learn that one happened.
		/// </summary>
		public void InvokeApplicationSyncFailed() {
			if (OnApplicationSyncFailed != null) {
				try {
					OnApplicationSyncFailed();
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnStampSendDisabled
		public delegate void OnStampSendDisabledHandler();
		public event OnStampSendDisabledHandler OnStampSendDisabled;

		public void InvokeStampSendDisabled() {
			if (OnStampSendDisabled != null) {
				try {
					OnStampSendDisabled();
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnReplayStarted
		public delegate void OnReplayStartedHandler();
		public event OnReplayStartedHandler OnReplayStarted;

		/// <summary>
		/// The replay events (shoot kicked, shoot failed, ball move type) are separate from the
		/// live ones of the same name, so a listener on the live events is not told about replays.
		/// </summary>
		public void InvokeReplayStarted() {
			if (OnReplayStarted != null) {
				try {
					OnReplayStarted();
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnReplayOffsideKick
		public delegate void OnReplayOffsideKickHandler();
		public event OnReplayOffsideKickHandler OnReplayOffsideKick;

		public void InvokeReplayOffsideKick() {
			if (OnReplayOffsideKick != null) {
				try {
					OnReplayOffsideKick();
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnReplayShootKicked
		public delegate void OnReplayShootKickedHandler( PlayerID playerId );
		public event OnReplayShootKickedHandler OnReplayShootKicked;

		public void InvokeReplayShootKicked( PlayerID playerId ) {
			if (OnReplayShootKicked != null) {
				try {
					OnReplayShootKicked( playerId );
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnReplayShootFailed
		public delegate void OnReplayShootFailedHandler();
		public event OnReplayShootFailedHandler OnReplayShootFailed;

		public void InvokeReplayShootFailed() {
			if (OnReplayShootFailed != null) {
				try {
					OnReplayShootFailed();
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnReplayBallMoveTypeChanged
		public delegate void OnReplayBallMoveTypeChangedHandler( playback.BallMoveType moveType );
		public event OnReplayBallMoveTypeChangedHandler OnReplayBallMoveTypeChanged;

		/// <summary>
		/// Same payload as InvokeBallMoveTypeChanged, but raises only the replay event.
		/// </summary>
		public void InvokeReplayBallMoveTypeChanged( playback.BallMoveType moveType ) {
			if (OnReplayBallMoveTypeChanged != null) {
				try {
					OnReplayBallMoveTypeChanged( moveType );
				} catch (Exception) { }
			}
		}
		#endregion

		#region OnChallengeCompleted

		public delegate void OnChallengeCompletedHandler( PlayerID playerId, defines.Side side, int challengeId );

		public event OnChallengeCompletedHandler OnChallengeCompleted;

		/// <summary>
		/// challengeId is a plain int forwarded unchanged, along with the player and side.
		/// </summary>
		public void InvokeChallengeCompleted( PlayerID playerId, defines.Side side, int challengeId ) {
			if( OnChallengeCompleted != null ) {
				try {
					OnChallengeCompleted( playerId, side, challengeId );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnPlayerLabelSwitched

		public delegate void OnPlayerLabelSwitchedHanler( CSDEF.MATCH3D.PLAYER_LABEL_TYPE type );

		public event OnPlayerLabelSwitchedHanler OnPlayerLabelSwitched;

		/// <summary>
		/// Fires on every call, even if the label type is already in use.
		/// </summary>
		public void InvokePlayerLabelSwitched( CSDEF.MATCH3D.PLAYER_LABEL_TYPE type ) {
			if( OnPlayerLabelSwitched != null ) {
				try {
					OnPlayerLabelSwitched( type );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnStampDispChanged

		public delegate void OnStampDispChangedHandler( bool disp );

		public event OnStampDispChangedHandler OnStampDispChanged;

		/// <summary>
		/// Calling Invoke explicitly behaves the same as calling the delegate directly, as the
		/// other methods do.
		/// </summary>
		public void InvokeStampDispChange( bool disp ) {
			if( OnStampDispChanged != null ) {
				try {
					OnStampDispChanged.Invoke( disp );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnPenaltyShootoutStarted

		public delegate void OnPenaltyShootoutStartedHandler();

		public event OnPenaltyShootoutStartedHandler OnPenaltyShootoutStarted;

		/// <summary>
		/// Penalty shootout start, kicker change and kick result are separate events; no shootout
		/// state or tally is kept here.
		/// </summary>
		public void InvokePenaltyShootoutStarted() {
			if( OnPenaltyShootoutStarted != null ) {
				try {
					OnPenaltyShootoutStarted();
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnPenaltyShootoutKickerChanged

		public delegate void OnPenaltyShootoutKickerChangedHandler( PlayerID playerId );

		public event OnPenaltyShootoutKickerChangedHandler OnPenaltyShootoutKickerChanged;

		public void InvokePenaltyShootoutKickerChanged( PlayerID playerId ) {
			if( OnPenaltyShootoutKickerChanged != null ) {
				try {
					OnPenaltyShootoutKickerChanged( playerId );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnPenaltyShootoutKicked

		public delegate void OnPenaltyShootoutKickedHandler( PlayerID playerId, bool isSucceeded );

		public event OnPenaltyShootoutKickedHandler OnPenaltyShootoutKicked;

		/// <summary>
		/// isSucceeded is forwarded as given, so listeners keep their own count of scored and
		/// missed kicks.
		/// </summary>
		public void InvokePenaltyShootoutKicked( PlayerID playerId, bool isSucceeded ) {
			if( OnPenaltyShootoutKicked != null ) {
				try {
					OnPenaltyShootoutKicked( playerId, isSucceeded );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnSetplayStarted

		public delegate void OnSetplayStartedHandler( PlayerID playerId, CSDEF.MATCH.SETPLAY cause );

		public event OnSetplayStartedHandler OnSetplayStarted;

		/// <summary>
		/// Set-play and in-play starts share the same payload, a player and a SETPLAY cause, but
		/// are raised through separate events.
		/// </summary>
		public void InvokeSetplayStarted( PlayerID playerId, CSDEF.MATCH.SETPLAY cause ) {
			if( OnSetplayStarted != null ) {
				try {
					OnSetplayStarted( playerId, cause );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnInplayStarted

		public delegate void OnInplayStartedHandler( PlayerID playerId, CSDEF.MATCH.SETPLAY cause );

		public event OnInplayStartedHandler OnInplayStarted;

		public void InvokeInplayStarted( PlayerID playerId, CSDEF.MATCH.SETPLAY cause ) {
			if( OnInplayStarted != null ) {
				try {
					OnInplayStarted( playerId, cause );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnOutOfPlayStarted

		public delegate void OnOutOfPlayStartedHandler( playback.OutOfPlayCause cause );

		public event OnOutOfPlayStartedHandler OnOutOfPlayStarted;

		/// <summary>
		/// The out-of-play cause is forwarded unchanged; no play-state tracking happens here.
		/// </summary>
		public void InvokeOutOfPlayStarted( playback.OutOfPlayCause cause ) {
			if( OnOutOfPlayStarted != null ) {
				try {
					OnOutOfPlayStarted( cause );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnVoiceStateChanged

		public delegate void OnVoiceStateChangedHandler();
		public event OnVoiceStateChangedHandler OnVoiceStateChanged;

		/// <summary>
		/// The sound-state events (voice, BGM, SE, stadium) carry no value, so they only say that
		/// something changed, not what it changed to.
		/// </summary>
		public void InvokeVoiceStateChanged() {
			if( OnVoiceStateChanged != null ) {
				try {
					OnVoiceStateChanged();
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnBGMStateChanged

		public delegate void OnBGMStateChangedHandler();
		public event OnBGMStateChangedHandler OnBGMStateChanged;

		public void InvokeBGMStateChanged() {
			if( OnBGMStateChanged != null ) {
				try {
					OnBGMStateChanged();
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnSEStateChanged

		public delegate void OnSEStateChangedHandler();

		public event OnSEStateChangedHandler OnSEStateChanged;

		public void InvokeSEStateChanged() {
			if( OnSEStateChanged != null ) {
				try {
					OnSEStateChanged();
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnStadiumSoundStateChanged

		public delegate void OnStadiumSoundStateChangedHandler();
		public event OnStadiumSoundStateChangedHandler OnStadiumSoundStateChanged;

		public void InvokeStadiumSoundStateChanged() {
			if( OnStadiumSoundStateChanged != null ) {
				try {
					OnStadiumSoundStateChanged();
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnShootKicked

		public delegate void OnShootKickedHandler( PlayerID playerId );
		public event OnShootKickedHandler OnShootKicked;

		/// <summary>
		/// Live shot event; replays use InvokeReplayShootKicked instead, so the two never fire each
		/// other.
		/// </summary>
		public void InvokeShootKicked( PlayerID playerId ) {
			if( OnShootKicked != null ) {
				try {
					OnShootKicked( playerId );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnShootFailed

		public delegate void OnShootFailedHandler();
		public event OnShootFailedHandler OnShootFailed;

		/// <summary>
		/// Live counterpart of InvokeReplayShootFailed; neither one raises the other.
		/// </summary>
		public void InvokeShootFailed() {
			if( OnShootFailed != null ) {
				try {
					OnShootFailed();
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnJudgeFoulCard

		public delegate void OnJudgeFoulCardHandler( PlayerID playerId, CSDEF.PLAYER.WARNING cardType );
		public event OnJudgeFoulCardHandler OnJudgeFoulCard;

		/// <summary>
		/// The card type is forwarded as given; this class does not count cards per player.
		/// </summary>
		public void InvokeJudgeFoulCard( PlayerID playerId, CSDEF.PLAYER.WARNING cardType ) {
			if( OnJudgeFoulCard != null ) {
				try {
					OnJudgeFoulCard( playerId, cardType );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnJudgeInjury

		public delegate void OnJudgeInjuryHandler( PlayerID playerId, CSDEF.PLAYER.INJURY level );
		public event OnJudgeInjuryHandler OnJudgeInjury;

		/// <summary>
		/// The injury level is forwarded as given; no injury state is kept here.
		/// </summary>
		public void InvokeJudgeInjury( PlayerID playerId, CSDEF.PLAYER.INJURY level ) {
			if( OnJudgeInjury != null ) {
				try {
					OnJudgeInjury( playerId, level );
				} catch( Exception ) { }
			}
		}

		#endregion

		#region OnShowFormation
		public delegate void OnShowFormationHandler( defines.Side side );
		public event OnShowFormationHandler OnShowFormation;

		public void InvokeShowFormation( defines.Side side ) {
			if( OnShowFormation != null ) {
				try {
					OnShowFormation( side );
				} catch( Exception ) { }
			}
		}
		#endregion

		#region OnBallMoveTypeChanged
		public delegate void OnBallMoveTypeChangedHandler( playback.BallMoveType moveType );
		public event OnBallMoveTypeChangedHandler OnBallMoveTypeChanged;

		/// <summary>
		/// Raises only the live event; replay changes go through InvokeReplayBallMoveTypeChanged.
		/// </summary>
		public void InvokeBallMoveTypeChanged( playback.BallMoveType moveType ) {
			if( OnBallMoveTypeChanged != null ) {
				try {
					OnBallMoveTypeChanged( moveType );
				} catch( Exception ) { }
			}
		}
		#endregion


		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		protected static void ERROR(string format, params object[] args)
		{
		}
	}
}
