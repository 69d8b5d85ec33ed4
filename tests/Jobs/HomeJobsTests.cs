using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 2, 6-9: the login bonus, the home's menu and news, the mailbox and the missions in the player from the
    // program's start.
    public class HomeJobsTests : PlayerRun
    {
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

        // job 6: the first login of the day shows the login bonus with the reward of login 1 (MasterReward); a special login bonus
        // running today (the shipped one, animated and moved to today in a copy of the assets) plays its movie (a blank placeholder)
        // to one dialog per reward (OK each; the first pressed as soon as its dialog opens), then home; of its three mails, one
        // opened alone shows the single text, then "receive all" shows the bulk text alone; the Training Cone's, at its cap
        // (CSDEF.USER.ENHANCE_ITEM_MAX 99,999), is opened by neither: "所持数の上限を超える..." each time, the mail and the item's
        // 99,999 stay
        public class LoginBonus : PlayerRun
        {
            public LoginBonus() : base( SpecialBonusToday() )
            {
            }

            private static string SpecialBonusToday()
            {
                return AssetsWithRow( "ws/masterdata/mastersploginbonus/MasterSpLoginBonus.json", 0, row =>
                {
                    row[ 1 ] = WsServer.Server.DateText( WsServer.Server.NowJst().AddDays( -1 ) );
                    row[ 2 ] = WsServer.Server.DateText( WsServer.Server.NowJst().AddDays( 1 ) );
                    row[ 5 ] = "0";
                } );
            }

            [Fact]
            public void LoginBonusOfTheDayThenHome()
            {
                Play( NewAccountThroughTutorial );
                AsPlayer( new Ws.Net.DebugWscs2.User.AddItem { ItemCatId = 3, ItemId = 2, Num = 99994 } );
                var lines = PlayLines( ToHome.Take( ToHome.Length - 1 ).Concat( new[] { "wait SpLoginBonusHomeBaseObj(Clone)/_objPopUp/_windowAction", "screen",
                    "call SpLoginBonusHomeBaseObj.onClickOk", "run 30", "call SpLoginBonusHomeBaseObj.onClickOk", "run 100",
                    "call WebViewManager.CloseDialog", "call MainHomeBaseObj.OnClickPresent", "run 60", "call MailBoxMainBaseObj.OnClickGet 2", "wait _objMessageError",
                    "screen", "call MailBoxMainBaseObj.OnClickCloseErrorMessage", "frames 5", "call MailBoxMainBaseObj.OnClickGet 1", "run 60",
                    "call MailBoxMainBaseObj.OnClickCloseMessage", "run 30", "call MailBoxMainBaseObj.OnClickBulkGet", "run 30", "click _buttons1", "frames 60", "screen",
                    "call MailBoxMainBaseObj.OnClickCloseErrorMessage", "frames 60", "screen" } ).ToArray() );
                AssertInOrder( Scenes( lines ), "Title", "LoginBonusAgent", "LoginBonusHome", "SpLoginBonusHome", "MainHome" );
                Assert.Contains( lines, l => l.Contains( "_txtPopUpItemName: 1000" ) );
                Assert.Contains( lines.TakeWhile( l => !l.EndsWith( "SpLoginBonusHomeBaseObj.onClickOk" ) ), l => l.EndsWith( "SpLoginBonusHomeBaseObj(Clone)/_txtPopUpItemName: 5000マネー" ) );
                Assert.Contains( lines, l => l.EndsWith( "SpLoginBonusHomeBaseObj(Clone)/_txtPopUpItemName: Training Cone ×1" ) );
                Assert.Contains( lines, l => l.EndsWith( "/_txtGetItemSingle: マネーx5000" ) );
                var bulk = lines.Skip( lines.LastIndexOf( "scene: MainHome" ) ).ToList();
                Assert.Contains( bulk, l => l.EndsWith( "/_txtGetItemBulk: マネーx1000" ) );
                Assert.DoesNotContain( bulk, l => l.Contains( "_txtGetItemSingle" ) );
                Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "OnClickGet 2" ) ), l => l.EndsWith( "/_txtErrorMessage: 所持数の上限を超えるため、受け取れません。" ) );
                Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "click _buttons1" ) ), l => l.EndsWith( "/_txtErrorMessage: 所持数の上限を超えるため、受け取れないプレゼントがあります。" ) );
                Assert.Contains( bulk, l => l.EndsWith( "/_txtAllMailNum: 1" ) );
                Assert.Contains( bulk, l => l.EndsWith( "/_objLoopItem(Clone)/_txtItemName: Training Cone" ) );
                _ssid = "";
                AsPlayer( new Ws.Net.User.GetMyInfo() );
                Assert.Equal( 99999u, Work.User.Items[ 3 ][ 2 ].ItemNum );
            }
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

        // job 7: the day's news: a home that reads its data (here after recovery) opens the site's news list; a tap on the page's
        // background (WebViewObject's ImageBgTapArea) closes it; a banner's tap opens its page, closed the same way
        [Fact]
        public void NewsPageOpensAndClosesAtHome()
        {
            Play( NewAccountThroughTutorial );
            Play( ToHome.Concat( DataDeletedAndRecovered ).ToArray() );
            var lines = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "frames 400", "click ImageBgTapArea", "frames 10", "screen",
                "click _objBannerItem(Clone)", "frames 10", "click ImageBgTapArea", "frames 10", "click ImageBgTapArea" );
            var opened = lines.Where( l => l.StartsWith( "WebView: " ) ).Select( l => l.Substring( 0, l.IndexOf( '?' ) ) ).ToList();
            Assert.Equal( 2, opened.Count );
            Assert.EndsWith( "/site/news/index.php", opened[ 0 ] );
            Assert.EndsWith( "/site/news/1", opened[ 1 ] );
            Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "click ImageBgTapArea" ) ), l => l.EndsWith( "MainHomeBaseObj(Clone)/_objBudgePresent: 1" ) );
            Assert.StartsWith( "error: no active object ImageBgTapArea", lines.Last() );
        }
    }
}
