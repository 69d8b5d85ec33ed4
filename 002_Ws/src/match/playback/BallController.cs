/*
 * Queues timed ball actions for match playback. Kicks, dribbles, throws, stops, position changes,
 * ownership changes and AI-target updates each become a task, made by the Ball or a local
 * coroutine, that is added to the TaskScheduler at the given time. Goal-net, anchor and skip calls
 * act at once instead. Two pieces of shared state tie the tasks together: m_importantMovingFence
 * holds back dribbles that start before the latest kick or throw target time, and the prev/post AI
 * samples are interpolated when the AI target is updated.
 */
using System.Collections.Generic;
using match.ball_physics;
using UnityEngine;
using model3d;
using match.replay;
using match.sound;
using static match.MatchCommon;

namespace match.playback
{
    internal class BallController : BaseClass
    {
        /// <summary>
        /// Receives every deferred task. The owner argument is this for dribble, stop-dribble and
        /// AI-target tasks, and null or a cast null for the rest.
        /// </summary>
        TaskScheduler m_scheduler;
        /// <summary>
        /// Kept so that an ownership change can clear the old owner's BallCtrl link before setting
        /// the new one.
        /// </summary>
        PlayerController m_ballOwner = null;

        /// <summary>
        /// Largest target time of any kick or throw started so far; a dribble starting before it is
        /// ignored. Reset and SetAITargetEnable set it back to 0.
        /// </summary>
        float m_importantMovingFence = 0;

		// AI再計算結果
		Vector3 m_prevAIPos;
		/// <summary>
		/// SetAITarget shifts the post sample into prev and stores the new one in post, so
		/// interpolation always spans the last two samples.
		/// </summary>
		Vector3 m_prevAIVelocity;
		float m_prevAITime;

		Vector3 m_postAIPos;
		Vector3 m_postAIVelocity;
		float m_postAITime;

		/// <summary>
		/// Negative spin magnitude passed to the solver for spinning orbits.
		/// </summary>
		private const float AngulerVelocity = -1000;		// 3.14 * 10 〜 6 * 10 = 1000
        /// <summary>
        /// Spin magnitude used when the orbit is NoRotate.
        /// </summary>
        private const float NonSpinAngulerVelocity = -100;

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        BallController(TaskScheduler scheduler, Ball ball)
        {
            m_scheduler = scheduler;
            Ball = ball;
        }

        public Ball Ball { get; private set; }

        public Vector3 MoveFrom { get;private set; }

        // factory
        static public BallController Create(TaskScheduler scheduler, Ball ball)
        {
            return new BallController(scheduler, ball);
        }

        /// <summary>
        /// Only moves ball time forward. For example, with CurrentTime 5, Skip(3) leaves it at 5.
        /// </summary>
        public void Skip(float time)
        {
            if (Ball.CurrentTime >= time) return;
            Ball.CurrentTime = time;
        }

        /// <summary>
        /// Waits for the goal net to settle, disables it, then clears the fence and the AI target
        /// so the next action starts fresh.
        /// </summary>
        public void Reset()
        {
            var ball = Ball;
            var goalnet = ball.GoalNet;
            if (goalnet != null)
            {
                goalnet.WaitStable();
                goalnet.InToOut = false;
                goalnet.Enable = false;
            }
            m_importantMovingFence = 0;
            ball.SetAITargetEnable(false);
        }

        public void AttachGoalNet(GoalNetComponent goalnet)
        {
            Ball.GoalNet = goalnet;
            goalnet.InToOut = false;
        }

