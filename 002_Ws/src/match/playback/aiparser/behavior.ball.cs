/*
 * Turns AI timeline events into ball messages that act on the ball controller at a single instant.
 * Each message's start, key-frame and end times are equal, and Invoke passes the key-frame time
 * on. ActionBallAIMessage runs a caller-supplied handler. AttachBallAIMessage, or the static
 * AttachBall, first makes a player the ball owner and then attaches the ball to that player's
 * bones.
 */
using UnityEngine;
using match;
using match.defines;
using match.playback;
using match.playback.behavior;
using static match.MatchCommon;
using static CSDEF.MATCH;
using static S2MatchAIQueue;

#region BallAIMessage

namespace match.playback.aiparser
{
    // ***********************
    // *   ボールAIメッセージ基底
    // ***********************
    
    internal abstract class BallAIMessage : AIMessage
    {
        /// <summary>
        /// Sets start, key-frame and end to the same time, so the message covers one instant rather
        /// than a span.
        /// </summary>
        protected BallAIMessage(float time)
        {
            StartTime		= time;
            KeyFrameTime	= time;
            EndTime			= time;
        }
        
        /// <summary>
        /// Leaves all three times at whatever the AIMessage base gives them.
        /// </summary>
        protected BallAIMessage(){}
    }

    // ***********************
    // *   アクション型メッセージ
    // ***********************
    internal class ActionBallAIMessage : BallAIMessage
    {
        /// <summary>
        /// The handler receives the message's key-frame time, the invoke arguments and the ball
        /// controller that was looked up.
        /// </summary>
        public delegate void MessageHandler(float invokeTime,AIMessageArgs args,BallController ctrl);

        private MessageHandler m_func;

        public ActionBallAIMessage(float time,MessageHandler func) : base(time)
        {
            m_func = func;
        }
        
        public override void Invoke(AIMessageArgs args)
        {
            // BallController取得
            BallController ctrl = args.Man.GetBallCtrl();
            // If no ball controller exists, the handler is skipped silently and nothing is queued
            // or retried.
            if ( ctrl == null ) return;
            // 実行
            m_func( KeyFrameTime , args, ctrl );
        }
    }

    // ***********************
    // *   アタッチメッセージ
    // ***********************
    internal class AttachBallAIMessage : BallAIMessage
    {
        private PlayerID    m_playerId;
        private string      m_boneName1;
        private string      m_boneName2;


        public AttachBallAIMessage(float time,PlayerID playerId,string boneName1,string boneName2=null ) : base(time)
        {
            m_playerId      = playerId;
            m_boneName1      = boneName1;
            m_boneName2      = boneName2;
        }

        public override void Invoke(AIMessageArgs args)
        {
            // Uses the key-frame time, so the attach happens at the message's instant rather than
            // at the time Invoke runs.
            AttachBall( args, KeyFrameTime , m_playerId, m_boneName1 , m_boneName2 );
        }
        
        /// <summary>
        /// Shared entry point, so other messages can attach the ball without creating a message;
        /// boneName2 defaults to null when only one bone is given.
        /// </summary>
        public static void AttachBall( AIMessageArgs args, float aiTime , PlayerID playerId ,string boneName1,string boneName2 = null )
        {
            // BallController取得
            BallController ctrl = args.Man.GetBallCtrl();
            if ( ctrl == null ) return;

			// Ownership is set before the player lookup, so the owner changes even when no
			// controller exists for that player.
			ctrl.SetBallOwner( aiTime , playerId );
	
			PlayerController pass = args.Man.GetPlayerCtrl(playerId);
			if ( pass != null )
			{
				pass.AttachBall( aiTime , boneName1 , boneName2 );

				// Idle parameters are refreshed right after the attach, at the same time, so the
				// player's idle state takes the new ball into account.
				pass.UpdateIdleParameters( aiTime );
			}
		}
    }

}
#endregion
