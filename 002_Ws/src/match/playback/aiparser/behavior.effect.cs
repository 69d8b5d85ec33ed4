/*
 * Defines effect messages that fire at a single instant. ActionEffectAIMessage simply calls a
 * stored handler with the key-frame time. StartSkillEffectAIMessage holds a player and a skill and
 * builds up a list of senses through AddEffectiveSense. When invoked, it starts the skill on the
 * match manager with that list, so every sense must be added before Invoke runs.
 */
using UnityEngine;
using System.Collections.Generic;
using match;
using match.defines;
using match.playback;
using match.playback.behavior;
using static S2MatchAIQueue;

//*****************************
//*    エフェクトAIメッセージ
//*****************************
namespace match.playback.aiparser
{
    internal abstract class EffectAIMessage : AIMessage
    {
        /// <summary>
        /// Start, key-frame and end are the same time, so effects are instantaneous events.
        /// </summary>
        protected EffectAIMessage(float time)
        {
            StartTime = time;
			KeyFrameTime = time;
            EndTime = time;
        }
    }

    // *** エフェクト発火
    internal class ActionEffectAIMessage : EffectAIMessage
    {
        public delegate void MessageHandler(
            float invokeTime ,
            AIMessageArgs args );

        MessageHandler m_func;

        public ActionEffectAIMessage(float time , MessageHandler func )
			: base( time )
        {
            m_func = func;
        }

        public override void Invoke(AIMessageArgs args)
        {
			
			// The handler gets the key-frame time and does all of the effect work.
			m_func.Invoke( KeyFrameTime , args );
			
        }
    }

    // *** フィールドエフェクト発火
	internal class StartSkillEffectAIMessage : EffectAIMessage
	{
        PlayerID            m_playerId;

		SkillID                 m_skillId;
		List<SenseID>   m_effectiveSenses;

		public StartSkillEffectAIMessage(float time,
                                    PlayerID playerId,
                                    SkillID skillId,
                                    CSDEF.SPSKILL.RANK skillRank)
			: base(time)
		{
            m_playerId = playerId;
			m_skillId = skillId;
			// Starts empty; if no sense is added, StartSkill receives an empty list rather than
			// null.
			m_effectiveSenses = new List<SenseID>();
		}
		
		public override void Invoke(AIMessageArgs args)
		{
            // The skill starts at the key-frame time with the sense list as it stands when Invoke
            // runs, so later additions are not seen by this call.
            args.Man.StartSkill(
                KeyFrameTime,
                m_playerId,
                m_skillId,
                m_effectiveSenses);
		}

		/// <summary>
		/// Adding the same sense twice stores it twice, since the list is not checked for
		/// duplicates.
		/// </summary>
		public void AddEffectiveSense(SenseID senseId)
		{
			m_effectiveSenses.Add(senseId);
		}
		
        // プレイヤーID
		public PlayerID PlayerID { get { return m_playerId; } }

        // スキルID
        public SkillID SkillID { get { return m_skillId; } }
    }

}
