/*
 * Turns one player's playback commands into timed placements. Each action that changes position
 * hands a closure to the shared TaskScheduler, which sets the player's position and heading when
 * the action's key or end time is reached. The last heading is kept in m_rotY, so placements
 * without an explicit angle keep it when the player does not move.
 */
using System;
using UnityEngine;

namespace match.playback
{
	using behavior;

	/// <summary>
	/// 選手1人の再生制御: エンジンの出力 (移動、キック、トラップ...) を選手の位置・向きに反映する.
	/// 描画もアニメーションも無いので、各動作はその終わりの時刻に行き先の位置と向きへ置く
	/// </summary>
	internal class PlayerController : IDisposable
	{
		private TaskScheduler m_scheduler;
		private float m_rotY;

		public Player Player { get; private set; }
		public BallController BallCtrl { get; set; }
		public PlayerLookAtControl LookAtCtrl { get; set; }
		public bool IsKeeper { get; set; }

		private PlayerController(TaskScheduler scheduler, MatchPlaybackManager man, Player player, PlayerID playerId)
		{
			m_scheduler = scheduler;
			Player = player;
		}

		public static PlayerController Create(TaskScheduler scheduler, MatchPlaybackManager man, Player player, PlayerID playerId)
		{
			return new PlayerController(scheduler, man, player, playerId);
		}

		public void Dispose()
		{
			Player = null;
			BallCtrl = null;
			LookAtCtrl = null;
		}

		/// <summary>
		/// キックオフの前に戻す. 視線・体の向き・セットプレー・モーションの指定は、描画が無いので持たない
		/// </summary>
		public void Reset(float time, int motionId)
		{
		}

		/// <summary>
		/// 予定の動作を今の時刻まで飛ばす: 位置は予定どおり置かれるので、ここで残すものは無い
		/// </summary>
		public void Skip(float time)
		{
		}

		/// <summary>time の時点で選手を pos、向き rotY (度) に置く</summary>
		private void placeAt(float time, Vector3 pos, float rotY)
		{
			m_scheduler.AddTask(time, 0, this, () =>
			{
				m_rotY = rotY;
				// The task checks Player when it fires, because Dispose can clear it before then.
				if (Player != null)
				{
					Player.SetPosition(pos, rotY);
				}
			});
		}

		private void placeAt(float time, Vector3 pos)
		{
			m_scheduler.AddTask(time, 0, this, () =>
			{
				if (Player != null)
				{
					// The heading comes from the travel direction measured when the task runs, not
					// when it was scheduled, and a move under 0.01 units (0.0001 squared) keeps
					// the previous heading. Example: moving from (0,0,0) to (1,0,1) gives
					// Atan2(1,1) = 45 degrees.
					Vector3 dir = pos - Player.CurrentPos;
					if (dir.sqrMagnitude > 0.0001f)
					{
						m_rotY = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
					}
					Player.SetPosition(pos, m_rotY);
				}
			});
		}

		public void MoveStart(float startTime, float targetTime, Vector3 targetPos, bool isContinue, int speed, bool isDelay, bool isCutin,
			bool isMatchUpWin, BodyDirTarget bodyDirTarget, Vector3 bodyDirTargetPos, KeeperMoveParameters.PostureType keeperPosture, bool isKeeper)
		{
			// IsKeeper is set at once here, while SetKeeper defers the change to its time.
			IsKeeper = isKeeper;
			placeAt(targetTime, targetPos);
		}

		public void MoveUpdate(float startTime, float targetTime, Vector3 targetPos, bool isContinue, int speed, bool isDelay, bool isCutin,
			bool isMatchUpWin, BodyDirTarget bodyDirTarget, Vector3 bodyDirTargetPos, KeeperMoveParameters.PostureType keeperPosture, bool isKeeper)
		{
			// An update is handled exactly like a start, scheduling another placement at the new
			// target time.
			MoveStart(startTime, targetTime, targetPos, isContinue, speed, isDelay, isCutin, isMatchUpWin, bodyDirTarget, bodyDirTargetPos, keeperPosture, isKeeper);
		}

		public void MoveEnd(float time)
		{
		}

