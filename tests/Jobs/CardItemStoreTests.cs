using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Issue 15 (jobs 22-26, 28, 29, 30): cards, card directory, stamps, items, coin store, supporters, options.
    // The game's requests (Ws.Net.*, sent as the client sends them: RequestData by JsonUtility) go to the server stand-in,
    // and its answers, through JSON as on the wire, are merged into the game's work data (Work.Import) where the game's own
    // code reads them: the card list, money, items (ItemUtil), GP (ExUserWork), the coin store's coins and buy counts
    // (CoinStoreCommon), the card book, the stamp deck, the supporters, the options. (The screens themselves are not driven
    // here: their prefabs' contents - item templates, tab lists, option panels, dialog buttons - are not in the first commit.)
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

        /// <summary>how many of an item the game counts the player has (ItemUtil)</summary>
        private static uint Have( CSDEF.ITEM.CATE cat, uint itemId )
        {
            uint num;
            Ws.ItemUtil.GetRewardHaveNum( out num, CSDEF.REWARD.CATE.ITEM, (uint)cat, itemId );
            return num;
        }

        /// <summary>GP as the game counts it now, and the most a recovery item may reach (ExUserWork, internal to the game)</summary>
        private static uint Gp( string method )
        {
            var ex = typeof( Ws.ItemUtil ).Assembly.GetType( "ExUserWork" );
            var args = method == "GetNowGp" ? new object[] { Work.User, Ws.WTTime.GetNowJST() } : new object[] { Work.User };
            return (uint)ex.GetMethods().First( m => m.Name == method && m.GetParameters().Length == args.Length ).Invoke( null, args );
        }

        // job 22: a training spends the trainer cards and exp items and raises the base card's exp and level
        [Fact]
        public void TrainingRaisesTheBaseCardAndSpendsTheMaterials()
        {
            var baseId = DeckCards()[ 0 ];
            var trainers = FreeCards().Take( 2 ).ToArray();
            var items = Have( CSDEF.ITEM.CATE.CARD_EXP, 1 );
            var money = Work.User.Money;

            Send( new Ws.Net.Mode.Card.DoTraining { BaseUserCardId = baseId, TrainerUserCardIds = trainers, UseItemIds = new uint[] { 1 }, UseItemNums = new uint[] { 1 } } );

            Assert.True( Work.User.Cards[ baseId ].Level > 1 );
            Assert.True( Work.User.Cards[ baseId ].Exp > 0 );
            Assert.All( trainers, id => Assert.False( Work.User.Cards.ContainsKey( id ) ) );
            Assert.Equal( items - 1, Have( CSDEF.ITEM.CATE.CARD_EXP, 1 ) );
            Assert.True( Work.User.Money < money );
            Assert.NotEqual( CSDEF.CARD.TRAINING_RESULT.NONE, Work.Result.Mode.Card.DoTraining.TrainingResult );
        }

        // job 22: a sale removes the cards from the card list and pays money and rare points; a card of the deck stays
        [Fact]
        public void SaleRemovesTheCardsAndPays_ACardInTheDeckIsNotSold()
        {
            var sold = FreeCards().First();
            var money = Work.User.Money;

            Send( new Ws.Net.Mode.Card.SellCards { UserCardIds = new[] { sold } } );

            Assert.False( Work.User.Cards.ContainsKey( sold ) );
            Assert.True( Work.User.Money > money );
            Assert.True( Work.User.RarePt > 0 );

            var inDeck = DeckCards()[ 0 ];
            Assert.Equal( "CARD_NOT_SELLABLE", Refused( () => Send( new Ws.Net.Mode.Card.SellCards { UserCardIds = new[] { inDeck } } ) ) );
            Assert.True( Work.User.Cards.ContainsKey( inDeck ) );
        }

        // job 22: a favourite card is locked in the card list and can't be sold
        [Fact]
        public void FavouriteCardIsLockedAndNotSold()
        {
            var card = FreeCards().First();
            Send( new Ws.Net.Mode.Card.SetFavoriteCard { UserCardId = card, IsFavorite = true } );

            Assert.True( Work.User.Cards[ card ].Locked );
            Assert.Equal( "CARD_NOT_SELLABLE", Refused( () => Send( new Ws.Net.Mode.Card.SellCards { UserCardIds = new[] { card } } ) ) );
        }

        // job 22: a limit break spends a card of the same player, raises the max level and offers a knack to keep
        [Fact]
        public void LimitBreakWithTheSamePlayer_KnackChosenFromTheOffer()
        {
            var master = WsServer.Master.Load( WsServer.Master.FindAssets() )[ "MasterCard" ];
            var cards = Work.User.Cards.ToList();
            var pair = cards.SelectMany( a => cards.Where( b => b.UserCardId != a.UserCardId && !DeckCards().Contains( b.UserCardId )
                && master.Get( (int)a.CardId, "card_player_id" ) == master.Get( (int)b.CardId, "card_player_id" )
                && master.Get( (int)a.CardId, "card_series_id" ) == master.Get( (int)b.CardId, "card_series_id" ) ).Select( b => new[] { a.UserCardId, b.UserCardId } ) ).First();
            var other = FreeCards().First( id => id != pair[ 1 ] && master.Get( (int)Work.User.Cards[ id ].CardId, "card_player_id" ) != master.Get( (int)Work.User.Cards[ pair[ 0 ] ].CardId, "card_player_id" ) );
            Assert.Equal( "CARD_NOT_USABLE", Refused( () => Send( new Ws.Net.Mode.Card.DoLimitBreak { BaseUserCardId = pair[ 0 ], TrainerUserCardId = other } ) ) );

            Send( new Ws.Net.Mode.Card.DoLimitBreak { BaseUserCardId = pair[ 0 ], TrainerUserCardId = pair[ 1 ] } );
            Assert.Equal( 1u, Work.User.Cards[ pair[ 0 ] ].LbCnt );
            Assert.False( Work.User.Cards.ContainsKey( pair[ 1 ] ) );
            var knack = Work.Result.Mode.Card.DoLimitBreak.NewKnackId;
            Assert.NotEqual( 0u, knack );

            Assert.Equal( "INVALID_PARAM", Refused( () => Send( new Ws.Net.Mode.Card.SelectKnacks { KnackIds = new[] { knack + 100 } } ) ) );
            Send( new Ws.Net.Mode.Card.SelectKnacks { KnackIds = new[] { knack } } );
            Assert.Equal( knack, Work.User.Cards[ pair[ 0 ] ].Knack1Id );
        }

        // job 22: a special skill is unlocked for its materials and money; the max level up needs rare points
        [Fact]
        public void SkillUpSpendsMaterials_MaxLevelUpWithoutRarePointsIsRefused()
        {
            var card = DeckCards()[ 0 ];
            var materials = Have( CSDEF.ITEM.CATE.SP_SKILL_MATERIAL, 1 );

            Send( new Ws.Net.Mode.Card.DoSkillup { UserCardId = card, SpSkillIdx = 0 } );

            Assert.Equal( 1u, Work.User.Cards[ card ].SpSkill1Lv );
            Assert.True( Have( CSDEF.ITEM.CATE.SP_SKILL_MATERIAL, 1 ) < materials );
            Assert.Equal( "NOT_ENOUGH_RARE_PT", Refused( () => Send( new Ws.Net.Mode.Card.DoMaxLvUp { UserCardId = card } ) ) );
            Assert.Equal( 0u, Work.User.Cards[ card ].LbCnt );
        }

        // job 26: items sold pay their price; a recovery item restores GP as the game counts it, up to twice the max
        [Fact]
        public void ItemsSellAndRecoveryItemRestoresGp()
        {
            var money = Work.User.Money;
            Send( new Ws.Net.User.SellItem { ItemCat = 3, ItemId = 1, ItemNum = 2 } );
            Assert.True( Work.User.Money > money );
            Assert.Equal( "NOT_ENOUGH_ITEM", Refused( () => Send( new Ws.Net.User.SellItem { ItemCat = 3, ItemId = 1, ItemNum = 99 } ) ) );

            Send( new Ws.Net.User.UseRecoveryItem { ItemId = 1 } );
            Assert.True( Work.Result.User.UseRecoveryItem.IsRecovery );
            Assert.Equal( Gp( "GetRecoveryMaxGp" ), Gp( "GetNowGp" ) );

            // past the recovery max the game refuses the item (nowValue > GetRecoveryMaxGp) and so does the server
            Send( new Ws.Net.User.UseRecoveryItem { ItemId = 1 } );
            Assert.True( Gp( "GetNowGp" ) > Gp( "GetRecoveryMaxGp" ) );
            var items = Have( CSDEF.ITEM.CATE.PARAM_RECOVERY, 1 );
            Send( new Ws.Net.User.UseRecoveryItem { ItemId = 1 } );
            Assert.False( Work.Result.User.UseRecoveryItem.IsRecovery );
            Assert.Equal( items, Have( CSDEF.ITEM.CATE.PARAM_RECOVERY, 1 ) );
        }

        // job 28: a purchase takes its price in the store's coins and gives the item; the daily limit counts until the next day
        [Fact]
        public void CoinStorePurchaseTakesCoinsAndCountsTowardsTheLimit()
        {
            var store = (CSDEF.COIN_STORE.STORE_ID)1;
            var coins = CoinStoreCommon.GetStoreCoinNum( store );
            var potions = Have( CSDEF.ITEM.CATE.PARAM_RECOVERY, 1 );

            Send( new Ws.Net.Mode.CoinStore.BuyCoinStoreItem { CoinStoreItemId = 2, Value = 1 } );

            Assert.Equal( coins - 30, CoinStoreCommon.GetStoreCoinNum( store ) );
            Assert.Equal( potions + 1, Have( CSDEF.ITEM.CATE.PARAM_RECOVERY, 1 ) );
            var now = Ws.WTTime.GetNowJST();
            Assert.Equal( 1u, CoinStoreCommon.GetBuyCount( 2, CoinStoreCommon.BUYCOUNT_TYPE.Daily, now ) );
            Assert.Equal( 0u, CoinStoreCommon.GetBuyCount( 2, CoinStoreCommon.BUYCOUNT_TYPE.Daily, now.Date.AddDays( 1 ) ) );
            Assert.Equal( "BUY_LIMIT", Refused( () => Send( new Ws.Net.Mode.CoinStore.BuyCoinStoreItem { CoinStoreItemId = 2, Value = 1 } ) ) );
        }

        // job 28: not enough coins: nothing is taken nor given
        [Fact]
        public void CoinStoreRefusesWithoutEnoughCoins()
        {
            var store = (CSDEF.COIN_STORE.STORE_ID)1;
            var coins = CoinStoreCommon.GetStoreCoinNum( store );
            var balls = Have( CSDEF.ITEM.CATE.CARD_EXP, 1 );

            Assert.Equal( "NOT_ENOUGH_COIN", Refused( () => Send( new Ws.Net.Mode.CoinStore.BuyCoinStoreItem { CoinStoreItemId = 1, Value = coins / 10 + 1 } ) ) );

            Assert.Equal( coins, CoinStoreCommon.GetStoreCoinNum( store ) );
            Assert.Equal( balls, Have( CSDEF.ITEM.CATE.CARD_EXP, 1 ) );
        }

        // job 23 in the player: footer -> "FormationMain", the deck renamed (user.SetDeckName), another formation picked
        // (MasterFormation 3), the auto formation saved (user.SetDeck, its set-piece takers kept among the starters), the
        // second deck chosen (user.SetCurrentDeckId) and its auto formation saved; the next start opens on the second deck,
        // whose reset (user.ResetDeck) empties it, and the first deck shows the new name
        [Fact]
        public void PlayerFormationRenamesAndSavesTheDeck()
        {
            string[] toFormation = { "call MenuManager.onClickFooterButton Button_formation", "run 300" };
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( toFormation ).Concat( new[] { "call FormationMainBaseObj.OnClickEdit", "run 30",
                "call FormationMainDeckInfo.OnEndEditDeckName Reds", "run 60", "call FormationMainBaseObj.OnClickSelectFormation", "run 10",
                "call FormationMainBaseObj.OnSelectFormation 3", "run 30", "call FormationMainBaseObj.OnClickAuto", "run 30",
                "call FormationMainBaseObj.OnClickSave", "run 60", "call FormationMainBaseObj.OnClickDeck 2", "run 60",
                "call FormationMainBaseObj.OnClickAuto", "run 30", "call FormationMainBaseObj.OnClickSave", "run 60" } ).ToArray() );
            Assert.EndsWith( "_txtDeckName: DECK 1", lines.First( l => l.Contains( "_txtDeckName" ) ) );
            Assert.Contains( lines, l => l.EndsWith( "_deckInfo/_txtFormationName: 3-5-2" ) );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) || l.Contains( "BasicMessageDialog(Clone)/_title" ) );

            lines = PlayLines( ToHome.Concat( toFormation ).Concat( new[] { "call FormationMainBaseObj.OnClickResetDeck", "run 60",
                "call FormationMainBaseObj.OnClickDeck 1", "run 60" } ).ToArray() );
            var reset = lines.IndexOf( "> call FormationMainBaseObj.OnClickResetDeck" );
            Assert.EndsWith( "_txtDeckName: DECK 2", lines.First( l => l.Contains( "_txtDeckName" ) ) );
            Assert.Contains( lines.Take( reset ), l => l.Contains( "/_objMainCard1/_txtTotalParam" ) );
            var afterReset = lines.Take( lines.IndexOf( "> call FormationMainBaseObj.OnClickDeck 1" ) ).Skip( reset ).ToList();
            Assert.DoesNotContain( afterReset.Skip( afterReset.LastIndexOf( "scene: FormationMain" ) ), l => l.Contains( "/_objMainCard1/_txtTotalParam" ) );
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
        // the next step's cost; the supporters screen shows the player's id and counts (user.GetSupportListCache)
        [Fact]
        public void PlayerCardListSellModeAndSupporters()
        {
            Play( NewAccountThroughTutorial );
            var cards = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_card", "run 200",
                "call CardListTopBaseObj.OnSellButtonClicked", "run 60", "call CardListTopBaseObj.OnTrainingButtonClickedFromCursor", "run 60",
                "call ItemListItemObj.OnPlusButtonClicked", "call CardListTopBaseObj.OnTrainingExecButtonClicked", "run 30",
                "call BasicMessageDialog.onButtonClicked 1", "run 300", "call UserCardDetailInfoPopup.OnClickClose", "run 100",
                "call CardListTopBaseObj.OnBackButtonClicked", "run 60", "call CardListItemObj.OnClicked", "run 30",
                "call CardListTopBaseObj.OnSkillUpButtonClickedFromCursor", "run 60", "call SkillListItemObj.OnExecButtonClicked", "run 30",
                "call BasicMessageDialog.onButtonClicked 1", "run 300", "call UserCardDetailInfoPopup.OnClickClose", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 30" } ).ToArray() );
            Assert.Contains( cards, l => l.EndsWith( "_cardViewHaveNumObj/_numText: 16/100" ) );
            Assert.Contains( cards, l => l.EndsWith( "_selectInfo/_coinPanel/_totalCoinText: 10000" ) );
            var trained = cards.SkipWhile( l => !l.EndsWith( "OnClickClose" ) ).ToList();
            Assert.Contains( trained, l => l.EndsWith( "_itemSelectItemPrefab(Clone)/_maxItemNumText: x4" ) );
            Assert.Contains( trained, l => l.Contains( "_cardInfo/_levelNum: " ) && !l.EndsWith( ": 1" ) );
            var chosen = trained.SkipWhile( l => !l.EndsWith( "CardListItemObj.OnClicked" ) ).TakeWhile( l => !l.EndsWith( "OnSkillUpButtonClickedFromCursor" ) ).ToList();
            Assert.Contains( chosen, l => l.Contains( "_cardInfo/_levelNum: 1" ) );
            Assert.DoesNotContain( chosen, l => l.EndsWith( "_skillListItemPrefab(Clone)/_costPanel/_costCoinText: -200" ) );
            Assert.Contains( trained.SkipWhile( l => !l.EndsWith( "SkillListItemObj.OnExecButtonClicked" ) ), l => l.EndsWith( "_skillListItemPrefab(Clone)/_costPanel/_costCoinText: -200" ) );

            var supporters = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "run 30",
                "call MainHomePopupObj.OnClickSupporter", "run 300" } ).ToArray() );
            var id = supporters.First( l => l.Contains( "_textPlayerId: UserID:" ) ).Split( ':' ).Last();
            Assert.Contains( supporters, l => l.EndsWith( "_txtMyId: " + id ) );
            Assert.Contains( supporters, l => l.EndsWith( "_txtSupportNum: 0/10" ) );
        }

        // job 24 in the player: a card sold (the player's own request), the menu's card directory -> "DTTop" (user.GetCardBook)
        // still counts every card the team has had on its released-cards tab; a name searched, the owned-cards tab lists that card
        [Fact]
        public void PlayerCardDirectoryCountsSoldCardsAndSwitchesTabs()
        {
            Play( NewAccountThroughTutorial );
            Work.Init();
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            AsPlayer( new Ws.Net.Mode.Card.SellCards { UserCardIds = new[] { FreeCards().First() } } );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "frames 10", "call MainHomePopupObj.OnClickDirectory",
                "frames 300", "screen", "type TXT_SEARCH AOKI", "call DTTopBaseObj.OnClickSerach", "frames 100", "call DTTopBaseObj.OnClickPossess",
                "frames 100", "screen" } ).ToArray() );
            Assert.Contains( "  DTTop/_root/DTTopBaseObj(Clone)/TXT_CARD_NUM: 16/16", lines );
            Assert.Contains( "  DTTop/_root/DTTopBaseObj(Clone)/TXT_CARD_NUM: 1/1", lines.SkipWhile( l => !l.EndsWith( "OnClickPossess" ) ) );
        }

        // job 26 in the player: the menu's item list -> "ItemListTop" on the consumption tab; the GP drink used (confirmed,
        // user.UseRecoveryItem): GP 5 -> 10, 4 left; the material tab; a bronze boot sold from its popup (confirmed,
        // user.SellItem): 4 left, its 50 coins paid
        [Fact]
        public void PlayerItemListUsesARecoveryItemAndSellsAMaterial()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "frames 10", "call MainHomePopupObj.OnClickItemList",
                "frames 300", "screen", "call ItemListTopBaseObj.OnClickButton ItemLIstItemPanel_0001_PARAM_RECOVERY", "frames 30",
                "call BasicMessageDialog.onButtonClicked 1", "frames 60", "call BasicMessageDialog.onButtonClicked 0", "frames 30",
                "click tgl#2", "call ItemListTopBaseObj.OnTabMaterialClicked", "frames 10",
                "call ItemListTopBaseObj.OnClickButton ItemLIstItemPanel_0001_SP_SKILL_MATERIAL", "frames 30",
                "call ItemListSellPopupObj.OnSellButtonClicked", "frames 30", "call BasicMessageDialog.onButtonClicked 1", "frames 60",
                "call BasicMessageDialog.onButtonClicked 0", "frames 30", "screen" } ).ToArray() );
            Assert.Contains( "  ItemListTop/_root/_subTitle: 消費アイテムがありません", lines );
            var after = lines.SkipWhile( l => !l.EndsWith( "OnSellButtonClicked" ) ).ToList();
            Assert.Contains( "  ItemListTop/_root/_subTitle: 素材アイテムがありません", after );
            Assert.Contains( "  ItemListTop/_root/bodyContent/ItemLIstItemPanel_0001_PARAM_RECOVERY/_numText: x4", after );
            Assert.Contains( "  ItemListTop/_root/bodyContent/ItemLIstItemPanel_0001_SP_SKILL_MATERIAL/_numText: x4", after );
            Assert.Contains( "  CvMenu/HeaderRoot(Clone)/_txtNowGc: 10", after );
            Work.Init();
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( 10050u, Work.User.Money );
        }

        // job 24: the card directory marks every card the player has had (one bit per book id, as DTTopBaseObj reads it), sold ones too
        [Fact]
        public void CardBookKeepsSoldCards()
        {
            var master = WsServer.Master.Load( WsServer.Master.FindAssets() )[ "MasterCard" ];
            var sold = FreeCards().First();
            var book = int.Parse( master.Get( (int)Work.User.Cards[ sold ].CardId, "book_id" ) );
            Send( new Ws.Net.Mode.Card.SellCards { UserCardIds = new[] { sold } } );

            Send( new Ws.Net.User.GetCardBook() );
            var had = new System.Collections.BitArray( Convert.FromBase64String( Work.Result.User.GetCardBook.CardBookFlags ) );
            Assert.True( had[ book ] );
            Assert.Equal( master.Rows.Keys.Where( id => id != 0 ).Select( id => master.Get( id, "book_id" ) ).Distinct().Count(), had.Cast<bool>().Count( b => b ) );
        }

        // job 25: the stamp deck holds stamps every team has initially (StampIds lists only those gained beyond them, as
        // SCTop reads it) or gained ones; a stamp neither is refused
        [Fact]
        public void StampDeckTakesUsableStampsOnly()
        {
            var stamps = WsServer.Master.Load( WsServer.Master.FindAssets() )[ "MasterStamp" ];
            var initial = stamps.Rows.Keys.Where( id => stamps.Get( id, "has_initially" ) == "1" ).Select( id => (uint)id ).ToArray();
            Assert.Empty( Work.User.StampIds );
            Assert.Equal( initial, Work.User.StampDeck.GetStampIds().Where( id => id != 0 ).ToArray() );

            var deck = new uint[ Work.User.StampDeck.GetStampIds().Count ];
            deck[ 0 ] = initial.Last();
            Send( new Ws.Net.User.SetStampDeck { StampIds = deck } );
            Assert.Equal( deck, Work.User.StampDeck.GetStampIds().ToArray() );

            var notOwned = (uint)stamps.Rows.Keys.First( id => stamps.Get( id, "has_initially" ) != "1" );
            Assert.Equal( "STAMP_NOT_OWNED", Refused( () => Send( new Ws.Net.User.SetStampDeck { StampIds = new[] { notOwned } } ) ) );
            Assert.Equal( initial.Last(), Work.User.StampDeck.StampId1 );
        }

        // job 29: a player found by its player id is supported and the support cancelled; nobody supports himself
        [Fact]
        public void SupportFoundPlayerAndCancel()
        {
            var first = Work.User.UserId;
            var firstPlayerId = NewTeam( "Yokohama" );
            Assert.NotEqual( first, Work.User.UserId );
            NewTeam( "Sendai" );

            Send( new Ws.Net.User.SearchUser { PlayerId = firstPlayerId } );
            Assert.Equal( "Yokohama", Work.Result.User.SearchUser.User.TeamName );
            var found = Work.Result.User.SearchUser.User.UserId;

            Send( new Ws.Net.User.DoSupport { UserId = found } );
            Assert.Equal( new[] { found }, Work.Mode.Supporter.SupportUserIds.Select( u => u.Value ).ToArray() );
            Assert.Equal( 1u, Work.Mode.Supporter.Users[ found ].SupporterNum );
            Assert.Equal( "ALREADY_SUPPORTED", Refused( () => Send( new Ws.Net.User.DoSupport { UserId = found } ) ) );
            Assert.Equal( "USER_NOT_FOUND", Refused( () => Send( new Ws.Net.User.DoSupport { UserId = Work.User.UserId } ) ) );

            Send( new Ws.Net.User.CancelSupport { UserId = found } );
            Assert.Empty( Work.Mode.Supporter.SupportUserIds );
        }

        // job 30: the options are kept and come back at the next sign-in
        [Fact]
        public void OptionsAreKept()
        {
            Send( new Ws.Net.User.SetOption { CardLock = true, SoundBgmVolume = 3, SoundBgmMute = true, GraphicCard = (int)CSDEF.OPTION.GRAPHIC.NORMAL } );
            Work.Init();
            Send( new Ws.Net.User.GetMyInfo() );

            Assert.True( Work.User.Option.CardLock );
            Assert.True( Work.User.Option.SoundBgmMute );
            Assert.Equal( 3u, Work.User.Option.SoundBgmVolume );
        }

        // job 30 in the player: home menu -> "OptionHome", notifications, end hour 1:00, OK; the language's voice "英語", OK
        // (user.SetOption each); the next start shows them
        [Fact]
        public void PlayerOptionNotificationHourIsSaved()
        {
            string[] toOption = { "call MainHomeBaseObj.OnClickMenu", "run 30", "call MainHomePopupObj.OnClickOption", "run 300" };
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( toOption ).Concat( new[] { "call OptionHomeBaseObj.onClickPushSetting", "run 30",
                "click _objLoopTopEnd/_objLoopItem(Clone)", "call OptionNotificationBaseObj.onClickOk", "run 60",
                "call OptionHomeBaseObj.onClickLanguageSetting", "run 30", "call OptionLanguageBaseObj.onClickVoice", "call OptionLanguageBaseObj.onClickSelectLanguageVoice 英語",
                "call OptionLanguageBaseObj.onClickPopupOk", "call OptionLanguageBaseObj.onClickOk", "run 60" } ).ToArray() );
            Assert.Contains( "scene: OptionHome", lines );
            Assert.EndsWith( "_txtTimeEnd: 0:00", lines.First( l => l.Contains( "_txtTimeEnd" ) ) );
            Assert.EndsWith( "_txtTimeEnd: 1:00", lines.Last( l => l.Contains( "_txtTimeEnd" ) ) );

            // and the language panel's voice (its rows listed from MasterSoundVoiceAnnouncer), saved by user.SetOption
            var next = PlayLines( ToHome.Concat( toOption ).ToArray() );
            Assert.EndsWith( "_txtTimeEnd: 1:00", next.First( l => l.Contains( "_txtTimeEnd" ) ) );
            Assert.EndsWith( "_txtLanguageVoice: 英語", next.First( l => l.Contains( "_txtLanguageVoice" ) ) );
        }

        // job 29 in the player: "SupporterMain" finds a team of the player's server by its player id, supports it (its plate
        // shows it, 1/10) and cancels the support from the plate (0/10)
        [Fact]
        public void SupporterMainSearchesSupportsAndCancels()
        {
            _ssid = "";
            var account = Post( new Ws.Net.Account.Regist { device_id = "Yokohama" } );
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)account[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Yokohama", ShortTeamName = "Yok" } );
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call MainHomeBaseObj.OnClickMenu", "run 30", "call MainHomePopupObj.OnClickSupporter", "run 300",
                "type _ifSearchId " + account[ "player_id" ], "call SupporterMainBaseObj.OnClickSearch", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 60",
                "call BasicMessageDialog.onButtonClicked 0", "run 100", "call SupportWindowUserPlate.OnPlateButtonClicked", "run 60",
                "call BasicMessageDialog.onButtonClicked 1", "run 60", "call BasicMessageDialog.onButtonClicked 0", "run 100" } ).ToArray() );
            var supported = lines.SkipWhile( l => !l.EndsWith( "OnClickSearch" ) ).TakeWhile( l => !l.EndsWith( "OnPlateButtonClicked" ) ).ToList();
            Assert.Contains( supported, l => l.Contains( "/_objLoopTopSupport/" ) && l.EndsWith( "/_userName: Yokohama" ) );
            Assert.Contains( supported, l => l.EndsWith( "_txtSupportNum: 1/10" ) );
            Assert.EndsWith( "_txtSupportNum: 0/10", lines.Last( l => l.Contains( "_txtSupportNum: " ) ) );
        }
    }
}
