using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 20, 27, 28, 31, 32, 33: gacha, PB store, coin store, data linkage, user info, push setting, in the
    // player from the program's start.
    public class GachaDeckStoreTests : PlayerRun
    {

        /// <summary>A returning player's start to the home screen (the news page closed, if it opened) and its menu, then the commands.</summary>
        private List<string> FromHomeMenu( params string[] commands )
        {
            Play( NewAccountThroughTutorial );
            return PlayLines( ToHome.Concat( new[] { "call LoginBonusHomeBaseObj.onClickOk", "frames 300", "call WebViewManager.CloseDialog", "call MainHomeBaseObj.OnClickMenu", "frames 30" } ).Concat( commands ).ToArray() );
        }

        // job 20 from the start: once home has read its gacha data (recovered data counts the first explanation as seen), the
        // footer's gacha button (the footer prefab is not in the commit) opens the gacha menu: a plate per gacha group (the
        // single and ten-card draws of group 1 share one); the paid-PB draw, with none paid, asks "PB不足" (キャンセル / ストアへ),
        // whose second button opens the PB store; the footer's gacha again: with 95 of the box's 100 cards, the plate's ten-card
        // draw, confirmed, spends the 300 PB (mode.gacha.DoGacha: the box may go over, 105), plays the draw and shows the cards on
        // the result's many-card page; once they are shown (IsEnd), OK goes back to the menu; the next draw, the box over, says so
        // and sends nothing
        [Fact]
        public void GachaMenuOpensFromTheFooter()
        {
            Play( NewAccountThroughTutorial );
            Play( ToHome.Concat( DataDeletedAndRecovered ).ToArray() );
            for ( var i = 0; i < 75; i++ )
            {
                AsPlayer( new Ws.Net.DebugWscs2.User.AddCard { CardId = 4 } );
            }
            var lines = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "frames 400", "call WebViewManager.CloseDialog",
                "call MenuManager.onClickFooterButton Button_gacha", "frames 200", "screen",
                "call GachaMenuPlateItemObj#2.OnClickSingleButton", "frames 60", "screen", "click _buttons1", "run 200",
                "call MenuManager.onClickFooterButton Button_gacha", "frames 200", "call GachaMenuPlateItemObj.OnClickMultiButton", "frames 60",
                "click _buttons1", "run 600", "call GachaResultBaseObj.OnOkButtonClicked", "run 300",
                "call GachaMenuPlateItemObj.OnClickSingleButton", "frames 60", "screen", "click _buttons0", "run 100" );

            var scenes = lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
            AssertInOrder( scenes.Where( ( s, i ) => i == 0 || s != scenes[ i - 1 ] ).ToList(), "GachaMenu", "PBStoreTop", "GachaMenu", "GachaPlay3d", "GachaResult", "GachaMenu" );
            Assert.Equal( "GachaMenu", scenes.Last() );
            Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "OnOkButtonClicked" ) ), l => l.EndsWith( "BasicMessageDialog(Clone)/_message: カードの所持数が上限を超えています。" ) );
            Work.Init();
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( 105, Work.User.Cards.Count );
            var plates = lines.Where( l => l.Contains( "/_content/GachaMenuPlate_" ) ).Select( l => l.Split( '/' )[ 3 ] ).Distinct();
            Assert.Equal( new[] { "GachaMenuPlate_1", "GachaMenuPlate_2" }, plates );
            Assert.EndsWith( "/_pbInfo/_freeNumText: x0", lines.Last( l => l.Contains( "/_pbInfo/_freeNumText: " ) ) );
            Assert.Contains( lines, l => l.EndsWith( "BasicMessageDialog(Clone)/_buttons1: ストアへ" ) );
        }

        // job 27 from the start: the store lists the server's products; a plate's purchase (age given, confirmed) ends unpaid and
        // the player's PB stays as it was
        [Fact]
        public void PbStorePurchaseEndsUnpaid()
        {
            var lines = FromHomeMenu( "call MainHomePopupObj.OnClickPBStore", "frames 200", "call PBStoreTopBaseObj.OnClickPremiumBallPurchaseButton", "frames 300",
                "call PBStorePBPlateItemObj.OnClickPlate", "frames 60", "call PBStorePurchaseBaseObj.OnAgeSelectKids", "frames 60",
                "call BasicMessageDialog.onButtonClicked 1", "frames 60", "call BasicMessageDialog.onButtonClicked 1", "frames 200", "screen" );

            Assert.Contains( "Billing.GetPurchases end, PurchasesCount=3", lines );
            Assert.Equal( "scene: PBStorePurchase", lines.Last( l => l.StartsWith( "scene: " ) ) );
            Assert.Single( lines.Where( l => l.Contains( "_txtPbNum" ) ).Select( l => l.Substring( l.LastIndexOf( ':' ) ) ).Distinct() );
        }

        // job 27 from the start: the store's card box extension, confirmed, takes 5 PB for 5 more cards
        [Fact]
        public void CardBoxExtendsFromTheStore()
        {
            var lines = FromHomeMenu( "call MainHomePopupObj.OnClickPBStore", "frames 200", "call PBStoreTopBaseObj.OnClickBoxExpansionButton", "frames 60",
                "call BasicMessageDialog.onButtonClicked 1", "frames 100", "screen" );

            Assert.Contains( lines, l => l.EndsWith( "/_txtPbNum: 295" ) );
            Assert.Contains( lines, l => l.EndsWith( "/AfterValue: 105" ) );
        }

        // job 28 from the start: the friend match's coin store, an item exchanged for 20 of its 100 coins, the item counted
        [Fact]
        public void CoinStoreItemIsBoughtFromTheFriendMatch()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call WebViewManager.CloseDialog", "call MenuManager.onClickFooterButton Button_matchselect", "frames 200", "call MTHomeBaseObj.OnClickFM", "frames 100",
                "call FBHomeBaseObj.OnClickButtonCoinStore", "frames 200", "call CoinStorePurchaseItemPlateObj.OnClickPlate", "frames 30",
                "call CoinStorePurchaseNumSelectPopup.OnClickChangeButton", "frames 30", "call BasicMessageDialog.onButtonClicked 1", "frames 100", "screen" } ).ToArray() );

            Assert.Contains( "scene: CoinStorePurchase", lines );
            var values = lines.Where( l => l.Contains( "/NameBeforeAfterValue(Clone)/" ) ).Select( l => l.Substring( l.LastIndexOf( '/' ) + 1 ) ).ToList();
            Assert.Equal( new[] { "NameText: Friend Coin", "BeforeValue: 100", "AfterValue: 80", "NameText: Training Ball", "BeforeValue: 5", "AfterValue: 6" }, values );
        }

        // job 33 from the start: the push manager registers with the push stand-in and sets the local reminders by the
        // options (a new team's push flags are on, so the GP and BP reminders are set again)
        [Fact]
        public void StartSetsTheLocalReminders()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome );

            Assert.Contains( lines, l => l.StartsWith( "PushNotification: [0] in 5s: " ) );
            Assert.Contains( "Gp通知リセット", lines );
            Assert.Contains( "Bp通知リセット", lines );
        }

        // jobs 31 and 32 from the start: the linkage screen reads the links and opens the ID site for the ID code; the user
        // info screen reads the stats and sets the country, and its back returns to home's menu
        [Fact]
        public void LinkageAndUserInfoScreensReadTheServer()
        {
            var linkage = FromHomeMenu( "call MainHomePopupObj.OnClickIdSetting", "frames 200", "call DMTopBaseObj.OnMailButtonClicked", "frames 30",
                "call BasicMessageDialog.onButtonClicked 1", "frames 60" );
            Assert.Contains( " ==> GetMigrationInfo() State=NoLogin Setting=False Match=False", linkage );
            Assert.Contains( linkage, l => l.StartsWith( "OpenURL: " ) );

            var info = PlayLines( ToHome.Concat( new[] { "call LoginBonusHomeBaseObj.onClickOk", "frames 300", "call MainHomeBaseObj.OnClickMenu", "frames 30",
                "call MainHomePopupObj.OnClickUserInfo", "frames 200", "call UserInfoMainBaseObj.OnClickCountry", "frames 60", "screen",
                "call UserInfoMainBaseObj.OnClickBack", "frames 100", "click _objPopupMainMenu" } ).ToArray() );
            Assert.Contains( info, l => l.Contains( "_txtStats: " ) && l.Contains( "CARD_BOOK_CNT : " ) );
            Assert.Contains( info, l => l.EndsWith( "/_txtCountry: Japan" ) );
            // its back returns to home with the menu open
            Assert.DoesNotContain( "error: no active object _objPopupMainMenu", info );
        }
    }
}