		/// <summary>移動中に受けるボールの行き先. ボールの動きは BallController が持つ</summary>
		public void SetBallTarget(float startTime, float ballTargetTime, Vector3 ballTargetPos)
		{
		}

		public void PlayMotion(float startTime, int motionId, Vector3 targetPos, float targetRotY)
		{
			placeAt(startTime, targetPos, targetRotY);
		}

		public void Turn(float startTime, float endTime, BodyDirTarget bodyDirTarget, Vector3 bodyDirTargetPos, bool isKeeper)
		{
		}

		public void SetLookAtTarget(float time, LookAtTarget target)
		{
		}

		public void SetBodyDirTarget(float time, BodyDirTarget target, Vector3 pos)
		{
		}

		public void UpdateLookAt(float deltaTime, Vector3 ballPos)
		{
			if (LookAtCtrl != null)
			{
				LookAtCtrl.UpdateDelta(deltaTime);
			}
		}

		public void UpdateIdleParameters(float time)
		{
		}

		public void SetKeeper(float time, bool isKeeper)
		{
			// Deferred through the scheduler, so IsKeeper keeps its old value until time is
			// reached.
			m_scheduler.AddTask(time, 0, this, () => { IsKeeper = isKeeper; });
		}

		public void StartSetplay(float keyFrame, bool isKickOff)
		{
		}

		public void EndSetplay(float keyFrame)
		{
		}

		/// <summary>ボールを骨に付ける. ボールの持ち主は BallController が持つ</summary>
		public void AttachBall(float time, string boneName1, string boneName2)
		{
		}

		public void KickBall(float startTime, float keyFrameTime, float kickSpan, Vector3 kickToPos, BallOrbit orbit, Vector3 kickFromPos,
			KickParameters.RangeType kickRange, BallActionType kickType, KickParameters.ImpactType kickImpact, BallPlayType directPlayType,
			bool isKick, FixedActionParameters.ActionType actionType)
		{
			Vector3 dir = kickToPos - kickFromPos;
			// Faces from kickFromPos toward kickToPos, keeping the last heading when the two are
			// nearly the same point.
			float rotY = dir.sqrMagnitude > 0.0001f ? Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg : m_rotY;
			// The position is the player's own predicted position at the key frame, or kickFromPos
			// when there is no player.
			placeAt(keyFrameTime, Player != null ? Player.GetFuturePos(keyFrameTime) : kickFromPos, rotY);
		}

		public void Trap(float startTime, float keyFrameTime, Vector3 targetPos, float rotY, bool isSucceeded)
		{
			placeAt(keyFrameTime, targetPos, rotY);
		}

		public void Steal(float startTime, float keyFrameTime, Vector3 targetPos, float rotY, bool isSucceeded)
		{
			placeAt(keyFrameTime, targetPos, rotY);
		}

		public void Sliding(float startTime, float keyFrameTime, Vector3 targetPos, bool isKeyFrame)
		{
			placeAt(keyFrameTime, targetPos);
		}

		public void Tumble(float startTime, float endTime, Vector3 targetPos)
		{
			// Tumble and Stumble place the player at the end time, with the heading taken from the
			// travel direction.
			placeAt(endTime, targetPos);
		}

		public void StumbleTrap(float startTime, float keyFrameTime, Vector3 targetPos, float targetRotY)
		{
			placeAt(keyFrameTime, targetPos, targetRotY);
		}

		public void Stumble(float startTime, float endTime, Vector3 targetPos, float recoverTime)
		{
			placeAt(endTime, targetPos);
		}

		public void Throwin(float startTime, bool isBallThrown, float keyFrameTime, Vector3 targetPos, ThrowinParameters.RangeType range, Vector3 throwPos)
		{
			// A throw-in places the player at the throw position at the start time, not at the key
			// frame.
			placeAt(startTime, throwPos);
		}

		public void WallJump(float startTime, float keyFrameTime, Vector3 targetPos, float endTime, bool isDefense, bool isSucceeded)
		{
			placeAt(keyFrameTime, targetPos);
		}

		public void Feint(float startTime, float endTime, Vector3 targetPos, FixedFeintParameters.FeintType type)
		{
			placeAt(endTime, targetPos);
		}
	}
}
