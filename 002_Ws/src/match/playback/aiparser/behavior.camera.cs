/*
 * Defines camera messages that fire at a single instant. ActionCameraAIMessage stores a handler
 * and calls it with the key-frame time and the invoke arguments, leaving all camera work to that
 * handler.
 */
using UnityEngine;
using match;
using match.defines;
using match.playback;
using match.playback.behavior;
using static S2MatchAIQueue;

//*****************************
//*    カメラAIメッセージ
//*****************************
namespace match.playback.aiparser
{
	internal abstract class CameraAIMessage : AIMessage
    {
        /// <summary>
        /// Start, key-frame and end are all set to one time, so the message has no duration.
        /// </summary>
        protected CameraAIMessage(float time)
        {
            StartTime = time;
			KeyFrameTime = time;
            EndTime = time;
        }
    }


    internal class ActionCameraAIMessage : CameraAIMessage
    {
        public delegate void MessageHandler( float invokeTime, AIMessageArgs args );

        private MessageHandler m_func;

        public ActionCameraAIMessage(float time, MessageHandler func)
            : base(time)
        {
            m_func = func;
        }

        public override void Invoke(AIMessageArgs args)
        {
			// The stored key-frame time is passed, not the moment of invocation.
			m_func.Invoke( KeyFrameTime, args );
        }
    }
}
