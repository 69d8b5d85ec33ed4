/*
 * Computes a match camera's position and look-at each frame from a target position and side, using
 * a MatchCameraVerticalConfig asset. Update places the look-at within fixed bounds and the camera
 * behind the target along the offense direction. It can orbit a center point, scale with playback
 * speed, or snap to preset attacking-area positions chosen by a random roll. Fix then runs with
 * the rendered camera and raises the look-at height when the requested point sits high on screen,
 * smoothing it over frames. The constructor subscribes to match events that freeze the position or
 * the distance scaling, and Dispose unsubscribes them.
 */
using System;

using UnityEngine;

using match.defines;
using match.stage;

namespace match.camera {
	internal class VerticalCamera : ICameraController, IDisposable {
		private MatchCameraVerticalConfig m_config;

		/// <summary>
		/// Set in Fix when the requested look-at projects at or above the threshold; cleared by
		/// Reset or when the incoming look-at height is at most 2.11.
		/// </summary>
		private bool m_verticalTraceEnable = false;
		/// <summary>
		/// Look-at height built up while tracing, floored at 0 and capped at the incoming look-at
		/// height.
		/// </summary>
		private float m_verticalTraceBaseHeight = 0;
		/// <summary>
		/// Look-at produced by the previous Fix; its height is the SmoothDamp start value.
		/// </summary>
		private Vector3 m_prevLookAt;

		/// <summary>
		/// Look-at before pan and clamping, kept from Update so Fix can project it to the screen.
		/// </summary>
		private Vector3 m_requestLookAt;

		private Vector2 m_heightVelocity;

		/// <summary>
		/// Frame delta saved by Update for Fix, which receives none, so Update must run first each
		/// frame.
		/// </summary>
		private float m_deltaTime;

		/// <summary>
		/// Own player's transform for ThirdPersonMode, looked up lazily until it is found.
		/// </summary>
		private Transform m_person;

		/// <summary>
		/// While MatchTime.time is below this, Update keeps the previous Position.
		/// </summary>
		private float m_freezePosEndTime;
		/// <summary>
		/// While MatchTime.time is below this, playback-speed scaling of distance and height is
		/// skipped.
		/// </summary>
		private float m_freezeDistanceEndTime;

		/// <summary>
		/// Set by the skip-state event; while true, the speed is treated as the maximum playback
		/// speed.
		/// </summary>
		private bool m_isSkip;

		private const float SafeHeight = 2.0f;
		private const float FreezeMaxTime = 2.0f;
		private const float DistanceFreezeTime = 3.0f;

		private enum Mode {
			Normal,
			AttackingLeft,
			AttackingRight,
			AttackingCenterLeft,
			AttackingCenterRight,
			AttackingCenter,
		}

		/// <summary>
		/// Mode whose preset position is used; any value other than Normal makes Direct true.
		/// </summary>
		private Mode m_mode = Mode.Normal;
		/// <summary>
		/// Last requested mode, so the random roll happens once per new request and not every
		/// frame.
		/// </summary>
		private Mode m_prevMode = Mode.Normal;
		/// <summary>
		/// Set when a roll fails; blocks further rolls until Normal has lasted AreaCtrlResetTime.
		/// </summary>
		private bool m_modeChangeRejected = false;
		/// <summary>
		/// Start of the smooth return to Normal; MinValue makes the reset count as long finished at
		/// start.
		/// </summary>
		private float m_modeResetStartTime;
		private float m_modeKeepTime;

		public VerticalCamera(MatchCameraVerticalConfig config) {
			m_config = config;
			m_modeResetStartTime = float.MinValue;

			MatchEventMan eventMan = MatchEventMan.GetInstance();
			eventMan.OnShootKicked += new MatchEventMan.OnShootKickedHandler(this.onShootKicked);
			eventMan.OnShootFailed += new MatchEventMan.OnShootFailedHandler(this.onShootFailed);
			eventMan.OnSetplayStarted += new MatchEventMan.OnSetplayStartedHandler(this.onSetplayStarted);
			eventMan.OnSkipStateChanged += new MatchEventMan.OnSkipStateChangedHandler(this.onSkipStateChanged);
		}

		public Vector3 Position { get; private set; }

		public Vector3 LookAt { get; private set; }

		public Vector2 PerspectiveOffset { get; private set; }

		public bool Direct {
			get {
				return m_mode != Mode.Normal;
			}
		}

		public MatchCameraMan Man { get; set; }

