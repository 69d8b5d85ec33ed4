using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 3-5: taking data over and recovering deleted data from the title, the tutorial with its match and
    // team setup, the bulk download and the re-download from the options, in the player from the program's start.
    public class TitleTutorialTests : PlayerRun
    {

        /// <summary>The commands with each "run n" as n frames then one screen (a screen after every frame changes the timing of some screens)</summary>
        private List<string> Steps( params string[] commands )
        {
            return PlayLines( commands.Select( c => c.StartsWith( "run " ) ? "frames " + c.Substring( 4 ) + "\nscreen" : c ).ToArray() );
        }

        private static List<string> Scenes( List<string> lines )
        {
            return lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
        }

        /// <summary>A player through the tutorial, then home, the menu's "delete data" (to "Initial", "Title"), the start button, then the commands</summary>
        private List<string> AfterDeletingData( params string[] commands )
        {
            Play( NewAccountThroughTutorial );
            return Steps( new[]
            {
                "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 200", "call LoginBonusHomeBaseObj.onClickOk", "run 300",
                "call MainHomeBaseObj.OnClickMenu", "run 10", "call MainHomePopupObj.OnClickDataDelete", "run 30", "click _tglDataDelete", "run 5",
                "call MainHomePopupObj.OnClickDataDeleteOk", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 500",
                "call TitleBaseObj.OnStartButtonClicked", "run 30",
            }.Concat( commands ).ToArray() );
        }

        // job 3: data given up on the device comes back from the title (the backup's player, OK), then home
        [Fact]
        public void RecoverDeletedDataFromTheTitle()
        {
            var lines = AfterDeletingData( "call TitleGameStartPopup.OnClickBtnRecoverData", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 200",
                "call BasicMessageDialog.onButtonClicked 0", "run 60", "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
                "call WebViewManager.CloseDialog", "run 10" );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnClickBtnRecoverData" ) ).ToList();
            Assert.Contains( after, l => l.EndsWith( "_title: データ復旧" ) );
            Assert.Contains( after, l => l.EndsWith( "_title: 復旧完了" ) );
            AssertInOrder( Scenes( after ), "Title", "MainHome" );
            // recovery counts the first explanation as seen, so this home reads mode.home.GetHomeData, opens the day's news page
            // (closed by its tap area's button) and draws its badges
            Assert.Contains( after, l => l.EndsWith( "MainHomeBaseObj(Clone)/_objBudgePresent: 1" ) );
        }

        // job 7: after the data was deleted, a new account made at the title gets a user id of its own (the title shows it once
        // signed in, a frame each)
        [Fact]
        public void NewAccountAfterDeletedDataHasANewUserId()
        {
            AfterDeletingData( NewAccountThroughTutorial.SkipWhile( c => c != "call TitleGameStartPopup.OnClickBtnNewData" ).ToArray() );
            var shown = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "run 150" ).Last( l => l.Contains( "_textPlayerId: UserID:" ) );
            Assert.EndsWith( "(2)", shown );
        }

        // job 3: a limit break (card 8 with card 12, the same player and series) left before its knacks are chosen: the next
        // start's title asks to resume the choice, and its OK opens the card list in it (the knacks offered, the card's fixed one)
        [Fact]
        public void SuspendedKnackChoiceIsResumedInTheCardList()
        {
            Play( NewAccountThroughTutorial );
            Steps( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_card", "run 200", "call CardListTopBaseObj.OnClickCard _cardViewItemPrefab_0007",
                "run 30", "call CardListTopBaseObj.OnLimitBreakButtonClickedFromCursor", "run 60", "call CardListTopBaseObj.OnClickCard _cardViewItemPrefab_0011", "run 30",
                "call CardListTopBaseObj.OnLimitBreakExecButtonClicked", "run 30", "call BasicMessageDialog.onButtonClicked 1", "run 600" } ).ToArray() );
            var lines = Steps( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 300", "call BasicMessageDialog.onButtonClicked 1", "run 300" );
            Assert.Contains( lines, l => l.EndsWith( "BasicMessageDialog(Clone)/_title: ナック選択" ) );
            Assert.Equal( "CardListTop", Scenes( lines ).Last() );
            Assert.Contains( lines, l => l.Contains( "/_senseListContent/_senseListItemPrefab(Clone)/_nameText: " ) );
            Assert.Contains( lines, l => l.EndsWith( "/_senseListContent/_senseListFixItemPrefab(Clone)/_nameText: Super Sub" ) );
        }

        // job 3: taking data over by player id (typed with or without hyphens): an unknown id fails, the player's own id brings it back
        [Fact]
        public void TakeDataOverByPlayerId()
        {
            Play( NewAccountThroughTutorial );
            var shown = PlayLines( "run 450" ).Last( l => l.Contains( "_textPlayerId: UserID:" ) );
            var id = shown.Substring( shown.IndexOf( "UserID:" ) + 7, 11 ).Replace( "-", "" );
            var lines = Steps( new[]
            {
                "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 200", "call LoginBonusHomeBaseObj.onClickOk", "run 300",
                "call MainHomeBaseObj.OnClickMenu", "run 10", "call MainHomePopupObj.OnClickDataDelete", "run 30", "click _tglDataDelete", "run 5",
                "call MainHomePopupObj.OnClickDataDeleteOk", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 500",
                "call TitleBaseObj.OnStartButtonClicked", "run 30", "call TitleGameStartPopup.OnClickBtnInheritData", "run 30",
                "type _playerIdText 000-000-000", "call TitleMigratePopup.OnClickBtnPlayerId", "run 60", "call BasicMessageDialog.onButtonClicked 0", "run 30",
                "call TitleGameStartPopup.OnClickBtnInheritData", "run 30", "type _playerIdText " + id, "call TitleMigratePopup.OnClickBtnPlayerId", "run 200",
                "call BasicMessageDialog.onButtonClicked 0", "run 60", "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
            } );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnClickBtnInheritData" ) ).ToList();
            Assert.Contains( after, l => l.EndsWith( "_title: 引き継ぎ失敗" ) );
            Assert.Contains( after, l => l.EndsWith( "_title: 引き継ぎ完了" ) );
            AssertInOrder( Scenes( after ), "Title", "MainHome" );
        }

        // jobs 31 and 3: the ID account linked on the linkage screen (the ID site's return link opens the app with its code:
        // user.AuthGarvetraId), the data deleted, then taken over from the title by the ID code (user.MigrateByGarvetraId), home
        [Fact]
        public void TakeDataOverByTheLinkedIdCode()
        {
            const string link = "open jp.garvetra.wecc://konamiid?code=kawasaki";
            Play( NewAccountThroughTutorial );
            var linked = Steps( ToHome.Concat( new[] { "call WebViewManager.CloseDialog", "call MainHomeBaseObj.OnClickMenu", "run 30",
                "call MainHomePopupObj.OnClickIdSetting", "run 200", "call DMTopBaseObj.OnMailButtonClicked", "run 30",
                "call BasicMessageDialog.onButtonClicked 1", "run 20", link, "run 60" } ).ToArray() );
            Assert.Contains( linked, l => l.EndsWith( "_title: 連携完了" ) );
            var lines = Steps( new[] { "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 400" }
                .Concat( DataDeletedAndRecovered.TakeWhile( c => c != "call TitleGameStartPopup.OnClickBtnRecoverData" ) ).Concat( new[]
            {
                "call TitleGameStartPopup.OnClickBtnInheritData", "run 30", "call TitleMigratePopup.OnClickBtnGarvetraId", "run 5", link, "run 200",
                "call BasicMessageDialog.onButtonClicked 0", "run 60", "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
            } ).ToArray() );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnClickBtnGarvetraId" ) ).ToList();
            Assert.Contains( after, l => l.EndsWith( "_title: 引き継ぎ完了" ) );
            AssertInOrder( Scenes( after ), "Title", "MainHome" );
        }

        // job 3: taking data over by Google on a device without Google sign-in (the stand-in's) fails before any request
        [Fact]
        public void TakeDataOverByGoogleWithoutSignInFails()
        {
            var lines = Steps( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 30", "call TitleGameStartPopup.OnClickBtnInheritData", "run 30",
                "call TitleMigratePopup.OnClickBtnOsId", "run 60" );
            Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "OnClickBtnOsId" ) ), l => l.EndsWith( "_title: 引き継ぎ失敗" ) );
            Assert.Equal( "Title", Scenes( lines ).Last() );
        }

        // job 4: the tutorial's intro windows one after another (NEXT shows 2 s after each), the tutorial match between the two NPC teams
        // of the tutorial's match setting (its EP overlay tapped through) played to its totals, "TutorialMain" again for the team (its setup screen's steps: name,
        // uniforms, emblem, confirmation, each by its OK button), then "BulkDownload" with the intro movie only (the download was put off), skip, home
        [Fact]
        public void TutorialThroughItsMatchToHome()
        {
            var lines = PlayLines( new[]
            {
                "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 30", "call TitleGameStartPopup.OnClickBtnNewData", "run 30",
                "call TitleTermsOfUsePopup.OnClickBtnNext", "run 200", "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
            }.Concat( Enumerable.Repeat( new[] { "call TutorialMainBaseObj.OnClickNext", "run 70" }, 7 ).SelectMany( x => x ) ).Concat( new[]
            {
                "call TutorialMainBaseObj.OnClickNext", "frames 100", "screen", "wait _ObjMaskCircle", "frames 30", "screen", "click _TextPlayer", "frames 30", "screen",
                "click _TextGauge", "frames 30", "screen", "click _TextGauge", "wait MatchSceneTotalObj(Clone)", "frames 100", "screen",
                "call MatchSceneTotalObj.OnClickButtonOK", "frames 200", "call MatchSceneStatsObj.OnClickButtonOK", "frames 1300",
                "screen", "call TutorialMainBaseObj.OnClickNext", "frames 30", "type _ipfTeamNameLong Kawasaki", "call TutorialMainBaseObj.OnClickOkNext", "frames 30",
                "call TutorialMainBaseObj.OnClickOkNext", "frames 30", "call TutorialMainBaseObj.OnClickOkNext", "frames 30", "screen",
                "call TutorialMainBaseObj.OnClickOkNext", "frames 100", "screen", "call TutorialMainBaseObj.OnClickNext", "frames 300", "screen",
                "call BulkDownloadBaseObj.OnSkipButtonClicked", "frames 300", "screen",
            } ).ToArray() );
            AssertInOrder( lines.Where( l => l.Contains( "_txtTutorial" ) ).Select( l => l.Substring( l.IndexOf( ": " ) + 2 ) ).Distinct().ToList(),
                "ようこそ！まずはチームの監督として試合を見てみましょう。", "試合はカードで組んだチームで行います。", "それでは試合を始めましょう。", "試合開始！",
                "次はあなたのチームを作りましょう。", "チームが完成しました！" );
            // the setup screen: the name (checked for NG words), the uniforms and the emblem (the defaults), the confirmation, then user.CreateUser
            Assert.Contains( lines, l => l.EndsWith( "_txtConfirmTeamNameLong: Kawasaki" ) );
            // in the match the tutorial overlay pauses at the first EP an ally earns: the player, the gauge, then what EP is for, a tap each
            AssertInOrder( lines.Where( l => l.Contains( "MatchSceneTutorialObj(Clone)/_Ep/" ) ).Select( l => l.Substring( l.IndexOf( ": " ) + 2 ) ).Distinct().ToList(),
                "この選手がEPを獲得しました。", "獲得したEPはこのゲージにたまります。", "EPをためて試合を盛り上げましょう。" );
            Assert.DoesNotContain( lines.SkipWhile( l => !l.Contains( "MatchSceneTotalObj(Clone)" ) ), l => l.Contains( "MatchSceneTutorialObj" ) );
            // MasterMatchSetting 7: home NPC 2, away NPC 1
            Assert.Contains( lines, l => l.EndsWith( "MatchSceneTotalObj(Clone)/_ObjMatchInfo/MatchInfoObj(Clone)/teamInfoHome/TeamInfoObj(Clone)/teamNameObj: ユナイテッド・ヒルズ" ) );
            Assert.Contains( lines, l => l.EndsWith( "teamInfoAway/TeamInfoObj(Clone)/teamNameObj: FCリバーサイド" ) );
            AssertInOrder( Scenes( lines ).Distinct().ToList(), "TutorialMain", "MatchScene", "BulkDownload", "MainHome" );
            Assert.Equal( "TutorialMain", Scenes( lines ).SkipWhile( s => s != "MatchScene" ).SkipWhile( s => s == "MatchScene" ).First() );
            Assert.Contains( lines, l => l.EndsWith( "MainHomeBaseObj(Clone)/_txtTeamName: Kawasaki" ) );
        }

        // job 5: bulk download chosen at the title: after the tutorial (the team made) the master's bundles download (100%), skip,
        // home with the team
        [Fact]
        public void BulkDownloadAfterTheTutorial()
        {
            var lines = PlayLines( new[]
            {
                "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 30", "call TitleGameStartPopup.OnClickBtnNewData", "run 30",
                "call TitleTermsOfUsePopup.OnClickBtnNext", "run 200", "call TitleBulkDownloadPopup.OnClickBtnLoadNow", "run 300",
            }.Concat( TutorialPlayed ).Concat( new[] { "call BulkDownloadBaseObj.OnSkipButtonClicked", "run 300" } ).ToArray() );
            Assert.Contains( lines, l => l.EndsWith( "_perText: 100%" ) );
            AssertInOrder( Scenes( lines ), "TutorialMain", "BulkDownload", "MainHome" );
            Assert.Contains( lines, l => l.EndsWith( "MainHomeBaseObj(Clone)/_txtTeamName: Kawasaki" ) );
        }

        // job 5: the options' data download: confirm, download to 100%, OK back to the options (whose buttons work again)
        [Fact]
        public void RedownloadFromTheOptions()
        {
            Play( NewAccountThroughTutorial );
            var lines = Steps( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 200", "call LoginBonusHomeBaseObj.onClickOk", "run 300",
                "call MainHomeBaseObj.OnClickMenu", "run 10", "call MainHomePopupObj.OnClickOption", "run 200", "call OptionHomeBaseObj.onClickDataDownloadSetting", "run 100",
                "call OptionDownloadingBaseObj.OnOkButtonClicked", "run 100", "call OptionDownloadingBaseObj.OnDownloadingButtonClicked", "run 100",
                "call OptionHomeBaseObj.onClickDataDownloadSetting", "run 100" );
            Assert.Contains( lines, l => l.EndsWith( "_perText: 100%" ) );
            AssertInOrder( Scenes( lines ), "MainHome", "OptionHome", "OptionDownloading", "OptionHome", "OptionDownloading" );
        }
    }
}
