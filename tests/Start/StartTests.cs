using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.Start
{
    // Issue 12 (jobs 1, 2): the program's start (stubs/UnityPlayer, run as the start script runs it) against the server
    // stand-in (stubs/WsServer): a new player goes boot -> "Initial" -> "Title" -> new account -> "TutorialMain", and a
    // player who has finished the tutorial goes "Title" -> "LoginBonusAgent" -> "MainHome".
    public class StartTests : IDisposable
    {
        private readonly HttpListener _listener = WsServer.Program.Listen( 0 );
        private readonly string _data = Path.Combine( Path.GetTempPath(), "ws-start-" + Guid.NewGuid().ToString( "N" ) );

        public StartTests()
        {
            var server = new WsServer.Server( WsServer.Master.Load( WsServer.Master.FindAssets() ) );
            new Thread( () => WsServer.Program.Serve( _listener, server ) ) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        // One start of the app: the commands, with "run n" for n frames seen one by one; gives the scenes shown, in order.
        private List<string> Play( params string[] commands )
        {
            var script = new StringBuilder();
            foreach ( var c in commands )
            {
                var n = c.StartsWith( "run " ) ? int.Parse( c.Substring( 4 ) ) : 0;
                script.AppendLine( n > 0 ? string.Concat( Enumerable.Repeat( "frames 1\nscreen\n", n ) ) : c );
            }
            Directory.CreateDirectory( _data );
            var file = Path.Combine( _data, "script.txt" );
            File.WriteAllText( file, script.ToString() );

            var start = new ProcessStartInfo( "mono", "\"" + typeof( UnityPlayer.Program ).Assembly.Location + "\" \"" + file + "\"" )
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables[ "WS_WEBAPI_URL" ] = _listener.Prefixes.First() + "api";
            start.EnvironmentVariables[ "WS_DATA" ] = _data;
            var scenes = new List<string>();
            using ( var player = Process.Start( start ) )
            {
                string line;
                while ( ( line = player.StandardOutput.ReadLine() ) != null )
                {
                    if ( line.StartsWith( "scene: " ) && ( scenes.Count == 0 || scenes.Last() != line.Substring( 7 ) ) )
                    {
                        scenes.Add( line.Substring( 7 ) );
                    }
                }
                player.WaitForExit();
            }
            return scenes;
        }

        private static void AssertInOrder( List<string> seen, params string[] expected )
        {
            var at = 0;
            foreach ( var scene in expected )
            {
                at = seen.IndexOf( scene, at );
                Assert.True( at >= 0, scene + " not reached in order; seen: " + string.Join( " ", seen ) );
            }
        }

        private static readonly string[] NewAccount =
        {
            "run 450",
            "call TitleBaseObj.OnStartButtonClicked", "run 30",
            "call TitleGameStartPopup.OnClickBtnNewData", "run 30",
            "call TitleTermsOfUsePopup.OnClickBtnNext", "run 150",
            "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
        };

        [Fact]
        public void NewPlayerGoesFromBootToTutorial()
        {
            AssertInOrder( Play( NewAccount ), "Initial", "Title", "TutorialMain" );
        }

        [Fact]
        public void ReturningPlayerGoesFromTitleToHome()
        {
            Play( NewAccount.Concat( new[] { "call TutorialMainBaseObj.getUser", "run 300" } ).ToArray() );

            var seen = Play( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 400", "call LoginBonusHomeBaseObj.onClickOk", "run 200" );

            AssertInOrder( seen, "Title", "LoginBonusAgent", "MainHome" );
        }
    }
}