		public void Dispose() {
			MatchEventMan eventMan = MatchEventMan.GetInstance();
			// Unsubscription is skipped when GetInstance returns null.
			if (eventMan != null) {
				eventMan.OnShootKicked -= new MatchEventMan.OnShootKickedHandler(this.onShootKicked);
				eventMan.OnShootFailed -= new MatchEventMan.OnShootFailedHandler(this.onShootFailed);
				eventMan.OnSetplayStarted -= new MatchEventMan.OnSetplayStartedHandler(this.onSetplayStarted);
				eventMan.OnSkipStateChanged -= new MatchEventMan.OnSkipStateChangedHandler(this.onSkipStateChanged);
			}
		}


		/// <summary>
		/// Clears only the trace flag; the base height is reseeded when tracing next starts.
		/// </summary>
		public void Reset() {
			m_verticalTraceEnable = false;
		}

		public void Update(float deltaTime, Side targetSide, Vector3 targetPos, Vector3 currentPos, Vector3 currentLookAtTarget) {
			MatchCameraVerticalConfig config = m_config;

			// When the ball holder's side equals targetSide, PerspectiveOffset is used; otherwise
			// DefensePerspectiveOffset.
			if (MatchCommon.Common.Stats.BallPlayer.Side == targetSide) {
				PerspectiveOffset = config.PerspectiveOffset;
			} else {
				PerspectiveOffset = config.DefensePerspectiveOffset;
			}

			// Replaces targetPos with the own player's position once found; until then the passed
			// position is used.
			if (config.ThirdPersonMode) {
				if (m_person == null) {
					m_person = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(MatchCommon.Common.Data.MyAccountData.PlayerID));
				}

				if (m_person != null) {
					targetPos = m_person.position;
				}
			}

			Vector3 lookAt = config.LookAtOffset + targetPos;
			m_requestLookAt = lookAt;
			m_deltaTime = deltaTime;

			// The pan is scaled by the offense direction's x, so its sign flips with the side.
			if (m_config.PanCtrl) {
				lookAt.z -= Man.PanCtrl * SideEx.OffenseDir(targetSide).x;
			}
		
			// The height is flattened to 0 here; Fix raises it later.
			lookAt.x = Mathf.Clamp(lookAt.x, -52.63f, 52.63f);
			lookAt.z = Mathf.Clamp(lookAt.z, -34.05f, 34.05f);
			lookAt.y = 0.0f;
			LookAt = lookAt;

			// If OffenseDir returned (1,0,0) with Distance 10, a target at (20,0,5) gives
			// (10,0,5), before z is clamped to ±Side and y set to Height.
			Vector3 dir = SideEx.OffenseDir(targetSide) * config.Distance;
			Vector3 pos = targetPos - dir;

			pos.z = Mathf.Clamp(pos.z, -config.Side, config.Side);
			pos.y = config.Height;
			// Places the camera on the line from a center point through the target, t_distance
			// beyond the target.
			if (config.RoundMoving) {
				float t_height = config.Height;
				float t_distance = config.Distance;
				// Scales distance and height linearly from 0.5 at the minimum speed to 1.0 at the
				// maximum; DoubleSpeedPlayback doubles both limits.
				if (config.SyncPlaybackSpeed) {
					float playbackSpeedMax = match.playback.MatchPlaybackManager.DefaultPlaybackSpeedMax;
					float playbackSpeedMin = match.playback.MatchPlaybackManager.DefaultPlaybackSpeedMin;
					if (MatchCommon.Common.PlaybackManager.DoubleSpeedPlayback) {
						playbackSpeedMax *= 2.0f;
						playbackSpeedMin *= 2.0f;
					}

					float speed = MatchStageMan.Speed;
					if (m_isSkip) {
						speed = playbackSpeedMax;
					}

					// This guard keeps the rate's divisor nonzero.
					if (playbackSpeedMin < playbackSpeedMax) {
						speed = Mathf.Clamp(speed, playbackSpeedMin, playbackSpeedMax);

						if (MatchTime.time >= m_freezeDistanceEndTime) {
							// With min 1, max 3 and speed 2, the rate is (1/2)/2+0.5 = 0.75.
							float rate = (speed - playbackSpeedMin) / (playbackSpeedMax - playbackSpeedMin) / 2.0f + 0.5f;

							t_distance *= rate;
							t_height *= rate;
						}
					}
				}

				// Dividing by Distance recovers the offense direction's x, so the center sits
				// RoundCenterOffset along x in the attack direction.
				dir.x /= config.Distance;
				Vector3 center = new Vector3(config.RoundCenterOffset * dir.x, 0.0f, 0.0f);
				Vector3 toTarget = center - targetPos;
				float toTargetMag = Vector3.Magnitude(toTarget);
				toTarget /= toTargetMag;
				toTarget *= toTargetMag + t_distance;

				// With center (40,0,0), target (20,0,0) and t_distance 10, toTarget becomes
				// (30,0,0) and pos becomes (10,0,0).
				pos = center - toTarget;
				pos.z = Mathf.Clamp(pos.z, -config.Side, config.Side);
				pos.y = t_height;
			}

