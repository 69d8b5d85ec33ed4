using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Issue 13 (jobs 6-9): the login bonus and the home's menu run in the player from the program's start; the rules the
    // home, mailbox and missions rest on are tried with the game's requests (Ws.Net.*, sent as the client sends them:
    // RequestData by JsonUtility) against the server stand-in, its answers merged into the game's work data (Work.Import)
    // where the screens read them.
    public class HomeJobsTests : PlayerRun
    {
        private readonly string _token;

        public HomeJobsTests()
        {
            _token = (string)NewAccount( "test-device" )[ "token" ];
        }

        private static List<string> Scenes( List<string> lines )
        {
            return lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
        }

        /// <summary>A new account; at its next start, through the day's login bonus (OK) to "MainHome", then the commands.</summary>
        private List<string> FromHome( params string[] commands )
        {
            Play( NewAccountThroughTutorial );
            return PlayLines( ToHome.Concat( commands ).ToArray() );
        }

        // job 6: the first login of the day shows the login bonus with the reward of login 1 (MasterReward), then home
        [Fact]
        public void LoginBonusOfTheDayThenHome()
        {
            var lines = FromHome();
            AssertInOrder( Scenes( lines ), "Title", "LoginBonusAgent", "LoginBonusHome", "MainHome" );
            Assert.Contains( lines, l => l.Contains( "_txtPopUpItemName: 1000" ) );
        }

        // job 7: the menu's "delete data" (checked, OK) gives the data up; the start after it is a new player's
        [Fact]
        public void DeleteDataFromTheMenu()
        {
            var lines = FromHome( "call MainHomeBaseObj.OnClickMenu", "run 10", "call MainHomePopupObj.OnClickDataDelete", "run 30",
                "click _tglDataDelete", "run 5", "call MainHomePopupObj.OnClickDataDeleteOk", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 200" );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnClickDataDeleteOk" ) ).ToList();
            AssertInOrder( Scenes( after ), "Initial", "Title" );
            Assert.DoesNotContain( after, l => l.Contains( "_textPlayerId" ) );
        }

        // job 7: the menu's "back to title" (OK) goes to the title, the player kept
        [Fact]
        public void BackToTitleFromTheMenu()
        {
            var lines = FromHome( "call MainHomeBaseObj.OnClickMenu", "run 10", "call MainHomePopupObj.OnClickTitle", "run 10",
                "call BasicMessageDialog.onButtonClicked 1", "run 200" );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnClickTitle" ) ).ToList();
            AssertInOrder( Scenes( after ), "Initial", "Title" );
            Assert.Contains( after, l => l.Contains( "_textPlayerId" ) );
        }

        // job 8: the mailbox (present button) shows the login bonus's mail; opening it lands its 1000 and empties the box
        [Fact]
        public void OpenTheMailFromTheMailbox()
        {
            var lines = FromHome( "call MainHomeBaseObj.OnClickPresent", "run 60", "call MailBoxMainBaseObj.OnClickGet 1", "run 60" );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnClickGet 1" ) ).ToList();
            Assert.Contains( lines, l => l.EndsWith( "_objLoopItem(Clone)/_txtItemNum: x1000" ) );
            Assert.Contains( after, l => l.EndsWith( "_txtGetItemSingle: マネーx1000" ) );
            Assert.Contains( after, l => l.EndsWith( "_txtAllMailNum: 0" ) );
        }

        // job 9: the mission button opens the missions of the day (after the academy's first explanation); the login mission,
        // cleared by today's login, gives its reward; the dialog closed, the normal tab's unfinished mission jumps to its scene
        [Fact]
        public void MissionScreenGivesTheLoginMissionsReward()
        {
            var lines = FromHome( "call MainHomeBaseObj.OnClickMission", "run 200", "call BasicMessageDialog.onButtonClicked 0", "run 100",
                "call MissionPanelItemObj.OnSuccessButtonClicked", "run 100", "call ItemGetDialog.OnOkButtonClicked", "run 60",
                "call AcademyRegularBaseObj.OnTabNormalClicked", "run 5", "click MissionItemPanel_0002_Normal", "run 100" );
            AssertInOrder( Scenes( lines ), "MainHome", "AcademyRegular", "MTHome" );
            Assert.Contains( lines, l => l.EndsWith( "MissionItemPanel_0001_Daily/_missionText: ログインする" ) );
            Assert.DoesNotContain( lines, l => l.Contains( "MissionItemPanel_0001_Daily/_progressText" ) );
            Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "OnSuccessButtonClicked" ) ), l => l.EndsWith( "ItemGetDialog(Clone)/_msgText: 500マネー" ) );

            // the next start: mission 2 (no mail opened) is refused; the refusal's dialog leads home (CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE), no reward shown
            var refused = PlayLines( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 400", "call MainHomeBaseObj.OnClickMission", "run 200",
                "call AcademyRegularBaseObj.OnTabNormalClicked", "run 30", "call MissionPanelItemObj.OnSuccessButtonClicked", "run 60",
                "call BasicMessageDialog.onButtonClicked 0", "run 100" );
            Assert.Contains( refused, l => l.EndsWith( "BasicMessageDialog(Clone)/_message: この操作はできません。\\nホームに戻ります。" ) );
            Assert.DoesNotContain( refused, l => l.Contains( "ItemGetDialog" ) );
        }

        // job 10: the footer's match button opens the match hub; its VS mode opens the mode's top
        [Fact]
        public void MatchHubOpensVsMode()
        {
            var lines = FromHome( "call MenuManager.onClickFooterButton Button_matchselect", "run 200", "click MT_VS_MODE_0_0", "run 30" );
            AssertInOrder( Scenes( lines ), "MainHome", "MTHome", "VsModeTop" );
        }

        // the day's first login counts in the login bonus and puts its reward in the mailbox, once a day
        [Fact]
        public void DailyLoginBonusGoesToTheMailboxOnceADay()
        {
            Send( new Ws.Net.User.DoDailyLogin() );
            Send( new Ws.Net.User.DoDailyLogin() );
            Assert.Equal( 1u, Work.User.LoginBonus.LoginCnt );
            Assert.Equal( 1u, Work.User.Mails.Single().RewardId );
        }

        // job 6: a special login bonus running now (the shipped row has ended, so its end is moved on here) gives every reward
        // of its group beside the day's bonus, and names itself for the client's special bonus screen
        [Fact]
        public void SpecialLoginBonusRunningNowGivesItsRewards()
        {
            var master = WsServer.Master.Load( WsServer.Master.FindAssets() );
            var sp = master[ "MasterSpLoginBonus" ];
            sp.Rows[ 1 ][ sp.Columns[ "end_dt" ] ] = "2099-01-01 00:00:00";
            _server = new WsServer.Server( master );
            _ssid = (string)Send( new Ws.Net.Account.SignIn { token = (string)Send( new Ws.Net.Account.Regist { device_id = "sp" } )[ "token" ] } )[ "ssid" ];
            Send( new Ws.Net.User.DoDailyLogin() );
            Assert.Equal( 1u, Work.User.LoginBonus.SpLoginBonusId );
            Assert.Equal( new uint[] { 1, 6, 7 }, Work.User.Mails.Select( m => m.RewardId ).OrderBy( r => r ) );
        }

        // job 8: opening a mail lands its present in the player's money; a mail already opened is refused
        [Fact]
        public void OpenedMailLandsAndCannotBeOpenedAgain()
        {
            Send( new Ws.Net.User.DoDailyLogin() );
            var id = Work.User.Mails.Single().UserMailId;
            var money = Work.User.Money;
            Send( new Ws.Net.User.OpenMail { UserMailId = id } );
            Assert.Equal( 1000u, Work.Result.User.OpenMail.Reward.RewardValue );
            Assert.Equal( money + 1000, Work.User.Money );
            Assert.Empty( Work.User.Mails );
            Assert.Equal( "MAIL_ALREADY_OPENED", Refused( () => Send( new Ws.Net.User.OpenMail { UserMailId = id } ) ) );
            Assert.Equal( "MAIL_NOT_FOUND", Refused( () => Send( new Ws.Net.User.OpenMail { UserMailId = id + 1 } ) ) );
        }

        // job 8: "open all" opens every mail of the mailbox; with none left it gives nothing
        [Fact]
        public void OpenAllEmptiesTheMailbox()
        {
            Send( new Ws.Net.User.DoDailyLogin() );
            Send( new Ws.Net.User.OpenMails() );
            Assert.Equal( 1, Work.Result.User.OpenMails.Rewards.Count );
            Assert.Empty( Work.User.Mails );
            Send( new Ws.Net.User.OpenMails() );
            Assert.Equal( 0, Work.Result.User.OpenMails.Rewards.Count );
        }

        // job 9: the day's login counts in the login mission at once; a mission's reward once its count is reached, once; the next norma follows
        [Fact]
        public void MissionRewardOnlyWhenClearedAndOnlyOnce()
        {
            Send( new Ws.Net.User.DoDailyLogin() );
            Assert.Equal( 1u, Work.User.Mission.Missions[ 1 ].Progress );
            Send( new Ws.Net.Mode.Home.GetHomeData() );
            var money = Work.User.Money;
            Send( new Ws.Net.Mode.Mission.ReceiveReward { MissionId = 1, NormaNo = 1 } );
            Assert.Equal( money + 500, Work.User.Money );
            Assert.Equal( "MISSION_REWARD_RECEIVED", Refused( () => Send( new Ws.Net.Mode.Mission.ReceiveReward { MissionId = 1, NormaNo = 1 } ) ) );
            Assert.DoesNotContain( 1ul, Work.User.Mission.Missions.GetKeys() );

            // mission 2 counts mails opened
            Assert.Equal( "MISSION_NOT_CLEARED", Refused( () => Send( new Ws.Net.Mode.Mission.ReceiveReward { MissionId = 2, NormaNo = 1 } ) ) );
            Send( new Ws.Net.User.OpenMail { UserMailId = Work.User.Mails.Single().UserMailId } );
            Assert.Equal( 1u, Work.User.Mission.Missions[ 2 ].Progress );
            Send( new Ws.Net.Mode.Mission.ReceiveReward { MissionId = 2, NormaNo = 1 } );
            Assert.Equal( 2u, Work.User.Mission.Missions[ 2 ].NormaNo );
            Assert.Equal( "MISSION_NOT_CLEARED", Refused( () => Send( new Ws.Net.Mode.Mission.ReceiveReward { MissionId = 2, NormaNo = 2 } ) ) );
        }
        // job 7: the day's news: a home that reads its data (here after recovery) opens the site's news list; a tap on the page's
        // background (WebViewObject's ImageBgTapArea) closes it; a banner's tap opens its page, closed the same way
        [Fact]
        public void NewsPageOpensAndClosesAtHome()
        {
            Play( NewAccountThroughTutorial );
            Play( ToHome.Concat( DataDeletedAndRecovered ).ToArray() );
            var lines = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "frames 400", "click ImageBgTapArea", "frames 10", "screen",
                "click _objBannerItem(Clone)", "frames 10", "click ImageBgTapArea", "frames 10", "click ImageBgTapArea" );
            var opened = lines.Where( l => l.StartsWith( "OpenURL: " ) ).Select( l => l.Substring( 0, l.IndexOf( '?' ) ) ).ToList();
            Assert.Equal( 2, opened.Count );
            Assert.EndsWith( "/site//news/index.php", opened[ 0 ] );
            Assert.EndsWith( "/site//news/1", opened[ 1 ] );
            Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "click ImageBgTapArea" ) ), l => l.EndsWith( "MainHomeBaseObj(Clone)/_objBudgePresent: 1" ) );
            Assert.StartsWith( "error: no active object ImageBgTapArea", lines.Last() );
        }

        // job 7: the home data holds the banners running now, not the ones whose time is over
        [Fact]
        public void HomeDataHoldsTheBannersRunningNow()
        {
            Send( new Ws.Net.Mode.Home.GetHomeData() );
            Assert.Equal( new ulong[] { 1, 2 }, Work.Mode.Home.Banners.GetKeys().OrderBy( k => k ) );
            Assert.Equal( CSDEF.HOME_BANNER.DISP_POS.TOP_LEFT, Work.Mode.Home.Banners[ 1 ].DispPos );
        }

        // job 7: data given up from the menu no longer signs in
        [Fact]
        public void DeletedDataNoLongerSignsIn()
        {
            Send( new Ws.Net.User.DeleteClientData() );
            _ssid = "";
            Assert.Equal( "INVALID_TOKEN", Refused( () => Send( new Ws.Net.Account.SignIn { token = _token } ) ) );
        }
    }
}
