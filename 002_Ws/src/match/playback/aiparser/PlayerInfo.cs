/*
 * Holds one player's parser-side state and turns parser calls into PlayerAIMessages pushed to the
 * shared AIMessageQueue. Each new move first cuts the previous one at the current time and
 * position; the IsMoving, pending-end and last-stop fields decide whether the next move starts
 * fresh or continues. Body-direction changes are recorded and either sent by TurnIfNeed or
 * FixFrameEnd or carried inside the next move message. PlayMotion, an Action, schedules a motion
 * when it ends and restarts any movement it interrupted.
 */
using match.playback.behavior;
using System;
using UnityEngine;

namespace match.playback.aiparser
{
    internal class PlayMotion : Action
    {
        #region private
        private int m_id;
        /// <summary>
        /// Cuts any running move at aiTime, then schedules the motion from m_startTime for its
        /// length, keyed at its start. Position and rotation are captured now, not at invoke. If a
        /// move was cut, movement restarts at the motion's end without unlocking body direction.
        /// </summary>
        private void commit(float aiTime)
        {
            var info = m_info;
            var last = info.BreakMoving(aiTime);

            var targetPos = info.Pos;
            var targetRotY = info.RotY;
            var time = m_startTime;
            var endTime = m_startTime + GetMotionLength(m_id);

            var message = new ActionPlayerAIMessage(
                time,
                time,
                endTime,
                info.PlayerID,
                (startTime, keyFrameTime, endTime2, args, ctrl) =>
                {
                    ctrl.PlayMotion(startTime, m_id, targetPos, targetRotY);
                });
            m_queue.Push(message);

            if (last != null)
            {
                info.RestartMove(endTime, false);
            }
        }
        #endregion

        public PlayMotion(PlayerInfo info, AIMessageQueue queue, float aiTime, int id)
            : base(info, queue, aiTime)
        {
            m_id = id;
        }

        public override void EndAction(float aiTime)
        {
            commit(aiTime);
        }
    }
}

namespace match.playback.aiparser
{
    internal class PlayerInfo
    {
        /// <summary>
        /// Fired once when the current action is replaced; all handlers are then dropped.
        /// </summary>
        public event OnPostActionHandler OnPostAction;
        public delegate void OnPostActionHandler(float aiTime);

        #region private
        #region parents
        Vector3 m_pos;
        float m_rot;
        Action m_action;
        /// <summary>
        /// Refreshes m_pos and m_rot; Pos and RotY call it on every read.
        /// </summary>
        System.Action m_updateAIPos;
        AIMessageQueue m_messageQueue;
        /// <summary>
        /// Most recent stop pushed by MoveStop, kept so that a Move shortly after can cancel it.
        /// </summary>
        MoveStopAIMessage m_lastStopMessage;
        /// <summary>
        /// Set when MoveEnd arrives for a time other than the current move's start; Move clears
        /// IsMoving if the next move comes more than 0.1 later.
        /// </summary>
        bool m_isMoveEndPending;
        float m_moveEndTime;
        #endregion
        #region move
        public bool IsMovePending;
        #endregion
        #region bodyDir
        bool m_bodyDirTargetDirty;
        #endregion
        #region action
        #region playerAIParameters
        bool IsDirectPlay;
        #endregion
        #endregion
        #endregion

        public PlayerInfo(PlayerID playerId, AIMessageQueue messageQueue, System.Action updateAIPos)
        {
            PlayerID = playerId;
            m_messageQueue = messageQueue;
            m_updateAIPos = updateAIPos;

            BodyDirTarget = BodyDirTarget.MovingDestination;
            SkippedIdleType = IdleType.Normal;
        }

        public PlayerID PlayerID { get; private set; }

        public Action Action { get { return m_action; } }

        #region
        public Vector3 Pos { get { m_updateAIPos(); return m_pos; } set { m_pos = value; } }
        public float RotY { get { m_updateAIPos(); return m_rot; } set { m_rot = value; } }
        #endregion

        #region Move
        public MovePlayerAIMessage MoveMessage { get; private set; }
        public bool IsMoving { get; private set; }

        public bool IsKeeper { get; private set; }
        public bool MayKeeper { get; private set; }
        /// <summary>
        /// Raised by SetMoveStyle on any change; this class never clears it.
        /// </summary>
        public bool MoveTargetDirty;
        public Vector3 MoveTargetAI;
        public Vector3 TargetPos { get; private set; }
        public float TargetTime { get; private set; }
        public int MoveSpeed { get; private set; }
        public bool IsDelay { get; private set; }
        public bool IsCutin { get; private set; }
        public bool IsMatchUpWin;
        public KeeperMoveParameters.PostureType KeeperPosture { get; private set; }