        /// <summary>
        /// The handler runs at the scheduled time and reads the goal net then; if none is attached
        /// it does nothing. A scored hit sets InToOut and the large net sound, otherwise the small
        /// one.
        /// </summary>
        public void SetGoalNetHitDirection(float time, bool scored)
        {
            var handler = Ball.CreateUpdateTask(time, (BallAfterUpdateHandlerArgs args) =>
            {
                var goalnet = Ball.GoalNet;
                if (goalnet == null) return true;
                goalnet.InToOut = scored;
                if (scored)
                {
                    Ball.GoalNetHitSE = "se_m_goal_net_l";
                }
                else
                {
                    Ball.GoalNetHitSE = "se_m_goal_net_s";
                }

                return true;
            });
            m_scheduler.AddTask(time, 0, (object) null, handler);
        }
        /// <summary>
        /// Does nothing when no goal net is attached; playSe decides whether net hits play a sound.
        /// </summary>
        public void SetGoalNetHitEnable(bool playSe)
        {
            if (Ball.GoalNet != null)
            {
                Ball.GoalNet.Enable = true;
                Ball.EnableGoalNetHitSE = playSe;
            }
        }

        /// <summary>
        /// Clearing the fence here means a later dribble is no longer held back by an earlier kick
        /// or throw.
        /// </summary>
        public void SetAITargetEnable(bool enable)
        {
            m_importantMovingFence = 0;
            Ball.SetAITargetEnable(enable);
        }

        /// <summary>
        /// Both values are evaluated when the task runs, so they use the AI samples stored by then,
        /// not the ones present at scheduling.
        /// </summary>
        public void UpdateAITarget(float time)
        {
            m_scheduler.AddTask(time, 0, this, () =>
            {
                Ball.SetAITarget(GetAITargetPos(time), getAITargetVelocity(time));
            });
        }

        public void SetAITarget(float time, Vector3 pos, Vector3 velocity)
        {
            // Runs the sample shift one 1/30 s frame early, clamped at 0. For example, time 0.02
            // gives a task time of 0.
            float targetTime = time - 0.033333335f;
            if (targetTime < 0) { targetTime = 0; }
            m_scheduler.AddTask(targetTime, 0, this, () =>
            {
				m_prevAITime = m_postAITime;
				m_prevAIPos = m_postAIPos;
				m_prevAIVelocity = m_postAIVelocity;

				m_postAITime = time;
				m_postAIPos = pos;
				m_postAIVelocity = velocity;
			});
        }

		/// <summary>
		/// rate = (time - prevTime) / delta. For example, prev 1.0, post 1.5 and time 1.25 give
		/// rate 0.5. Vector3.Slerp clamps rate to 0..1 and interpolates direction and length about
		/// the origin rather than along a straight line.
		/// </summary>
		public Vector3 GetAITargetPos(float time)
		{
			float delta = m_postAITime - m_prevAITime;
            // delta is not positive until two samples with increasing times exist.
            if (delta <= 0) return m_prevAIPos; // <! this case means that the time is before next echo turn.
			float rate = (time - m_prevAITime) / delta;

			return Vector3.Slerp(m_prevAIPos, m_postAIPos, rate);
		}

		/// <summary>
		/// Same interpolation as GetAITargetPos, applied to the velocity samples.
		/// </summary>
		private Vector3 getAITargetVelocity(float time)
		{
            float delta = m_postAITime - m_prevAITime;
            if (delta <= 0) return m_prevAIVelocity; // <! this case means that the time is before next echo turn.

            float rate = (time - m_prevAITime) / delta;
            return Vector3.Slerp(m_prevAIVelocity, m_postAIVelocity, rate);
        }

        public void SetAnchor(IBallAnchor anchor)
        {
            Ball.Anchor = anchor;
        }

        public bool IsAnchored
        {
            get{ return Ball.IsAnchored; }
        }

        public void SetBallFree(float time)
        {
            // An invalid ID means no owner. Both ownership calls queue with -1, where the other
            // tasks here use 0.
            var task = setBallOwnerTask(time, PlayerID.InvalidID);
            m_scheduler.AddTask(time, -1, null, task);
        }

        public void SetBallOwner(float time, PlayerID playerId)
        {
            var task = setBallOwnerTask(time, playerId);
            m_scheduler.AddTask(time, -1, null, task);
        }

        /// <summary>
        /// Applies the ownership change once, when the scheduler reaches it, and then ends.
        /// </summary>
        IEnumerator<object> setBallOwnerTask(float time, PlayerID playerId)
        {
            SetBallOwnerImmediatery(playerId);
            yield break;
        }

