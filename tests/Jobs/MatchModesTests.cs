using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 15-18: VS mode, eleven match, tournament, friend match, in the player from the match hub (where a mode
    // needs two players, the other is a player of the player's server driven by the test with the game's requests).
    public class MatchModesTests : PlayerRun
    {
        /// <summary>A new account; at its next start, from "MainHome" through the footer to the match hub, then the commands.</summary>
        private List<string> FromMatchHub( params string[] commands )
        {
            Play( NewAccountThroughTutorial );
            return PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "run 200" } ).Concat( commands ).ToArray() );
        }

        private static List<string> Scenes( List<string> lines )
        {
            return lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
        }

        // job 15: the hub's VS button opens the VS mode's top, showing the AP of the player's stadium level (MasterVsStadiumRankLv);
        // kick-off, the pre-match start: the matching dialog (mode.vs.EnterMatch, Polling) still searches after its 3 s cancel lock,
        // so it is cancelled (mode.vs.CancelMatch, the BP kept) and back on the top; started again, it finds an NPC rival, the match
        // plays to its end, and the VS result shows the AP won, offers another team of the server to support (supported: that
        // team's supporters list the player) and goes back to the top, where the AP now stands, and the next bonus challenge's AP;
        // the top's back returns to the hub (the match took the pre-match screen's place), whose back opens home; before the match,
        // its back returns to the hub, whose VS plate opens the top again.
        [Fact]
        public void VsModeFromTheMatchHubThroughAMatchToItsResult()
        {
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)Post( new Ws.Net.Account.Regist { device_id = "other" } )[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Yokohama", ShortTeamName = "Yok", EmblemId = 1 } );
            var other = _ssid;
            var lines = FromMatchHub( new[] { "click MT_VS_MODE_0_0", "run 100", "call VsModeTopBaseObj.OnClickBack", "run 200",
                "click MT_VS_MODE_0_0", "run 100", "call VsModeTopBaseObj.onClickKickOff", "frames 200", "screen",
                "call MatchBeforeBaseObj.OnClickStart", "frames 120", "call TMDialogMatchingObj.OnClickCancel", "frames 60",
                "call MatchBeforeBaseObj.OnClickPageBack", "frames 150", "screen", "call VsModeTopBaseObj.onClickKickOff", "frames 200", "screen",
                "call MatchBeforeBaseObj.OnClickStart", "frames 300", "screen" }
                .Concat( MatchToItsResult )
                .Concat( new[] { "screen", "call MatchGetExpController.OnClickOk", "frames 30", "screen", "frames 300", "screen",
                    "call SupportWindowUserPlate.OnPlateButtonClicked", "frames 60", "call BasicMessageDialog.onButtonClicked 1", "frames 60",
                    "call BasicMessageDialog.onButtonClicked 0", "frames 100", "call SupportWindowPopup.OnWindowButtonClicked", "frames 300", "screen",
                    "call VsModeTopBaseObj.OnClickBack", "frames 300", "screen", "call MTHomeBaseObj.OnClickBack", "frames 200", "screen" } ).ToArray() );
            AssertInOrder( Scenes( lines ), "MTHome", "VsModeTop", "MTHome", "VsModeTop", "MatchBefore", "VsModeTop", "MatchBefore", "MatchScene",
                "MatchGetExp", "VsModeResult", "VsModeTop", "MTHome", "MainHome" );
            Assert.EndsWith( "_txtAllBpNum: 5", lines.SkipWhile( l => !l.EndsWith( "OnClickPageBack" ) ).First( l => l.Contains( "_txtAllBpNum: " ) ) );
            Assert.Contains( lines, l => l.Contains( "/SupportWindowPopup(Clone)/" ) && l.EndsWith( "/_userName: Yokohama" ) );
            Assert.Contains( lines, l => l.Contains( "/SupportWindowPopup(Clone)/" ) && l.Contains( "/_lastLoginValue: " ) && l.EndsWith( "分前" ) );
            Assert.Contains( lines, l => l.EndsWith( "/_txtWinApNum: +30" ) );
            // the bonus challenges judged at the end: the player's (MasterVsChallenge 1: 4 shares of 30 AP) and the rival's (2: 3 shares)
            Assert.Contains( lines, l => l.EndsWith( "/_txtMyBonusChallengeAp: +120" ) );
            Assert.Contains( lines, l => l.EndsWith( "/_txtRivalBonusChallengeAp: +90" ) );
            // the AP of the match with those met (a loss takes AP, down to none; 100 AP make a level)
            var ap = int.Parse( lines.Last( l => l.Contains( "VsModeResultBaseObj(Clone)/_objectApResult/_txtTotalAp: " ) ).Split( ' ' ).Last() );
            Assert.Equal( "  VsModeTop/_root/VsModeTopBaseObj(Clone)/_txtNowAp: " + Math.Max( 0, ap ) % 100, lines.Last( l => l.Contains( "/_txtNowAp: " ) ) );
            // the bonus challenge's AP on the top: the player's VS state's, a new challenge after the match
            _ssid = "";
            AsPlayer( new Ws.Net.Mode.Vs.GetVsInfo() );
            var bonus = lines.Where( l => l.StartsWith( "  VsModeTop/" ) && l.Contains( "/_txtBonusAp: " ) ).ToList();
            Assert.EndsWith( "/_txtBonusAp: +" + Work.Mode.Vs.User.VsChallengeAp, bonus.Last() );
            Assert.NotEqual( bonus.First(), bonus.Last() );
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            var me = Work.User.UserId;
            _ssid = other;
            Post( new Ws.Net.User.GetSupportListCache() );
            Assert.Equal( me, Work.Mode.Supporter.SupporterUserIds.Single().Value );
        }

        // job 16: the eleven match offered today (MasterEmMatch, with user.GetMyInfo) lets the hub open its top; the player makes a
        // room of a difficulty from the card select (the formation's markers) and waits in its lobby; another player of his server,
        // who supports him, finds the room among his supported users' rooms, enters it and takes a position; the host kicks off,
        // both are matched, the match plays with both players' cards in the team, and the reward screen shows the card he played,
        // then its EPP page (the two EP medals), the coins won and the friend request, back to the eleven match's top; then a random
        // match of the same difficulty, which the other player enters within the player's polling interval (half a second after
        // him): the entry waits one poll for others, so both are in one team
        // the lobby polls the room every second of the clock, not of the frames: the frames run until the guest's card shows in
        // his position (the second card of the positions' icons), then the screen
        private static readonly string[] WaitingInTheLobby = { "wait _iconContent/_iconPrefab(Clone)/_cardView#2", "frames 30", "screen" };

        [Fact]
        public void ElevenMatchRoomFromTheMatchHubThroughAMatchToTheReward()
        {
            Play( NewAccountThroughTutorial );
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            var hostId = Work.User.UserId;
            _ssid = "";
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)Post( new Ws.Net.Account.Regist { device_id = "guest" } )[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Kashima", ShortTeamName = "Kas", EmblemId = 1 } );
            Post( new Ws.Net.User.GetMyInfo() );
            Post( new Ws.Net.User.DoSupport { UserId = hostId } );
            var emId = Work.Mode.Em.Matches.First().EmId;
            var card = Work.User.Cards.First().UserCardId;
            var playing = true;
            var guest = new System.Threading.Thread( () =>
            {
                var code = "";
                while ( playing && code == "" )
                {
                    Post( new Ws.Net.Mode.Em.Room.SearchRooms { EmId = emId } );
                    code = Work.Result.Mode.Em.Room.SearchRooms.FollowerRooms.Select( r => r.RoomCode ).FirstOrDefault() ?? "";
                    System.Threading.Thread.Sleep( 200 );
                }
                Post( new Ws.Net.Mode.Em.Room.EnterRoom { RoomCode = code, UserCardId = card } );
                while ( playing && Work.Mode.Em.Room.MatchState != CSDEF.EM.GROUP_MATCH_STATE.SECOND_POLLING_OK )
                {
                    Post( new Ws.Net.Mode.Em.Room.Polling { RoomCode = code } );
                    System.Threading.Thread.Sleep( 200 );
                }
                Post( new Ws.Net.Mode.Em.Polling() );
                do
                {
                    System.Threading.Thread.Sleep( 100 );
                    Post( new Ws.Net.Mode.Em.GetEntryRates { EmId = emId, Difficulty = 1 } );
                }
                while ( playing && Work.Result.Mode.Em.GetEntryRates.RoleEntryRates.Sum( r => r.Rate ) == 0 );
                System.Threading.Thread.Sleep( 500 );
                Post( new Ws.Net.Mode.Em.Entry { EmId = emId, Difficulty = 1, UserCardId = card } );
                do
                {
                    Post( new Ws.Net.Mode.Em.Polling() );
                    System.Threading.Thread.Sleep( 1000 );
                }
                while ( playing && !Work.Result.StartMatch.Exists() );
            } ) { IsBackground = true };
            guest.Start();
            var rewards = new[] { "screen", "call TBnxRewardReceiveBaseObj.OnOkButtonClicked", "frames 600", "call TBnxRewardReceiveBaseObj.OnOkButtonClicked", "run 300",
                "call TBnxCoinRewardBaseObj.OnOkButtonClicked", "run 300", "call SupportWindowPopup.OnWindowButtonClicked", "run 300" };
            var lines = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "run 200",
                "call MTHomeBaseObj.OnClickEM", "run 100", "call TBnxTopBaseObj.OnFriendMatchClicked", "run 10", "call TBnxTopBaseObj.OnHostClicked", "run 10",
                "call TBnxTopBaseObj.OnDiffClicked 1", "run 100", "call TBnxCardSelectBaseObj.OnMatchingButtonClicked" } )
                .Concat( WaitingInTheLobby ).Concat( new[] { "call TBnxLobbyBaseObj.OnKickoffButtonClicked" } )
                .Concat( MatchToItsResult ).Concat( rewards )
                .Concat( new[] { "call TBnxTopBaseObj.OnRandomMatchClicked", "run 10", "call TBnxTopBaseObj.OnDiffClicked 1", "run 100",
                    "call TBnxCardSelectBaseObj.OnMatchingButtonClicked" } )
                .Concat( MatchToItsResult ).Concat( rewards )
                .Concat( new[] { "call TBnxTopBaseObj.OnBackButtonClicked", "run 200", "call MTHomeBaseObj.OnClickBack", "run 200" } ).ToArray() );
            playing = false;
            guest.Join( 1000 );
            // the top is the one beneath the matches: its back goes to the hub, and the hub's home
            AssertInOrder( Scenes( lines ), "MTHome", "TBnxTop", "TBnxCardSelect", "TBnxLobby", "MatchScene", "TBnxRewardReceive", "TBnxCoinReward", "TBFriendRequest", "TBnxTop",
                "TBnxCardSelect", "MatchScene", "TBnxRewardReceive", "TBnxCoinReward", "TBFriendRequest", "TBnxTop", "MTHome", "MainHome" );
            Assert.Contains( lines, l => l.StartsWith( "  TBnxLobby/" ) && l.EndsWith( ": Kashima" ) );
            Assert.Contains( lines, l => l.StartsWith( "  MatchScene/" ) && l.EndsWith( "/teamInfoHome/TeamInfoObj(Clone)/teamNameObj: Kawasaki" ) );
            Assert.Contains( lines, l => l.StartsWith( "  TBnxRewardReceive/_root/_cardName: " ) );
            // its EPP page: the two people in the eleven
            Assert.Contains( lines, l => l.EndsWith( "/_eppMemberNumValueObj: 2/11" ) );
            // the random match's too
            Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "TBnxTopBaseObj.OnRandomMatchClicked" ) ), l => l.EndsWith( "/_eppMemberNumValueObj: 2/11" ) );
        }

        // job 18: a code typed on the code screen that no room has finds nothing: the player stays on the code screen
        [Fact]
        public void FriendMatchCodeOfNoRoomFindsNothing()
        {
            var lines = FromMatchHub( "call MTHomeBaseObj.OnClickFM", "run 100", "call FBHomeBaseObj.OnClickButtonEntry", "run 100",
                "call FBInputCodeBaseObj.OnClickButton1", "call FBInputCodeBaseObj.OnClickButton2", "call FBInputCodeBaseObj.OnClickButton3",
                "call FBInputCodeBaseObj.OnClickButton4", "call FBInputCodeBaseObj.OnClickButton5", "call FBInputCodeBaseObj.OnClickButton6",
                "run 5", "call FBInputCodeBaseObj.OnClickButtonEntry", "run 60" );
            var scenes = Scenes( lines );
            AssertInOrder( scenes, "MTHome", "FBHome", "FBInputCode" );
            Assert.Contains( "123-456", lines );
            Assert.Equal( "FBInputCode", scenes.Last() );
        }

        // job 18: the player, as a guest, types the code of a room that another player of his server hosts, enters its
        // pre-match screen and gets ready; the host, polling as his screen does, starts, and the guest's poll takes him to the match
        [Fact]
        public void FriendMatchGuestInThePlayerGoesToTheMatchTheHostStarts()
        {
            Play( NewAccountThroughTutorial );
            _ssid = "";
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)Post( new Ws.Net.Account.Regist { device_id = "host" } )[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Kashima", ShortTeamName = "Kas", EmblemId = 1 } );
            Post( new Ws.Net.Mode.Fm.CreateRoom { DeckId = Work.User.CurrentDeckId } );
            var code = Work.Mode.Fm.Room.InviteCode;
            Assert.Matches( "^[0-9]{3}-[0-9]{3}$", code );
            var playing = true;
            var host = new System.Threading.Thread( () =>
            {
                while ( playing && Work.Mode.Fm.Room.MatchState != CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH )
                {
                    Post( new Ws.Net.Mode.Fm.GetRoomData { InviteCode = code, IsReady = true } );
                    System.Threading.Thread.Sleep( 200 );
                }
            } ) { IsBackground = true };
            host.Start();

            var digits = code.Replace( "-", "" ).Select( d => "call FBInputCodeBaseObj.OnClickButton" + d );
            var lines = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "run 200",
                "call MTHomeBaseObj.OnClickFM", "run 100", "call FBHomeBaseObj.OnClickButtonEntry", "run 100" } ).Concat( digits ).Concat( new[] {
                "run 5", "call FBInputCodeBaseObj.OnClickButtonEntry", "run 200", "call FBMatchBeforeGuestBaseObj.OnClickButtonPrepare", "run 300" } )
                .Concat( MatchToItsResult ).Concat( FriendMatchResultToFBHome )
                .Concat( new[] { "call FBHomeBaseObj.OnClickButtonBack", "frames 200", "screen" } ).ToArray() );
            playing = false;
            host.Join();
            AssertInOrder( Scenes( lines ), "FBHome", "FBInputCode", "FBMatchBefore", "MatchScene", "FBMatchResult", "FBHome", "MTHome" );
            Assert.Contains( code, lines );
        }

        // job 18, the host in the player: his room's code is shown; another player of his server (the test) enters it by that code
        // and gets ready; the host starts, the match plays to its result (mode.fm's result screen) and on to the friend request
        // and "FBHome"; a second room and match in a row, and from its "FBHome" (the one beneath the matches) back to the hub
        [Fact]
        public void FriendMatchHostInThePlayerPlaysTheGuestThatEntersByTheCode()
        {
            Play( NewAccountThroughTutorial );
            _ssid = "";
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)Post( new Ws.Net.Account.Regist { device_id = "guest" } )[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Kashima", ShortTeamName = "Kas", EmblemId = 1 } );
            var digits = new char[ 6 ];
            var invited = false;
            var guest = new System.Threading.Thread( () => { } );
            OnLine = l =>
            {
                invited |= l.EndsWith( "FBHomeBaseObj.OnClickButtonInvite" );
                var m = System.Text.RegularExpressions.Regex.Match( l, "/Code([1-6]): ([0-9])$" );
                if ( m.Success )
                {
                    digits[ int.Parse( m.Groups[ 1 ].Value ) - 1 ] = m.Groups[ 2 ].Value[ 0 ];
                    if ( m.Groups[ 1 ].Value == "6" && invited )
                    {
                        invited = false;
                        var code = new string( digits ).Insert( 3, "-" );
                        guest = new System.Threading.Thread( () =>
                        {
                            Post( new Ws.Net.Mode.Fm.EntryRoom { InviteCode = code, DeckId = Work.User.CurrentDeckId } );
                            while ( Work.Result.Mode.Fm.EntryRoom.IsFound && Work.Mode.Fm.Room.MatchState != CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH )
                            {
                                Post( new Ws.Net.Mode.Fm.GetRoomData { InviteCode = code, IsReady = true } );
                                System.Threading.Thread.Sleep( 100 );
                            }
                        } ) { IsBackground = true };
                        guest.Start();
                    }
                }
            };
            var match = new[] { "call FBHomeBaseObj.OnClickButtonInvite", "frames 300", "screen" }
                .Concat( Enumerable.Repeat( new[] { "frames 100", "call FBMatchBeforeHostBaseObj.OnClickStartMatch" }, 10 ).SelectMany( x => x ) )
                .Concat( new[] { "frames 300", "screen" } ).Concat( MatchToItsResult ).Concat( FriendMatchResultToFBHome );
            var lines = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "frames 200",
                "call MTHomeBaseObj.OnClickFM", "frames 150" } ).Concat( match ).Concat( match )
                .Concat( new[] { "call FBHomeBaseObj.OnClickButtonBack", "frames 200", "screen" } ).ToArray() );
            guest.Join( 1000 );
            AssertInOrder( Scenes( lines ), "FBMatchBefore", "MatchScene", "MatchGetExp", "FBMatchResult", "FBFriendRequest", "FBHome",
                "FBMatchBefore", "MatchScene", "FBMatchResult", "FBHome", "MTHome" );
            Assert.Contains( lines, l => l.StartsWith( "  FBFriendRequest/" ) && l.Contains( "/_platePrefab(Clone)/" ) );
        }

        /// <summary>a friend match's end: the EXP screen, the result, the friend request (where the result offers it) to "FBHome"</summary>
        private static readonly string[] FriendMatchResultToFBHome = { "screen", "call MatchGetExpController.OnClickOk", "frames 300", "screen",
            "call FBMatchResultBaseObj.OnClickButtonOK", "frames 300", "screen", "call SupportWindowPopup.OnWindowButtonClicked", "frames 300", "screen" };

        // job 17: the tournament's period as the server answers it and the clock's schedule agree as the top's polling compares
        // them (TMApiManager.StartUpdateWork: TMDataManager's PREV, NOW and NEXT), at the time of the run: an idle top asks nothing;
        // on the eve of a day the top counts down to that day's start, its first period as the server answers it (and the reminder push)
        [Fact]
        public void TournamentPeriodAgreesWithTheClock()
        {
            EngineLoop.Reset();
            new GameObject( "MasterData" ).AddComponent<Ws.MasterData>();
            Ws.MasterData.Init();
            Ws.MasterData.Manager.StartCoroutine( Ws.MasterData.Manager.Load() );
            for ( var i = 0; i < 3000 && !Ws.MasterData.TmDaily.IsLoaded(); i++ )
            {
                EngineLoop.Frame();
            }
            _ssid = (string)Send( new Ws.Net.Account.SignIn { token = (string)Send( new Ws.Net.Account.Regist { device_id = "tm" } )[ "token" ] } )[ "ssid" ];
            Send( new Ws.Net.Systems.SyncTime() );
            Send( new Ws.Net.Mode.Tm.GetNewInfo { TmId = 1 } );
            TMDataManager.SetId( 1 );
            var server = TMDataManager.GetScheduleRecentServer();
            var clock = TMDataManager.GetScheduleRecentClient();
            Assert.All( clock.Keys, k => Assert.True( TMDataManager.IsSameSchedule( server[ k ], clock[ k ] ), k + " in " + TMDataManager.GetStateServer() ) );
            var state = TMDataManager.GetStateServer();
            // after a day's last period the top counts down to the day's start (TMTopBodyScheduleObj.SetRestTime): the first period
            Assert.True( state != TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE && state != TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE
                || TMDataManager.GetDateDayStart( TMDataManager.work.Day ) == TMDataManager.work.PeriodStartDt, state.ToString() );
            // a qualifier day whose last period ended before the run (a copy of the assets, today's periods the six hours before
            // it, those after 0 h): its match's EP is the day's result, fixed once the server answers the next day (TMTop's days
            // result), not the next day's EP
            var now = WsServer.Server.NowJst();
            var today = ( (int)now.DayOfWeek + 6 ) % 7 + 1;
            if ( today > 5 )
            {
                return;
            }
            var assets = AssetsWithRow( "ws/masterdata/mastertmdaily/MasterTmDaily.json", today - 1, row =>
            {
                for ( var n = 0; n < 6; n++ )
                {
                    row[ 5 + n ] = Math.Max( 0, now.Hour - 6 + n ).ToString();
                }
            } );
            _server = new WsServer.Server( WsServer.Master.Load( assets ) );
            _ssid = (string)Send( new Ws.Net.Account.SignIn { token = (string)Send( new Ws.Net.Account.Regist { device_id = "tm" } )[ "token" ] } )[ "ssid" ];
            Send( new Ws.Net.User.CreateUser { TeamName = "Yokohama", ShortTeamName = "Yok", EmblemId = 1 } );
            Send( new Ws.Net.Mode.Tm.EnterTaikai { TmId = 1, TmNo = TMDataManager.work.TmNo } );
            Send( new Ws.Net.Mode.Tm.EnterMatch { TmId = 1, TmNo = TMDataManager.work.TmNo, DeckId = 1 } );
            Send( new Ws.Net.Mode.Tm.Polling { TmId = 1, TmNo = TMDataManager.work.TmNo } );
            Send( new Ws.Net.Match.EndMatch { SelfScore = 2, RivalScore = 1, SelfEp = 123 } );
            var taikai = Work.Mode.Tm.Taikais.First();
            Assert.Equal( (uint)today + 1, taikai.Day );
            Assert.Equal( (uint)today, taikai.LastDailyResult.Day );
            Assert.Equal( 123u, taikai.LastDailyResult.EpHiScores.Sum( e => e.Value ) );
            Assert.Equal( 1u, taikai.FixedDailyResults[ (uint)today ].Rank );
            Assert.Empty( taikai.User.EpHiScores );
        }

        /// <summary>a tournament match, which plays only in a period of the day (a replay only where the entry opened the top): else
        /// its wait gives up after 30 s</summary>
        private static IEnumerable<string> InAPeriod( IEnumerable<string> match )
        {
            return match.Select( c => c.StartsWith( "wait " ) ? c + " 30" : c );
        }

        // job 17 in the player: the team raised to level 5 with the game's debug request (debug.user.AddExp), the hub's tournament
        // shows the entry letter; entered in the qualifiers, its top; in a period of the day (the server's, MasterTmDaily) the
        // pre-match screen, the match against the team of another player entered (who, alone, played an NPC team) and its EP on the
        // result screen, the day's best EP scores (a tap), the coins won (OK), back to the top, which shows it as the day's total EP:
        // the menu's replay dialog lists both replays, closed it plays nothing, a replay chosen plays and the top is back, offering
        // the rival for support; the reward gacha drawn with the card box full (100 of 100: the box may go over), back on the rewards
        [Fact]
        public void TournamentEnteredAndPlayedInThePlayer()
        {
            Play( NewAccountThroughTutorial );
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = (string)Post( new Ws.Net.Account.Regist { device_id = "other" } )[ "token" ] } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Yokohama", ShortTeamName = "Yok", EmblemId = 1 } );
            Post( new Ws.Net.Mode.Tm.GetNewInfo { TmId = 1 } );
            var tmNo = Work.Mode.Tm.Taikais.First().TmNo;
            Post( new Ws.Net.Mode.Tm.EnterTaikai { TmId = 1, TmNo = tmNo } );
            Post( new Ws.Net.Mode.Tm.EnterMatch { TmId = 1, TmNo = tmNo, DeckId = 1 } );
            Post( new Ws.Net.Mode.Tm.Polling { TmId = 1, TmNo = tmNo } );
            var alone = Work.Result.StartMatch.AwayTeam.IsNpc;
            Post( new Ws.Net.Match.EndMatch { SelfScore = 2, RivalScore = 1, SelfEp = 123 } );
            var other = _ssid;
            _ssid = "";
            AsPlayer( new Ws.Net.DebugWscs2.User.AddExp { AddValue = 100000 } );
            for ( var i = 0; i < 80; i++ )
            {
                AsPlayer( new Ws.Net.DebugWscs2.User.AddCard { CardId = 4 } );
            }
            AsPlayer( new Ws.Net.Mode.Tm.GetNewInfo { TmId = 1 } );
            var taikai = Work.Mode.Tm.Taikais.First();
            var lines = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "run 200", "click MT_TOURNAMENT_0_1", "run 300",
                "click TMEntryBaseObj(Clone)", "frames 30", "call TMEntryBaseObj.OnClickEntry", "frames 400", "call BasicMessageDialog.onButtonClicked 1", "frames 100",
                "call TMDialogGachaNoticeObj.OnClickButtonOK", "run 300", "call TMTopFooterObj.OnClickButtonBack", "run 300",
                "call MenuManager.onClickFooterButton Button_matchselect", "run 200", "click MT_TOURNAMENT_0_1", "run 300",
                "call TMTopFooterObj.OnClickButtonMain", "run 300", "call TMMatchBeforeBaseObj.OnClickButtonKickOff",
                "run 100" } ).Concat( InAPeriod( MatchPlayed.TakeWhile( c => !c.StartsWith( "call MatchGetExpController" ) ) ) ).Concat( new[] { "call MatchGetExpController.OnClickOk", "run 600", "click highScore", "run 100",
                    "call TMMatchResultEPObj.OnClickButtonOK", "run 300", "call TMTopFooterObj.OnClickButtonMenu", "frames 60",
                    "call TMTopBodyButtonGroupObj.OnClickButtonWatch", "run 100", "call TMDialogWatchObj.OnClickClose", "run 60",
                    "call TMTopBodyButtonGroupObj.OnClickButtonWatch", "frames 100", "click buttonPlay", "run 100" } ).Concat( InAPeriod( MatchToItsResult ) ).Concat( new[] {
                    "run 100", "call SupportWindowUserPlate.OnPlateButtonClicked", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 60",
                    "call BasicMessageDialog.onButtonClicked 0", "run 100", "call SupportWindowPopup.OnWindowButtonClicked", "run 100",
                    "call TMTopHeaderObj.OnClickButtonReward", "run 300",
                    "call TMRewardGachaObj.OnClickButtonGacha", "frames 60", "call BasicMessageDialog.onButtonClicked 1", "frames 600",
                    "call GachaResultBaseObj.OnOkButtonClicked", "run 300", "call TMRewardBaseObj.OnClickButtonBack", "run 300",
                    "call TMTopFooterObj.OnClickButtonBack", "run 300" } ).ToArray() );
            var scenes = Scenes( lines );
            AssertInOrder( scenes, "MTHome", "TMEntry" );
            if ( scenes.Contains( "TMTop" ) )
            {
                // entered: the reward gacha's draw, and back on the rewards their banners set up, the supporter rewards' notice
                // (MasterTm's follower reward group) and the rank shown: a finalist's, once a match placed him within the day's border
                // their back: the top beneath them (after a match too), whose back goes to the hub (the entry's top stands alone:
                // its back goes home, and the hub opens the top again)
                AssertInOrder( scenes, "TMTop", "TMReward", "GachaResult", "TMReward", "TMTop", "MTHome" );
                // after a day's last period its period text names the day that ended, the one its day label shows
                Assert.All( lines.Zip( lines.Skip( 1 ), ( d, t ) => new[] { d, t } ).Where( p => p[ 1 ].Contains( "/textPeriodStatus: 予選" ) ),
                    p => Assert.EndsWith( "/textDayValue: " + p[ 1 ].Split( '選' )[ 1 ].Split( '日' )[ 0 ], p[ 0 ] ) );
                Assert.Contains( lines, l => l.EndsWith( "gift/textNotice: サポーター報酬は10位までのチームが対象です（100pt以上）。" ) );
                Assert.Contains( lines.SkipWhile( l => !l.EndsWith( "GachaResultBaseObj.OnOkButtonClicked" ) ), l => l.StartsWith( "  TMReward/" )
                    && l.EndsWith( scenes.Contains( "TMMatchResult" ) ? "/textRank: 1" : "/textRank: ---" ) );
                // the reward cells of each template's type: the finals ranking, supporter and EP rewards named, the match coins titled
                Assert.All( new[] { "ranking/contentMain/elementMain(Clone)/content/elementSmall(Clone)/textName: 10000マネー",
                    "gift/contentMain/elementMain(Clone)/content/elementSmall(Clone)/textName: 3000マネー", "match/contentMain/elementMain(Clone)/textName: 10",
                    "match/contentMain/elementMain(Clone)/textTitle: 試合参加", "match/contentMain/elementMain(Clone)/textTitle: 勝利", "ep/contentMain/elementMain(Clone)/textName: 1000マネー" },
                    cell => Assert.Contains( lines, l => l.EndsWith( cell ) ) );
                // the replay dialog lists the other player's replay (and the player's, once played): closed, nothing plays; chosen, it plays
                var watch = lines.SkipWhile( l => !l.EndsWith( "OnClickButtonWatch" ) ).ToList();
                Assert.Contains( watch, l => l.Contains( "TMDialogWatchObj(Clone)/contentLatest/element(Clone)/textHomeName: Yokohama" ) );
                Assert.Contains( watch, l => l.Contains( "TMDialogWatchObj(Clone)/contentTop/element(Clone)/textHomeEP: 123" ) );
                Assert.True( !scenes.Contains( "TMMatchResult" ) || watch.Any( l => l.Contains( "TMDialogWatchObj(Clone)/contentTop/element(Clone)/textHomeName: Kawasaki" ) ) );
                Assert.DoesNotContain( "MatchScene", Scenes( watch.TakeWhile( l => !l.EndsWith( "click buttonPlay" ) ).ToList() ) );
                AssertInOrder( Scenes( watch ), "TMTop", "MatchScene", "TMTop", "TMReward" );
                // after it the top's support offer shows when the other player last signed in (the supporters' lists' user)
                Assert.Contains( watch, l => l.Contains( "/SupportWindowPopup(Clone)/" ) && l.Contains( "/_lastLoginValue: " ) && l.EndsWith( "分前" ) );
                // supported then, he is left out of the offer after the same replay in a later start (user.GetMyInfo's supporters)
                Assert.Contains( watch, l => l.EndsWith( "/_message: サポート登録が完了しました。" ) );
                var again = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_matchselect", "run 200", "click MT_TOURNAMENT_0_1", "run 300",
                    "call TMTopFooterObj.OnClickButtonMenu", "frames 60", "call TMTopBodyButtonGroupObj.OnClickButtonWatch", "frames 100", "click buttonPlay", "run 100" } )
                    .Concat( MatchToItsResult ).Concat( new[] { "run 100" } ).ToArray() );
                AssertInOrder( Scenes( again ), "TMTop", "MatchScene", "TMTop" );
                Assert.DoesNotContain( again, l => l.Contains( "/SupportWindowPopup(Clone)/" ) && l.EndsWith( "/_userName: Yokohama" ) );
            }
            var now = WsServer.Server.NowJst();
            if ( taikai.TmState != CSDEF.TM.TM_STATE.QUALIFIERS || now < taikai.PeriodStartDt || now >= taikai.PeriodEndDt )
            {
                // on the weekend (finals) the entry is refused; between the periods the top keeps the team from matching
                Assert.DoesNotContain( "MatchBefore", scenes );
                return;
            }
            AssertInOrder( scenes, "TMEntry", "TMTop", "MatchBefore", "MatchScene", "MatchGetExp", "TMMatchResult", "TMTop", "TMReward", "TMTop", "MTHome" );
            _ssid = "";
            AsPlayer( new Ws.Net.Mode.Tm.GetUserHistory() );
            var ep = Work.Result.Mode.Tm.GetUserHistory.BestEpHiScoreOfAll;
            Assert.Contains( lines, l => l.EndsWith( "getScore/textTotalEP: " + ep ) );
            // the day's best EP scores: the match's EP takes the first of the three, the tap goes on to the coins won
            Assert.Contains( lines, l => l.EndsWith( "highScore/textHighScoreEPs0: " + ep ) );
            Assert.Contains( lines, l => l.EndsWith( "highScore/textHighScoreTotal: " + ep ) );
            // back on the top, the day's total EP is the match's EP, as the player's tournament state holds it (EpHiScores)
            AsPlayer( new Ws.Net.Mode.Tm.GetNewInfo { TmId = 1 } );
            Assert.Equal( ep, Work.Mode.Tm.Taikais.First().User.EpHiScores.Sum( e => e.Value ) );
            Assert.EndsWith( "/textEPValue: " + ep, lines.Last( l => l.StartsWith( "  TMTop/" ) && l.Contains( "/textEPValue: " ) ) );
            // alone in the tournament, the other player played an NPC team; entered, his team is the player's rival, and the replay
            // lists him away with his rank and total EP (123); the offer after it lists him, supported: his supporters list the player
            Assert.True( alone );
            Assert.Contains( lines, l => l.EndsWith( "/teamInfoAway/TeamInfoObj(Clone)/teamNameObj: Yokohama" ) );
            Assert.Contains( lines, l => l.EndsWith( "/element(Clone)/textAwayRank: " + ( ep >= 123 ? 2 : 1 ) + "位" ) );
            Assert.Contains( lines, l => l.EndsWith( "/element(Clone)/textAwayEP: 123" ) );
            Assert.Contains( lines, l => l.Contains( "/SupportWindowPopup(Clone)/" ) && l.EndsWith( "/_userName: Yokohama" ) );
            Assert.Contains( lines, l => l.EndsWith( "/_message: サポート登録が完了しました。" ) );
            var me = Work.User.UserId;
            _ssid = other;
            Post( new Ws.Net.User.GetSupportListCache() );
            Assert.Equal( me, Work.Mode.Supporter.SupporterUserIds.Single().Value );
        }
    }
}