        /// <summary>
        /// The values are only read by the next MovePlayerAIMessage; MayKeeper stays true once the
        /// player has been a keeper.
        /// </summary>
        public void SetMoveStyle(int moveSpeed, bool isDelay = false, bool isKeeper = false, KeeperMoveParameters.PostureType keeperPosture = KeeperMoveParameters.PostureType.High, bool isCutin = false)
        {
            if (MoveSpeed != moveSpeed)
            {
                MoveSpeed = moveSpeed;
                MoveTargetDirty = true;
            }
            if (IsDelay != isDelay)
            {
                IsDelay = isDelay;
                MoveTargetDirty = true;
            }
            if (IsKeeper != isKeeper)
            {
                IsKeeper = isKeeper;
                MoveTargetDirty = true;
                MayKeeper |= isKeeper;
            }
            if (KeeperPosture != keeperPosture)
            {
                KeeperPosture = keeperPosture;
                MoveTargetDirty = true;
            }

            if (IsCutin != isCutin)
            {
                IsCutin = isCutin;
                MoveTargetDirty = true;
            }
        }

        /// <summary>
        /// Affects only moves created afterwards; the current move message keeps its own copy.
        /// </summary>
        public void SetMoveTarget(float targetTime, Vector3 targetPos)
        {
            TargetTime = targetTime;
            TargetPos = targetPos;
        }

        /// <summary>
        /// IsMoving stays true here; the pushed stop is remembered so that Move can disable it.
        /// </summary>
        public void MoveStop(float aiTime)
        {
            BreakMoving(aiTime);
            if (!IsMoving)
            {
                LOG("MoveStop: alreadyStop");
                return;
            }

            var message = new MoveStopAIMessage(aiTime, PlayerID);
            m_messageQueue.Push(message);
            m_lastStopMessage = message;
        }

        /// <summary>
        /// The action decides first: Return means it handled the end, Continue falls through, and
        /// any other result throws. If the current move started exactly at aiTime, it is cut and
        /// the player stops now; otherwise the end is only recorded as pending for Move to settle.
        /// </summary>
        public void MoveEnd(float aiTime)
        {
            if (Action != null)
            {
                switch (Action.MoveEnd(aiTime))
                {
                    case Action.Result.Return:
                        return;
                    case Action.Result.Continue:
                        break;
                    case Action.Result.YieldLast:
                        throw new Exception();
                    default:
                        throw new Exception();
                }
            }
            if (MoveMessage != null && MoveMessage.StartTime == aiTime)
            {
                BreakMoving(aiTime);
                SetMoveStopState();
                IsMovePending = false;
            }
            else
            {
                m_isMoveEndPending = true;
                m_moveEndTime = aiTime;
            }
        }

        /// <summary>
        /// Example: with an end pending at 3.00, a Move at 3.05 keeps IsMoving, so the new message
        /// is a MoveUpdate; at 3.20 IsMoving is cleared and it becomes a MoveStart. A stopped
        /// player whose last stop starts no earlier than aiTime - 0.1 has that stop disabled and
        /// counts as moving again.
        /// </summary>
        public void Move(float aiTime)
        {
            BreakMoving(aiTime);

            if (m_isMoveEndPending)
            {
                if (aiTime - m_moveEndTime > 0.1f)
                {
                    IsMoving = false;
                    m_isMoveEndPending = false;
                }
            }

            if (!IsMoving)
            {
                var message = m_lastStopMessage;
                if (message != null && message.StartTime >= aiTime - 0.1f)
                {
                    message.SetDisable();
                    IsMoving = true;
                    m_lastStopMessage = null;
                }
            }

            // Built before IsMoving is set, because its constructor reads IsMoving, the target,
            // the style and the body direction from this object.
            var move = new MovePlayerAIMessage(aiTime, PlayerID, this);
            m_messageQueue.Push(move);
            MoveMessage = move;

            IsMoving = true;
            IsMovePending = false;

            // The body direction now travels inside the move message, so FixFrameEnd and
            // TurnIfNeed do not send it separately.
            m_bodyDirTargetTime = -1f;
            m_bodyDirTargetDirty = false;
            // Read by the message constructor above, so a match-up win applies to one move.
            IsMatchUpWin = false;
        }

