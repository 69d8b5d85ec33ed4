using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Issue 14 (jobs 11-14): pre-match, the match, Road to Glory, special match. The rules are tried with the game's requests
    // (Ws.Net.*, sent as the client sends them) against the server stand-in, its answers merged into the game's work data
    // (Work.Import) where the screens and MatchDataManager read them.
    public class MatchTests : PlayerRun
    {

        public MatchTests()
        {
            NewAccount( "match-device" );
            Send( new Ws.Net.User.CreateUser { TeamName = "Match FC", EmblemId = 1 } );
        }

        private void SpStart( uint spMatchId )
        {
            Send( new Ws.Net.Mode.SpMatch.StartMatch { SpMatchId = spMatchId, DeckId = 1, UniformSide = CSDEF.UNIFORM.SIDE.HOME } );
        }

        private void End( uint self, uint rival, uint ep )
        {
            Send( new Ws.Net.Match.EndMatch { SelfScore = self, RivalScore = rival, SelfEp = ep } );
        }

        // jobs 12, 14: the start gives both teams (the deck at home, the NPC away); the result the client reports is recorded:
        // EXP, the EP rewards of the normas reached, the present match done and closed
        [Fact]
        public void EndMatchRecordsTheReportedResult()
        {
            SpStart( 4 );
            Assert.Equal( "Match FC", Work.Result.StartMatch.HomeTeam.TeamName );
            Assert.True( Work.Result.StartMatch.AwayTeam.IsNpc );
            Assert.Equal( 11, Work.Result.StartMatch.HomeTeam.Cards.Count );
            End( 2, 1, 120 );
            var ep = MatchDataManager.GetResultEPReward();
            Assert.Equal( 120u, ep.Ep );
            Assert.Equal( 2, ep.EpRewardDetails.Count );
            Assert.Equal( 2u, Work.User.Level );
            Assert.True( Work.Mode.SpMatch.PresentMatches[ 4 ].Completed );
            Assert.Equal( "SP_MATCH_CLOSED", Refused( () => SpStart( 4 ) ) );
            Assert.Equal( "MATCH_NOT_STARTED", Refused( () => End( 1, 0, 0 ) ) );
        }

        // job 12, from the start in the player: the hub's present match, MatchBefore's start, the match scene (the engine run and
        // the playback of both halves, the result sent with match.EndMatch, totals, stats), the EXP screen with its level up,
        // the EP lottery, back to the special match list
        [Fact]
        public void PresentMatchPlaysFromItsStartToTheExpAndEpScreens()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[]
            {
                "call MenuManager.onClickFooterButton Button_matchselect", "frames 200",
                "call MTHomeBaseObj.OnClickSPPresent 4", "frames 200", "screen",
                "call MatchBeforeBaseObj.OnClickStart", "frames 300", "screen",
            } ).Concat( MatchPlayed ).ToArray() );
            var scenes = lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
            AssertInOrder( scenes, "MatchBefore", "MatchScene", "MatchGetExp", "EPRewardLottery", "SPMatch" );
            Assert.Contains( lines, l => l.EndsWith( "/TXT_NB__00030: +100" ) );
            Assert.Contains( lines, l => l.EndsWith( "MatchGetExpLevelUpPopObj(Clone)/afterVal: 2" ) );
            Assert.Contains( lines, l => l.StartsWith( "  EPRewardLottery/_root/_winEp: " ) );
            Assert.Equal( "  CvMenu/HeaderRoot(Clone)/_txtNowLv: 2", lines.Last( l => l.Contains( "_txtNowLv" ) ) );
        }

        // job 11: GP runs out (5 at level 1, 4 a match); stones buy it back (mode.store.RecoverGp)
        [Fact]
        public void NotEnoughGpRefusesTheStartUntilRecovered()
        {
            SpStart( 2 );
            End( 0, 1, 10 );
            Assert.Equal( "NOT_ENOUGH_GP", Refused( () => SpStart( 2 ) ) );
            var pb = Work.User.Pb;
            Send( new Ws.Net.Mode.Store.RecoverGp() );
            Assert.Equal( pb - 5, Work.User.Pb );
            SpStart( 2 );
        }

        // job 14: a locked skill group opens for one unlock item, once
        [Fact]
        public void UnlockItemOpensTheSkillMatch()
        {
            Assert.Equal( "SP_MATCH_CLOSED", Refused( () => SpStart( 3 ) ) );
            Send( new Ws.Net.Mode.SpMatch.UseSpMatchUnlockItem { SpMatchGroupId = 2 } );
            Assert.True( Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey( 2 ) );
            Assert.Equal( 0u, Work.User.Items[ 4 ][ 1 ].ItemNum );
            Assert.Equal( "SP_MATCH_ALREADY_OPEN", Refused( () => Send( new Ws.Net.Mode.SpMatch.UseSpMatchUnlockItem { SpMatchGroupId = 2 } ) ) );
            SpStart( 3 );
        }

        // job 13: a season of stage 1 (each of its 3 NPC teams met twice) won in every sec ranks first and opens stage 2; a reset gives the season up
        [Fact]
        public void RoadToGlorySeasonWonOpensTheNextStage()
        {
            Assert.Equal( "RTG_STAGE_LOCKED", Refused( () => Send( new Ws.Net.Mode.Rtg.EnterStage { StageId = 2 } ) ) );
            Send( new Ws.Net.Mode.Rtg.EnterStage { StageId = 1 } );
            Assert.Equal( 4, Work.Mode.RoadToGlory.CurrentStage.Teams.Count );
            Send( new Ws.Net.Mode.Store.RecoverGp() );
            for ( int sec = 0; sec < 6; sec++ )
            {
                Send( new Ws.Net.Mode.Rtg.StartMatch { StageId = 1, DeckId = 1, UniformSide = CSDEF.UNIFORM.SIDE.HOME } );
                End( 3, 0, 40 );
            }
            Assert.Equal( 1u, Work.Result.Mode.Rtg.EndMatch.LastResult.Rank );
            Assert.Equal( "RTG_STAGE_NOT_ENTERED", Refused( () => Send( new Ws.Net.Mode.Rtg.StartMatch { StageId = 1, DeckId = 1 } ) ) );
            Send( new Ws.Net.Mode.Rtg.EnterStage { StageId = 2 } );
            Send( new Ws.Net.Mode.Rtg.ResetStage { StageId = 2 } );
            Assert.Equal( 0u, Work.Mode.RoadToGlory.CurrentStage.StageId );
        }
    }
}
