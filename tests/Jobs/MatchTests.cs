using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Job 12: a match in the player, from the pre-match screen to the EXP and EP screens.
    public class MatchTests : PlayerRun
    {
        // job 12, from the start in the player: the hub's present match, MatchBefore's start, the match scene (the engine run and
        // the playback of both halves, the result sent with match.EndMatch, totals, stats), the EXP screen with its level up,
        // the EP lottery, back to the hub it was started from, whose back goes home; then a second match in the same
        // start (VS) plays to its result
        [Fact]
        public void PresentMatchPlaysFromItsStartToTheExpAndEpScreens()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[]
            {
                "call MenuManager.onClickFooterButton Button_matchselect", "frames 200",
                "call MTHomeBaseObj.OnClickSPPresent 4", "frames 200", "screen",
                "call MatchBeforeBaseObj.OnClickStart", "frames 300", "screen",
            } ).Concat( MatchPlayed ).Concat( new[] { "call MTHomeBaseObj.OnClickBack", "frames 200", "screen",
                "call MenuManager.onClickFooterButton Button_matchselect", "frames 200", "click MT_VS_MODE_0_0",
                "frames 150", "call VsModeTopBaseObj.onClickKickOff", "frames 200", "call MatchBeforeBaseObj.OnClickStart", "frames 300", "screen" } )
                .Concat( MatchToItsResult ).Concat( new[] { "screen", "call MatchGetExpController.OnClickOk", "frames 30", "screen" } ).ToArray() );
            var scenes = lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
            AssertInOrder( scenes, "MatchBefore", "MatchScene", "MatchGetExp", "EPRewardLottery", "MTHome", "MainHome", "MatchScene", "MatchGetExp", "VsModeResult" );
            Assert.DoesNotContain( "SPMatch", scenes );
            Assert.Contains( lines, l => l.EndsWith( "/TXT_NB__00030: +100" ) );
            Assert.Contains( lines, l => l.EndsWith( "MatchGetExpLevelUpPopObj(Clone)/afterVal: 2" ) );
            Assert.Contains( lines, l => l.StartsWith( "  EPRewardLottery/_root/_winEp: " ) );
            Assert.Equal( "  CvMenu/HeaderRoot(Clone)/_txtNowLv: 2", lines.Last( l => l.Contains( "_txtNowLv" ) ) );
        }
    }
}