        /// <summary>
        /// Detaches the current move and, through ChangeTarget, ends it at aiTime at the refreshed
        /// position if that is earlier than its target; returns it, or null when there was none.
        /// </summary>
        public MovePlayerAIMessage BreakMoving(float aiTime)
        {
            var last = MoveMessage;
            if (last != null)
            {
                MoveMessage = null;
                m_updateAIPos();
                last.ChangeTarget(aiTime, Pos);
                return last;
            }
            return null;
        }

        /// <summary>
        /// Clears the moving state and stop bookkeeping first, so Move emits a MoveStart at
        /// targetTime and disables no stop.
        /// </summary>
        public void RestartMove(float targetTime, bool unlockBodyDir)
        {
            if (!IsMoving)
            {
                return;
            }
            LOG("RestartMove.{0}", targetTime);
            if (unlockBodyDir)
            {
                UnlockBodyDirTarget(targetTime);
            }
            IsMoving = false;
            m_isMoveEndPending = false;
            m_lastStopMessage = null;
            Move(targetTime);
        }

        public void SetMoveStopState()
        {
            IsMoving = false;
            m_isMoveEndPending = false;
        }
        /// <summary>
        /// Unlike SetMoveStopState, it also forgets the last stop, so a following Move cannot
        /// cancel it.
        /// </summary>
        public void FixMoveStop()
        {
            m_lastStopMessage = null;
            SetMoveStopState();
        }
        #endregion

        #region BodyDir
        public BodyDirTarget BodyDirTarget { get; private set; }
        public Vector3 BodyDirTargetPos { get; private set; }

        /// <summary>
        /// Only a real change records the time and marks the target dirty.
        /// </summary>
        void setBodyDirTarget(float aiTime, BodyDirTarget bodyDirTarget, Vector3 targetPos)
        {
            if (BodyDirTarget != bodyDirTarget || BodyDirTargetPos != targetPos)
            {
                BodyDirTarget = bodyDirTarget;
                BodyDirTargetPos = targetPos;
                m_bodyDirTargetTime = aiTime;
                m_bodyDirTargetDirty = true;
            }
        }

        public void LockBodyDirTarget(float aiTime, Vector3 targetPos)
        {
            setBodyDirTarget(aiTime, BodyDirTarget.LookAtPos, targetPos);
        }

        /// <summary>
        /// Returns to facing the movement destination, with the position zeroed.
        /// </summary>
        public void UnlockBodyDirTarget(float aiTime)
        {
            setBodyDirTarget(aiTime, BodyDirTarget.MovingDestination, Vector3.zero);
        }

        /// <summary>
        /// Acts only when there is no action, no tracked move and a changed target; it pushes a
        /// turn keyed at aiTime that lasts 0.3. The values are captured now, and the turn is
        /// skipped at invoke if queue correction has shrunk its span to nothing.
        /// </summary>
        public void TurnIfNeed(float aiTime)
        {
            if (Action != null)
            {
                return;
            }
            if (MoveMessage != null)
            {
                return;
            }
            if (!m_bodyDirTargetDirty)
            {
                return;
            }
            m_bodyDirTargetDirty = false;

            var endTime = aiTime + 0.3f;
            var bodyDirTarget = BodyDirTarget;
            var bodyDirTargetPos = BodyDirTargetPos;

            var isKeeper = IsKeeper;

            var message = new ActionPlayerAIMessage(
                aiTime,
                aiTime,
                endTime,
                PlayerID,
                (startTime, keyFrameTime, endTime2, args, ctrl) =>
                {
                    if (startTime >= endTime2)
                    {
                        return;
                    }
                    ctrl.Turn(startTime, endTime2, bodyDirTarget, bodyDirTargetPos, isKeeper);
                });
            m_messageQueue.Push(message);
        }
        #endregion

        #region action
        #region basics

        #region PlayerAIParameters
        public BallActionType BallActionType { get; private set; }
        public KickParameters.ImpactType KickImpact { get; private set; }

        public BallPlayType BallPlayType { get; private set; }

        public KickParameters.RangeType KickRange { get; private set; }

        public void ResetBallActionParameters()
        {
            BallActionType = BallActionType.None;
            KickImpact = KickParameters.ImpactType.InFront;
        }

        public void SetBallActionType(BallActionType type, KickParameters.ImpactType kickImpact = KickParameters.ImpactType.InFront)
        {
            BallActionType = type;
            KickImpact = kickImpact;
        }

