/*
 * Defines a cut as a length plus timed hit intervals, and plays it. UpdateDelta moves Time
 * forward, stopping at EndTime, and raises OnEventStart and OnEventEnd for each hit whose start or
 * end falls inside the step. The player always reports itself ready.
 */
using System;
using UnityEngine;

namespace match.cutscene {
	/// <summary>
	/// カットシーンの出来事 (効果音、エフェクト...) の区間
	/// </summary>
	[Serializable]
	internal class CutSceneHit {
		public float StartTime;
		public float EndTime;
	}

	/// <summary>
	/// カットシーンの1カット: 長さと、その間の出来事
	/// </summary>
	[CreateAssetMenu(fileName = "new - CutSceneTake", menuName = "Wscs/Match/カットシーン/テイク")]
	internal class CutSceneTake : DisposableScriptableObject {
		public float EndTime;
		public CutSceneHit[] Hits = new CutSceneHit[0];
	}

	/// <summary>
	/// 1カットの再生: 時間を進め、出来事の始まりと終わりを知らせる. 描画が無いので準備は要らない
	/// </summary>
	internal class CutSceneTakePlayer : IDisposable {
		public event CutScenePlayer.EventStartHandler OnEventStart;
		public event CutScenePlayer.EventEndHandler OnEventEnd;

		private CutSceneTakePlayer(CutSceneTake take) {
			Take = take;
		}

		public CutSceneTake Take { get; private set; }
		public float Time { get; private set; }
		public bool IsReady { get { return true; } }
		public bool IsFinished { get; private set; }

		public static CutSceneTakePlayer Create(CutSceneTake take, CutScenePlayer.TargetObjectSelector selector, bool mirrorLeftRight, bool mirrorHomeAway, bool allowScaling) {
			return new CutSceneTakePlayer(take);
		}

		public void Dispose() {
			Take = null;
			OnEventStart = null;
			OnEventEnd = null;
		}

		/// <summary>
		/// deltaTime 秒進める. 戻り値は進めた時間 (カットの終わりで止まる)
		/// </summary>
		public float UpdateDelta(float deltaTime) {
			if (IsFinished) {
				return 0.0f;
			}
			float prev = Time;
			// Example: Time 0.9, delta 0.2 and EndTime 1.0 give next 1.0; the call returns 0.1 and
			// sets IsFinished.
			float next = Mathf.Min(prev + deltaTime, Take.EndTime);
			foreach (CutSceneHit hit in Take.Hits) {
				// Starts use [prev, next) and ends use (prev, next], so a boundary time is
				// reported in exactly one step and a zero-length step reports nothing.
				if (OnEventStart != null && prev <= hit.StartTime && hit.StartTime < next) {
					OnEventStart(hit);
				}
				if (OnEventEnd != null && prev < hit.EndTime && hit.EndTime <= next) {
					OnEventEnd(hit);
				}
			}
			Time = next;
			IsFinished = Time >= Take.EndTime;
			return next - prev;
		}
	}
}
