/*
 * Converts each AI step's opcode stream into messages for the playback queue. Parse walks the
 * step's opcodes in the order given by AIMessageReorder. Each opcode either pushes a timed message
 * whose closure later calls the playback manager or ball controller, or updates a PlayerInfo,
 * whose current Action turns moves, kicks and match-ups into further messages. After all opcodes,
 * deferred actions are fixed, the clock and ball target are pushed, every player's frame is closed
 * and the queue's fixed time is advanced. Once the match ends or Abort is called, later steps are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using match.ai;
using match.defines;
using match.playback.behavior;
using match.stats;
using static S2MatchAIQueue;
using Opcode = S2MatchAIQueue.s2mAIQueue.Opcode;
using SETPLAY = CSDEF.MATCH.SETPLAY;
using EP_KIND = CSDEF.MATCH.EP_KIND;
using GOALDEMO_CONDITION = CSDEF.MATCH3D.GOALDEMO_CONDITION;

namespace match.playback.aiparser
{
    /// <summary>
    /// AIのキュー(オペコード列)を読み、再生用のメッセージにしてキューへ積む.
    /// AIのスレッドから1ステップ毎に Parse が呼ばれる.
    /// </summary>
    internal class AIParser : IAIParser
    {
        AIMessageQueue m_queue;
        /// <summary>
        /// One PlayerInfo per side and player number, created up front and reused for the whole
        /// match.
        /// </summary>
        PlayerInfo[,] m_players = new PlayerInfo[(int)Side.Max, Match.TeamPlayerCount];
        AIMessageReorder m_reorder = new AIMessageReorder();
        /// <summary>
        /// Actions whose match-up result asked to be fixed last; they are fixed after every opcode
        /// of the step has been parsed.
        /// </summary>
        List<Action> m_fixActions = new List<Action>();
        S2MatchInterface.s2mMatchInfo m_matchInfo;
        /// <summary>
        /// Ball position of the previous step, starting at zero, used to derive the ball's
        /// velocity.
        /// </summary>
        Vector3 m_prevBallPos;
        SETPLAY m_setplay;
        /// <summary>
        /// Cause of the last scene end, read by the next INPLAY to mark a restart after a goal.
        /// </summary>
        OutOfPlayCause m_lastCause;
        /// <summary>
        /// The out-of-play message still waiting for its cause, which the next SCENE_END fills in.
        /// </summary>
        OutOfPlayAIMessage m_outOfPlay;
        MatchHalf m_half;
        /// <summary>
        /// Whole seconds of the current half already sent as TickTack messages; reset to 0 when the
        /// second half starts.
        /// </summary>
        int m_clockSec;
        /// <summary>
        /// Last scores seen, so RecordScore is pushed only when one of them changes.
        /// </summary>
        int m_homeScore;
        int m_awayScore;
        /// <summary>
        /// Set by MATCH_END or Abort; once set, Parse returns immediately.
        /// </summary>
        bool m_finished;

        public event GetAIMatchResultHandler GetAIMatchResult;

        public AIParser(AIMessageQueue queue)
        {
            m_queue = queue;
            for (int side = 0; side < m_players.GetLength(0); ++side)
            {
                for (int no = 0; no < m_players.GetLength(1); ++no)
                {
                    // Declared before assignment so the position callback can capture the
                    // PlayerInfo it belongs to.
                    PlayerInfo info = null;
                    info = new PlayerInfo(new PlayerID((Side)side, no), queue, () => updateAIPos(info));
                    m_players[side, no] = info;
                }
            }
        }

        public void Dispose()
        {
            m_players = null;
            m_fixActions.Clear();
        }

        /// <summary>
        /// 以降の解析をやめ、再生側の処理も止める.
        /// </summary>
        public void Abort(float aiTime)
        {
            m_finished = true;
            // Unlike the normal end path in Parse, the queue is halted here rather than given a
            // later fixed time and closed.
            m_queue.Halt();
        }

        public void Parse(ai.AIMatchInfo info)
        {
            if (m_finished)
            {
                return;
            }
            float time = info.AITime;
            // Stored for the helpers below: the clock, ball and player positions all read this
            // step's match info.
            m_matchInfo = info.MatchInfo;

            m_reorder.Reset(info);
            IEnumerator<int> it = m_reorder;
            // The reorder yields opcode indices into the step's queue, and each parse call reads
            // its operands at the indices that follow.
            while (it.MoveNext())
            {
                parse(time, info.FrameCount, info.MessageQueue.aique, it.Current);
            }

            foreach (var action in m_fixActions)
            {
                // Runs only after all opcodes, so each deferred action sees both sides of its
                // match-up already recorded.
                action.DoFix(time);
            }
            m_fixActions.Clear();

            tickClock(time);
            updateBall(time);
            // Every player, not only those named in opcodes, gets TurnIfNeed and FixFrameEnd once
            // per step.
            foreach (var player in m_players)
            {
                player.TurnIfNeed(time);
                player.FixFrameEnd(time);
            }

            if (m_finished)
            {
                // 残りのメッセージを全て再生させる.
                m_queue.SetFixedTime(time + AIMessageQueue.KeepTime);
                m_queue.Close();
                return;
            }
            // Normal steps fix the queue only up to this step's time.
            m_queue.SetFixedTime(time);
        }

        void parse(float time, int frame, s2mAIQueue[] code, int pc)
        {
            s2mAIQueue op = code[pc];
            // Every opcode carries a side and number, and the matching PlayerInfo is looked up
            // even for match-level opcodes that do not use it.
            var playerId = new PlayerID(op.Side(), op.No());
            PlayerInfo info = m_players[(int)playerId.Side, playerId.No];
            switch (op.GetOpcode())
            {
                case Opcode.MATCH_START:
                    m_half = MatchHalf.First;
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.SetMatchHalf(t, MatchHalf.First)));
                    break;

                case Opcode.SCENE_START:
                    {
                        // The operand after the opcode is the set-play kind.
                        var setplay = (SETPLAY)code[pc + 1].value;
                        m_setplay = setplay;
                        // Every player drops its action and any movement before the scene starts.
                        foreach (var player in m_players)
                        {
                            player.SetAction(time, null);
                            player.BreakMoving(time);
                            player.FixMoveStop();
                        }
                        m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.StartScene(t, frame, setplay, playerId)));
                        // The player named by the opcode becomes the set-play kicker; the flag
                        // marks a kickoff.
                        info.SetAction(time, new SetplayKick(info, m_queue, time, setplay == SETPLAY.KICKOFF));
                    }
                    break;

                case Opcode.SCENE_END:
                    sceneEnd(time, frame, playerId, (OutOfPlayCause)code[pc + 1].value, code[pc + 2].value, code[pc + 3].value);
                    break;

                case Opcode.INPLAY:
                    {
                        var message = new InPlayMatchAIMessage(time, playerId, m_setplay);
                        // Scored reflects the cause of the scene that just ended, which is then
                        // cleared so only one restart is marked.
                        message.Scored = (m_lastCause == OutOfPlayCause.Goal || m_lastCause == OutOfPlayCause.OwnGoal);
                        m_queue.Push(message);
                        m_lastCause = OutOfPlayCause.None;
                    }
                    break;

                case Opcode.OUTOFPLAY:
                    // Kept so the following SCENE_END can set its cause after it has been pushed.
                    m_outOfPlay = new OutOfPlayAIMessage(time, playerId, true);
                    m_queue.Push(m_outOfPlay);
                    break;

                case Opcode.MOVE_START:
                case Opcode.MOVE_UPDATE:
                case Opcode.BP_DRIBBLE_START:
                case Opcode.BP_DRIBBLE_UPDATE:
                    {
                        // Operands are the target as a pair of shorts converted to a position,
                        // then a speed; a speed of 0 or below falls back to the normal AI move
                        // speed.
                        var target = new S2MatchDef.Vec2((short)code[pc + 1].value, (short)code[pc + 2].value).ToPos();
                        int speed = code[pc + 3].value;
                        if (speed <= 0)
                        {
                            speed = AI.AI_MOVE_SPEED_NORMAL;
                        }
                        // 速度は cm/秒
                        float reach = time + Vector3.Distance(info.Pos, target) * 100f / speed;
                        info.SetMoveStyle(speed);
                        // reach is the arrival time: a target 5 away at speed 500 arrives 5 × 100
                        // / 500 = 1 second after time.
                        info.SetMoveTarget(reach, target);
                        // An active action can take the move over; if it returns Return, no plain
                        // Move is issued and a dribble start does not set the ball owner.
                        if (info.Action != null && info.Action.MoveStart(time, target, reach - time) == Action.Result.Return)
                        {
                            break;
                        }
                        info.Move(time);
                        if (op.GetOpcode() == Opcode.BP_DRIBBLE_START)
                        {
                            // Starting a dribble makes this player the ball owner at this time.
                            m_queue.Push(new ActionBallAIMessage(time, (t, args, ctrl) => ctrl.SetBallOwner(t, playerId)));
                        }
                    }
                    break;

                case Opcode.MOVE_END:
                case Opcode.BP_DRIBBLE_END:
                    info.MoveEnd(time);
                    break;

                case Opcode.MOVE_STOP:
                case Opcode.BP_DRIBBLE_STOP:
                    info.MoveStop(time);
                    break;

                case Opcode.BP_PASS:
                case Opcode.BP_DIRECT_PASS:
                    // Pass, clear, shoot and keeper opcodes only note the kind of ball action; the
                    // following BALLKICK opcode uses it and then resets it.
                    info.SetBallActionType(BallActionType.Pass);
                    break;

                case Opcode.BP_CLEAR:
                case Opcode.BP_DIRECT_CLEAR:
                    info.SetBallActionType(BallActionType.Kick);
                    break;

                case Opcode.BP_SHOOT:
                case Opcode.BP_DIRECT_SHOOT:
                    info.SetBallActionType(BallActionType.Shoot);
                    break;

                case Opcode.GK_THROW:
                    info.SetBallActionType(BallActionType.Throw);
                    break;

                case Opcode.GK_PUNTKICK:
                    info.SetBallActionType(BallActionType.PuntKick);
                    break;

                case Opcode.BALLKICK_GROUNDER:
                case Opcode.BALLKICK_FLY:
                case Opcode.BALLKICK_DRIVE:
                case Opcode.BALLKICK_NOROTATE:
                case Opcode.BALLKICK_HOOK:
                case Opcode.BALLKICK_SLICE:
                case Opcode.BALLKICK_TRICK:
                    {
                        // Relies on the seven BALLKICK opcodes being consecutive and in the same
                        // order as BallOrbit, so BALLKICK_GROUNDER maps to 0.
                        var orbit = (BallOrbit)(op.GetOpcode() - Opcode.BALLKICK_GROUNDER);
                        var to = new S2MatchDef.Vec3((short)code[pc + 1].value, (short)code[pc + 2].value, (short)code[pc + 3].value).ToPos();
                        // Flight time and kick delay arrive in milliseconds, so 1500 becomes 1.5
                        // seconds.
                        float flight = code[pc + 4].value * 0.001f;
                        float kickTime = time + code[pc + 5].value * 0.001f;
                        Vector3 from = info.Pos;
                        // A kick with no action, or during a set-play kick, starts a fresh Kick
                        // action; any other current action receives the kick itself.
                        if (info.Action == null || info.Action is SetplayKick)
                        {
                            info.SetAction(time, new Kick(info, m_queue, FixedActionParameters.ActionType.None, time));
                        }
                        info.FixKickParameters(orbit, from, to);
                        info.Action.DoKick(kickTime, from, to, to.y, flight, orbit);
                        // Clears the ball action kind noted by the earlier pass, clear or shoot
                        // opcode.
                        info.ResetBallActionParameters();
                    }
                    break;

                case Opcode.BP_TRAP:
                    info.SetAction(time, new Trap(info, m_queue, time));
                    // The trap is placed at the player's current position, and the trapper becomes
                    // the ball owner.
                    info.Action.DoAction(time, info.Pos);
                    m_queue.Push(new ActionBallAIMessage(time, (t, args, ctrl) => ctrl.SetBallOwner(t, playerId)));
                    break;

                case Opcode.GK_HAND:
                    info.SetAction(time, null);
                    // The keeper takes the ball in hand: the action is dropped and the ball is
                    // attached to the right-hand bone.
                    m_queue.Push(new AttachBallAIMessage(time, playerId, Stage.RightHandBoneName));
                    break;

                case Opcode.ACTION_BEGIN:
                    // Only tumble and sliding start an action; other player actions are ignored
                    // here.
                    switch ((S2MatchDef.PlayerAction)code[pc + 1].value)
                    {
                        case S2MatchDef.PlayerAction.BP_TUMBLE:
                            info.SetAction(time, new Tumble(info, m_queue, time));
                            break;
                        case S2MatchDef.PlayerAction.DF_SLIDING:
                            info.SetAction(time, new Sliding(info, m_queue, time));
                            break;
                    }
                    break;

                case Opcode.ACTION_END:
                    info.SetAction(time, null);
                    break;

                case Opcode.FOUL_CARD:
                    {
                        var cardType = (CSDEF.PLAYER.WARNING)code[pc + 1].value;
                        m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.JudgeFoulCard(t, playerId, cardType)));
                    }
                    break;

                case Opcode.MATCHUP_BP_WIN:
                case Opcode.MATCHUP_BP_LOSE:
                    {
                        bool isWin = op.GetOpcode() == Opcode.MATCHUP_BP_WIN;
                        // Operands are the opponent's side and number, and both players are given
                        // opposite results before the event is queued.
                        var targetId = new PlayerID((Side)code[pc + 1].value, code[pc + 2].value);
                        matchUp(time, info, targetId, isWin);
                        matchUp(time, m_players[(int)targetId.Side, targetId.No], playerId, !isWin);
                        var winId = isWin ? playerId : targetId;
                        var loseId = isWin ? targetId : playerId;
                        m_queue.Push(new ActionMatchAIMessage(time, (t, args) => MatchEventMan.GetInstance().InvokeMatchUpFinished(winId, loseId)));
                    }
                    break;

                case Opcode.EXCITEMENT_ADD:
                    {
                        // Operands are the points gained, the percent, the kind and the team's new
                        // total; one message raises both the player and team events.
                        int point = code[pc + 1].value;
                        int percent = code[pc + 2].value;
                        var kind = (EP_KIND)code[pc + 3].value;
                        int total = code[pc + 4].value;
                        m_queue.Push(new ActionMatchAIMessage(time, (t, args) =>
                        {
                            var man = MatchEventMan.GetInstance();
                            man.InvokeExcitementPointGet(playerId, point, percent, kind);
                            man.InvokeTeamExcitementPointChanged(playerId.Side, total);
                        }));
                    }
                    break;

                case Opcode.PKMATCH_START:
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.StartPKMatch(t)));
                    break;

                case Opcode.PKMATCH_NEXT_KICKER:
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.SetPKMatchKicker(t, playerId)));
                    break;

                case Opcode.PKMATCH_GOAL:
                    {
                        // Any non-zero operand counts as a scored penalty.
                        bool isSucceeded = code[pc + 1].value != 0;
                        m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.SetPKMatchKickResult(t, playerId, isSucceeded)));
                    }
                    break;

                case Opcode.MATCH_END:
                    // matchEnd sets m_finished, so Parse closes the queue after this step and
                    // ignores later steps.
                    matchEnd(time);
                    // 試合の再生の終わり
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.SetFinished(t, frame)));
                    break;
            }
        }

        void sceneEnd(float time, int frame, PlayerID playerId, OutOfPlayCause cause, int homeScore, int awayScore)
        {
            m_lastCause = cause;
            // Fills in the cause on the out-of-play message pushed earlier, then forgets it so a
            // later scene does not overwrite it.
            if (m_outOfPlay != null)
            {
                m_outOfPlay.Cause = cause;
                m_outOfPlay = null;
            }
            // Score messages are pushed only when a score changed; a changed score with any other
            // cause still records the score but no goal.
            if (homeScore != m_homeScore || awayScore != m_awayScore)
            {
                m_homeScore = homeScore;
                m_awayScore = awayScore;
                if (cause == OutOfPlayCause.Goal || cause == OutOfPlayCause.OwnGoal)
                {
                    // 得点したサイド. オウンゴールは蹴った選手の相手側.
                    Side scoreSide = cause == OutOfPlayCause.Goal ? playerId.Side : playerId.Side.Reverse();
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.RecordGoal(t, playerId, scoreSide, new GOALDEMO_CONDITION[0])));
                }
                m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.RecordScore(t, homeScore, awayScore)));
            }
            // EndScene is pushed after the goal and score messages, so playback sees the new score
            // before the scene closes.
            m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.EndScene(t, frame, cause)));
            switch (cause)
            {
                case OutOfPlayCause.Timeup1stHalf:
                    // The half switch resets the second count, so TickTack restarts from the
                    // second half's zero.
                    m_half = MatchHalf.Second;
                    m_clockSec = 0;
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.SetMatchHalf(t, MatchHalf.Second)));
                    // 前半終了の演出: 再生はここで止まる (MatchPlaybackManager.PopDemoStage)
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.PushDemoStage(t, DemoStage.Timeup1stHalf)));
                    break;
                case OutOfPlayCause.Timeup2ndHalf:
                    // Only the second-half timeup marks the end cause here; the match itself
                    // finishes on MATCH_END.
                    m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.SetMatchEndOutOfPlayCause(t)));
                    break;
            }
        }

        void matchUp(float time, PlayerInfo info, PlayerID targetId, bool isWin)
        {
            info.IsMatchUpWin = isWin;
            // This step's ball position is passed along, and a YieldLast result defers the
            // action's fix until all opcodes are read.
            if (info.Action != null && info.Action.DoMatchUp(time, targetId, isWin, m_matchInfo.vBall.ToPos()) == Action.Result.YieldLast)
            {
                m_fixActions.Add(info.Action);
            }
        }

        /// <summary>
        /// 試合終了. エンジンの結果を統計に入れる.
        /// </summary>
        void matchEnd(float time)
        {
            m_finished = true;
            m_half = MatchHalf.Finished;
            // Without a result provider or shared stats, only the finished flags are set.
            if (GetAIMatchResult == null)
            {
                return;
            }
            var result = GetAIMatchResult().ResultData;
            var common = MatchCommon.Common;
            if (common == null || common.Stats == null)
            {
                return;
            }
            common.Stats.Stats = result;
            // Results are judged from our side, which is Home when no match data is set.
            Side my = common.Data != null ? common.Data.OurTeamSide : Side.Home;
            // The regular score is weighted by 100 so penalty shootout goals only break ties: 1-1
            // with penalties 4-3 gives 104 against 103, a win.
            int myScore = result.aTeamStats[(int)my].uScore * 100 + result.aTeamStats[(int)my].uPKMatchScore;
            int rivalScore = result.aTeamStats[(int)my.Reverse()].uScore * 100 + result.aTeamStats[(int)my.Reverse()].uPKMatchScore;
            common.Stats.MatchResult = myScore > rivalScore ? MatchWinLose.WIN : myScore < rivalScore ? MatchWinLose.LOSE : MatchWinLose.DRAW;
        }

        /// <summary>
        /// 試合時計(秒)が進んだ分だけ TickTack する.
        /// </summary>
        void tickClock(float time)
        {
            if (m_half == MatchHalf.Finished)
            {
                return;
            }
            // Seconds into the current half: in the second half, the first half's length in
            // minutes times 60 is subtracted from the total match time.
            int sec = (int)(m_matchInfo.uMatchTimeMSec / 1000) - (m_half == MatchHalf.Second ? Match.HalfMatchTime * 60 : 0);
            // Only whole-second advances are sent; m_clockSec 10 and sec 13 push a single TickTack
            // of 3.
            if (sec > m_clockSec)
            {
                int inc = sec - m_clockSec;
                m_clockSec = sec;
                m_queue.Push(new ActionMatchAIMessage(time, (t, args) => args.Man.TickTack(t, inc)));
            }
        }

        void updateBall(float time)
        {
            Vector3 pos = m_matchInfo.vBall.ToPos();
            // Velocity is one step's displacement over one AI frame; since m_prevBallPos starts at
            // zero, the first step measures from the origin.
            Vector3 velocity = (pos - m_prevBallPos) / AI.Frame2Second;
            m_prevBallPos = pos;
            m_queue.Push(new ActionBallAIMessage(time, (t, args, ctrl) => ctrl.SetAITarget(t, pos, velocity)));
        }

        void updateAIPos(PlayerInfo info)
        {
            var players = m_matchInfo.avPlayer;
            // Players are stored side by side in blocks of PLAYER_MAX, so side 1 with No 2 is
            // index PLAYER_MAX + 2.
            int index = (int)info.PlayerID.Side * S2MatchDef.PLAYER_MAX + info.PlayerID.No;
            // A number at or above PLAYER_MAX, or a missing player array, leaves the position
            // unchanged.
            if (players == null || info.PlayerID.No >= S2MatchDef.PLAYER_MAX)
            {
                return;
            }
            info.Pos = players[index].ToPos();
            info.RotY = m_matchInfo.afPlayerDir[index].ToDeg();
        }
    }
}
