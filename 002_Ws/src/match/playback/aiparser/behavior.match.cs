/*
 * Defines match-state messages that fire at a single instant. The action message calls a stored
 * handler. The in-play message resumes play for a given set-play type and player. If Scored is
 * set, it also marks a goal-net hit on the ball controller and then raises OnInvoke. The
 * out-of-play message stops play with a cause that callers may set after construction and a flag
 * for the goal-net sound. Each message uses its key-frame time, not the time it is invoked.
 */
using UnityEngine;
using match;
using match.defines;
using match.playback;
using match.playback.behavior;

//*****************************
//*    マッチAIメッセージ
//*****************************
namespace match.playback.aiparser
{
    internal abstract class MatchAIMessage : AIMessage
    {
        /// <summary>
        /// All three times are equal, so these messages mark moments rather than spans.
        /// </summary>
        protected MatchAIMessage(float time)
        {
            StartTime = time;
			KeyFrameTime = time;
            EndTime = time;
        }

        /// <summary>
        /// Leaves the times at the AIMessage base defaults.
        /// </summary>
        protected MatchAIMessage(){}
    }


    // ***********************
    // *   アクション型メッセージ
    // ***********************
    internal class ActionMatchAIMessage : MatchAIMessage
    {
        public delegate void MessageHandler( float invokeTime, AIMessageArgs args );

        private MessageHandler m_func;

        public ActionMatchAIMessage(float time,MessageHandler func) : base(time)
        {
            m_func = func;
        }
        
        public override void Invoke(AIMessageArgs args)
        {
            // The handler receives the key-frame time and the arguments and does all of the work.
            m_func.Invoke( KeyFrameTime, args );
        }
    }



    // ***********************
    // *   インPLAYメッセージ
    // ***********************
    internal class InPlayMatchAIMessage : MatchAIMessage
    {
        public delegate void OnInvokeHandler();

        /// <summary>
        /// Set by the creator before Invoke; when true, a goal-net hit direction is applied after
        /// play resumes.
        /// </summary>
        public bool Scored;
        PlayerID    m_playerId;
        CSDEF.MATCH.SETPLAY m_setplayType;

        /// <summary>
        /// Raised last, after the in-play state and any goal-net update, so subscribers see both
        /// already applied.
        /// </summary>
        public event OnInvokeHandler OnInvoke;

        public InPlayMatchAIMessage(float time, PlayerID playerId, CSDEF.MATCH.SETPLAY setplayType ) : base(time)
        {
            m_playerId = playerId;
            m_setplayType = setplayType;
        }

        public override void Invoke(AIMessageArgs args)
        {
            // The in-play state is set first, so the goal-net update that follows applies to play
            // that has already resumed.
            args.Man.SetInPlay( KeyFrameTime, m_setplayType, m_playerId );
            if (Scored)
            {
                BallController ctrl = args.Man.GetBallCtrl();
                // With no ball controller, the goal-net step is skipped but OnInvoke still fires.
                if (ctrl != null)
                {
                    ctrl.SetGoalNetHitDirection( KeyFrameTime, true );
                }
            }

            if (OnInvoke != null) { OnInvoke(); }
        }
    }


    // ***********************
    // *   アウトオブプレイメッセージ
    // ***********************
    internal class OutOfPlayAIMessage : MatchAIMessage
    {
        /// <summary>
        /// Starts as None and can be assigned after construction; the value present at Invoke time
        /// is passed on.
        /// </summary>
        public OutOfPlayCause   Cause;
        PlayerID                m_playerId;
        bool                    m_playGoalNetHitSe;

        public OutOfPlayAIMessage(float time, PlayerID playerId, bool playGoalNetHitSe ) : base(time)
        {
            Cause   = OutOfPlayCause.None;
            m_playerId  = playerId;
            m_playGoalNetHitSe = playGoalNetHitSe;
        }

        public override void Invoke(AIMessageArgs args)
        {
            // Passes the cause and whether to play the goal-net hit sound, both at the key-frame
            // time.
            args.Man.SetOutOfPlay( KeyFrameTime, Cause, m_playGoalNetHitSe );
        }
    }

}
