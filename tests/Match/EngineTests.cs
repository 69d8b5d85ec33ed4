/*
 * Runs the match engine directly with the penalty-shootout flag set, stepping it until s2mRun
 * returns false. After each step it renders and pulls the AI queue, then walks the opcode stream,
 * where each opcode is followed by its operand count of entries. From that stream it records the
 * match and shootout start/end markers and adds up shootout goals per side. Those tallies are then
 * compared with the scores from s2mGetResult.
 */
using System.Collections.Generic;
using Xunit;
using Opcode = S2MatchAIQueue.s2mAIQueue.Opcode;

namespace Tests.Match
{
    // Job #12: the penalty shootout that no match in the player reaches (s2mInitData.uPKMatch, set from the match setting's
    // PkMatchOn), its opcode stream decoded with the game's S2MatchAIQueue (opcode, side, operand counts) as match/ai/AI.cs
    // reads it each step: the shootout's goals in the stream are the result's.
    public class EngineTests
    {
        [Fact]
        public void DrawnMatchIsDecidedByPenaltyShootoutWhenAsked()
        {
            S2MatchAIVersion.AIVersion = 1;
            var init = new S2MatchInterface.s2mInitData();
            init.Init();
            init.match.uRandSeed = 1; // seed 1 ends 0-0
            init.match.fHalfMatchTime = 1.0f;
            init.match.uPKMatch = 1;
            Assert.True( S2MatchInterface.s2mInit( ref init ) );
            var flow = new List<Opcode>();
            var goals = new int[ 2 ];
            var data = new S2MatchInterface.s2mData();
            var queue = new S2MatchAIQueue.s2mAIQueueArray();
            for ( var running = true; running; )
            {
                running = S2MatchInterface.s2mRun( ref data );
                S2MatchInterface.s2mRender();
                S2MatchAIQueue.s2mGetAIQueue( ref queue );
                // The walk stops at OPCODE_END, and pc jumps past each opcode's operands. For
                // example, an opcode with one operand at pc 0 moves pc to 2, so operand slots are
                // never read as opcodes.
                for ( int pc = 0; queue.aique[ pc ].GetOpcode() != Opcode.OPCODE_END; pc += queue.aique[ pc ].GetOprandNum() + 1 )
                {
                    var op = queue.aique[ pc ].GetOpcode();
                    if ( op == Opcode.PKMATCH_GOAL )
                    {
                        // The goal count is the operand entry right after the opcode, added to the
                        // tally of side 0 or 1.
                        goals[ (int)queue.aique[ pc ].GetSide() ] += queue.aique[ pc + 1 ].value;
                    }
                    else if ( op == Opcode.MATCH_START || op == Opcode.PKMATCH_START || op == Opcode.PKMATCH_END || op == Opcode.MATCH_END )
                    {
                        // Only these four markers are kept, so the list shows whether one shootout
                        // ran inside the match.
                        flow.Add( op );
                    }
                }
            }
            var result = new S2MatchInterface.s2mResultData();
            S2MatchInterface.s2mGetResult( ref result );
            S2MatchInterface.s2mTerm();

            Assert.Equal( new List<Opcode> { Opcode.MATCH_START, Opcode.PKMATCH_START, Opcode.PKMATCH_END, Opcode.MATCH_END }, flow );
            Assert.Equal( result.aTeamStats[ 0 ].uScore, result.aTeamStats[ 1 ].uScore );
            Assert.Equal( goals[ 0 ], result.aTeamStats[ 0 ].uPKMatchScore );
            Assert.Equal( goals[ 1 ], result.aTeamStats[ 1 ].uPKMatchScore );
            // Equal regular scores with unequal shootout totals show that the shootout decided the
            // draw.
            Assert.NotEqual( goals[ 0 ], goals[ 1 ] );
        }
    }
}
