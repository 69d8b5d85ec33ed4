using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Jobs 34-35: the developer scenes as the first commit reaches them (DevSettings' SceneSelecter start, here
    // chosen by WS_SCENE_SELECTER=1; a scene picked from its dropdown); the match tools' own rules through the game's code.
    public class DebugToolsTests : PlayerRun
    {

        public DebugToolsTests()
        {
            Work.Init();
        }

        /// <summary>One start of the app with the SceneSelecter start chosen; every line the player printed.</summary>
        private List<string> PlayFromSceneSelecter( params string[] commands )
        {
            Environment.SetEnvironmentVariable( "WS_SCENE_SELECTER", "1" );
            try
            {
                return PlayLines( new[] { "run 400" }.Concat( commands ).ToArray() );
            }
            finally
            {
                Environment.SetEnvironmentVariable( "WS_SCENE_SELECTER", null );
            }
        }

        /// <summary>A scene picked from the SceneSelecter's dropdown, then the commands (from a scene the footer's debug button goes back)</summary>
        private static string[] Scene( string name, params string[] commands )
        {
            return new[] { "select SceneSelecter/dropdown " + name, "call SceneSelecterController.OnSceneSelect 0", "frames 100" }
                .Concat( commands ).Concat( new[] { "screen", "call MenuManager.onClickFooterButton Button_debug", "frames 200" } ).ToArray();
        }

        // job 34: the scene selector reaches the server choice (which, the run's setting naming the server, restarts
        // against it), the Quariria hub and its SceneTest00, and the match tools' scenes; job 35: the match viewer lists
        // the dump on the device (its original page: persistentDataPath/ai), reads the chosen one into the engine's init
        // data and starts a match from it (the seed shows once playback has started), the model viewer shows a chosen card's
        // model and a uniform's; job 34: the Evlera and Vellarex test scenes run their buttons
        [Fact]
        public void SceneSelecterReachesTheDebugScenes()
        {
            Func<List<string>, List<string>> scenes = lines => lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
            var seen = PlayFromSceneSelecter(
                "select SceneSelecter/dropdown DbgSysSelectServer", "call SceneSelecterController.OnSceneSelect 0", "run 60",
                "call DbgSysSelectServerController.OnDevMainClick", "run 400",
                "select SceneSelecter/dropdown Quariria", "call SceneSelecterController.OnSceneSelect 0", "run 60",
                "call QuaririaController.OnScene00ButtonClicked", "run 60" );
            AssertInOrder( scenes( seen ), "SceneSelecter", "DbgSysSelectServer", "Initial", "SceneSelecter", "Quariria", "SceneTest00" );
            seen = PlayFromSceneSelecter( "select SceneSelecter/dropdown MatchRepeater", "call SceneSelecterController.OnSceneSelect 0", "run 60" );
            AssertInOrder( scenes( seen ), "SceneSelecter", "MatchRepeater" );

            Directory.CreateDirectory( Path.Combine( Data, "ai" ) );
            File.Copy( Path.Combine( WsServer.Master.FindAssets(), "ai", "match-setting-7.ai" ), Path.Combine( Data, "ai", "match-setting-7.ai" ) );
            seen = PlayFromSceneSelecter( "select SceneSelecter/dropdown MatchViewer", "call SceneSelecterController.OnSceneSelect 0", "run 60",
                "call DumpContent.OnClickCheckBox", "call MatchViewerController.OnClickStartGame", "frames 600", "screen" );
            Assert.Contains( seen, l => l.EndsWith( "/mDumpRootList0/mContentPrefab(Clone)/mNameLabel: match-setting-7.ai" ) );
            Assert.EndsWith( "/mMatchView/mSeedText: 0", seen.Last( l => l.Contains( "/mSeedText: " ) ) );

            // job 35: the model viewer's card viewer (the card typed, its model view: the card's appearance, the model made
            // without a load error), back; its uniform viewer (the uniform's model, the other sky), back; its back restarts
            seen = PlayFromSceneSelecter( "select SceneSelecter/dropdown ModelViewer", "call SceneSelecterController.OnSceneSelect 0", "frames 100",
                "call ModelViewerController.OnClickCardViewer", "frames 60", "type mCardContent/mField 3", "call model_viewer.CardViewerController.OnClickView 2", "frames 200", "screen",
                "call model_viewer.CardViewerController.OnClickBack", "screen", "call ModelViewerController.OnClickUniformViewer", "frames 300",
                "call model_viewer.UniformViewerController.OnClickSkyChange", "frames 300", "call model_viewer.UniformViewerController.OnClickBack", "screen",
                "call ModelViewerController.OnClickBack", "run 400" );
            Assert.Contains( "  ModelViewer/mCardViewer/mViews2/mPESID: 3", seen );
            var back = seen.IndexOf( "> call model_viewer.CardViewerController.OnClickBack" );
            Assert.DoesNotContain( seen.Skip( back ).TakeWhile( l => !l.StartsWith( "> call ModelViewerController" ) ), l => l.Contains( "/mPESID: " ) );
            Assert.DoesNotContain( seen.SkipWhile( l => !l.Contains( "OnSceneSelect" ) ), l => l.StartsWith( "error:" ) || l.Contains( "/mErrorTitle: " ) );
            AssertInOrder( scenes( seen ), "ModelViewer", "ModelViewer", "SceneSelecter" );

            // the Evlera and Vellarex test scenes run their buttons (the web-API test signs the device's account in)
            Play( NewAccountThroughTutorial );
            var lines = PlayFromSceneSelecter( new[] {
                Scene( "EvleraMasterTest", "call EvleraMasterTestController.OnClickedLoad", "frames 10" ),
                Scene( "EvleraWorkTest", "call EvleraWorkTestController.UpdateMoneyValue 1200", "frames 2" ),
                Scene( "EvleraWebApiTest", "call EvleraWebApiTestController.OnClickedLoad", "frames 60" ),
                Scene( "Evlera", "call EvleraController.OnClickLoad", "frames 60", "call EvleraController.OnClickEnable", "frames 10" ),
                Scene( "Vellarex", "call VellarexSelectButtonListBaseObj.OnClickButtonImageCheck", "frames 60" ),
                Scene( "Vellarex", new[] { "call VellarexSelectButtonListBaseObj.OnClickButtonScratch", "frames 100" }.Concat( Enumerable.Repeat( new[] {
                    "call ScratchBaseObj.OnClickOpenAll", "frames 200", "click _TweenTapScreen", "frames 30", "screen", "call BasicMessageDialog.onButtonClicked 1", "frames 200" }, 2 ).SelectMany( c => c ) ).ToArray() ),
                Scene( "EvleraGacha", "call EvleraGachaController.OnValueChangeCardNum 1", "select _rewardCat1Dropdown MONEY", "call EvleraGachaController.OnClickDoCustomGacha", "wait GachaResult 60" ),
                Scene( "EvleraGacha", "call EvleraGachaController.OnValueChangeCardNum 1", "type _ballIdsInputField 1001", "call EvleraGachaController.OnClickDoCustomGacha", "frames 300" ),
            }.SelectMany( c => c ).ToArray() );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) );
            Assert.Contains( lines, l => l.StartsWith( "  EvleraMasterTest/TextResult: " ) && l.Contains( "card name: Doi Taro" ) );
            Assert.Contains( "  EvleraWorkTest/TextMoney: 1200", lines );
            var ids = lines.Last( l => l.StartsWith( "  EvleraWebApiTest/TextResult: " ) ).Split( ':' ).Skip( 2 ).Select( t => t.Trim().Split( ' ' )[ 0 ] ).ToArray();
            Assert.True( ids[ 0 ] == ids[ 1 ] && ids[ 0 ] != "0", string.Join( " ", ids ) );
            Assert.Contains( lines, l => l.StartsWith( "  Vellarex/selectBase/imageCheck/textList4: Store_ico_006" ) );
            // Vellarex's scratch preview plays the master scratch card's results, then returns to "Vellarex"
            var scratch = lines.SkipWhile( l => l != "> call VellarexSelectButtonListBaseObj.OnClickButtonScratch" ).TakeWhile( l => !l.StartsWith( "> select" ) ).ToList();
            Assert.Equal( new[] { "4000マネー\\nGP Drink x1\\n", "5000マネー\\nDoi Tarox2\\n" }, scratch.Where( l => l.Contains( "/_message: " ) ).Select( l => l.Substring( l.IndexOf( "/_message: " ) + 11 ) ) );
            Assert.Equal( "scene: Vellarex", scratch.Last( l => l.StartsWith( "scene: " ) ) );
            Assert.DoesNotContain( scratch.Skip( scratch.LastIndexOf( "> call BasicMessageDialog.onButtonClicked 1" ) ), l => l.Contains( "ScratchBaseObj(Clone)" ) );
            AssertInOrder( scenes( lines ), "Vellarex", "GachaResult" );
            // EvleraGacha's custom draw with its ball ids and its extra reward's count left empty (ball 1, a count of 1) goes on too
            Assert.Contains( "scene: GachaResult", lines.SkipWhile( l => l != "> select _rewardCat1Dropdown MONEY" ).TakeWhile( l => l != "> type _ballIdsInputField 1001" ) );
        }

        // job 34: Vellarex's tutorial match, played by a team that has finished the tutorial (its help windows tapped, its
        // totals), returns to "Vellarex"; the next start goes home, not into the tutorial's team setup again
        [Fact]
        public void VellarexTutorialMatchReturnsToVellarex()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_debug", "frames 200", "select SceneSelecter/dropdown Vellarex",
                "call SceneSelecterController.OnSceneSelect 0", "frames 100", "call VellarexSelectButtonListBaseObj.OnClickButtonTutorialMatch", "frames 100",
                "wait _ObjMaskCircle", "frames 30", "click _TextPlayer", "frames 30", "click _TextGauge", "frames 30", "click _TextGauge" } ).Concat( MatchToItsResult ).Concat( new[] { "screen" } ).ToArray() );
            Assert.Contains( "scene: MatchScene", lines );
            Assert.Equal( "scene: Vellarex", lines.Last( l => l.StartsWith( "scene: " ) ) );
            var next = Play( ToHome );
            Assert.DoesNotContain( "TutorialMain", next );
            Assert.Equal( "MainHome", next.Last() );
        }

        // job 34: the debug settings overlay (the boot scene's DebugSetting, toggled by CommonController's long touch, drawn
        // by OnGUI): its buttons send debug.user.* (the GP spent shows in the header; the exp items from id 16 are granted), a
        // toggle flips, closing hides it and saves the settings (ConfigManager), which the next start shows again; there its
        // "RtG勝利", the team never having entered Road to Glory, opens the pre-match, whose start the server refuses (home)
        [Fact]
        public void DebugOverlaySendsDebugCommands()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "call CommonController.OnLongTouched", "run 1", "gui GP消費", "run 30",
                "gui 経験値アイテム/10個", "run 30", "gui 3D試合をスキップする", "run 1", "gui 画面を閉じる", "run 1" } ).ToArray() );
            var opened = lines.IndexOf( "  gui button GP消費" );
            Assert.True( opened >= 0 && lines.IndexOf( "  gui toggle [x] 3D試合をスキップする" ) > lines.IndexOf( "  gui toggle [ ] 3D試合をスキップする" ) );
            Assert.Contains( "  CvMenu/HeaderRoot(Clone)/_txtNowGc: 0", lines.Skip( opened ) );
            Assert.Contains( "[経験値アイテム] 総数:2", lines );
            Assert.DoesNotContain( lines.Skip( lines.FindLastIndex( l => l.StartsWith( "scene: " ) ) ), l => l.StartsWith( "  gui " ) );
            lines = PlayLines( ToHome.Concat( new[] { "call CommonController.OnLongTouched", "run 1", "gui RtG勝利", "run 300",
                "call MatchBeforeBaseObj.OnClickStart", "run 200", "call BasicMessageDialog.onButtonClicked 0", "run 300" } ).ToArray() );
            Assert.Contains( "  gui toggle [x] 3D試合をスキップする", lines );
            Assert.Contains( lines, l => l.EndsWith( "BasicMessageDialog(Clone)/_message: この操作はできません。\\nホームに戻ります。" ) );
            Assert.Equal( "scene: MainHome", lines.Last( l => l.StartsWith( "scene: " ) ) );
        }

        // job 37: the boot scene's own log viewer (LogCallback): its button shows the view, cleared; a money amount typed and
        // its coin button send debug.user.AddMoney (the server's money 10000 -> 15000), whose logged line shows in a new node;
        // then -20000 -> 0
        [Fact]
        public void LogViewerAddsMoneyAndShowsItsLogLine()
        {
            Play( NewAccountThroughTutorial );
            var lines = PlayLines( ToHome.Concat( new[] { "click DebugButton", "click ClearButton", "type InputCoin 5000", "click CoinButton",
                "wait NodeButton", "screen" } ).ToArray() );
            Assert.Contains( "/Text: [AddMoney] 5000 追加しました", lines.Last( l => l.StartsWith( "  LogCallback/DebugView/ScrollView/Content/node" ) ) );
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( 15000u, Work.User.Money );
            // a negative amount is signed: 15000 - 20000 leaves 0 (not wrapped past the ceiling)
            PlayLines( ToHome.Concat( new[] { "click DebugButton", "click ClearButton", "type InputCoin -20000", "click CoinButton", "wait NodeButton" } ).ToArray() );
            _ssid = "";
            AsPlayer( new Ws.Net.User.GetMyInfo() );
            Assert.Equal( 0u, Work.User.Money );
        }

        // job 35: the match simulator's replay (MatchView) re-runs each fetched match on the engine from its recorded init
        // data, each result in the slot of its record (the same seed gives the same score), then leaves for its result view
        [Fact]
        public void SimulatorReplaysEachRecordedMatchIntoItsSlot()
        {
            EngineLoop.Reset();
            var shared = new match_simulator.SharedParam();
            foreach ( var seed in new uint[] { 11, 12, 11 } )
            {
                var init = new S2MatchInterface.s2mInitData();
                init.Init();
                init.match.uRandSeed = seed;
                shared.serverInfo.inits.Add( new match_simulator.ServerInfo.InitData { init = init, isUserHome = true } );
                shared.serverInfo.results.Add( new Ws.Net.Match.EndMatch() );
                shared.clientResults.Add( new match_simulator.ClientInfo() );
            }
            var view = new GameObject( "MatchView" ).AddComponent<match_simulator.MatchView>();
            view.Init( () => shared, () => null );
            match_simulator.Views.Init();
            match_simulator.Views.Register( view );
            match_simulator.Views.ChangeView( match_simulator.Views.ViewName.MATCH );
            EngineLoop.Frames( 10 );

            var scores = shared.clientResults.Select( c => c.result.aTeamStats.Select( t => t.uScore ).ToArray() ).ToList();
            Assert.Equal( scores[ 0 ], scores[ 2 ] );
            Assert.False( view.gameObject.activeSelf );
        }

        // job 35: the match tools from their scenes (the SceneSelecter from home's footer, the device signed in): a team's
        // recorded match (match.EndMatch, its start conf as the client sends it) is fetched by the simulator (user id and match
        // type typed), replayed on the engine and shown beside the server's result; the repeat simulator replays it by its log
        // id twice and lists the differences; the repeater plays the two registered teams' matches and counts them in its CSV
        [Fact]
        public void MatchToolsRunFromTheirScenes()
        {
            Play( NewAccountThroughTutorial );
            var token = (string)Post( new Ws.Net.Account.Regist { device_id = "match-tools" } )[ "token" ];
            _ssid = (string)Post( new Ws.Net.Account.SignIn { token = token } )[ "ssid" ];
            Post( new Ws.Net.User.CreateUser { TeamName = "Sapporo", ShortTeamName = "SAP" } );
            Post( new Ws.Net.Mode.SpMatch.StartMatch { SpMatchId = 1, DeckId = Work.User.CurrentDeckId } );
            var init = new S2MatchInterface.s2mInitData();
            init.Init();
            init.match.uRandSeed = 11;
            var conf = JsonUtility.ToJson( new MatchDataManager.DebugMatchData { match = init.match, debug = init.debug, aAction = init.aAction, aCardPlayer = init.aCardPlayer, aFormation = init.aFormation, isUserHome = true } );
            Post( new Ws.Net.Match.EndMatch { SelfScore = 2, RivalScore = 1, SelfEp = 40, RivalEp = 30, StartMatchConf = conf } );

            var user = Work.User.UserId;
            var logId = ( (Dictionary<string, object>)Post( new Ws.Net.DebugWscs2.Match.GetEndMatchInfo { UserId = (int)user, MatchCategoryId = 2 } )[ "0" ] )[ "LogId" ];
            Func<string, string[], List<string>> tool = ( scene, commands ) => PlayLines( ToHome.Concat( new[] { "call MenuManager.onClickFooterButton Button_debug", "frames 200",
                "select SceneSelecter/dropdown " + scene, "call SceneSelecterController.OnSceneSelect 0", "frames 100" } ).Concat( commands ).Concat( new[] { "screen" } ).ToArray() );

            // a match type with no recorded match: the error shows and the loading overlay is hidden again
            var lines = tool( "MatchSimulator", new[] { "type userIdInput " + user, "type matchSettingIdInput 3", "call match_simulator.SettingView.OnClickGameStart", "frames 60", "screen", "wait loading 1",
                "type matchSettingIdInput 2", "call match_simulator.SettingView.OnClickGameStart", "frames 60" } );
            Assert.Contains( "  MatchSimulator/viewList0/errorText: 有効なレスポンスがありません", lines );
            Assert.Contains( "wait: loading not active after 1 s", lines );
            Assert.Contains( "  MatchSimulator/header: 試合結果", lines );
            Assert.Contains( "  MatchSimulator/viewList2/logIdText: " + logId, lines );
            Assert.Contains( lines, l => l.StartsWith( "  MatchSimulator/viewList2/scrollContents0/textPrefab(Clone): HOME(user)" ) );
            Assert.Contains( lines, l => l.StartsWith( "  MatchSimulator/viewList2/scrollContents1/textPrefab(Clone): HOME(user)\\n{\\n    \"score\": 2," ) );

            lines = tool( "MatchRepeatSimulator", new[] { "type logIdInput " + logId, "call match_repeat_simulator.SettingView.OnClickRegister", "frames 30",
                "type matchCountInput 2", "call match_repeat_simulator.SettingView.OnClickMatch", "frames 30" } );
            Assert.Contains( lines, l => l.StartsWith( "  MatchRepeatSimulator/viewList2/resultLabel: エラー 2件\\nLogId " + logId + " 1回目  記録 2-1 (0-0) EP 40-30  結果 " ) );

            lines = tool( "MatchRepeater", new[] { "type mUserIDInput " + user, "call match_repeater.UserSettingView.OnClickRegister", "type mUserIDInput 1", "call match_repeater.UserSettingView.OnClickRegister",
                "call MatchRepeaterController.OnClickGameStart", "wait mViewList4", "screen", "wait mViewList0" } );
            Assert.Contains( "  MatchRepeater/mHeaderLabel: Match", lines );
            var counted = File.ReadAllLines( Directory.GetFiles( Data, "match.csv", SearchOption.AllDirectories ).Single() ).Skip( 1 ).Select( r => r.Split( ',' ) ).ToList();
            Assert.Equal( new[] { "1", user.ToString() }, counted.Select( r => r[ 0 ] ).OrderBy( u => u ).ToArray() );
            Assert.All( counted, r => Assert.True( r.Skip( 1 ).Sum( int.Parse ) >= 1 ) );
            // detail.csv: a team's goals (column 8) add up to its score in score.csv, and its shots (column 9) are kept
            var folder = Path.GetDirectoryName( Directory.GetFiles( Data, "match.csv", SearchOption.AllDirectories ).Single() );
            var scores = File.ReadAllLines( Path.Combine( folder, "score.csv" ) ).Skip( 1 ).Select( r => r.Split( ',' ) )
                .SelectMany( r => new[] { r[ 0 ] + "," + r[ 1 ] + "," + r[ 3 ], r[ 0 ] + "," + r[ 2 ] + "," + r[ 4 ] } ).OrderBy( r => r ).ToList();
            var players = File.ReadAllLines( Path.Combine( folder, "detail.csv" ) ).Skip( 1 ).Select( r => r.Split( ',' ) ).ToList();
            Assert.Equal( 4, scores.Count );
            Assert.Equal( scores, players.GroupBy( p => p[ 0 ] + "," + p[ 2 ] ).Select( g => g.Key + "," + g.Sum( p => int.Parse( p[ 8 ] ) ) ).OrderBy( r => r ).ToList() );
            Assert.All( players, p => Assert.True( int.Parse( p[ 9 ] ) >= int.Parse( p[ 8 ] ) ) );
            Assert.True( players.Sum( p => int.Parse( p[ 9 ] ) ) > 0 );
        }

        private static S2MatchInterface.s2mResultData Result( ushort home, ushort away )
        {
            var result = new S2MatchInterface.s2mResultData { aTeamStats = new S2MatchInterface.s2mResultData.TeamStats[ 2 ] };
            result.aTeamStats[ (int)CSDEF.TEAM.SIDE.HOME ].uScore = home;
            result.aTeamStats[ (int)CSDEF.TEAM.SIDE.AWAY ].uScore = away;
            return result;
        }

        // job 35: the match repeater counts each user's wins, draws and losses over the repeated matches into its CSV
        [Fact]
        public void RepeaterCountsWinsDrawsAndLossesIntoCsv()
        {
            var stats = new match_repeater.MatchResult();
            foreach ( var r in new[] { Result( 3, 1 ), Result( 2, 2 ), Result( 1, 0 ) } )
            {
                var result = r;
                stats.ApplyMatch( 7, 9, ref result );
            }
            var folder = Data + "/";
            stats.SerializeMatch( folder, "match.csv" );
            var rows = File.ReadAllLines( folder + "match.csv" ).Skip( 1 ).ToList();
            Assert.Equal( new[] { "7,2,1,0", "9,0,1,2" }, rows );
        }
    }
}
