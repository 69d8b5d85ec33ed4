/*
 * Plays a CutScene's takes one after another, wrapping each take in a CutSceneTakePlayer. Callers
 * obtain it through Create and call UpdateDelta each frame. UpdateDelta first checks IsReady,
 * which waits for a pending preparation task, builds a player for the current take when none
 * exists or the last one finished, and advances the take index. Event handlers registered here are
 * attached to each take player as it is built, and OnTakeStart fires just before. A null scene
 * makes the player finished at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace match.cutscene {
	internal class CutScenePlayer : System.IDisposable{

		public const float FrameRate = 30.0f;

		private CutScene m_cutScene;
		private CutSceneTakePlayer m_player;

		private int m_takeNo;

		private bool m_mirrorLeftRight;
		private bool m_mirrorHomeAway;
		private bool m_allowScaling;

		public delegate void TakeStartHandler(CutSceneTake take, int takeNo);
		public event TakeStartHandler OnTakeStart;
		public delegate void EventStartHandler(CutSceneHit hit);
		public event EventStartHandler OnEventStart;
		public delegate void EventEndHandler(CutSceneHit hit);
		public event EventEndHandler OnEventEnd;

		/// <summary>
		/// Preparation for the current take; IsReady returns false until it completes.
		/// </summary>
		private waitable_task.Task m_task;
		/// <summary>
		/// Preparation for the following take, moved into m_task when the current take player
		/// finishes.
		/// </summary>
		private waitable_task.Task m_nextTask;
		private TargetObjectSelector m_selector;

		public const string CameraObjectName = "camera anim";

		/// <summary>
		/// Maps a track target to a scene Transform; passed unchanged to every take player.
		/// </summary>
		public delegate Transform TargetObjectSelector(CutSceneTrackTarget target);

		private CutScenePlayer(CutScene scene, TargetObjectSelector selector, bool mirrorLeftRight, bool mirrorHomeAway, bool allowScaling) {
			if(scene == null) {
				this.IsFinished = true;
				return;
			}

			m_cutScene = scene;
			m_selector = selector;
			m_mirrorLeftRight = mirrorLeftRight;
			m_mirrorHomeAway = mirrorHomeAway;
			m_allowScaling = allowScaling;
			m_task = this.prepareTakeAsync();
		}

		public bool IsFinished { get; private set;}
		public bool Loop { get; set;}
		public CutSceneTake CurrentTake {
			get {
				if (m_player == null) {
					return null;
				}
				return m_player.Take;
			}
		}

		public float CurrentTakeTime {
			get {
				if (m_player == null) {
					return 0.0f;
				}
				return m_player.Time;
			}
		}

		/// <summary>
		/// This getter changes state: it disposes a completed task, replaces a finished take player
		/// and may set IsFinished. It returns true once no take remains.
		/// </summary>
		public bool IsReady {
			get {
				if (m_task != null) {
					if (!m_task.IsCompleted) {
						return false;
					}
					Util.Dispose(ref m_task);
				}

				if (m_player == null || m_player.IsFinished) {
					Util.Dispose(ref m_player);
					m_player = this.createPlayer();
					if (m_player == null) {
						this.IsFinished = true;
						return true;
					}
					// The index moves past the take just built, so the next preparation and the
					// next createPlayer target the following take.
					m_takeNo++;
					m_nextTask = this.prepareTakeAsync();
				}

				return m_player.IsReady;
			}
		}

		public void Dispose(){
	
			Util.Dispose(ref m_task);
			Util.Dispose(ref m_nextTask);
			Util.Dispose(ref m_player);
		}


		public static CutScenePlayer Create(CutScene scene, TargetObjectSelector selector, bool mirrorLeftRight = false, bool mirrorHomeAway = false, bool allowScaling = true) {
			var ret = new CutScenePlayer(scene, selector, mirrorLeftRight, mirrorHomeAway, allowScaling);
			return ret;
		}

		// シーンプレイヤーを進める(単位:秒)
		// 戻り値は、再生した時間
		// 戻り値が負の場合は、準備が完了していない
		public float UpdateDelta(float deltaTime) {
			// IsReady runs first because it creates the take player used below.
			if (!this.IsReady) {
				return float.MinValue;
			}

			// After the last take the whole delta counts as played.
			if (this.IsFinished) {
				return deltaTime;
			}
				
			float ret = m_player.UpdateDelta(deltaTime);
			// When the take ends, the next preparation becomes the task that IsReady waits on
			// before building the next player.
			if (m_player.IsFinished) {
				m_task = m_nextTask;
				m_nextTask = null;
			}
			return ret;
		}

		/// <summary>
		/// When the index has passed the last take and Loop is set, it resets to 0 so the next
		/// createPlayer restarts from the first take. Without Loop, createPlayer returns null and
		/// playback ends.
		/// </summary>
		private waitable_task.Task prepareTakeAsync() {
			if (m_cutScene == null) {
				return null;
			}

			if (m_takeNo >= m_cutScene.Takes.Length) {
				if (!this.Loop) {
					return null;
				}
				// wrap
				m_takeNo = 0;
			}

			return null;
		}

		private System.Collections.Generic.IEnumerator<object> prepareTakeAsync(CutSceneTake take) {
			yield break;
		}

		private CutSceneTakePlayer createPlayer() {

			if (m_cutScene == null) {
				return null;
			}
				
			if (m_takeNo >= m_cutScene.Takes.Length) {
				return null;
			}

			var take = m_cutScene.Takes[m_takeNo];

			if (this.OnTakeStart != null) {
				this.OnTakeStart(take, m_takeNo);
			}

			var player = CutSceneTakePlayer.Create(take, m_selector, m_mirrorLeftRight, m_mirrorHomeAway, m_allowScaling);
			// Delegates are copied here, so handlers added after this point reach only later
			// takes.
			if (this.OnEventStart != null) {
				player.OnEventStart += this.OnEventStart;
			}
			if (this.OnEventEnd != null) {
				player.OnEventEnd += this.OnEventEnd;
			}

			return player;
		}

		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void LOG(string format, params object[] args) {
		}
		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string format, params object[] args) {
		}
	}

}
