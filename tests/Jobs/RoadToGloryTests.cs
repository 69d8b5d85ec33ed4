using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 11, 13, 14 and the resume of job 3: Road to Glory, the pre-match screen and the special match
    // in the player from the match hub (a league match played, quit and resumed, a season ended).
    public class RoadToGloryTests : PlayerRun
    {
        /// <summary>A new account; at its next start, from "MainHome" to the match hub, then the commands.</summary>
        private List<string> FromMatchHub( params string[] commands )
        {
            Play( NewAccountThroughTutorial );
            return PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "frames 200", "screen" } ).Concat( commands ).ToArray() );
        }

        private static List<string> Scenes( List<string> lines )
        {
            return lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
        }

        // job 13: the season's last sec (five lost with the game's requests to the player's server, GP bought back) played in
        // the player from the stage's home; the season ends in its result and the EP total (the match's EP draw the RTG gacha),
        // where the app is quit. The next start resumes the draws and, the rank short of the next stage's, the game over; then
        // the league list (no stage current), whose back goes to the hub and home, and a new season entered, its first match played
        [Fact]
        public void LastSecPlayedInThePlayerEndsTheSeason()
        {
            Play( NewAccountThroughTutorial );
            _ssid = "";
            AsPlayer( new Ws.Net.Mode.Rtg.EnterStage { StageId = 1 } );
            for ( int sec = 0; sec < 5; sec++ )
            {
                AsPlayer( new Ws.Net.Mode.Rtg.StartMatch { StageId = 1, DeckId = 1, UniformSide = CSDEF.UNIFORM.SIDE.HOME } );
                AsPlayer( new Ws.Net.Match.EndMatch { SelfScore = 0, RivalScore = 3, SelfEp = 0 } );
            }
            AsPlayer( new Ws.Net.Mode.Store.RecoverGp() );
            var lines = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "frames 200", "click MT_CHAMP_ROAD_0_0", "frames 200",
                "screen", "call CRHomeBaseObj.onClickKickOff", "frames 300", "screen", "call MatchBeforeBaseObj.OnClickStart", "frames 100", "screen" } ).Concat( MatchPlayed ).Concat( new[]
            {
                "frames 300", "screen", "call CRSeasonResultBaseObj.onClickOk", "frames 300", "screen",
            } ).ToArray() );
            AssertInOrder( Scenes( lines ), "CRHome", "MatchBefore", "MatchScene", "MatchGetExp", "CRSeasonResult", "CRAfterAddTotalEP" );

            lines = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "frames 400", "call BasicMessageDialog.onButtonClicked 1", "frames 300",
                "screen", "call CRAfterAddTotalEPBaseObj.onClickGacha", "frames 600", "screen", "call CRGachaResultBaseObj.onClickOk", "frames 300", "screen",
                "call CRGameOverBaseObj.onClickOk", "frames 300", "screen", "call CRSelectLeagueBaseObj.onClickBackScene", "frames 200", "screen",
                "call MTHomeBaseObj.OnClickBack", "frames 200", "screen", "call MenuManager.onClickFooterButton Button_matchselect", "frames 200",
                "click MT_CHAMP_ROAD_0_0", "frames 200", "screen", "click _objSelectButton", "frames 30", "call BasicMessageDialog.onButtonClicked 1",
                "frames 300", "call CRSelectLeaguePopupObj.onClickLeaveReward", "frames 300", "screen", "call CRHomeBaseObj.onClickKickOff", "frames 300",
                "call MatchBeforeBaseObj.OnClickStart", "frames 1500", "screen" );
            AssertInOrder( Scenes( lines ), "CRAfterAddTotalEP", "CRGachaResult", "CRGameOver", "CRSelectLeague", "MTHome", "MainHome", "CRSelectLeague", "CRHome", "MatchScene" );
        }

        // job 13: the match takes the pre-match screen's place, so the mode's screens and the hub stand beneath it. A champion
        // (five secs won, the last played in the player) draws and finds the next league open in the list; it is entered, and
        // the new league's home goes back to the hub and home. In that league a mid-season sec goes back to the stage's home,
        // its backs to the hub and home; the last sec ends the season (no league after it) in the league list, whose backs reach home.
        // Each kick-off's pre-match screen names as the away team the sec's rival that the stage's home names
        [Fact]
        public void ChampionEntersTheNextLeagueWhoseSeasonEndsInTheLeagueList()
        {
            Play( NewAccountThroughTutorial );
            _ssid = "";
            AsPlayer( new Ws.Net.Mode.Rtg.EnterStage { StageId = 1 } );
            SecsAsPlayer( 1, 5, 3, 0 );
            var lines = PlayLines( ToHome.Concat( KickOff ).Concat( MatchPlayed ).Concat( new[] { "frames 300", "call CRSeasonResultBaseObj.onClickOk", "frames 300",
                "call CRAfterAddTotalEPBaseObj.onClickGacha", "frames 600", "screen", "call CRGachaResultBaseObj.onClickOk", "frames 300", "screen", "click _objSelectButton",
                "frames 30", "call BasicMessageDialog.onButtonClicked 1", "frames 300", "call CRSelectLeaguePopupObj.onClickLeaveReward", "frames 300", "screen" } )
                .Concat( Backs( "CRHome" ) ).ToArray() );
            AssertInOrder( Scenes( lines ), "MatchScene", "CRGachaResult", "CRSelectLeague", "CRHome", "MTHome", "MainHome" );
            Assert.Contains( "  CRHome/_root/CRHomeBaseObj(Clone)/_objTextMatchNum: 全4節", lines );
            AssertAwayIsTheRival( lines );

            SecsAsPlayer( 2, 2, 0, 3 );
            lines = PlayLines( ToHome.Concat( KickOff ).Concat( MatchPlayed ).Concat( new[] { "frames 300", "call CRAfterSeasonPopupObj.onClickOkNext", "frames 300",
                "screen" } ).Concat( Backs( "CRHome" ) ).Concat( KickOff ).Concat( MatchPlayed ).Concat( new[] { "frames 300", "call CRSeasonResultBaseObj.onClickOk",
                "frames 300", "call CRAfterAddTotalEPBaseObj.onClickGacha", "frames 600", "screen", "call CRGachaResultBaseObj.onClickOk", "frames 300", "screen" } )
                .Concat( Backs( "CRSelectLeague" ) ).ToArray() );
            AssertInOrder( Scenes( lines ), "EPRewardLottery", "CRHome", "MTHome", "MainHome", "MatchScene", "CRSeasonResult", "CRGachaResult", "CRSelectLeague",
                "MTHome", "MainHome" );
            AssertAwayIsTheRival( lines );
        }

        /// <summary>the first kick-off's sec: the rival the stage's home names is the pre-match screen's away team</summary>
        private static void AssertAwayIsTheRival( List<string> lines )
        {
            System.Func<string, string> first = part => lines.First( l => l.Contains( part ) ).Split( ':' )[ 1 ];
            Assert.Equal( first( "_objLoopItem(Clone)/_txtRivalTeamName:" ), first( "MatchBeforeBaseObj(Clone)/matchInfo/MatchInfoObj(Clone)/teamInfoAway/TeamInfoObj(Clone)/teamNameObj:" ) );
        }

        /// <summary>secs of the stage's season played with the player's account, each with the GP bought back</summary>
        private void SecsAsPlayer( uint stageId, int count, uint selfScore, uint rivalScore )
        {
            _ssid = "";
            for ( int sec = 0; sec < count; sec++ )
            {
                AsPlayer( new Ws.Net.Mode.Store.RecoverGp() );
                AsPlayer( new Ws.Net.Mode.Rtg.StartMatch { StageId = stageId, DeckId = 1, UniformSide = CSDEF.UNIFORM.SIDE.HOME } );
                AsPlayer( new Ws.Net.Match.EndMatch { SelfScore = selfScore, RivalScore = rivalScore, SelfEp = 0 } );
            }
            AsPlayer( new Ws.Net.Mode.Store.RecoverGp() );
        }

        /// <summary>the pre-match screen's home deck number</summary>
        private const string HomeDeck = "formationUniformHome/FormationUniformObj(Clone)/TXT_NB__00039: ";

        private static readonly string[] KickOff = { "call MenuManager.onClickFooterButton Button_matchselect", "frames 200", "click MT_CHAMP_ROAD_0_0", "frames 200",
            "screen", "call CRHomeBaseObj.onClickKickOff", "frames 300", "screen", "call MatchBeforeBaseObj.OnClickStart", "frames 100", "screen" };

        /// <summary>the screen's back to the hub, the hub's back home</summary>
        private static string[] Backs( string screen )
        {
            return new[] { "call " + screen + "BaseObj.onClickBackScene", "frames 200", "screen", "call MTHomeBaseObj.OnClickBack", "frames 200", "screen" };
        }

        // jobs 13, 11, 3: the hub's Road to Glory lists the stages (back: the hub, whose back goes home); the first one entered
        // shows its season, kick-off opens the pre-match screen (the player's team, the sec's NPC team), where the home icon's
        // formation screen chooses deck 2 and its formation 3-5-2, and its start the match (deck 2's), which the app quits
        // midway. At the next start the title finds the match suspended; its setting resumes it (resume_on), so "OK" in the
        // title's dialog plays it again from its start to its end, the sec's rank (CRAfterSeason) and back to the stage's home,
        // whose next kick-off's pre-match screen keeps deck 2, whose back opens the hub (the resumed match stood alone), whose
        // back goes home
        [Fact]
        public void MatchQuitMidwayIsResumedAtTheNextStart()
        {
            var lines = FromMatchHub( "click MT_CHAMP_ROAD_0_0", "frames 200", "screen", "call CRSelectLeagueBaseObj.onClickBackScene", "frames 200", "screen",
                "call MTHomeBaseObj.OnClickBack", "frames 200", "screen", "call MenuManager.onClickFooterButton Button_matchselect", "frames 200",
                "click MT_CHAMP_ROAD_0_0", "frames 200", "screen", "click _objSelectButton", "frames 30",
                "call BasicMessageDialog.onButtonClicked 1", "frames 300", "call CRSelectLeaguePopupObj.onClickLeaveReward", "frames 300", "screen",
                "call CRHomeBaseObj.onClickKickOff", "frames 300", "screen", "call MatchBeforeBaseObj.OnClickIconFormationAway", "frames 300", "screen",
                "call FormationMainBaseObj.OnClickAuto", "frames 100", "screen",
                "call FormationMainBaseObj.onClickBack", "frames 300", "screen", "call MatchBeforeBaseObj.OnClickIconFormationHome", "frames 300",
                "call FormationMainBaseObj.OnClickDeck 2", "frames 60", "call FormationMainBaseObj.OnClickSelectFormation", "frames 10",
                "call FormationMainBaseObj.OnSelectFormation 3", "frames 30", "call FormationMainBaseObj.onClickBack", "frames 300", "screen",
                "call MatchBeforeBaseObj.OnClickStart", "frames 1500", "screen" );
            AssertInOrder( Scenes( lines ), "MTHome", "CRSelectLeague", "MTHome", "MainHome", "CRSelectLeague", "CRHome", "MatchBefore", "FormationMain",
                "MatchBefore", "MatchScene" );
            Assert.EndsWith( HomeDeck + "2", lines.Last( l => l.Contains( HomeDeck ) ) );
            _ssid = "";
            AsPlayer( new Ws.Net.Mode.ResumeSuspend() );
            Assert.Equal( 3u, Work.Result.StartMatch.HomeTeam.FormationId );
            // the NPC team plays as strong as the pre-match screen showed it: its starters' values at their level add up to the away total
            Assert.Contains( "  MatchBefore/_root/MatchBeforeBaseObj(Clone)/formationUniformAway/FormationUniformObj(Clone)/TXT_NB__00101: "
                + Work.Result.StartMatch.AwayTeam.Cards.Where( c => c.PosIndex <= 11 ).Sum( c => c.Params.Sum( p => (long)p.Value ) ), lines );
            // the away formation icon shows the rival's team as the pre-match screen holds it, read-only: its deck name can't be edited and auto does nothing
            Assert.Contains( "  FormationMain/_root/FormationMainBaseObj(Clone)/_deckInfo/_txtDeckName: FCリバーサイド", lines );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error: " ) || l.Contains( "ホームに戻ります" ) );
            Assert.Contains( lines, l => l.Contains( "FormationMainBaseObj(Clone)/_formationInfo/_objMainCard11/_txtLevel: " ) );
            Assert.Contains( lines, l => l.EndsWith( "_txtMatchNum: 6" ) );
            Assert.Contains( lines, l => l.Contains( "_txtEnemyPower: 相手チーム総合力 " ) && !l.EndsWith( " 0" ) );
            Assert.Contains( lines, l => l.EndsWith( "teamInfoHome/TeamInfoObj(Clone)/teamNameObj: Kawasaki" ) );

            lines = PlayLines( new[] { "frames 430", "call TitleBaseObj.OnStartButtonClicked", "frames 300", "screen", "call BasicMessageDialog.onButtonClicked 1",
                "frames 300", "screen" }.Concat( MatchPlayed ).Concat( new[] { "call CRAfterSeasonPopupObj.onClickOkNext", "frames 300", "screen",
                "call CRHomeBaseObj.onClickKickOff", "frames 300", "screen", "call MatchBeforeBaseObj.OnClickPageBack", "frames 300",
                "call CRHomeBaseObj.onClickBackScene", "frames 200", "screen", "call MTHomeBaseObj.OnClickBack", "frames 200", "screen" } ).ToArray() );
            AssertInOrder( Scenes( lines ), "Title", "MatchScene", "MatchGetExp", "CRAfterSeason", "CRHome", "MatchBefore", "MTHome", "MainHome" );
            Assert.EndsWith( HomeDeck + "2", lines.Last( l => l.Contains( HomeDeck ) ) );

            // the match's EP (about 200, a draw takes 100) wait for the season's end: the next start goes home, not to a suspended RTG gacha
            lines = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "frames 400", "screen" );
            Assert.DoesNotContain( lines, l => l.EndsWith( "_title: RTGガチャ" ) );
            Assert.Equal( "MainHome", Scenes( lines ).Last() );
        }

        // job 11: the pre-match screen's EP rewards open their explanation (the EP steps, the rewards) and come back; with the GP
        // spent (the debug overlay's button), the start opens the GP recovery dialog, whose store button leads to the stone store;
        // back, the dialog's first recovery (stones: 5 of them buy the GP back, confirmed) starts the match
        [Fact]
        public void PreMatchExplainsEpRewardsAndOffersGpRecovery()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call CommonController.OnLongTouched", "frames 1", "gui GP消費", "frames 30", "gui 画面を閉じる", "frames 1",
                "call MenuManager.onClickFooterButton Button_matchselect", "frames 200", "call MTHomeBaseObj.OnClickSPPresent 4", "frames 200", "screen",
                "call MatchBeforeBaseObj.OnClickPageReward", "frames 300", "screen", "call EPRewardExplainBaseObj.OnOkButton", "frames 300", "screen",
                "call MatchBeforeBaseObj.OnClickStart", "frames 100", "call NBDialogHealSelectObj.OnClickButtonStore", "frames 100", "screen",
                "call PBStorePurchaseBaseObj.OnClickBackButton", "frames 200", "screen", "call MatchBeforeBaseObj.OnClickStart", "frames 100",
                "call NBDialogHealSelectElementObj.OnClick", "frames 100", "screen", "call NBDialogHealConfirmObj.OnClickButtonOK", "frames 300", "screen" } ).ToArray() );
            AssertInOrder( Scenes( lines ), "MatchBefore", "EPRewardExplain", "MatchBefore", "PBStorePurchase", "MatchBefore", "MatchScene" );
            Assert.Contains( "  CvOverlap/NBDialogHealConfirmObj(Clone)/TXT_USE_AFTER: 295", lines );
            Assert.Contains( "  EPRewardExplain/_root/_boxList/_boxPrefab(Clone)/epText: 100", lines );
            Assert.Contains( "  CvMenu/HeaderRoot(Clone)/_txtNowGc: 0", lines );
        }

        // job 14: a locked skill group is opened with the unlock item; its difficulties are listed and one opens the pre-match screen;
        // the match played returns to the list it was started from (its difficulties), whose backs reach the hub and home
        [Fact]
        public void SkillGroupUnlockedLeadsToThePreMatchScreen()
        {
            var lines = FromMatchHub( new[] { "click MT_SPECIAL_MATCH_2_20000", "frames 200", "screen", "click _btnSkillMatch", "frames 30",
                "call BasicMessageDialog.onButtonClicked 1", "frames 200", "click _btnSkillMatch", "frames 200", "screen",
                "click _btnSelectDifficult", "frames 200", "screen", "call MatchBeforeBaseObj.OnClickStart", "frames 300" }.Concat( MatchPlayed ).Concat( new[] {
                "call SPMatchBaseObj.OnClickBack", "frames 30", "call SPMatchBaseObj.OnClickBack", "frames 200", "screen",
                "call MTHomeBaseObj.OnClickBack", "frames 200", "screen" } ).ToArray() );
            AssertInOrder( Scenes( lines ), "MTHome", "SPMatch", "MatchBefore", "MatchScene", "EPRewardLottery", "SPMatch", "MTHome", "MainHome" );
            Assert.Contains( lines.SkipWhile( l => l != "scene: EPRewardLottery" ), l => l.EndsWith( "_objLoopItemSecond(Clone)/_txtGcCost: 3" ) );
            Assert.Contains( lines, l => l.EndsWith( "_txtItemNum: 0" ) );
        }
    }
}
