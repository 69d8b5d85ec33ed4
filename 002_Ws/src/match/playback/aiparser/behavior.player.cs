/*
 * Turns decoded AI queue commands into player animation messages. Extension methods read side,
 * player number, a flat player index and command size from an s2mAIQueue entry. Each Action
 * subclass stores the player's info, the message queue and a start time. The parser calls its
 * hooks (MoveStart, MoveEnd, DoAction, DoKick, DoMatchUp, DoFix, EndAction), and a Result value
 * tells the caller how to proceed. A commit step usually breaks the player's current move and
 * pushes an ActionPlayerAIMessage whose start, key-frame and end times come from the hook's time.
 * It then restarts the move if one was interrupted.
 */
using UnityEngine;
using System;
using match;
using match.defines;
using match.playback;
using match.playback.behavior;
using static match.MatchCommon;
using static S2MatchAIQueue;

//**************************************
//*    プレイヤーAIメッセージの発行に関する処理
//**************************************
namespace match.playback.aiparser
{
    // *************************************
    // *    アクション変換
    // *************************************
    internal static class s2mAIQueueEx
    {
        public static match.defines.Side Side(this s2mAIQueue value)
        {
            // Casts the raw side value straight to Side, so the two numbering schemes must match.
            return (match.defines.Side)value.GetSide();
        }

        public static int No(this s2mAIQueue value)
        {
            return value.GetPlayer();
        }

        public static int Index(this s2mAIQueue value)
        {
            match.defines.Side side = value.Side();
            int no = value.No();

            // Flattens side and number into one index with 18 slots per side. For example, side 1
            // and player 3 give 1*18+3 = 21.
            return (int)side * 18 + no;
        }

        public static s2mAIQueue.Opcode GetOpcode(this s2mAIQueue value)
        {
            return value.GetOpcode();
        }

        public static int GetCodeSize(this s2mAIQueue value)
        {
            // Adds one to the operand count so the size includes the opcode itself.
            return value.GetOprandNum() + 1;
        }
    }


    // *************************************
    // *    プレイヤーアクションを生成。
    // *************************************
    internal abstract class Action
    {
        /// <summary>
        /// Returned by the hooks to the parser; the base defaults are Continue for movement and
        /// match-up hooks and Return for action and kick hooks.
        /// </summary>
        public enum Result
        {
            Return ,
            Continue ,
            YieldLast ,
        }

        /// <summary>
        /// Shared by every subclass: m_info is the player's state, m_queue receives the built
        /// messages, and m_startTime is when the action began.
        /// </summary>
        protected PlayerInfo m_info;
        protected AIMessageQueue m_queue;
        protected float m_startTime;
        
        protected Action(
            PlayerInfo info,
            AIMessageQueue queue,
            float aiTime )
        {
            m_info = info;
            m_queue = queue;
            m_startTime = aiTime;
        }
        
        // **** 規定時間の修正(必要であれば)****
        public void CorrectStartTime( float aiTime )
        {
            // Lets the caller move the start time after construction; commit steps use m_startTime
            // as the window start.
            m_startTime = aiTime;
        }

        // ****　目標点作成 ****
        public virtual void SetTarget(
            float aiTime ,
            Vector3 targetPos ,
            float deltaTime )
        {
        }

        /// <summary>
        /// The base returns Continue; Tumble and Throwin override it and return Return instead.
        /// </summary>
        public virtual Result MoveStart(
            float aiTime,
            Vector3 targetPos,
            float deltaTime)
        {
            return Result.Continue;
        }

        // 移動終了時に呼ばれる。
        public virtual Result MoveEnd(
            float aiTime )
        {
            return Result.Continue;
        }
		
        // ****　target位置でのアクション作成 ****
        public virtual Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
            // The base returns Return; subclasses that build a message on the action override
            // this.
            return Result.Return;
        }
        
        // ****　target位置でのキック作成 ****
        public virtual Result DoKick(
            float aiTime,
            Vector3 kickFromPos,
            Vector3 kickToPos,
			float height,
            float deltaTime,
            BallOrbit orbit )
        {
            // Like DoAction, the base returns Return without pushing anything.
            return Result.Return;
        }
        
