/*
 * Carries one movement command for a player. It copies PlayerInfo's target, speed and style when
 * created and passes them to the controller as MoveStart or MoveUpdate on Invoke. ChangeTarget and
 * SyncEndTime can run after the push, so the target fields are read under m_lock. Match-up-win
 * moves also keep the start and end of their path, so Invoke can cut the target to a point along
 * it.
 */
using match.playback.behavior;
using System;
using UnityEngine;

namespace match.playback.aiparser
{
    internal class MovePlayerAIMessage : PlayerAIMessage
    {
        Vector3 m_targetPos;
        float m_targetTime;

        Vector3 m_startPos;
        float m_startTime;

        Vector3 m_endPos;
        float m_endTime;

        bool m_isStart;
        bool m_isDelay;
        bool m_isCutin;
        bool m_isMatchUpWin;
        bool m_isKeeper;
        int m_speed;
        KeeperMoveParameters.PostureType m_keeperPosture;

        bool m_syncEndTime;

        BodyDirTarget m_bodyDirTarget;
        Vector3 m_bodyDirTargetPos;

        Vector3 m_ballTargetPos;
        float m_ballTargetTime = -1f;

        object m_lock = new object();

        /// <summary>
        /// Normally keyless and zero-length, so queue correction may push it after earlier moves; a
        /// match-up win without an action instead gets a key frame at time and a 0.5 span.
        /// m_isStart is true when the player was not yet moving.
        /// </summary>
        public MovePlayerAIMessage(float time, PlayerID playerId, PlayerInfo info)
            : base(playerId)
        {
            StartTime = time;
            KeyFrameTime = -1f;
            EndTime = time;

            m_targetPos = info.TargetPos;
            m_targetTime = info.TargetTime;
            m_isStart = !info.IsMoving;
            m_isMatchUpWin = info.IsMatchUpWin;
            m_isKeeper = info.IsKeeper;
            m_speed = info.MoveSpeed;
            m_isDelay = info.IsDelay;
            m_isCutin = info.IsCutin;
            m_keeperPosture = info.KeeperPosture;

            m_bodyDirTarget = info.BodyDirTarget;
            m_bodyDirTargetPos = info.BodyDirTargetPos;

            if (info.Action != null)
            {
                m_isMatchUpWin = false;
            }
            if (m_isMatchUpWin)
            {
                KeyFrameTime = time;
                EndTime = time + 0.5f;
                m_startTime = time;
                m_startPos = info.Pos;
                m_endTime = m_targetTime;
                m_endPos = m_targetPos;
            }
        }

        public override void Invoke(AIMessageArgs args)
        {
            var ctrl = args.Man.GetPlayerCtrl(PlayerID);
            if (ctrl == null)
            {
                LOG("skip; controller not exist.");
                return;
            }

            float targetTime;
            Vector3 targetPos;
            lock (m_lock)
            {
                targetTime = m_targetTime;
                targetPos = m_targetPos;
            }
            if (m_syncEndTime)
            {
                targetTime = EndTime + 0.01f;
            }

            // When the target is earlier than the span's end, aims for the point reached at
            // EndTime along the recorded path, clamped to its ends; for example, path 5.0 to 7.0
            // with EndTime 5.5 gives a quarter of the way.
            if (m_isMatchUpWin)
            {
                if (targetTime < EndTime)
                {
                    var moveTime = m_endTime - m_startTime;
                    if (moveTime > 0f)
                    {
                        var time = EndTime - m_startTime;
                        if (time <= 0f)
                        {
                            time = 0f;
                        }
                        if (time > moveTime)
                        {
                            time = moveTime;
                        }
                        var ratio = time / moveTime;
                        targetPos = Vector3.LerpUnclamped(m_startPos, m_endPos, time / moveTime);
                    }

                    targetTime = EndTime;
                }
            }

            if (m_isStart)
            {
                if (targetTime < StartTime)
                {
                    targetTime = StartTime;
                }
                ctrl.MoveStart(StartTime, targetTime, targetPos, !m_isStart, m_speed, m_isDelay, m_isCutin, m_isMatchUpWin, m_bodyDirTarget, m_bodyDirTargetPos, m_keeperPosture, m_isKeeper);
            }
            else
            {
                // A continuing move whose target lies within 1 ms of its start is dropped.
                if (StartTime + AIMessageTime2Second >= targetTime)
                {
                    return;
                }
                ctrl.MoveUpdate(StartTime, targetTime, targetPos, !m_isStart, m_speed, m_isDelay, m_isCutin, m_isMatchUpWin, m_bodyDirTarget, m_bodyDirTargetPos, m_keeperPosture, m_isKeeper);
            }

            if (m_ballTargetTime >= 0f)
            {
                ctrl.SetBallTarget(StartTime, m_ballTargetTime, m_ballTargetPos);
            }
        }

        /// <summary>
        /// Only moves the target earlier and ignores a later time. When the new time falls inside
        /// the span, EndTime is cut to it, but not below a key frame. Example: target 8.0 and
        /// ChangeTarget(6.0, p) sets 6.0; a following ChangeTarget(7.0, q) is ignored.
        /// </summary>
        public void ChangeTarget(float time, Vector3 targetPos)
        {
            lock (m_lock)
            {
                if (m_targetTime < time)
                {
                    return;
                }
                m_targetTime = time;
                m_targetPos = targetPos;
                if (StartTime <= time && time < EndTime)
                {
                    if (time < KeyFrameTime && KeyFrameTime >= 0f)
                    {
                        time = KeyFrameTime;
                    }
                    EndTime = time;
                }
            }
        }

        /// <summary>
        /// Makes Invoke aim for EndTime + 0.01 instead of the stored target time.
        /// </summary>
        public void SyncEndTime()
        {
            lock (m_lock)
            {
                m_syncEndTime = true;
            }
        }
    }
}
