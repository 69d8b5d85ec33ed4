using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // The program's start as the start script runs it: the server stand-in (stubs/WsServer) on a free port of 127.0.0.1,
    // and the player (stubs/UnityPlayer) fed a script of commands. One instance is one device (its own data folder).
    public class PlayerRun : IDisposable
    {
        private readonly HttpListener _listener = WsServer.Program.Listen( 0 );
        protected readonly string Data = Path.Combine( Path.GetTempPath(), "ws-run-" + Guid.NewGuid().ToString( "N" ) );
        // A server of its own for the requests sent in process (Send), as the client sends them.
        protected WsServer.Server _server = new WsServer.Server( WsServer.Master.Load( WsServer.Master.FindAssets() ) );
        protected string _ssid = "";
        /// <summary>The address the player's server answers at, for a second player of that server driven by a test.</summary>
        protected string PlayerServerUrl { get { return _listener.Prefixes.First() + "api"; } }
        /// <summary>Called with each line the player prints, as it prints it (for a second player that answers the screen).</summary>
        protected Action<string> OnLine;
        private readonly string _assets;

        public PlayerRun() : this( WsServer.Master.FindAssets() )
        {
        }

        /// <summary>A device whose server and player read the given assets folder (WS_ASSETS), e.g. a copy with a table changed.</summary>
        protected PlayerRun( string assets )
        {
            _assets = assets;
            var server = new WsServer.Server( WsServer.Master.Load( assets ) );
            new Thread( () => WsServer.Program.Serve( _listener, server ) ) { IsBackground = true }.Start();
            // the work data that a test's own requests (AsPlayer, Post) land in
            Work.Init();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        /// <summary>A copy of the assets folder with one row of one master table (its path under the folder) changed; gives the copy's folder.</summary>
        protected static string AssetsWithRow( string table, int index, Action<List<object>> change )
        {
            var from = WsServer.Master.FindAssets();
            var to = Path.Combine( Path.GetTempPath(), "ws-assets-" + Guid.NewGuid().ToString( "N" ) );
            foreach ( var file in Directory.GetFiles( from, "*", SearchOption.AllDirectories ) )
            {
                Directory.CreateDirectory( Path.GetDirectoryName( to + file.Substring( from.Length ) ) );
                File.Copy( file, to + file.Substring( from.Length ) );
            }
            var json = (Dictionary<string, object>)MiniJSON.Json.Deserialize( File.ReadAllText( Path.Combine( to, table ) ) );
            change( (List<object>)( (Dictionary<string, object>)( (List<object>)json[ "data" ] )[ index ] )[ "l" ] );
            File.WriteAllText( Path.Combine( to, table ), MiniJSON.Json.Serialize( json ) );
            return to;
        }

        /// <summary>One start of the app: the commands ("run n": n frames, each followed by "screen"); gives every line the player printed.</summary>
        protected List<string> PlayLines( params string[] commands )
        {
            var script = new StringBuilder();
            foreach ( var c in commands )
            {
                var n = c.StartsWith( "run " ) ? int.Parse( c.Substring( 4 ) ) : 0;
                script.AppendLine( n > 0 ? string.Concat( Enumerable.Repeat( "frames 1\nscreen\n", n ) ) : c );
            }
            Directory.CreateDirectory( Data );
            var file = Path.Combine( Data, "script.txt" );
            File.WriteAllText( file, script.ToString() );

            var start = new ProcessStartInfo( "mono", "\"" + typeof( UnityPlayer.Program ).Assembly.Location + "\" \"" + file + "\"" )
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables[ "WS_WEBAPI_URL" ] = _listener.Prefixes.First() + "api";
            start.EnvironmentVariables[ "WS_DATA" ] = Data;
            start.EnvironmentVariables[ "WS_ASSETS" ] = _assets;
            var lines = new List<string>();
            using ( var player = Process.Start( start ) )
            {
                string line;
                while ( ( line = player.StandardOutput.ReadLine() ) != null )
                {
                    lines.Add( line );
                    OnLine?.Invoke( line );
                }
                player.WaitForExit();
            }
            return lines;
        }

        /// <summary>One request as the client sends it; the answer's game state goes into the work data. Gives the answer's result, or throws with its error code.</summary>
        protected Dictionary<string, object> Send<T>( T request ) where T : RequestBase
        {
            var json = JsonUtility.ToJson( new RequestData<T>( request ) { ssid = _ssid } );
            var answer = (Dictionary<string, object>)MiniJSON.Json.Deserialize( MiniJSON.Json.Serialize( _server.Handle( json, "http://127.0.0.1/api" ) ) );
            if ( Convert.ToInt32( answer[ "resultCode" ] ) != 200 )
            {
                throw new InvalidOperationException( (string)answer[ "errorCode" ] );
            }
            Work.Import( (Dictionary<string, object>)answer[ "gameState" ] );
            return (Dictionary<string, object>)answer[ "result" ];
        }

        /// <summary>One request of the player's own account (its token from the device data) to the player's server, as the client sends it.</summary>
        protected Dictionary<string, object> AsPlayer<T>( T request ) where T : RequestBase
        {
            if ( _ssid == "" )
            {
                var token = File.ReadAllLines( Path.Combine( Data, "PlayerPrefs.txt" ) ).First( l => l.Contains( "AuthToken\t" ) ).Split( '\t' )[ 1 ];
                _ssid = "-";
                _ssid = (string)AsPlayer( new Ws.Net.Account.SignIn { token = token } )[ "ssid" ];
            }
            return Post( request );
        }

        /// <summary>One request to the player's own server (a second player of that server, or the player's account), as the client sends it (as Send does in process).</summary>
        protected Dictionary<string, object> Post<T>( T request ) where T : RequestBase
        {
            using ( var web = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 } )
            {
                var answer = (Dictionary<string, object>)MiniJSON.Json.Deserialize( web.UploadString( PlayerServerUrl, JsonUtility.ToJson( new RequestData<T>( request ) { ssid = _ssid } ) ) );
                Work.Import( (Dictionary<string, object>)answer[ "gameState" ] );
                return (Dictionary<string, object>)answer[ "result" ];
            }
        }

        /// <summary>The scenes shown in one start of the app, in order.</summary>
        protected List<string> Play( params string[] commands )
        {
            var scenes = new List<string>();
            foreach ( var line in PlayLines( commands ).Where( l => l.StartsWith( "scene: " ) ) )
            {
                if ( scenes.Count == 0 || scenes.Last() != line.Substring( 7 ) )
                {
                    scenes.Add( line.Substring( 7 ) );
                }
            }
            return scenes;
        }

        protected static void AssertInOrder( List<string> seen, params string[] expected )
        {
            var at = 0;
            foreach ( var scene in expected )
            {
                at = seen.IndexOf( scene, at );
                Assert.True( at >= 0, scene + " not reached in order; seen: " + string.Join( " ", seen ) );
            }
        }

        /// <summary>the match from MatchBefore's start to its result: the engine's thread feeds the playback (on a busy machine the
        /// match takes more frames), so the frames run until the totals are there, then they are shown and tapped</summary>
        protected static readonly string[] MatchToItsResult =
        {
            "wait MatchSceneTotalObj(Clone)", "frames 100", "screen", "call MatchSceneTotalObj.OnClickButtonOK", "frames 200", "call MatchSceneStatsObj.OnClickButtonOK", "frames 300",
        };

        /// <summary>the player's whole match from MatchBefore's start: the match to its result, the EXP screen, the EP lottery</summary>
        protected static readonly string[] MatchPlayed = MatchToItsResult.Concat( new[]
        {
            "screen", "call MatchGetExpLevelUpPopObj.OnClickButtonOK", "frames 100", "call MatchGetExpController.OnClickOk", "frames 300", "screen",
            "call EPRewardLotteryBaseObj.OnSkipClicked", "frames 100", "call EPRewardLotteryBaseObj.OnOkButton", "frames 300", "screen",
        } ).ToArray();

        /// <summary>The tutorial from its first window: the screen's own steps (its intro, the tutorial match, the team: user.CreateUser),
        /// to its last tap ("BulkDownload").</summary>
        protected static readonly string[] TutorialPlayed = Enumerable.Repeat( new[] { "call TutorialMainBaseObj.OnClickNext", "frames 70" }, 7 ).SelectMany( x => x ).Concat( new[]
        {
            "call TutorialMainBaseObj.OnClickNext", "frames 100", "wait _ObjMaskCircle", "frames 30", "click _TextPlayer", "frames 30", "click _TextGauge", "frames 30", "click _TextGauge",
            "wait MatchSceneTotalObj(Clone)", "frames 100", "call MatchSceneTotalObj.OnClickButtonOK", "frames 200", "call MatchSceneStatsObj.OnClickButtonOK", "frames 1300",
            "call TutorialMainBaseObj.OnClickNext", "frames 30", "type _ipfTeamNameLong Kawasaki", "call TutorialMainBaseObj.OnClickOkNext", "frames 30",
            "call TutorialMainBaseObj.OnClickOkNext", "frames 30", "call TutorialMainBaseObj.OnClickOkNext", "frames 30",
            "call TutorialMainBaseObj.OnClickOkNext", "frames 100",
            "call TutorialMainBaseObj.OnClickNext", "run 300",
        } ).ToArray();

        /// <summary>A new account, through the tutorial, so that the next start is a returning player's.</summary>
        protected static readonly string[] NewAccountThroughTutorial = new[]
        {
            "run 450",
            "call TitleBaseObj.OnStartButtonClicked", "run 30",
            "call TitleGameStartPopup.OnClickBtnNewData", "run 30",
            "call TitleTermsOfUsePopup.OnClickBtnNext", "run 150",
            "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
        }.Concat( TutorialPlayed ).ToArray();

        /// <summary>A returning player's start, to "MainHome".</summary>
        protected static readonly string[] ToHome =
        {
            "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 400",
            "call LoginBonusHomeBaseObj.onClickOk", "run 200",
        };

        /// <summary>From "MainHome": the menu's "delete data" (to the title), then the title's recovery of the backup's player, to
        /// "MainHome" again (recovered data counts the first explanation as seen, so the next home reads its data).</summary>
        protected static readonly string[] DataDeletedAndRecovered =
        {
            "call MainHomeBaseObj.OnClickMenu", "run 10", "call MainHomePopupObj.OnClickDataDelete", "run 30",
            "click _tglDataDelete", "run 5", "call MainHomePopupObj.OnClickDataDeleteOk", "run 60", "call BasicMessageDialog.onButtonClicked 1", "run 500",
            "call TitleBaseObj.OnStartButtonClicked", "run 30", "call TitleGameStartPopup.OnClickBtnRecoverData", "run 60",
            "call BasicMessageDialog.onButtonClicked 1", "run 200", "call BasicMessageDialog.onButtonClicked 0", "run 60",
            "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
        };
    }
}
