using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 22-26, 28, 29, 30: cards, card directory, stamps, items, coin store, supporters, options in the player;
    // and the counts the game's own code makes of the server stand-in's answers merged into its work data (Work.Import): GP
    // (ExUserWork) and the coin store's buy counts (CoinStoreCommon).
    public class CardItemStoreTests : PlayerRun
    {

        public CardItemStoreTests()
        {
            NewTeam( "Kawasaki" );
        }

        /// <summary>a new account and team on a new device; gives its player id</summary>
        private string NewTeam( string name )
        {
            Work.Init();
            _ssid = "";
            var account = Send( new Ws.Net.Account.Regist { device_id = name } );
            _ssid = (string)Send( new Ws.Net.Account.SignIn { token = (string)account[ "token" ] } )[ "ssid" ];
            Send( new Ws.Net.User.CreateUser { TeamName = name, ShortTeamName = name.Substring( 0, 3 ) } );
            return (string)account[ "player_id" ];
        }

        private static ulong[] DeckCards()
        {
            return Work.User.Decks[ Work.User.CurrentDeckId ].GetPosUserCardIds().Where( id => id != 0 ).ToArray();
        }

        private static ulong[] FreeCards()
        {
            return Work.User.Cards.Select( c => c.UserCardId ).Except( DeckCards() ).ToArray();
        }

        /// <summary>GP as the game counts it now, and the most a recovery item may reach (ExUserWork, internal to the game)</summary>
        private static uint Gp( string method )
        {
            var ex = typeof( Ws.ItemUtil ).Assembly.GetType( "ExUserWork" );
            var args = method == "GetNowGp" ? new object[] { Work.User, Ws.WTTime.GetNowJST() } : new object[] { Work.User };
            return (uint)ex.GetMethods().First( m => m.Name == method && m.GetParameters().Length == args.Length ).Invoke( null, args );
        }

        // job 26: GP as the game counts it (ExUserWork): a recovery item brings it to the recovery max (twice the max); a
        // count past it is not lowered
        [Fact]
        public void RecoveryItemRestoresGpAsTheGameCountsIt()
        {
            Send( new Ws.Net.User.UseRecoveryItem { ItemId = 1 } );
            Assert.Equal( Gp( "GetRecoveryMaxGp" ), Gp( "GetNowGp" ) );
            Send( new Ws.Net.User.UseRecoveryItem { ItemId = 1 } );
            Assert.True( Gp( "GetNowGp" ) > Gp( "GetRecoveryMaxGp" ) );
        }

        // job 28: the store's daily buy count as the game counts it (CoinStoreCommon): a purchase counts today, not from the next day,
        // and the store lists the item again the next day;
        // the VS store's coins as it counts them after an exchange
        [Fact]
        public void CoinStorePurchaseCountsTowardsTheDailyLimitUntilTheNextDay()
        {
            Send( new Ws.Net.Mode.CoinStore.BuyCoinStoreItem { CoinStoreItemId = 2, Value = 1 } );

            var now = Ws.WTTime.GetNowJST();
            Assert.Equal( 1u, CoinStoreCommon.GetBuyCount( 2, CoinStoreCommon.BUYCOUNT_TYPE.Daily, now ) );
            Assert.Equal( 0u, CoinStoreCommon.GetBuyCount( 2, CoinStoreCommon.BUYCOUNT_TYPE.Daily, now.Date.AddDays( 1 ) ) );
            // its daily limit (1) reached today, the store (master data loaded) lists it again the next day, not today
            new GameObject( "MasterData" ).AddComponent<Ws.MasterData>();
            Ws.MasterData.Init();
            Ws.MasterData.Manager.StartCoroutine( Ws.MasterData.Manager.Load() );
            for ( var i = 0; i < 3000 && !Ws.MasterData.CoinStoreItem.IsLoaded(); i++ )
            {
                EngineLoop.Frame();
            }
            Assert.DoesNotContain( 2u, CoinStoreCommon.GetBuyableItemIds( CSDEF.COIN_STORE.STORE_ID.LEAGUE, now ) );
            Assert.Contains( 2u, CoinStoreCommon.GetBuyableItemIds( CSDEF.COIN_STORE.STORE_ID.LEAGUE, now.Date.AddDays( 1 ) ) );
            // the VS store's (6) first item, for the VS coins a new team has
            Send( new Ws.Net.Mode.CoinStore.BuyCoinStoreItem { CoinStoreItemId = 6, Value = 1 } );
            Assert.Equal( 80u, CoinStoreCommon.GetStoreCoinNum( CSDEF.COIN_STORE.STORE_ID.VS ) );
        }

        // job 23 in the player: footer -> "FormationMain", the deck renamed (user.SetDeckName), another formation picked
        // (MasterFormation 3), the plans cleared (the middle, 5, of their 0..10), the auto formation saved (user.SetDeck, its
        // set-piece takers kept among the starters), the second deck chosen (user.SetCurrentDeckId), its plans' sliders moved
        // (attack 8, the other 2) and OK'd, its auto formation saved (the third deck: a new deck's plans, 5); the next start
        // opens on the second deck: a long press on a card shows its detail (closed: the screen as before), the plan popup
        // shows 8 and 2 again, its OK and the save keep them, its reset (user.ResetDeck) empties its reserves (its starters
        // stay), and the first deck shows the new name
        [Fact]
        public void PlayerFormationRenamesAndSavesTheDeck()
        {
            string[] toFormation = { "call MenuManager.onClickFooterButton Button_formation", "run 300" };
            string[] plans = { "call FormationMainBaseObj.OnClickPlanSetting", "run 10" };
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( toFormation ).Concat( new[] { "call FormationMainBaseObj.OnClickEdit", "run 30",
                "call FormationMainDeckInfo.OnEndEditDeckName Reds", "run 60", "call FormationMainBaseObj.OnClickSelectFormation", "run 10",
                "call FormationMainBaseObj.OnSelectFormation 3", "run 30", "call FormationMainBaseObj.OnClickAuto", "run 30",
                "drag _objMainCard10 _objMainCard11", "run 30", "call FormationChangeConfirmBaseobj.onClickOk", "call FormationMainBaseObj.onClickReserve",
                "wait _objReserveCardItem(Clone)", "drag _objReserveCardItem(Clone) _objMainCard1", "screen",
                "drag _objReserveCardItem(Clone) _objMainCard8", "call FormationChangeConfirmBaseobj.onClickOk", "screen",
                "drag _objReserveCardItem(Clone) _objMainCard8", "call FormationChangeConfirmBaseobj.onClickOk", "screen", "call FormationMainBaseObj.onClickCloseReserve" } )
                .Concat( plans ).Concat( new[] { "call FormationPlanSettingBaseObj.onClickClear", "call FormationPlanSettingBaseObj.onClickOk",
                "call FormationMainBaseObj.OnClickSave", "run 60", "call FormationMainBaseObj.OnClickDeck 2", "run 60" } ).Concat( plans )
                .Concat( new[] { "select _sldChangeSetting 8", "select _sldActiveSetting 2", "call FormationPlanSettingBaseObj.onClickOk",
                "call FormationMainBaseObj.OnClickAuto", "run 30", "call FormationMainBaseObj.OnClickSave", "run 60" } ).ToArray() );
            Assert.EndsWith( "_txtDeckName: DECK 1", lines.First( l => l.Contains( "_txtDeckName" ) ) );
            Assert.Contains( lines, l => l.EndsWith( "_deckInfo/_txtFormationName: 3-5-2" ) );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) || l.Contains( "BasicMessageDialog(Clone)/_title" ) );
            // a reserve list card whose player is in the deck (a new team has two cards of two of its players) dropped on the keeper: no swap asked
            var dropped = lines.IndexOf( "> drag _objReserveCardItem(Clone) _objMainCard1" );
            var swapped = lines.IndexOf( "> drag _objReserveCardItem(Clone) _objMainCard8" );
            Assert.DoesNotContain( lines.Skip( dropped ).Take( swapped - dropped ), l => l.Contains( "_imgPopUpChangeConfirm" ) );
            // the open list after card 12 (card 8's player) replaced card 8: it offers card 8, not 12; card 8 dragged back swaps again
            var back = lines.IndexOf( "> drag _objReserveCardItem(Clone) _objMainCard8", swapped + 1 );
            var reserveList = lines.Skip( swapped ).Take( back - swapped ).Where( l => l.Contains( "_objReserveCardItem(Clone)/_objCardView" ) ).ToList();
            Assert.Contains( reserveList, l => l.EndsWith( ": 8" ) );
            Assert.DoesNotContain( reserveList, l => l.EndsWith( ": 12" ) );
            Assert.EndsWith( "_objMainCard8/_objCardView: 8", lines.Take( lines.IndexOf( "> call FormationMainBaseObj.onClickCloseReserve" ) ).Skip( back ).Last( l => l.Contains( "_objMainCard8/_objCardView" ) ) );
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            var deck = Work.User.Decks[ 3 ];
            // the first deck's plans cleared, the third's as a new team's deck holds them, the second's as its sliders were moved
            Assert.Equal( new[] { 5u, 5u, 5u, 5u, 8u, 2u }, new[] { Work.User.Decks[ 1 ].ChPlanBtl, Work.User.Decks[ 1 ].ChPlanAgg, deck.ChPlanBtl, deck.ChPlanAgg,
                Work.User.Decks[ 2 ].ChPlanAgg, Work.User.Decks[ 2 ].ChPlanBtl } );
            // deck 1's starters 10 and 11 swapped by the drag (confirmed, saved); deck 2's auto formation of the same cards has them in order
            Assert.Equal( new[] { Work.User.Decks[ 2 ].Pos11UserCardId, Work.User.Decks[ 2 ].Pos10UserCardId }, new[] { Work.User.Decks[ 1 ].Pos10UserCardId, Work.User.Decks[ 1 ].Pos11UserCardId } );
            // at the end of the next start: deck 1's captain swapped out by its first reserve (OK, saved): the role panel shows the newcomer, who is saved as captain
            var captainPos = Work.User.Decks[ 1 ].CpPosIndex;
            var newcomer = Work.User.Decks[ 1 ].Pos12UserCardId;

            lines = PlayLines( ToHome.Concat( toFormation ).Concat( new[] { "drag _objMainCard10 _objMainCard10", "run 30", "call UserCardDetailInfoPopup.OnClickClose", "run 30" } )
                .Concat( plans ).Concat( new[] { "call FormationPlanSettingBaseObj.onClickOk",
                "call FormationMainBaseObj.OnClickSave", "run 60", "call FormationMainBaseObj.OnClickResetDeck", "run 60",
                "call FormationMainBaseObj.OnClickDeck 1", "run 60", "drag _objSubCard1 _objMainCard" + captainPos, "call FormationChangeConfirmBaseobj.onClickOk",
                "call FormationMainBaseObj.OnClickRole", "run 30", "call FormationMainBaseObj.OnClickCloseRole", "call FormationMainBaseObj.OnClickSave", "run 60" } ).ToArray() );
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( newcomer, Work.User.Decks[ 1 ].GetPosUserCardIds()[ (int)Work.User.Decks[ 1 ].CpPosIndex - 1 ] );
            Assert.Contains( lines, l => l.EndsWith( "_objRoleSelect/_roleCaptain/_objCardView: " + Work.User.Cards[ newcomer ].CardId ) );
            Assert.Equal( new[] { 8u, 2u }, new[] { Work.User.Decks[ 2 ].ChPlanAgg, Work.User.Decks[ 2 ].ChPlanBtl } );
            var reset = lines.IndexOf( "> call FormationMainBaseObj.OnClickResetDeck" );
            // the long press: the card's detail (its name, its level), closed: the screen as before; the plan popup: 8 and 2
            var close = lines.IndexOf( "> call UserCardDetailInfoPopup.OnClickClose" );
            var plansShown = lines.IndexOf( "> call FormationMainBaseObj.OnClickPlanSetting" );
            Assert.Contains( lines.Take( close ), l => l.Contains( "UserCardDetailInfoPopup(Clone)/_txtName: " ) );
            Assert.Contains( lines.Take( close ), l => l.EndsWith( "UserCardDetailInfoPopup(Clone)/_txtLevel: 1" ) );
            var closedScreen = lines.Take( plansShown ).Skip( lines.LastIndexOf( "scene: FormationMain", plansShown ) ).ToList();
            Assert.DoesNotContain( closedScreen, l => l.Contains( "UserCardDetailInfoPopup" ) );
            Assert.Contains( closedScreen, l => l.Contains( "/_objMainCard10/_txtTotalParam" ) );
            Assert.Contains( lines.Take( reset ).Skip( plansShown ), l => l.EndsWith( "/_sldChangeSetting: 8" ) );
            Assert.Contains( lines.Take( reset ).Skip( plansShown ), l => l.EndsWith( "/_sldActiveSetting: 2" ) );
            Assert.EndsWith( "_txtDeckName: DECK 2", lines.First( l => l.Contains( "_txtDeckName" ) ) );
            Assert.Contains( lines.Take( reset ), l => l.Contains( "/_objSubCard1/_txtTotalParam" ) );
            var afterReset = lines.Take( lines.IndexOf( "> call FormationMainBaseObj.OnClickDeck 1" ) ).Skip( reset ).ToList();
            afterReset = afterReset.Skip( afterReset.LastIndexOf( "scene: FormationMain" ) ).ToList();
            Assert.DoesNotContain( afterReset, l => l.Contains( "/_objSubCard1/_txtTotalParam" ) );
            Assert.Contains( afterReset, l => l.Contains( "/_objMainCard1/_txtTotalParam" ) );
            Assert.EndsWith( "_txtDeckName: Reds", lines.Last( l => l.Contains( "_txtDeckName" ) ) );
        }

        // job 25 in the player: the menu's stamps -> "SCTop", the third stamp dragged from the list onto the deck's first slot
        // (the two swap places), the deck saved (user.SetStampDeck)
        [Fact]
        public void PlayerStampDeckChangedByDragAndSaved()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "run 30", "call MainHomePopupObj.OnClickStamp", "run 300",
                "drag element(Clone)#3 elementDeck(Clone)#1", "run 30", "call SCTopBaseObj.OnClickButtonSave", "run 60" } ).ToArray() );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) || l.StartsWith( "nothing took" ) );
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( new uint[] { 3, 2, 1 }, Work.User.StampDeck.GetStampIds().Take( 3 ).ToArray() );
        }

        // jobs 22 and 29 in the player: the card list's sell mode counts the squad and the money; a training of the first
        // card with one exp item (confirmed, mode.card.DoTraining, its result popup closed) spends the item and raises the
        // card's level; a card chosen shows in the info plate; its first skill unlocked (confirmed, mode.card.DoSkillup) shows
        // the next step's cost; the limit break of the 8th card with the one card it can take (mode.card.DoLimitBreak) plays its
        // production (a blank placeholder movie) to the knack choice, the new knack chosen (mode.card.SelectKnacks: no knack
        // choice left for the next start); the supporters screen shows the player's id and counts (user.GetSupportListCache)
        [Fact]
        public void PlayerCardListSellModeAndSupporters()
        {
            Play( NewAccountThroughTutorial );
            var cards = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_card", "run 200",
                "call CardListTopBaseObj.OnSellButtonClicked", "run 60", "call CardListTopBaseObj.OnTrainingButtonClickedFromCursor", "run 60",
                "click ToggleItem", "call CardListTopBaseObj.OnTrainingModeChnageButtonClicked", "run 30",
                "call ItemListItemObj.OnPlusButtonClicked", "call CardListTopBaseObj.OnTrainingExecButtonClicked", "run 30",
                "call BasicMessageDialog.onButtonClicked 1", "run 300", "call UserCardDetailInfoPopup.OnClickClose", "run 100",
                "call CardListTopBaseObj.OnBackButtonClicked", "run 60", "call CardListItemObj.OnClicked", "run 30",
                "call CardListTopBaseObj.OnSkillUpButtonClickedFromCursor", "run 60", "call SkillListItemObj.OnExecButtonClicked", "run 30",
                "call BasicMessageDialog.onButtonClicked 1", "run 300", "call UserCardDetailInfoPopup.OnClickClose", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 30",
                "call CardListTopBaseObj.OnBackButtonClicked", "frames 60", "call CardListItemObj#8.OnClicked", "frames 30",
                "call CardListTopBaseObj.OnLimitBreakButtonClickedFromCursor", "frames 60", "call CardListItemObj.OnClicked", "frames 30",
                "call CardListTopBaseObj.OnLimitBreakExecButtonClicked", "frames 30", "call BasicMessageDialog.onButtonClicked 1", "frames 300", "screen",
                "click _senseListItemPrefab(Clone)", "frames 10", "call CardListTopBaseObj.OnSenseSelectDecideButtonClicked", "frames 30",
                "call SenseConfirmPopup.OnClickOkButton", "frames 60", "call BasicMessageDialog.onButtonClicked 0", "frames 30",
                "call CardListTopBaseObj.OnBackButtonClicked", "frames 60", "call CardListTopBaseObj.OnSortButtonClicked", "frames 30", "click Item1#1", "click Item3#1", "call SortFilterPopup.OnOkButtonClicked",
                "frames 60", "screen" } ).ToArray() );
            Assert.Contains( cards, l => l.EndsWith( "_cardViewHaveNumObj/_numText: 20/100" ) );
            Assert.Contains( cards, l => l.EndsWith( "_selectInfo/_coinPanel/_totalCoinText: 10000" ) );
            var trained = cards.SkipWhile( l => !l.EndsWith( "OnClickClose" ) ).ToList();
            Assert.Contains( trained, l => l.EndsWith( "_itemSelectItemPrefab(Clone)/_maxItemNumText: x4" ) );
            Assert.Contains( trained, l => l.Contains( "_cardInfo/_levelNum: " ) && !l.EndsWith( ": 1" ) );
            var chosen = trained.SkipWhile( l => !l.EndsWith( "CardListItemObj.OnClicked" ) ).TakeWhile( l => !l.EndsWith( "OnSkillUpButtonClickedFromCursor" ) ).ToList();
            Assert.Contains( chosen, l => l.Contains( "_cardInfo/_levelNum: 1" ) );
            Assert.DoesNotContain( chosen, l => l.EndsWith( "_skillListItemPrefab(Clone)/_costPanel/_costCoinText: -200" ) );
            Assert.Contains( trained.SkipWhile( l => !l.EndsWith( "SkillListItemObj.OnExecButtonClicked" ) ), l => l.EndsWith( "_skillListItemPrefab(Clone)/_costPanel/_costCoinText: -200" ) );
            var limitBroken = cards.SkipWhile( l => !l.EndsWith( "OnLimitBreakExecButtonClicked" ) ).ToList();
            Assert.Contains( limitBroken, l => l.EndsWith( "_cardInfo/_maxLevelNum: 11" ) );
            Assert.Contains( limitBroken, l => l.EndsWith( "_senseListFixItemPrefab(Clone)/_nameText: Super Sub" ) );
            // sorted by state (starters, reserves, the rest): a card in a deck's reserve slots (card 201) is labelled as used in a deck
            var byState = cards.SkipWhile( l => !l.EndsWith( "SortFilterPopup.OnOkButtonClicked" ) ).ToList();
            var reserve = byState.First( l => l.EndsWith( "/_cardView: 201" ) ).Trim().Split( ' ' )[ 1 ].Replace( "/_cardView:", "" );
            Assert.Contains( byState, l => l.EndsWith( reserve + "/_textSingleCenter: デッキ使用中" ) );
            // limit breaks of a card with its own knack (card 12: knack 1, 60% of a rarity-1 draw) never draw that one
            Send( new Ws.Net.DebugWscs2.User.AddMoney { AddValue = 10000 } );
            var copies = Enumerable.Range( 0, 8 ).Select( i => { Send( new Ws.Net.DebugWscs2.User.AddCard { CardId = 12 } ); return FreeCards().Max(); } ).ToArray();
            foreach ( var trainer in copies.Skip( 1 ) )
            {
                Send( new Ws.Net.Mode.Card.DoLimitBreak { BaseUserCardId = copies[ 0 ], TrainerUserCardId = trainer } );
                Assert.NotEqual( 1u, Work.Result.Mode.Card.DoLimitBreak.NewKnackId );
            }

            var supporters = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "run 30",
                "call MainHomePopupObj.OnClickSupporter", "run 300" } ).ToArray() );
            var id = supporters.First( l => l.Contains( "_textPlayerId: UserID:" ) ).Split( ':' ).Last();
            Assert.Contains( supporters, l => l.EndsWith( "_txtMyId: " + id ) );
            Assert.Contains( supporters, l => l.EndsWith( "_txtSupportNum: 0/10" ) );
        }

        // job 24 in the player: a card sold (the player's own request), the menu's card directory -> "DTTop" (user.GetCardBook)
        // still counts every card the team has had on its released-cards tab; a card's detail dialog (OK); a name typed into the
        // search, the owned-cards tab lists that card; sorted by rarity from the sort popup; its filter page's rarity 2 lists
        // the three cards of that rarity
        [Fact]
        public void PlayerCardDirectoryCountsSoldCardsAndSwitchesTabs()
        {
            Play( NewAccountThroughTutorial );
            Work.Init();
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            AsPlayer( new Ws.Net.Mode.Card.SellCards { UserCardIds = new[] { FreeCards().First() } } );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "frames 10", "call MainHomePopupObj.OnClickDirectory",
                "frames 300", "screen", "call DTTopElementObj.OnClick", "frames 100", "screen", "call DTDialogDetailObj.OnClickButtonOK", "frames 60",
                "type _searchInputField AOKI", "frames 100", "call DTTopBaseObj.OnClickPossess",
                "frames 100", "screen", "call DTTopBaseObj.OnClickSortFilter", "frames 30", "click Item0", "call SortFilterPopup.OnOkButtonClicked",
                "frames 100", "screen", "call DTTopBaseObj.OnClickClear", "frames 100", "call DTTopBaseObj.OnClickSortFilter", "frames 30",
                "call SortFilterPopup.OnFilterPageActivate true", "frames 5", "click Rarity2", "call SortFilterPopup.OnOkButtonClicked", "frames 100", "screen" } ).ToArray() );
            Assert.Contains( "  DTTop/_root/DTTopBaseObj(Clone)/TXT_CARD_NUM: 20/20", lines );
            Assert.Contains( lines, l => l.StartsWith( "  CvOverlap/DTDialogDetailObj(Clone)/playerName: " ) );
            Assert.Contains( "  DTTop/_root/DTTopBaseObj(Clone)/TXT_CARD_NUM: 1/1", lines.SkipWhile( l => !l.EndsWith( "OnClickPossess" ) ) );
            Assert.Contains( "  DTTop/_root/DTTopBaseObj(Clone)/TXT_DT__00002: レア度", lines.SkipWhile( l => !l.EndsWith( "OnOkButtonClicked" ) ) );
            Assert.Equal( "  DTTop/_root/DTTopBaseObj(Clone)/TXT_CARD_NUM: 3/3", lines.Last( l => l.Contains( "TXT_CARD_NUM" ) ) );
        }

        // job 26 in the player: the menu's item list -> "ItemListTop" on the consumption tab; the GP drink used (confirmed,
        // user.UseRecoveryItem): GP 5 -> 10, 4 left; the material tab; a bronze boot sold from its popup (confirmed,
        // user.SellItem): 4 left, its 50 coins paid up to the game's ceiling (99999990 -> 99999999, as its confirmation reads);
        // closed: home (kept beneath the list) shows the new money
        [Fact]
        public void PlayerItemListUsesARecoveryItemAndSellsAMaterial()
        {
            Play( NewAccountThroughTutorial );
            _ssid = "";
            AsPlayer( new Ws.Net.DebugWscs2.User.AddMoney { AddValue = 99989990 } );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "frames 10", "call MainHomePopupObj.OnClickItemList",
                "frames 300", "screen", "call ItemListTopBaseObj.OnClickButton ItemLIstItemPanel_0001_PARAM_RECOVERY", "frames 30",
                "call BasicMessageDialog.onButtonClicked 1", "frames 60", "call BasicMessageDialog.onButtonClicked 0", "frames 30",
                "click ToggleMaterial", "call ItemListTopBaseObj.OnTabMaterialClicked", "frames 10",
                "call ItemListTopBaseObj.OnClickButton ItemLIstItemPanel_0001_SP_SKILL_MATERIAL", "frames 30",
                "call ItemListSellPopupObj.OnSellButtonClicked", "frames 30", "call BasicMessageDialog.onButtonClicked 1", "frames 60",
                "call BasicMessageDialog.onButtonClicked 0", "frames 30", "screen", "call ItemListTopBaseObj.OnCloseButtonClicked", "frames 100",
                "screen" } ).ToArray() );
            Assert.Contains( "  ItemListTop/_root/_subTitle: 消費アイテム", lines );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnSellButtonClicked" ) ).ToList();
            Assert.Contains( "  ItemListTop/_root/_subTitle: 素材アイテム", after );
            Assert.DoesNotContain( after, l => l.Contains( "PARAM_RECOVERY" ) );
            Assert.Contains( "  ItemListTop/_root/PageMaterial/Scroll View/Viewport/Content/ItemLIstItemPanel_0001_SP_SKILL_MATERIAL/_numText: x4", after );
            Assert.Contains( "  CvMenu/HeaderRoot(Clone)/_txtNowGc: 10", after );
            Assert.Equal( "  MainHome/_root/MainHomeBaseObj(Clone)/_txtMoney: 99999999", after.Last( l => l.Contains( "_txtMoney" ) ) );
            Work.Init();
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( 99999999u, Work.User.Money );
        }

        // jobs 30, 33 in the player: home menu -> "OptionHome", notifications, end hour 1:00, OK; the language panel cancelled, then
        // its voice "英語", OK (user.SetOption each, the voice alone: no restart, the push flags kept); the next start shows them in
        // their panels (each shown only while open); home's menu starts closed, its button opens it, and the back to the menu
        // returns to home with it open
        [Fact]
        public void PlayerOptionNotificationHourIsSaved()
        {
            string[] toOption = { "click _objPopupMainMenu", "call MainHomeBaseObj.OnClickMenu", "run 30", "call MainHomePopupObj.OnClickOption", "run 300" };
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( toOption ).Concat( new[] { "call OptionHomeBaseObj.onClickPushSetting", "run 30",
                "click _objLoopTopEnd/_objLoopItem(Clone)", "screen", "call OptionNotificationBaseObj.onClickOk", "run 60",
                "call OptionHomeBaseObj.onClickLanguageSetting", "run 30", "call OptionLanguageBaseObj.onClickCancel", "run 30",
                "call OptionHomeBaseObj.onClickLanguageSetting", "run 30", "call OptionLanguageBaseObj.onClickVoice", "call OptionLanguageBaseObj.onClickSelectLanguageVoice 英語",
                "call OptionLanguageBaseObj.onClickPopupOk", "call OptionLanguageBaseObj.onClickOk", "run 60" } ).ToArray() );
            Assert.Contains( "scene: OptionHome", lines );
            Assert.EndsWith( "_txtTimeEnd: 0:00", lines.First( l => l.Contains( "_txtTimeEnd" ) ) );
            Assert.EndsWith( "_txtTimeEnd: 1:00", lines.Last( l => l.Contains( "_txtTimeEnd" ) ) );

            // and the language panel's voice (its rows listed from MasterSoundVoiceAnnouncer), saved by user.SetOption
            var next = PlayLines( ToHome.Concat( toOption ).Concat( new[] { "call OptionHomeBaseObj.onClickPushSetting", "run 30",
                "call OptionNotificationBaseObj.onClickCancel", "run 5", "call OptionHomeBaseObj.onClickLanguageSetting", "run 30",
                "call OptionHomeBaseObj.onClickBackToMenu", "frames 100", "click _objPopupMainMenu" } ).ToArray() );
            Assert.Equal( new[] { "error: no active object _objPopupMainMenu", "nothing took the click on _objPopupMainMenu" },
                next.Where( l => !l.StartsWith( ">" ) && l.EndsWith( " _objPopupMainMenu" ) ) );
            Assert.EndsWith( "_txtTimeEnd: 1:00", next.First( l => l.Contains( "_txtTimeEnd" ) ) );
            Assert.EndsWith( "_txtLanguageVoice: 英語", next.First( l => l.Contains( "_txtLanguageVoice" ) ) );
            // the language's save (user.SetOption) kept the league notices on
            Work.Init();
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.True( Work.User.Option.PushLeague );
        }

        // job 29 in the player: "SupporterMain" finds a team of the player's server by its player id, supports it (its plate
        // shows it, 1/10) and cancels the support from the plate (0/10); each tab's plate taps after switching tabs
        [Fact]
        public void SupporterMainSearchesSupportsAndCancels()
        {
            _ssid = "";
            var account = Post( new Ws.Net.Account.Regist { device_id = "Yokohama" } );
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)account[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Yokohama", ShortTeamName = "Yok" } );
            Play( NewAccountThroughTutorial );
            // a third team supports the player: its plate stands in the supporters' tab, hidden while the supported tab shows
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            var me = Work.User.UserId;
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)Post( new Ws.Net.Account.Regist { device_id = "Kamakura" } )[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Kamakura", ShortTeamName = "Kam" } );
            Post( new Ws.Net.User.DoSupport { UserId = me } );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "run 30", "call MainHomePopupObj.OnClickSupporter", "run 300",
                "type _ifSearchId " + account[ "player_id" ], "call SupporterMainBaseObj.OnClickSearch", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 60",
                "call BasicMessageDialog.onButtonClicked 0", "run 100", "call SupporterMainBaseObj.OnClickSupporterOff", "run 30",
                "call SupportWindowUserPlate.OnPlateButtonClicked", "run 60", "call BasicMessageDialog.onButtonClicked 0", "run 60",
                "call SupporterMainBaseObj.OnClickSupportOff", "run 30", "call SupportWindowUserPlate.OnPlateButtonClicked", "run 60",
                "call BasicMessageDialog.onButtonClicked 1", "run 60", "call BasicMessageDialog.onButtonClicked 0", "run 100" } ).ToArray() );
            var supported = lines.SkipWhile( l => !l.EndsWith( "OnClickSearch" ) ).TakeWhile( l => !l.EndsWith( "OnPlateButtonClicked" ) ).ToList();
            Assert.Contains( supported, l => l.Contains( "/_objLoopTopSupport/" ) && l.EndsWith( "/_userName: Yokohama" ) );
            Assert.Contains( supported, l => l.EndsWith( "_txtSupportNum: 1/10" ) );
            Assert.Contains( lines, l => l.EndsWith( "BasicMessageDialog(Clone)/_message: Kamakura" ) );
            Assert.EndsWith( "_txtSupportNum: 0/10", lines.Last( l => l.Contains( "_txtSupportNum: " ) ) );
        }
    }
}