        /// <summary>
        /// Always disables the AI target first, even when the owner does not change. An invalid ID
        /// also drops the anchor and leaves ctrl null. Stats.BallPlayer is written only for valid
        /// IDs, so freeing the ball keeps the last player.
        /// </summary>
        public void SetBallOwnerImmediatery(PlayerID playerId)
        {
            SetAITargetEnable(false);

            PlayerController ctrl = null;
            if (!playerId.IsValid)
            {
                SetAnchor(null);
            }
            else
            {
                ctrl = Common.PlaybackManager.GetPlayerCtrl(playerId);
            }

            if (m_ballOwner == ctrl) return;

            if (m_ballOwner != null)
            {
                m_ballOwner.BallCtrl = null;
            }
            if (ctrl != null)
            {
                ctrl.BallCtrl = this;
            }
            m_ballOwner = ctrl;
            if (playerId.IsValid)
            {
                Common.Stats.BallPlayer = playerId;
            }
        }

        public void SetPosition(float time, Vector3 pos, Quaternion rot)
        {
            var ball = Ball;
            var task = ball.CreateSetPositionTask(time, pos, rot);
            m_scheduler.AddTask(time, 0, null, task);
        }

        public void Stop(float time)
        {
            addStopTask(time, null);
        }

        /// <summary>
        /// Trap is the same as Stop.
        /// </summary>
        public void Trap(float time)
        {
            Stop(time);
        }

        public void StopDribble(float time)
        {
            // Passes this as owner, matching Dribble.
            addStopTask(time, this);
        }

        void addStopTask(float time, object owner)
        {
            var ball = Ball;
            var task = ball.CreateStopTask(time);
            m_scheduler.AddTask(time, 0, owner, task);
        }

        public void Kick(float time, float targetTime, Vector3 targetPos, BallOrbit orbit)
        {
            var task = createMoveTask(time, targetTime, targetPos, orbit, BallMoveType.Kick);
            m_scheduler.AddTask(time, 0, null, task);
        }


        public void Dribble(float time, float targetTime, Vector3 targetPos, BallOrbit orbit)
        {
            var task = createMoveTask(time, targetTime, targetPos, orbit, BallMoveType.Dribble);
            m_scheduler.AddTask(time, 0, this, task);
        }

        public void Throw(float time, float targetTime, Vector3 targetPos, BallOrbit orbit)
        {
            var task = createMoveTask(time, targetTime, targetPos, orbit, BallMoveType.Throw);
            m_scheduler.AddTask(time, 0, null, task);
        }