			// The requested mode starts as the current one. Normal is chosen when our team lacks
			// the ball, or the target is outside the attacking third or in the center area. With a
			// ball controller present, the left or right side area requests a preset.
			if (m_config.AreaCtrl) {
				Mode mode = m_mode;
				bool immediateChange = true;

				// 現在のフレームでの理想的な位置
				Vector3 requestCoord = targetPos.GetOffenseCoordinate(targetSide);

				if (MatchCommon.Common.Stats.BallPlayer.Side != TeamTargetEx.GetSide(TeamTarget.Our)) {
					mode = Mode.Normal;

				} else if (!requestCoord.x.IsAttackingThird() || requestCoord.z.IsCenterArea()) {
					mode = Mode.Normal;
				
				} else {
					// カメラ位置指定
					match.playback.PlayerController pc = MatchCommon.Common.PlaybackManager.GetPlayerCtrl(MatchCommon.Common.Stats.BallPlayer);
					if (pc == null || pc.BallCtrl == null) {
						// nop
					} else if (requestCoord.z.IsLeftSideArea()) {
						mode = Mode.AttackingLeft;
						immediateChange = false;
					} else if (requestCoord.z.IsRightSideArea()) {
						mode = Mode.AttackingRight;
						immediateChange = false;
					}

				}

				// Reached when the mode was carried over unchanged; close to the point below in
				// offense coordinates it falls back to Normal.
				if (mode != Mode.Normal && immediateChange && m_config.AreaCtrlDisableRadius > 0.0f) {
					// ゴールの近くの場合は通常モードに移行する
					Vector3 posGoalCenter = new Vector3(52.63f, 0.0f, 0.0f);
					Vector3 posDistacne = requestCoord - posGoalCenter;
					posDistacne.y = 0.0f;
					if (Vector3.SqrMagnitude(posDistacne) < m_config.AreaCtrlDisableRadius * m_config.AreaCtrlDisableRadius) {
						mode = Mode.Normal;
					}
				}


				// A request for Normal applies at once and starts the reset timer, while a preset
				// request is accepted only if one roll is at most AreaCtrlInvokeRate.
				if (m_mode == mode) {
					// 現在の状態を維持
					m_modeKeepTime += deltaTime;
				} else if (mode == Mode.Normal) {
					// なめらかに戻す
					m_mode = mode;
					m_modeResetStartTime = MatchTime.time;
				} else {
					// モード変更を試みる

					if (m_prevMode != mode && !m_modeChangeRejected) {
						// 初回判定
						float rate = Util.Rnd(Util.RndType.Camera, 1.0f);
						if (rate <= m_config.AreaCtrlInvokeRate) {
							// モード変更を許可
							m_mode = mode;
							m_modeKeepTime = 0.0f;
						} else {
							m_modeChangeRejected = true;
						}
					}
				}
				m_prevMode = mode;

				// In Normal before the reset time ends, smoothing parameters blend from the reset
				// values toward the standard ones; once it ends, rejection clears.
				switch (m_mode) {
				default:
				case Mode.Normal:
					if (MatchTime.time - m_modeResetStartTime >= m_config.AreaCtrlResetTime) {
						m_modeChangeRejected = false;
					} else {
						// モードを戻し中
						float t = (MatchTime.time - m_modeResetStartTime) / m_config.AreaCtrlResetTime;
						float positionSmoothTime = Mathf.LerpUnclamped(m_config.AreaCtrlResetPositionSmoothTime, m_config.PositionSmoothTime, t);
						float maxPositionDampSpeed = Mathf.LerpUnclamped(m_config.AreaCtrlResetMaxPositionDampSpeed, m_config.MaxPositionDampSpeed, t);
						this.Man.SetPositionSmoothParameter(positionSmoothTime, maxPositionDampSpeed);
					}
					break;
				case Mode.AttackingLeft:
					pos = m_config.AttackingLeft.GetDrawCoordinate(targetSide);
					break;
				case Mode.AttackingRight:
					pos = m_config.AttackingRight.GetDrawCoordinate(targetSide);
					break;
				case Mode.AttackingCenterLeft:
					pos = m_config.AttackingCenterLeft.GetDrawCoordinate(targetSide);
					break;
				case Mode.AttackingCenterRight:
					pos = m_config.AttackingCenterRight.GetDrawCoordinate(targetSide);
					break;
				case Mode.AttackingCenter:
					pos = m_config.AttackingCenter.GetDrawCoordinate(targetSide);
					break;
				}
			}

