using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Issue 15 (jobs 20, 23, 27, 31, 32, 33): gacha, formation decks, PB store, data linkage, user info, push setting.
    // The game's requests (Ws.Net.*, sent as the client sends them) go to the server stand-in; its answers, through JSON
    // as on the wire, are merged into the game's work data (Work.Import) where the game's screens read them.
    public class GachaDeckStoreTests : PlayerRun
    {

        public GachaDeckStoreTests()
        {
            Work.Init();
            SignInNew( "test-device" );
            Send( new Ws.Net.User.CreateUser { TeamName = "Kawasaki", ShortTeamName = "KAW", EmblemId = 3 } );
            Send( new Ws.Net.Mode.Home.GetHomeData() );
        }

        private void SignInNew( string device )
        {
            _ssid = "";
            var token = (string)Send( new Ws.Net.Account.Regist { device_id = device } )[ "token" ];
            _ssid = (string)Send( new Ws.Net.Account.SignIn { token = token } )[ "ssid" ];
        }

        // job 20: a draw takes its PB and gives MasterGacha.card_num cards, drawn from the lottery rows, as the menu shows them
        [Fact]
        public void GachaDrawTakesPbAndGivesCards()
        {
            var pb = Work.User.Pb;
            var cards = Work.User.Cards.Count;
            Assert.True( Work.Mode.Gacha.Gachas.ContainsKey( 1 ) );

            Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 1 } );

            Assert.Equal( pb - 30, Work.User.Pb );
            Assert.Equal( cards + 1, Work.User.Cards.Count );
            var result = Work.Result.Mode.Gacha.DoGacha.GachaDisp.GachaResults.Single();
            Assert.Equal( result.Reward.RewardCat2, Work.User.Cards[ result.UserCardId ].CardId );
            Assert.Equal( 1u, Work.Mode.Gacha.Gachas[ 1 ].PlayCnt );
        }

        // job 20: not enough PB, a gacha for paid PB only, no tickets: refused, nothing taken
        [Fact]
        public void GachaWithoutEnoughCurrencyIsRefused()
        {
            Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 1 } );
            var pb = Work.User.Pb;
            var cards = Work.User.Cards.Count;

            Assert.Equal( "NOT_ENOUGH_PB", Refused( () => Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 2 } ) ) );
            Assert.Equal( "NOT_ENOUGH_PB", Refused( () => Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 3 } ) ) );
            Assert.Equal( "NOT_ENOUGH_TICKET", Refused( () => Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 1, UseGachaTicket = true } ) ) );

            Assert.Equal( pb, Work.User.Pb );
            Assert.Equal( cards, Work.User.Cards.Count );
        }

        // job 20: a ten-card draw gives ten cards; once the card box is full, a draw is refused and takes nothing
        [Fact]
        public void GachaIntoAFullCardBoxIsRefused()
        {
            Send( new Ws.Net.DebugWscs2.User.AddPb { AddValue = 300 } );
            var cards = Work.User.Cards.Count;
            Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 2 } );
            Assert.Equal( cards + 10, Work.User.Cards.Count );
            Assert.Equal( 10, Work.Result.Mode.Gacha.DoGacha.GachaDisp.GachaResults.Count );

            while ( Work.User.Cards.Count < Work.User.CardMax )
            {
                Send( new Ws.Net.DebugWscs2.User.AddCard { CardId = 1 } );
            }
            var pb = Work.User.Pb;
            Assert.Equal( "CARD_BOX_FULL", Refused( () => Send( new Ws.Net.Mode.Gacha.DoGacha { GachaId = 1 } ) ) );
            Assert.Equal( pb, Work.User.Pb );
            Assert.Equal( (int)Work.User.CardMax, Work.User.Cards.Count );
        }

        // job 23: the deck's name, members, formation and set-piece takers are kept
        [Fact]
        public void DeckIsSetAndNamed()
        {
            var ids = Work.User.Cards.Select( c => c.UserCardId ).ToArray();
            var deckId = Work.User.CurrentDeckId;

            Send( new Ws.Net.User.SetDeckName { DeckId = deckId, DeckName = "Main" } );
            Send( new Ws.Net.User.SetDeck { DeckId = deckId, FormationId = 1, PosUserCardIds = ids.Skip( 2 ).Take( 13 ).ToArray(), FkPosIndex = 9 } );

            var deck = Work.User.Decks[ deckId ];
            Assert.Equal( "Main", deck.DeckName );
            Assert.Equal( ids.Skip( 2 ).Take( 13 ), deck.GetPosUserCardIds().Where( id => id != 0 ) );
            Assert.Equal( 9u, deck.FkPosIndex );
        }

        // job 23: a name with an NG word, a card twice, a card not owned, too few starters: refused, the deck unchanged
        [Fact]
        public void InvalidDeckIsRefused()
        {
            var deckId = Work.User.CurrentDeckId;
            var before = Work.User.Decks[ deckId ].GetPosUserCardIds().ToArray();
            var ids = Work.User.Cards.Select( c => c.UserCardId ).ToArray();

            Assert.Equal( "NG_WORD", Refused( () => Send( new Ws.Net.User.SetDeckName { DeckId = deckId, DeckName = "admin team" } ) ) );
            Assert.Equal( "INVALID_DECK", Refused( () => Send( new Ws.Net.User.SetDeck { DeckId = deckId, FormationId = 1, PosUserCardIds = ids.Take( 10 ).Concat( ids.Take( 1 ) ).ToArray() } ) ) );
            Assert.Equal( "INVALID_DECK", Refused( () => Send( new Ws.Net.User.SetDeck { DeckId = deckId, FormationId = 1, PosUserCardIds = ids.Take( 10 ).Concat( new ulong[] { 999 } ).ToArray() } ) ) );
            Assert.Equal( "INVALID_DECK", Refused( () => Send( new Ws.Net.User.SetDeck { DeckId = deckId, FormationId = 1, PosUserCardIds = ids.Take( 10 ).ToArray() } ) ) );
            Assert.Equal( "DECK_NOT_FOUND", Refused( () => Send( new Ws.Net.User.SetCurrentDeckId { CurrentDeckId = 99 } ) ) );

            Assert.Equal( before, Work.User.Decks[ deckId ].GetPosUserCardIds() );
            Assert.NotEqual( "admin team", Work.User.Decks[ deckId ].DeckName );
        }

        // job 27: the card box grows by 5 for 5 PB up to 300; past it, refused
        [Fact]
        public void CardBoxExtendsForPbUpToItsMax()
        {
            var pb = Work.User.Pb;
            var max = Work.User.CardMax;

            Send( new Ws.Net.Mode.Store.ExtendCardBox() );
            Assert.Equal( max + 5, Work.User.CardMax );
            Assert.Equal( pb - 5, Work.User.Pb );

            while ( Work.User.CardMax < 300 )
            {
                Send( new Ws.Net.Mode.Store.ExtendCardBox() );
            }
            pb = Work.User.Pb;
            Assert.Equal( "CARD_BOX_MAX", Refused( () => Send( new Ws.Net.Mode.Store.ExtendCardBox() ) ) );
            Assert.Equal( pb, Work.User.Pb );
        }

        // job 27: the purchase runs its checks (age, limit, nonce), the billing stand-in answers unpaid, and a receipt
        // sent anyway is not taken: no PB is given
        [Fact]
        public void UnpaidPurchaseGivesNothing()
        {
            Send( new Ws.Net.Billing.GetPurchases() );
            var product = Work.Result.Billing.GetPurchases.Purchases.First( p => p.PurchaseId == 3 );
            Send( new Ws.Net.Billing.VerifyCanBuy { purchase_id = 3 } );
            Assert.False( Work.Result.Billing.VerifyCanBuy.IsRegistedAge );
            Assert.False( Work.Result.Billing.VerifyCanBuy.CanBuy );
            Send( new Ws.Net.Billing.SetUserAge { age = 1 } );
            Send( new Ws.Net.Billing.VerifyCanBuy { purchase_id = 3 } );
            Assert.True( Work.Result.Billing.VerifyCanBuy.CanBuy );
            Send( new Ws.Net.Billing.Regist { purchase_id = 3 } );
            var nonce = Work.Result.Billing.Regist.BillingState.Nonce;
            Assert.False( string.IsNullOrEmpty( nonce ) );
            var pb = Work.User.Pb;

            GarvetraCommonIAB.Result paid = null;
            GarvetraCommonIAB.InAppBilling.Restart();
            Assert.True( GarvetraCommonIAB.AndroidIAB.buyItem( new GarvetraCommonIAB.ProductInfo { productId = product.ProductId }, nonce, ( r, p ) => paid = r ) );
            Assert.False( paid.isSuccess() );
            Send( new Ws.Net.Billing.Complete { receipt = "{\"orderId\":\"1\",\"productId\":\"" + product.ProductId + "\"}" } );

            Assert.NotEqual( 0, Work.Result.Billing.Complete.IabError );
            Assert.Equal( pb, Work.User.Pb );
        }

        // job 31: a Google ID is linked, shown by the linkage screen, and unlinked
        [Fact]
        public void GoogleIdIsLinkedAndCleared()
        {
            Send( new Ws.Net.User.SetGoogleId { GoogleId = "g-1" } );
            Assert.Equal( CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.SUCCEEDED, Work.Result.User.SetGoogleId.MigrationSettingResultCat );
            Send( new Ws.Net.User.AuthGarvetraId { Code = "id-1" } );
            Send( new Ws.Net.User.GetMigrationInfo() );
            Assert.Equal( "g-1", Work.Result.User.GetMigrationInfo.GoogleId );
            Assert.Equal( CSDEF.MIGRATION.GARVETRA_ID_STATE.AUTHED, Work.Result.User.GetMigrationInfo.GarvetraIdState );

            Send( new Ws.Net.User.ClearGoogleId() );
            Send( new Ws.Net.User.GetMigrationInfo() );
            Assert.Equal( "", Work.Result.User.GetMigrationInfo.GoogleId );
        }

        // job 31: an ID linked to another player asks first; allowed, it moves
        [Fact]
        public void LinkingAnIdOfAnotherPlayerAsksToOverwrite()
        {
            var first = _ssid;
            Send( new Ws.Net.User.AuthGarvetraId { Code = "id-2" } );
            SignInNew( "other-device" );

            Send( new Ws.Net.User.AuthGarvetraId { Code = "id-2" } );
            Assert.Equal( CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.CONFIRM_OVERWRITE, Work.Result.User.AuthGarvetraId.MigrationSettingResultCat );
            Send( new Ws.Net.User.AuthGarvetraId { Code = "id-2", AllowOverwrite = true } );
            Assert.Equal( CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.SUCCEEDED, Work.Result.User.AuthGarvetraId.MigrationSettingResultCat );

            _ssid = first;
            Send( new Ws.Net.User.GetMigrationInfo() );
            Assert.Equal( CSDEF.MIGRATION.GARVETRA_ID_STATE.NOT_AUTHED, Work.Result.User.GetMigrationInfo.GarvetraIdState );
        }

        // job 32: the team's name and country are changed; an NG word, an emblem not owned, an unknown country are refused; the
        // stats count the cards had
        [Fact]
        public void UserInfoChangesTheTeam()
        {
            Send( new Ws.Net.User.SetUserTeamName { TeamName = "Kawasaki FC", ShortTeamName = "KFC" } );
            Assert.Equal( "Kawasaki FC", Work.User.Team.TeamName );
            Assert.Equal( "NG_WORD", Refused( () => Send( new Ws.Net.User.SetUserTeamName { TeamName = "admin", ShortTeamName = "ADM" } ) ) );
            Assert.Equal( "NOT_OWNED", Refused( () => Send( new Ws.Net.User.SetUserEmblem { EmblemId = 999 } ) ) );
            Send( new Ws.Net.User.SetUserEmblem { EmblemId = 3 } );
            Assert.Equal( 3u, Work.User.Team.EmblemId );
            Send( new Ws.Net.User.SetUserCountryId { CountryId = 2 } );
            Assert.Equal( 2u, Work.User.Team.CountryId );
            Assert.Equal( "INVALID_PARAM", Refused( () => Send( new Ws.Net.User.SetUserCountryId { CountryId = 99 } ) ) );

            Send( new Ws.Net.User.GetUserStats() );
            var book = Work.Result.User.GetUserStats.UserStats.Single( s => s.UserStatsCat == CSDEF.USER_STATS.CAT.CARD_BOOK_CNT );
            Assert.Equal( (uint)Work.User.Cards.Select( c => c.CardId ).Distinct().Count(), book.Value );
        }

        /// <summary>A returning player's start to the home screen (the news page closed, if it opened) and its menu, then the commands.</summary>
        private List<string> FromHomeMenu( params string[] commands )
        {
            Play( NewAccountThroughTutorial );
            return PlayLines( ToHome.Concat( new[] { "call LoginBonusHomeBaseObj.onClickOk", "frames 300", "call WebViewManager.CloseDialog", "call MainHomeBaseObj.OnClickMenu", "frames 30" } ).Concat( commands ).ToArray() );
        }

        // job 20 from the start: once home has read its gacha data (recovered data counts the first explanation as seen), the
        // footer's gacha button (the footer prefab is not in the commit) opens the gacha menu: a plate per gacha group (the
        // single and ten-card draws of group 1 share one); the plate's ten-card draw, confirmed, spends the 300 PB
        // (mode.gacha.DoGacha), plays the draw and shows the cards on the result's many-card page; once they are shown (IsEnd),
        // OK goes back to the menu
        [Fact]
        public void GachaMenuOpensFromTheFooter()
        {
            Play( NewAccountThroughTutorial );
            Play( ToHome.Concat( DataDeletedAndRecovered ).ToArray() );
            var lines = PlayLines( "frames 450", "call TitleBaseObj.OnStartButtonClicked", "frames 400", "call WebViewManager.CloseDialog",
                "call MenuManager.onClickFooterButton Button_gacha", "frames 200", "screen", "call GachaMenuPlateItemObj.OnClickMultiButton", "frames 60",
                "call BasicMessageDialog.onButtonClicked 1", "run 600", "call GachaResultBaseObj.OnOkButtonClicked", "run 300" );

            var scenes = lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
            AssertInOrder( scenes.Where( ( s, i ) => i == 0 || s != scenes[ i - 1 ] ).ToList(), "GachaMenu", "GachaPlay3d", "GachaResult", "GachaMenu" );
            var plates = lines.Where( l => l.Contains( "/_content/GachaMenuPlate_" ) ).Select( l => l.Split( '/' )[ 3 ] ).Distinct();
            Assert.Equal( new[] { "GachaMenuPlate_1", "GachaMenuPlate_2" }, plates );
            Assert.EndsWith( "/_pbInfo/_freeNumText: x0", lines.Last( l => l.Contains( "/_pbInfo/_freeNumText: " ) ) );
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
        // options (the GP and BP reminders are off until the options turn them on)
        [Fact]
        public void StartSetsTheLocalReminders()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome );

            Assert.Contains( lines, l => l.StartsWith( "PushNotification: [0] in 5s: " ) );
            Assert.Contains( "OptionでOffしたのでGP(ID: 1)通知が削除された", lines );
            Assert.Contains( "OptionでOffしたのでBP(ID: 2通知が削除された", lines );
        }

        // jobs 31 and 32 from the start: the linkage screen reads the links and opens the ID site for the ID code; the user
        // info screen reads the stats and sets the country
        [Fact]
        public void LinkageAndUserInfoScreensReadTheServer()
        {
            var linkage = FromHomeMenu( "call MainHomePopupObj.OnClickIdSetting", "frames 200", "call DMTopBaseObj.OnMailButtonClicked", "frames 30",
                "call BasicMessageDialog.onButtonClicked 1", "frames 60" );
            Assert.Contains( " ==> GetMigrationInfo() State=NoLogin Setting=False Match=False", linkage );
            Assert.Contains( linkage, l => l.StartsWith( "OpenURL: " ) );

            var info = PlayLines( ToHome.Concat( new[] { "call LoginBonusHomeBaseObj.onClickOk", "frames 300", "call MainHomeBaseObj.OnClickMenu", "frames 30",
                "call MainHomePopupObj.OnClickUserInfo", "frames 200", "call UserInfoMainBaseObj.OnClickCountry", "frames 60", "screen" } ).ToArray() );
            Assert.Contains( info, l => l.Contains( "_txtStats: " ) && l.Contains( "CARD_BOOK_CNT : " ) );
            Assert.Contains( info, l => l.EndsWith( "/_txtCountry: Japan" ) );
        }
    }
}