        /// <summary>
        /// The handler runs when the move starts. It lifts the target to a minimum height, applies
        /// state for the move type, reports the change to the event manager and replay, and then
        /// sets the solver's velocity and spin.
        /// </summary>
        IEnumerator<object> createMoveTask(float time, float targetTime, Vector3 targetPos, BallOrbit orbit, BallMoveType moveType)
        {
            var ball = Ball;
            return ball.CreateUpdateTask(time, (StartMoveBallHandlerArgs args) =>
            {
                // For example, a ground target with y 0 becomes 0.11.
                if (targetPos.y < 0.11f)
                {
                    targetPos.y = 0.11f;
                }

                switch (moveType)
                {
                    case BallMoveType.Kick:
                    default:
                        // The fence only grows, so an earlier kick with a later target time keeps
                        // its fence.
                        if (m_importantMovingFence < targetTime)
                        {
                            m_importantMovingFence = targetTime;
                        }
                        Ball.SetAITargetEnable(true);
                        Ball.CorrectPitch = false;
                        break;
                    case BallMoveType.Throw:
                        if (m_importantMovingFence < targetTime)
                        {
                            m_importantMovingFence = targetTime;
                        }
                        Ball.Anchor = null;
                        Ball.SetAITargetEnable(true);
                        Ball.DisableAITargetHeight();
                        Ball.CorrectPitch = false;
                        break;
                    case BallMoveType.Dribble:
                        // A dribble starting before the fence returns here without a sound, event,
                        // velocity or spin.
                        if (time < m_importantMovingFence)
                        {
                            return true;
                        }

                        Ball.CorrectPitch = true;
                        float sqrDist = (ball.CurrentPos - targetPos).sqrMagnitude;
                        string se;
                        // A target more than 4 units away plays the long-dribble sound.
                        if (sqrDist > 16.0f)    // 4.0^2
                        {
                            se = "se_m_ball_dribble_l";
                        }
                        else
                        {
                            // 短ドリ
                            se = "se_m_ball_dribble_s";
                        }
                        // Does not restart a dribble sound that is still playing.
                        if (!MatchSoundMan.IsSEPlaying(se))
                        {
                            MatchSoundMan.PlaySE(se, false);
                        }
                        break;
                }
                MatchEventMan.GetInstance().InvokeBallMoveTypeChanged(moveType);

                ReplayData replayData = Common.PlaybackManager.ReplayData;
                if (replayData != null)
                {
                    replayData.SetEvent(time, match.replay.EventType.BallMoveTypeChanged, PlayerID.InvalidID, (long)moveType);
                }

                var solver = args.Solver;
                MoveFrom = ball.CurrentPos;
                // Measured from the ball's own current time. A non-positive value snaps the ball
                // to the target with zero velocity and leaves its spin as it was.
                var deltaTime = targetTime - ball.CurrentTime;
                if (deltaTime <= 0)
                {
                    solver.SetTransform(targetPos, solver.Rot);
                    solver.SetVelocity(Vector3.zero);
                    return true;
                }
                if (orbit == BallOrbit.NoRotate)
                {
                    Ball.NonSpinningBall = true;
                } else {
                    Ball.NonSpinningBall = false;
                }

                // 転がるときは速度を計算しやり直す
                Vector3 velocity = orbit == BallOrbit.Grounder ?
                        // 前方向のみ（発射角度0度）を考慮して計算ないと狙いが糞みたいになってしまう
                        (ball.CurrentPos.y > 0.5f) ?
                                solver.CalcMovingVelocityOnTime(ball.CurrentPos, targetPos, deltaTime) :
                                solver.CalcRollingVelocityOnTime(ball.CurrentPos, targetPos, deltaTime) :
                        solver.CalcMovingVelocityOnTime(ball.CurrentPos, targetPos, deltaTime);

                // A grounder uses the rolling solution only when the ball is at or below 0.5
                // height; above that it uses the moving solution, as all other orbits do.
                solver.SetVelocity(velocity);

                // 回転軸は2次元の移動方向に対して垂直に配置
                Vector3 dir = (targetPos - ball.CurrentPos);
                // The spin axis (dir.z, 0, -dir.x) lies flat and is perpendicular to the move. For
                // example, dir (1, 0, 0) gives the axis (0, 0, -1).
                float angulerVelocity = NonSpinAngulerVelocity;
                if (Ball.NonSpinningBall)
                {
                    angulerVelocity = NonSpinAngulerVelocity;
                } else
                {
                    angulerVelocity = AngulerVelocity;
                }
                // Whenever the x and z parts are equal, including a purely vertical move, the axis
                // falls back to Vector3.right.
                if (dir.x != dir.z)
                {
                    solver.SetAngulerVelocity(Vector3.Normalize(new Vector3(dir.z, 0, -dir.x)), angulerVelocity);
                }
                else
                {
                    // 横方向に回転してしまうと上下が入れ替わるため回避
                    solver.SetAngulerVelocity(Vector3.right, angulerVelocity);
                }
                return true;
            });
        }

        public float CurrentTime
        {
            get { return Ball.CurrentTime; }
        }

        // log
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        static void LOG(string fmt, params object[] args)
        {
        }

        /// <summary>
        /// Like the other log helpers here, the body is empty and calls are removed unless
        /// MATCH_ENABLE_LOG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        static void LOG_REQ(string method, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        static void LOG_ACTION(string method, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void ACTION(string method, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void INFO(string method, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        static void LOG_MOVE(string fmt, params object[] args)
        {
        }

        /// <summary>
        /// Calls are also dropped unless MATCH_ENABLE_LOG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        public void DebugOwner(PlayerID playerId)
        {
        }
    }
}