			// The cap also applies to preset area positions.
			if (pos.y > config.MaxHeight) {
				pos.y = config.MaxHeight;
			}

			if (MatchTime.time < m_freezePosEndTime) {
				pos = this.Position;
			}

			Position = pos;
		}

		/// <summary>
		/// Projects the requested look-at to screen space. While tracing, the base height rises by
		/// HeightTraceSpeed per second when the point is at or above the threshold, and falls
		/// otherwise; with threshold 0.8 and screen height 1080 the limit is 864.
		/// </summary>
		public void Fix(Side targetSide, Vector3 pos, Vector3 lookAt, Camera camera) {
			Vector3 v = camera.WorldToScreenPoint(m_requestLookAt);
			if (v.z < 0.0f) {
				v.y *= -m_config.HeightTraceSpeed * m_deltaTime;
			}

			if (m_verticalTraceEnable) {
				if (lookAt.y <= 2.11f) {
					m_verticalTraceEnable = false;
				}
				if (v.y >= m_config.LookAtVerticalTraceThreshold * Util.ScreenSize.y) {
					m_verticalTraceBaseHeight += m_config.HeightTraceSpeed * m_deltaTime;
				} else {
					m_verticalTraceBaseHeight -= m_config.HeightTraceSpeed * m_deltaTime;
					if (m_verticalTraceBaseHeight < 0.0f) {
						m_verticalTraceBaseHeight = 0.0f;
					}
				}

			} else {
				if (v.y >= m_config.LookAtVerticalTraceThreshold * Util.ScreenSize.y) {
					m_verticalTraceEnable = true;
					m_verticalTraceBaseHeight = m_config.HeightTraceSpeed * m_deltaTime;
				}
			}

			// When not tracing, the look-at stays on the ground and the damping velocity resets so
			// a later trace starts from rest.
			if (!m_verticalTraceEnable) {
				m_heightVelocity = Vector3.zero;
				lookAt.y = 0.0f;
			} else {
				// Caps the base height so the traced look-at never rises above the height that was
				// passed in.
				if (m_verticalTraceBaseHeight > lookAt.y) {
					m_verticalTraceBaseHeight = lookAt.y;
				}

				lookAt.y = m_verticalTraceBaseHeight;
			}

			// Damps only the height, starting from the previous frame's value.
			if (m_config.HeightSmoothTime > 0.0f) {
				Vector2 current = new Vector2(0.0f, m_prevLookAt.y);
				Vector2 target = new Vector2(0.0f, lookAt.y);
				lookAt.y = Vector2.SmoothDamp(current, target, ref m_heightVelocity, m_config.HeightSmoothTime, m_config.MaxHeightDampSpeed, m_deltaTime).y;
			}
			m_prevLookAt = lookAt;

			// Overwrites the values from Update with the caller's position and the traced look-at.
			Position = pos;
			LookAt = lookAt;
		}

		/// <summary>
		/// A shot by our team freezes the camera position for FreezeMaxTime seconds.
		/// </summary>
		private void onShootKicked(PlayerID playerId) {
			if (playerId.Side == TeamTargetEx.GetSide(TeamTarget.Our)) {
				m_freezePosEndTime = MatchTime.time + FreezeMaxTime;
			}
		}
		/// <summary>
		/// A failed shot ends any position freeze.
		/// </summary>
		private void onShootFailed() {
			m_freezePosEndTime = 0.0f;
		}

		/// <summary>
		/// Any set play ends the position freeze. Corner kicks and throw-ins keep full distance for
		/// DistanceFreezeTime, and a throw-in also forces Normal with a fresh smooth reset.
		/// </summary>
		private void onSetplayStarted(PlayerID playerId, CSDEF.MATCH.SETPLAY cause) {
			m_freezePosEndTime = 0.0f;
			switch (cause) {
			case CSDEF.MATCH.SETPLAY.CK:
				m_freezeDistanceEndTime = MatchTime.time + DistanceFreezeTime;
				break;
			case CSDEF.MATCH.SETPLAY.THROWIN:
				m_freezeDistanceEndTime = MatchTime.time + DistanceFreezeTime;
				m_mode = Mode.Normal;
				m_modeResetStartTime = MatchTime.time;
				break;
			default:
				break;
			}
		}

		private void onSkipStateChanged(bool enable) {
			m_isSkip = enable;
		}

		[System.Diagnostics.Conditional("ENABLE_LOG")]
		private void LOG(string fmt, params object[] args) {
		}
	}
}