        /// <summary>
        //  アクション終了時に発火する新規アクション
        /// </summary>
        public virtual void EndAction(
            float aiTime)
        {
        }

        /// <summary>
        // マッチアップ成立時に自身がAttackだった場/合に呼ばれる。
        // isWin == true のとき、フォローアクティブを行い、
        // isWin == false、ということは負けているので、フリーズする。
        /// </summary>
        public virtual Result DoMatchUp(
            float aiTime,
            PlayerID targetPlayerId,
            bool isWin,
            Vector3 ballPos)
        {
            // The base accepts the match-up and returns Continue; Kick, Trap and Steal override
            // it.
            return Result.Continue;
        }


        /// <summary>
        // マッチアップ成立時間後に、何かしらの補正処理を行う必要がある場合に呼ばれる。
        /// </summary>
        public virtual void DoFix(float aiTime)
        {
        }
		
		protected static int Height2Y( float height )
		{
			// Truncates toward zero and clamps to 0..9. For example, 0.6 gives (0.49/0.22)=2.2, so
			// 2; 3.0 gives 13.1, clamped to 9; any height below 0.11 ends up as 0.
			int y = (int)( ( height - 0.110f ) / 0.220f );
			if ( y < 0     ) y = 0;
			if ( y > 0x9   ) y = 0x9;
			
			return y;
		}

        // アニメーション取得
        protected PlayerAnimationInfo GetAnim( Parameters parameter )
        {
            PlayerAnimationDB db = Common.AnimationDB;
            // With no animation database, null is returned, and GetHitInfoTime then leaves its
            // values untouched.
            if ( db == null ) return null;

            // 複数から選択
            int selectAnimNo = parameter.SelectAnimation();
            // SelectAnimation picks an animation number from the parameters, and that number is
            // used for the database lookup.
            PlayerAnimationInfo anim = db.Get(selectAnimNo);


            return anim;
        }

        // HItInfo時間の取得
        protected void GetHitInfoTime( Parameters parameter , int no , ref float prevTime , ref float postTime )
        {
            PlayerAnimationInfo anim = GetAnim(parameter);
            // If no animation is found, both ref values keep the defaults the caller set.
            if (anim == null) return;


            // Only a valid hit-info index replaces prevTime; otherwise the caller's default
            // prevTime is kept.
            if ( anim.HitInfoCount > no )
			{
				// Example: with hit start 0.4 and blend time 1.2, prevTime becomes 0.4 and
				// postTime 0.8.
				prevTime = anim.HitInfoStartTime( no );
			}

            // ブレンド時間から、差し引きし、最後側を導出
            postTime = anim.BlendTime - prevTime;

        }

        // モーションの時間
        protected float GetMotionLength( int motionId )
        {

            PlayerAnimationDB db = Common.AnimationDB;
            // Falls back to a length of 0.1 when the database is missing.
            if (db == null) return 0.1f;

            // The database is indexed with motionId shifted right by one bit.
            PlayerMotion motion = db.GetMotion(motionId >> 1);

            float length = 0.0f;
            foreach (PlayerMotion.Anim anim in motion.Anims)
            {
                PlayerAnimationInfo info = db.Get(anim.AnimNo);
                // Adds up each part's stop time to get the motion's full length.
                length += info.GetStopTime(anim.Stop);
            }
            return length;
        }


