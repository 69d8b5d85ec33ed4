using System.Collections.Generic;
using Xunit;
using Opcode = S2MatchAIQueue.s2mAIQueue.Opcode;

namespace Tests.Match
{
    // Job #12: a match run from an s2mInitData through the engine (s2match stand-in) and the game's
    // own wrappers (S2MatchInterface, S2MatchAIQueue) reaches its end with the goals and result the engine reports.
    public class EngineTests
    {
        private class Run
        {
            public int Frames;
            public int[] Goals = new int[2];
            public int[] LastSceneScore = new int[2];
            public int[] PenaltyGoals = new int[2];
            public List<Opcode> Flow = new List<Opcode>();
            public S2MatchInterface.s2mMatchInfo Info;
            public S2MatchInterface.s2mResultData Result;
        }

        // Steps the engine as match/ai/AI.cs does and decodes each step's queue with S2MatchAIQueue.
        private static Run Play( uint seed, uint version, uint pkMatch = 0 )
        {
            S2MatchAIVersion.AIVersion = version;
            var init = new S2MatchInterface.s2mInitData();
            init.Init();
            init.match.uRandSeed = seed;
            init.match.fHalfMatchTime = 1.0f;
            init.match.uPKMatch = pkMatch;
            Assert.True( S2MatchInterface.s2mInit( ref init ) );
            var run = new Run();
            var data = new S2MatchInterface.s2mData();
            var queue = new S2MatchAIQueue.s2mAIQueueArray();
            bool running = true;
            while ( running )
            {
                running = S2MatchInterface.s2mRun( ref data );
                S2MatchInterface.s2mRender();
                S2MatchInterface.s2mGetMatch( ref run.Info );
                uint num = S2MatchAIQueue.s2mGetAIQueue( ref queue );
                int pc = 0;
                while ( queue.aique[pc].GetOpcode() != Opcode.OPCODE_END )
                {
                    Assert.True( pc < num );
                    var op = queue.aique[pc];
                    switch ( op.GetOpcode() )
                    {
                    case Opcode.PKMATCH_GOAL:
                        run.PenaltyGoals[(int)op.GetSide()] += queue.aique[pc + 1].value;
                        break;
                    case Opcode.MATCH_START:
                    case Opcode.PKMATCH_START:
                    case Opcode.PKMATCH_END:
                    case Opcode.MATCH_END:
                        run.Flow.Add( op.GetOpcode() );
                        break;
                    case Opcode.SCENE_END:
                        var cause = (S2MatchAIQueue.OutOfPlay)queue.aique[pc + 1].value;
                        if ( cause == S2MatchAIQueue.OutOfPlay.GOAL )
                        {
                            run.Goals[(int)op.GetSide()]++;
                        }
                        run.LastSceneScore[0] = queue.aique[pc + 2].value;
                        run.LastSceneScore[1] = queue.aique[pc + 3].value;
                        break;
                    }
                    pc += op.GetOprandNum() + 1;
                }
                run.Frames++;
            }
            S2MatchInterface.s2mGetResult( ref run.Result );
            S2MatchInterface.s2mTerm();
            return run;
        }

        [Fact]
        public void MatchReachesItsEndWithTheReportedScore()
        {
            // Seed 8 plays a match with a goal in it.
            var run = Play( 8, 1 );

            Assert.Equal( new List<Opcode> { Opcode.MATCH_START, Opcode.MATCH_END }, run.Flow );
            // Two halves of 1 minute at 30 steps a second, plus the scenes between plays.
            Assert.True( run.Frames > 2 * 60 * 30 );
            Assert.Equal( 2, run.Info.nHalf );
            Assert.True( run.Goals[0] + run.Goals[1] > 0 );
            for ( int side = 0; side < 2; ++side )
            {
                var team = run.Result.GetTeamStats( (CSDEF.TEAM.SIDE)side );
                Assert.Equal( run.Goals[side], team.uScore );
                Assert.Equal( run.LastSceneScore[side], team.uScore );
                uint playersEp = 0;
                for ( int no = 0; no < S2MatchDef.MEMBER_MAX; ++no )
                {
                    playersEp += run.Result.GetPlayerStats( (CSDEF.TEAM.SIDE)side, no ).uExcitement;
                }
                Assert.Equal( team.uExcitement, playersEp );
                Assert.True( team.uShootInGoalMouth >= team.uScore );
            }
            Assert.Equal( run.Info.uScoreHome, run.Result.aTeamStats[0].uScore );
            Assert.Equal( run.Info.uScoreAway, run.Result.aTeamStats[1].uScore );
            Assert.Equal( 100, run.Result.aTeamStats[0].uPossession + run.Result.aTeamStats[1].uPossession );
        }

        [Fact]
        public void DrawnMatchIsDecidedByPenaltyShootoutWhenAsked()
        {
            // Seed 1 ends 0-0.
            var plain = Play( 1, 1 );
            var pk = Play( 1, 1, 1 );

            Assert.Equal( new List<Opcode> { Opcode.MATCH_START, Opcode.MATCH_END }, plain.Flow );
            Assert.Equal( 0, plain.Result.aTeamStats[0].uPKMatchScore + plain.Result.aTeamStats[1].uPKMatchScore );
            Assert.Equal( new List<Opcode> { Opcode.MATCH_START, Opcode.PKMATCH_START, Opcode.PKMATCH_END, Opcode.MATCH_END }, pk.Flow );
            Assert.Equal( plain.Result.aTeamStats[0].uScore, pk.Result.aTeamStats[0].uScore );
            Assert.Equal( pk.Result.aTeamStats[0].uScore, pk.Result.aTeamStats[1].uScore );
            Assert.Equal( pk.PenaltyGoals[0], pk.Result.aTeamStats[0].uPKMatchScore );
            Assert.Equal( pk.PenaltyGoals[1], pk.Result.aTeamStats[1].uPKMatchScore );
            Assert.NotEqual( pk.PenaltyGoals[0], pk.PenaltyGoals[1] );
        }

        [Fact]
        public void SameSeedPlaysTheSameMatchOnBothEngineVersions()
        {
            var a = Play( 21, 1 );
            var b = Play( 21, 2 );
            var c = Play( 22, 1 );

            Assert.Equal( a.Frames, b.Frames );
            Assert.Equal( a.Goals, b.Goals );
            Assert.Equal( a.Result.aTeamStats[0].uPass, b.Result.aTeamStats[0].uPass );
            Assert.NotEqual( a.Frames, c.Frames );
        }
    }
}