        /// <summary>
        /// Only Shoot is downgraded to Kick; other types stay as they are.
        /// </summary>
        public void CancelShootBallactionType()
        {
            if (BallActionType == BallActionType.Shoot)
            {
                BallActionType = BallActionType.Kick;
            }
        }

        public void ResetBallPlayParameters()
        {
            BallPlayType = BallPlayType.None;
            IsDirectPlay = false;
        }

        public void SetBallPlayType(BallPlayType type)
        {
            BallPlayType = type;
            IsDirectPlay = false;
        }

        public void EnableDirectPlay()
        {
            IsDirectPlay = true;
        }

        /// <summary>
        /// Without direct play, the play type is reset, and a grounder pass is forced to an inside
        /// kick. Range comes from the squared distance; for example, points 15 apart give 225,
        /// which is Mid.
        /// </summary>
        public void FixKickParameters(BallOrbit orbit, Vector3 kickFromPos, Vector3 kickToPos)
        {
            if (!IsDirectPlay)
            {
                BallPlayType = BallPlayType.None;
            }

            if (BallActionType == BallActionType.Pass)
            {
                if (orbit == BallOrbit.Grounder)
                {
                    KickImpact = KickParameters.ImpactType.InSide;
                }
            }

            var length = Vector3.SqrMagnitude(kickFromPos - kickToPos);
            KickRange = getKickRange(length);
        }

        /// <summary>
        /// Thresholds are squared (10, 20, 40), so no square root is needed.
        /// </summary>
        KickParameters.RangeType getKickRange(float lengthSqr)
        {
            if (lengthSqr < 10 * 10)
            {
                return KickParameters.RangeType.Short;
            }
            if (lengthSqr < 20 * 20)
            {
                return KickParameters.RangeType.Mid;
            }
            if (lengthSqr < 40 * 40)
            {
                return KickParameters.RangeType.Long;
            }
            return KickParameters.RangeType.Far;
        }
        #endregion
        #endregion
        #region to parser
        /// <summary>
        /// Ends the previous action at aiTime before replacing it; post-action handlers fire only
        /// when there was a previous action. Passing null ends the current action without a new
        /// one.
        /// </summary>
        public void SetAction(float aiTime, Action action)
        {
            if (m_action != null)
            {
                m_action.EndAction(aiTime);
                if (OnPostAction != null)
                {
                    OnPostAction(aiTime);
                    OnPostAction = null;
                }
            }
            m_action = action;
        }

        /// <summary>
        /// Keyless and zero-length, so the queue may move its start after an overlapping earlier
        /// message; the callback receives that corrected start.
        /// </summary>
        public void SetLookAtTarget(float aiTime, LookAtTarget target)
        {
            var message = new ActionPlayerAIMessage(
                aiTime,
                -1,
                aiTime,
                PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    ctrl.SetLookAtTarget(startTime, target);
                });
            m_messageQueue.Push(message);
        }
        #endregion
        #endregion

        #region frame
        public float LastSensedSkillAInvokeTime = float.MinValue;
        public IdleType SkippedIdleType;

        float m_bodyDirTargetTime = -1f;

        /// <summary>
        /// Sends any body-direction change recorded since the last Move as a keyless message at
        /// aiTime. It then forgets a move that started 10 or more earlier, the same span as
        /// AIMessageQueue.KeepTime, so BreakMoving no longer retargets it.
        /// </summary>
        public void FixFrameEnd(float aiTime)
        {
            if (m_bodyDirTargetTime >= 0f)
            {
                var target = BodyDirTarget;
                var pos = BodyDirTargetPos;
                m_bodyDirTargetTime = -1f;
                var message = new ActionPlayerAIMessage(
                    aiTime,
                    -1f,
                    aiTime,
                    PlayerID,
                    (startTime, keyFrameTime, endTime, args, ctrl) =>
                    {
                        ctrl.SetBodyDirTarget(startTime, target, pos);
                    });
                m_messageQueue.Push(message);
            }

            if (MoveMessage != null)
            {
                if (aiTime - MoveMessage.StartTime >= 10f)
                {
                    MoveMessage = null;
                }
            }
        }
        #endregion

        #region test
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG(string format, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG_MSG(float aiTime, string func, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG_PUSH(string msg, params object[] args)
        {
            LOG("{0}", string.Format(msg, args));
        }
        #endregion
    }
}