        /// <summary>
        /// Because of ConditionalAttribute, calls to these logging helpers are dropped from builds
        /// that do not define MATCH_ENABLE_LOG.
        /// </summary>
        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		protected void LOG(string format, params object[] args)
		{
		}

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		protected void LOG_MSG(float aiTime, string func, params object[] args)
		{
		}

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		protected void LOG_PUSH(string msg, params object[] args)
		{
		}
	}

	
	//*************************************
    //*    (以下、Actionの派生クラス)
    //*************************************
	

    // ***********************
    // *   　スライディング
    // ***********************
    internal class Sliding : Action
    {
        /// <summary>
        /// Set by DoAction; m_isKeep chooses between a window centred on the recorded target time
        /// and a fallback window ending when the action ends.
        /// </summary>
        float m_targetTime;
        Vector3 m_targetPos;
        bool m_isKeep;

        public Sliding(PlayerInfo info, AIMessageQueue queue, float aiTime)
            : base(info, queue, aiTime)
        {
        }

        public override Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
            // Only records the target; the message is built later by EndAction.
            m_isKeep = true;
            m_targetTime = aiTime;
            m_targetPos = targetPos;
            return Result.Return;
        }
        
        public override void EndAction(
            float aiTime)
        {
            commit(aiTime);
        }

        void commit(float aiTime)
        {
			PlayerInfo info = m_info;

			// Stops the current move; a non-null result means a move was interrupted and is
			// resumed at the end.
			MovePlayerAIMessage endMsg = info.BreakMoving(aiTime);
			
			Vector3 targetPos = info.Pos;
            float start = m_startTime;
            float keyFrame = m_startTime;
            float end = aiTime;

            // Example: start 10 and target 12 give the window 9.5 to 12.5 with key-frame 12;
            // without a target, the window runs from 10 to the end time.
            if (m_isKeep)
            {
                start = m_startTime - 0.5f;
                keyFrame = m_targetTime;
                end = m_targetTime + 0.5f;
            }

            // スライディングを無理やり補正で突っ込む。
            ActionPlayerAIMessage sliding = new ActionPlayerAIMessage(
                start,
                keyFrame,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    // The lambda reads the field m_isKeep when it runs, while the fallback target
                    // is the position captured at commit time.
                    if (m_isKeep)
                    {
                        // 押し込みの場合は、ココ
                        ctrl.Sliding(startTime, keyFrameTime, m_targetPos, true);
                    }
                    else
                    {
                        // 補正のスライディングの場合
                        ctrl.Sliding(startTime, endTime, targetPos, false);
                    }
                    args.Man.PlaySE(startTime, "se_m_move_sliding_01");
					
                });
            m_queue.Push(sliding);

            if (endMsg != null)
            {
                // The move resumes at the window's end, after the slide has finished.
                info.RestartMove(end, false);
            }
        }
    }


    // ***********************
    // *   転倒
    // ***********************
    internal class Tumble : Action
    {
        public Tumble(
            PlayerInfo info,
            AIMessageQueue queue,
            float aiTime)
            : base(info, queue, aiTime)
        {
        }
        
        public override Result MoveStart(
            float aiTime,
            Vector3 targetPos,
            float deltaTime )
        {
            // Returns Return instead of the base Continue, handing a different result to the
            // parser during a tumble.
            return Result.Return;
        }

        public override Result MoveEnd(
            float aiTime )
        {
            return Result.Continue;
        }

        public override void EndAction(float aiTime)
        {
            commit(aiTime);
        }

        void commit(float aiTime)
        {
			PlayerInfo info = m_info;
			
			info.BreakMoving( aiTime );
			// Puts the player in the stopped state, so no move is restarted after the tumble.
			info.SetMoveStopState();
			
			Vector3 targetPos = info.Pos;
            float keyFrame = m_startTime;
            float start = m_startTime;
            // The end is set ten seconds past the end time, so the fall lasts well beyond the
            // action itself.
            float end = aiTime + 10.0f;

            ActionPlayerAIMessage tumble = new ActionPlayerAIMessage(
                start,
                keyFrame,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    ctrl.Tumble(startTime, endTime, targetPos);
                    args.Man.PlaySE(startTime, "se_m_move_bodyfall_01");
                });
            m_queue.Push(tumble);
        }
    }



    // ***********************
    // *   躓き
    // ***********************
    internal class Stumble : Action
    {
        float m_targetTime;
        /// <summary>
        /// m_isTrapped marks that DoAction has already committed, so EndAction must not push a
        /// second message.
        /// </summary>
        Vector3 m_targetPos;   // スタンブリングした場/合の向かう座標
        float m_targetRotY;
        bool m_isTrapped;   // 躓き　true, standup

        public Stumble(PlayerInfo info, AIMessageQueue queue, float aiTime)
            : base(info, queue, aiTime)
        {

        }

        public override Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
			PlayerInfo info = m_info;

            m_targetTime = aiTime;
            m_targetPos = targetPos;
            m_targetRotY = info.RotY;
            // Saves the target and current facing, so the trap animation uses the values from this
            // moment.
            m_isTrapped = true;

            commit(aiTime);

			// Clears the player's action right after committing, ending this action.
			info.SetAction(aiTime, null);

            return Result.Return;
        }
        
        public override void EndAction(float aiTime)
        {
            // Returns early to avoid a duplicate message when DoAction has already committed.
            if (m_isTrapped) return;


            commit(aiTime);
        }

        void commit(float aiTime)
        {
			PlayerInfo info = m_info;
			
			MovePlayerAIMessage endMove = info.BreakMoving( aiTime );
            // The untrapped path uses the player's move target, captured when commit runs.
            var targetPos = info.TargetPos;
            float start = m_startTime;
            float keyFrame = m_startTime;
            float end = aiTime;
            // Only the trapped case moves the key-frame to the recorded target time; otherwise it
            // stays at the start.
            if (m_isTrapped) keyFrame = m_targetTime;
            
            var stumble = new ActionPlayerAIMessage(
                start,
                keyFrame,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    if (m_isTrapped)
                    {
                        ctrl.StumbleTrap( startTime , keyFrameTime , m_targetPos , m_targetRotY );
                    }
                    else
                    {
                        ctrl.Stumble( startTime , endTime , targetPos , endTime );
                    }
                });


            m_queue.Push(stumble);
            

            if (endMove != null)
            {
                // Restarts any interrupted move at the end time itself, without waiting.
                info.RestartMove(aiTime, false);
            }
        }

    }


    // ***********************
    // *   スローイン
    // ***********************
    internal class Throwin : Action
    {
        ThrowinParameters.RangeType m_range;
        /// <summary>
        /// Becomes true after the throw; from then on the move hooks return Continue.
        /// </summary>
        bool                        m_done;
		
        public Throwin(
            PlayerInfo info,
            AIMessageQueue queue,
            float aiTime,
            ThrowinParameters.RangeType range = ThrowinParameters.RangeType.Mid )
            : base(info, queue, aiTime)
        {
            m_range = range;
			m_done = false;
        }


        public override Result MoveStart(
            float aiTime,
            Vector3 targetPos,
            float deltaTime)
        {
            if ( m_done )
			{
				return Result.Continue;
			}

			// Before the throw, movement is held back by setting IsMovePending, and the release
			// replays it.
			m_info.IsMovePending = true;

            return Result.Return;
        }

        public override Result MoveEnd(
            float aiTime )
        {
			if ( m_done )
			{
				return Result.Continue;
			}

			return Result.Return;
        }

        public override Result DoKick(
            float aiTime,
            Vector3 kickFromPos,
            Vector3 kickToPos,
			float height,
            float deltaTime,
            BallOrbit orbit )
        {
			// The kick destination is used as the throw target, and the kick origin is ignored.
			throwinRelease( aiTime , kickToPos );

            return Result.Return;
        }
		
		void throwinRelease( float aiTime , Vector3 targetPos )
		{
			PlayerInfo info = m_info;
			
            info.BreakMoving( aiTime );
			info.SetMoveStopState();

            Vector3 throwPos = info.Pos;

            // Example: a release at 20 gives the window 19.68 to 20.3 with key-frame 20.
            ActionPlayerAIMessage throwin = new ActionPlayerAIMessage(
                aiTime - 0.32f,
                aiTime,
                aiTime + 0.3f,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
					bool isBallThrown = true;
					ctrl.Throwin( startTime,
						isBallThrown , keyFrameTime, targetPos , m_range,  throwPos );
                });
            m_queue.Push(throwin);

            // Turns the player toward the ball once it leaves the hands.
            info.SetLookAtTarget(aiTime, LookAtTarget.Ball);

			if ( info.IsMovePending )
			{
				info.IsMovePending = false;
				// Replays the move that MoveStart held back, starting at the release time.
				info.Move( aiTime );
			}
			
			m_done = true;
		}
		
		/// <summary>
		/// Stops the thrower and faces forward; it does not change m_done.
		/// </summary>
		public void ThrowinIdle( float aiTime )
		{
			PlayerInfo info = m_info;
			
			info.BreakMoving( aiTime );
			info.SetMoveStopState();

			info.SetLookAtTarget( aiTime , LookAtTarget.Forward );
		}
    }


    // ***********************
    // *   セットプレイキック
    // ***********************
    internal class SetplayKick : Action
    {
        bool   m_done;

        public SetplayKick(
            PlayerInfo info,
            AIMessageQueue queue,
            float aiTime,
            bool isKickOff )
            : base(info, queue, aiTime)
        {

			// set play ( kickoff , free , corner , goal )

            info.BreakMoving(aiTime);
            // The constructor stops the player, faces forward and queues the set-play start
            // immediately, with no hook needed.
            info.SetMoveStopState();
            info.SetLookAtTarget(aiTime, LookAtTarget.Forward);

			// Start and end are both the construction time, and -1 is given as the key-frame.
			ActionPlayerAIMessage msg = new ActionPlayerAIMessage(
				aiTime,
				-1, aiTime,
				info.PlayerID,
				(start, keyFrame, end, args, ctrl) => 
				{
					ctrl.StartSetplay( keyFrame, isKickOff );
				});

			queue.Push(msg);
        }

        public override Result DoKick(
            float aiTime,
            Vector3 kickFromPos,
            Vector3 kickToPos,
			float height,
            float deltaTime,
            BallOrbit orbit )
        {
            endSetplay(aiTime);
            return Result.Continue;
        }

        public override Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
            endSetplay(aiTime);
            return Result.Continue;
        }

        public override void EndAction( float aiTime )
        {
            endSetplay(aiTime);
        }

        void endSetplay( float aiTime )
        {
            // Whichever of DoKick, DoAction or EndAction comes first ends the set play; later
            // calls do nothing.
            if (m_done) return;
            m_done = true;

            PlayerInfo info = m_info;
            info.SetLookAtTarget(aiTime, LookAtTarget.Ball);

			ActionPlayerAIMessage msg = new ActionPlayerAIMessage(
				aiTime,
				-1, aiTime,
				info.PlayerID,
				(start, keyFrame, end, args, ctrl) => 
				{
					ctrl.EndSetplay( keyFrame );
				});

			m_queue.Push(msg);

        }
    }


    // ***********************
    // *   キック(ダイレクトプレイシュート等含む)
    // ***********************
    internal class Kick : Action
    {
        //アクション時のボールの取得
        Vector3                         m_ballPos;
        /// <summary>
        /// Set in the constructor and passed to KickBall as its last argument.
        /// </summary>
        FixedActionParameters.ActionType  m_type;

        public Kick(PlayerInfo info, AIMessageQueue queue, FixedActionParameters.ActionType type, float aiTime)
            : base(info, queue, aiTime)
        {
            m_type = type;
        }


        public override Result DoMatchUp(float aiTime, PlayerID targetPlayerId, bool isWin, Vector3 ballPos)
        {
            // On a lost match-up, the ball position is saved and YieldLast is returned; DoFix
            // later builds the missed kick from that position.
            if (isWin) { return Result.Continue; }

            m_ballPos = ballPos;

            return Result.YieldLast;
        }

        public override void DoFix( float aiTime )
        {
			PlayerInfo info = m_info;
            // Skips the fix if the player's action has since changed to something else.
            if ( info.Action != this ) return;

            // 空振りモーション
            Vector3 kickToPos =  m_ballPos + Quaternion.Euler(0, info.RotY, 0) * Vector3.forward;
            
            float delta = 1.0f;
            BallOrbit orbit = BallOrbit.Fly;
            // DoKick already clears the action, so the following SetAction repeats that step.
            DoKick(aiTime, m_ballPos, kickToPos, m_ballPos.y, delta, orbit);

            // アクション終了
            info.SetAction(aiTime, null);
        }


        public override Result DoKick(
            float aiTime,
            Vector3 kickFromPos,
            Vector3 kickToPos,
			float height,
            float deltaTime,
            BallOrbit orbit )
        {
            commit(aiTime, kickFromPos, kickToPos, height, deltaTime, orbit);

            (m_info).SetAction(aiTime, null);
            
			return Result.Return;
        }
        
        void commit(
            float aiTime,
            Vector3 kickFromPos,
            Vector3 kickToPos,
			float height,
            float deltaTime,
            BallOrbit orbit)
        {
			PlayerInfo info = m_info;
			
            // kickSpan is an absolute time, the call time plus the duration, not a plain duration.
            var kickSpan = aiTime + deltaTime;

            var kickType = info.BallActionType;
            var kickImpact = (KickParameters.ImpactType)info.KickImpact;
            var directPlayType = info.BallPlayType;

            var kickRange = (KickParameters.RangeType)info.KickRange;

            // The interrupted move's message is kept so PuntKick can sync its end time and the
            // move can be restarted.
            MovePlayerAIMessage endMsg = info.BreakMoving(aiTime);

            float before, after;
            
			switch ( kickType )
			{
			case BallActionType.Throw:
                before = 1.0f;
                after  = 0.5f;
                break;
            case BallActionType.PuntKick:
                before = 1.0f;
                after = 0.5f;
                if (endMsg != null)
                {
                    endMsg.SyncEndTime();
                }
                break;
			default:
				switch ( directPlayType )
				{
				default:
					// For a normal kick at 20, the window runs from 19.68 to 20.2.
					before = 0.320f;  // ボールに力が伝わるまでの時間
					after = 0.200f;      // 状況によって、可動域が変更のために
					break;
				
				case BallPlayType.Volley:
                    before = 0.66f;
					after = 1.0f;
					
					var fixedPram = new FixedActionParameters();
					fixedPram.Type = FixedActionParameters.ActionType.SkillVolleyShoot;
					// If the animation has hit info, the volley default of 0.66/1.0 is replaced by
					// the hit start and the blend time minus that start.
					GetHitInfoTime( fixedPram, 0 , ref before , ref after);
					break;

				case BallPlayType.Overhead:
                    before = 0.66f;
					after = 2.20f;
					
					var fixedPram2 = new FixedActionParameters();
					fixedPram2.Type = FixedActionParameters.ActionType.SkillOverhead;
					GetHitInfoTime( fixedPram2, 0 , ref before , ref after);
					break;

				case BallPlayType.Sliding:
					before = 0.30f;
					after = 2.30f;
					
					var fixedPram3 = new FixedActionParameters();
					fixedPram3.Type = FixedActionParameters.ActionType.SkillSlidingShoot;
					GetHitInfoTime( fixedPram3, 0 , ref before , ref after);
					break;
				}
				break;
			}
			
            // before and after are offsets from the kick time, turned into absolute start and end
            // times here.
            float finishTime = aiTime - before;
			float kickTime = aiTime;
            float ret = aiTime + after;
			
			ActionPlayerAIMessage kick = new ActionPlayerAIMessage(
				finishTime,
				kickTime,
				ret,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
					
					// Shots are reported to the manager at the key-frame, before the kick itself
					// is played.
					if ( kickType == BallActionType.Shoot )
					{
						args.Man.ShootKicked( keyFrameTime , info.PlayerID );
					}
					
                    ctrl.KickBall(
                        startTime,
                        keyFrameTime,
                        kickSpan,
                        kickToPos,
						orbit,
                        kickFromPos,
                        kickRange,
                        kickType,
                        kickImpact,
                        directPlayType,
						true,
						m_type);
                        
                });
            m_queue.Push(kick);

            if (endMsg != null)
            {
                // The interrupted move resumes at the kick time itself.
                info.RestartMove(aiTime, false);
            }

			
			// スローイン
			if ( kickType == BallActionType.Throw )
			{
				// ボールを持つ
				info.SetLookAtTarget( aiTime, LookAtTarget.Ball );

				// For throws, the ball is attached to the right hand at the window start, so the
				// player holds it before the release.
				var attach = new AttachBallAIMessage( aiTime - before , info.PlayerID, Stage.RightHandBoneName );
				m_queue.Push(attach);
			}
			
			
        }
    }


    // ***********************
    // *   トラップ
    // ***********************
    internal class Trap : Action
    {
        public Trap(PlayerInfo info, AIMessageQueue queue, float aiTime)
            : base(info, queue, aiTime)
        {
        }

        public override Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
            // Succeeds at the given target, then clears the action.
            commit(aiTime, targetPos, true);

            (m_info as PlayerInfo).SetAction(aiTime, null);

            return Result.Return;
        }

        public override Result DoMatchUp(float aiTime, PlayerID targetPlayerId, bool isWin , Vector3 ballPos)
        {
            // 勝つのは当然の話。
            if (isWin) { return Result.Continue; }

            // 位置修正
            commit(aiTime, m_info.Pos, false);
            m_info.SetAction(aiTime, null);

            return Result.Return;
        }

        void commit(float aiTime, Vector3 targetPos, bool isSucceeded)
        {
			PlayerInfo info = m_info as PlayerInfo;
			
			MovePlayerAIMessage endMove = info.BreakMoving(aiTime);

            float keyFrame = aiTime;
            float rotY = info.RotY;
            // The window starts 0.32 before the key-frame and ends at the key-frame, so nothing is
            // added afterwards.
            float before = keyFrame - 0.32f;
            float after  = keyFrame;
            float end    = keyFrame;

            
			
            var trap = new ActionPlayerAIMessage(
                before,
                after,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    ctrl.Trap(startTime, keyFrameTime, targetPos, rotY , isSucceeded );
					
					if ( isSucceeded )
					{
                        // Idle parameters are refreshed using the commit time, which is also the
                        // key-frame time.
                        ctrl.UpdateIdleParameters( aiTime );
					}
                });

            m_queue.Push(trap);
			

            if (endMove != null)
            {
                info.RestartMove(aiTime, false);
            }
        }
    }


    // ***********************
    // *   トラップ亜種( 予備 )
    // ***********************
    internal class MoveTrap : Trap
    {
        /// <summary>
        /// Adds no overrides, so it behaves exactly like Trap.
        /// </summary>
        public MoveTrap(PlayerInfo info, AIMessageQueue queue, float aiTime)
            : base(info, queue, aiTime)
        {
        }
    }


    // ***********************
    // *   スティール
    // ***********************
    internal class Steal : Action
    {
        public Steal(PlayerInfo info, AIMessageQueue queue, float aiTime)
			: base(info, queue, aiTime)
        {
        }

        public override Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
            commit(aiTime, targetPos, true);
            m_info.SetAction(aiTime, null);
            return Result.Return;
        }

        public override Result DoMatchUp(float aiTime, PlayerID targetPlayerId, bool isWin , Vector3 ballPos)
        {
            // 勝つのは当然の話。
            if (isWin) { return Result.Continue; }

            // A failed steal aims at the ball position from the match-up, not at the player.
            commit(aiTime, ballPos, false);
            m_info.SetAction(aiTime, null);
            return Result.Return;
        }

        void commit(float aiTime, Vector3 targetPos, bool isSucceeded)
        {
			PlayerInfo info = m_info as PlayerInfo;
			
			MovePlayerAIMessage endMove = info.BreakMoving(aiTime);

            float keyFrame = aiTime;
            float rotY = info.RotY;
            float before = keyFrame - 0.32f;
            float after = keyFrame;
            float end = keyFrame;

            // A success adds 0.30 after the key-frame, so a steal at 20 spans 19.68 to 20.3.
            if (isSucceeded) end += 0.30f;
			
            var steal = new ActionPlayerAIMessage(
                before,
                after,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    ctrl.Steal(startTime, keyFrameTime, targetPos, rotY, isSucceeded );
					
					if ( isSucceeded )
					{
                        ctrl.UpdateIdleParameters( aiTime );
					}
                });


            m_queue.Push(steal);
            if (endMove != null)
            {
                info.RestartMove(aiTime, false);
            }
			
        }
    }


    // ***********************
    // *   ウォールジャンプ
    // ***********************
    internal class WallJump : Action
    {
        bool m_isDefense;

        public WallJump(PlayerInfo info, AIMessageQueue queue, float aiTime,bool isDefense)
            : base(info, queue, aiTime)
        {
            m_isDefense = isDefense;
        }


        public override void EndAction(float aiTime)
        {
            // Ending without a kick or action counts as a failed jump with a zero target.
            commit(aiTime, Vector3.zero, false);
        }

        public override Result DoKick(
            float aiTime,
            Vector3 kickFromPos,
            Vector3 kickToPos,
			float height,
            float deltaTime,
            BallOrbit orbit)
        {
            // When reached by a kick, the kick origin is used as the jump target.
            commit(aiTime, kickFromPos, true);
            m_info.SetAction(aiTime, null);

            return Result.Return;
        }

        public override Result DoAction(
            float aiTime,
            Vector3 targetPos)
        {
            commit(aiTime, targetPos, true);
            m_info.SetAction(aiTime, null);
            return Result.Return;
        }
		
		
        void commit(float aiTime, Vector3 targetPos, bool isSucceeded)
        {
            PlayerInfo info = m_info as PlayerInfo;
			
            MovePlayerAIMessage endMove = info.BreakMoving(aiTime);

            float before;
            float after;
            float end;
            if ( isSucceeded )
            {
                float keyFrame = aiTime;
                // A success at 20 spans 19.4 to 20.6 around the key-frame.
                before = keyFrame - 0.6f;
                after  = keyFrame;
                end    = keyFrame + 0.6f;
            }
            else
            {
                before = m_startTime;
                // On failure, the window is tied to the action start: a start of 5 gives 5 to 6.2,
                // with -1 as the key-frame.
                after  = -1;
                end = m_startTime + 1.2f;
            }
            
            var action = new ActionPlayerAIMessage(
                before,
                after,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    ctrl.WallJump(startTime, keyFrameTime, targetPos, endTime , m_isDefense , isSucceeded );
                });
            m_queue.Push(action);

            if (endMove != null)
            {
                info.RestartMove(aiTime, false);
            }
        }

    }

    // *********************
    // *   フェイント
    // *********************
    internal class Feint : Action
    {
        FixedFeintParameters.FeintType m_type;

        public Feint(PlayerInfo info, AIMessageQueue queue, float aiTime, FixedFeintParameters.FeintType type)
            : base(info, queue, aiTime)
        {
            m_type = type;
        }

        public override void EndAction(float aiTime)
        {
            // フェイント持続教義が存在しないため、ある種そのメッセージでは無いともいえる。
            commit(aiTime);
        }
        void commit(float aiTime)
        {
			PlayerInfo info = m_info;
			
			MovePlayerAIMessage endMove = info.BreakMoving(aiTime);

            var targetPos = info.Pos;
            float before = 0.7f;
            // Defaults used for feint types not listed below, or when no hit info is found.
            float after = 0.50000006f;

            switch ( m_type )
            {
            case FixedFeintParameters.FeintType.SkillDoubleTouch:
                var pram0 = new FixedFeintParameters();
                pram0.Type = m_type;
                // Each skill feint reads a different hit-info index (1, 2 or 0) to replace the
                // defaults.
                GetHitInfoTime( pram0, 1, ref before, ref after );
                break;
                
            case FixedFeintParameters.FeintType.SkillScissors:
                var pram1 = new FixedFeintParameters();
                pram1.Type = m_type;
                GetHitInfoTime( pram1, 2, ref before, ref after );
                break;

            case FixedFeintParameters.FeintType.SkillRoulette:
                var pram2 = new FixedFeintParameters();
                pram2.Type = m_type;
                GetHitInfoTime( pram2, 0, ref before, ref after );
                break;
            }

            // ブレンドインの少し前で立つ。
            float finish = aiTime - ( before + after );
            float keyFrame = aiTime - after;

            // 開始競合
            float end = aiTime;
            // The key-frame is never placed before the action's start; a start of 9.6 moves the
            // key-frame in that example to 9.6.
            if (keyFrame < m_startTime)
            {
                keyFrame = m_startTime;
            }
            
            // フェイント
            var feint = new ActionPlayerAIMessage(
                finish,
                keyFrame,
                end,
                info.PlayerID,
                (startTime, keyFrameTime, endTime, args, ctrl) =>
                {
                    // The controller gets only the start and end times plus the position taken at
                    // commit; the key-frame is not passed.
                    ctrl.Feint( startTime , endTime , targetPos , m_type );
                });
            m_queue.Push(feint);

            if (endMove != null)
            {
                info.RestartMove(aiTime, false);
            }
        }
    }




}
