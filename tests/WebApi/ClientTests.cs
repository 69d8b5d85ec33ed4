/*
 * Runs a WTCommand through WTClient against a loopback HttpListener that answers one request. It
 * covers plain and AES-encrypted bodies, synchronous Execute, coroutine-based ExecuteAsync, the
 * private RequestAsync, HTTP error statuses and an unreachable port. Send starts the listener and
 * a one-shot answering task, points WTClientConfig.Url at it, runs the command, then waits for the
 * task. Every test depends on static WTClientConfig (Url, SessionID, UseEncription, keys), so each
 * sets what it relies on, and the assembly turns off parallel test runs. Bodies are read with
 * MiniJSON, so echoed integers come back as long.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Garvetra.WT.WebApi;
using UnityEngine;
using Xunit;

namespace Tests.WebApi
{
    // Job #36: the library's command request/response, encryption, sync and async, and error path, through WTCommand and WTClient.
    public class ClientTests
    {
        /// <summary>
        /// The smallest possible command: its Name goes out as command_name, and Answer echoes it
        /// back as commandName.
        /// </summary>
        private class EchoCommand : WTCommand
        {
            public override string Name { get { return "echo"; } }
        }

        /// <summary>
        /// An empty MonoBehaviour whose only job is to host the coroutines that ExecuteAsync and
        /// RequestAsync start.
        /// </summary>
        public class Runner : MonoBehaviour
        {
        }

        /// <summary>
        /// "players" is an int here but returns as 11L after the JSON round trip, which AssertEcho
        /// checks.
        /// </summary>
        private static readonly Dictionary<string, object> Team = new Dictionary<string, object> { { "team", "Ws" }, { "players", 11 } };

        private static int FreePort()
        {
            var l = new TcpListener( IPAddress.Loopback, 0 );
            l.Start();
            var port = ( (IPEndPoint)l.LocalEndpoint ).Port;
            l.Stop();
            return port;
        }

        // Runs the command while a listener on 127.0.0.1 answers one request with what handle returns (status, body);
        // gives back the request's content type.
        private static WTCommandResult Send( Func<byte[], Tuple<int, byte[]>> handle, Func<EchoCommand, WTCommandResult> run, out string contentType )
        {
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
            listener.Start();
            try
            {
                // The task is started before run so that a blocking Execute has a listener already
                // waiting in GetContext.
                var serve = Task.Run( () =>
                {
                    var ctx = listener.GetContext();
                    var body = new MemoryStream();
                    // The body is copied as raw bytes because it may be encrypted and so not valid
                    // UTF-8 text.
                    ctx.Request.InputStream.CopyTo( body );
                    var answer = handle( body.ToArray() );
                    ctx.Response.StatusCode = answer.Item1;
                    ctx.Response.OutputStream.Write( answer.Item2, 0, answer.Item2.Length );
                    ctx.Response.Close();
                    return ctx.Request.ContentType;
                } );
                WTClientConfig.Url = "http://127.0.0.1:" + port + "/";
                var result = run( new EchoCommand() );
                // Result waits for the handler and rethrows anything it threw, so a failing
                // handler fails the test.
                contentType = serve.Result;
                return result;
            }
            finally
            {
                listener.Close();
            }
        }

        // The server's answer: the command's name and its parameters back, with a new session id.
        private static string Answer( string requestJson )
        {
            // The echoed "params" and the "ssid" in result are what AssertEcho looks for; the
            // client must take the session id from result.ssid.
            var req = (Dictionary<string, object>)MiniJSON.Json.Deserialize( requestJson );
            return MiniJSON.Json.Serialize( new Dictionary<string, object>
            {
                { "commandName", req[ "command_name" ] },
                { "resultCode", 200 },
                { "gameState", new Dictionary<string, object>() },
                { "result", new Dictionary<string, object> { { "echo", req[ "params" ] }, { "ssid", "session-2" } } },
            } );
        }

        /// <summary>
        /// AES-128 in CBC mode with PKCS7 padding; key and IV are the UTF-8 bytes of the config
        /// strings, so each must be exactly 16 bytes (the 16-character values set in the encrypted
        /// test).
        /// </summary>
        private static byte[] Crypt( byte[] data, string key, string iv, bool encrypt )
        {
            using ( var aes = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, KeySize = 128, BlockSize = 128 } )
            using ( var t = encrypt ? aes.CreateEncryptor( Encoding.UTF8.GetBytes( key ), Encoding.UTF8.GetBytes( iv ) )
                                    : aes.CreateDecryptor( Encoding.UTF8.GetBytes( key ), Encoding.UTF8.GetBytes( iv ) ) )
            { return t.TransformFinalBlock( data, 0, data.Length ); }
        }

        /// <summary>
        /// Checks the OK code, the raw commandName, the echoed parameters read through
        /// GetResultData, and that SessionID was replaced by the answer's session id.
        /// </summary>
        private static void AssertEcho( WTCommandResult result )
        {
            Assert.Equal( WTResultCodes.OK, result.ResultCode );
            Assert.Equal( "echo", result.Raw[ "commandName" ] );
            var echo = result.GetResultData<Dictionary<string, object>>( "echo", null );
            Assert.Equal( "Ws", echo[ "team" ] );
            Assert.Equal( 11L, echo[ "players" ] );
            Assert.Equal( "session-2", WTClientConfig.SessionID );
        }

        [Fact]
        public void Execute_Plain_SendsCommandAndReadsResult()
        {
            WTClientConfig.UseEncription = false;
            // A known session id is set so the handler can confirm the client sends it unchanged.
            WTClientConfig.SessionID = "session-1";
            string sentSsid = null, contentType;
            var result = Send( body =>
            {
                var json = Encoding.UTF8.GetString( body );
                sentSsid = (string)( (Dictionary<string, object>)MiniJSON.Json.Deserialize( json ) )[ "ssid" ];
                return Tuple.Create( 200, Encoding.UTF8.GetBytes( Answer( json ) ) );
            }, c => c.Execute( Team ), out contentType );

            // A plain synchronous request is sent as "application/json", without a charset.
            Assert.Equal( "application/json", contentType );
            Assert.Equal( "session-1", sentSsid );
            AssertEcho( result );
        }

        [Fact]
        public void Execute_Encrypted_ServerDecryptsRequestAndClientDecryptsAnswer()
        {
            WTClientConfig.RequestKey = "reqkey0123456789";
            WTClientConfig.RequestIV = "reqiv01234567890";
            WTClientConfig.ResponseKey = "reskey0123456789";
            WTClientConfig.ResponseIV = "resiv01234567890";
            // Encryption is switched on only after all four keys are set; the finally turns it off
            // because the config is static and the other tests assume plain bodies.
            WTClientConfig.UseEncription = true;
            string contentType;
            try
            {
                var result = Send( body =>
                {
                    // The request and the answer use different key/IV pairs: the handler decrypts
                    // with the request pair and encrypts its answer with the response pair.
                    var json = Encoding.UTF8.GetString( Crypt( body, WTClientConfig.RequestKey, WTClientConfig.RequestIV, false ) );
                    var answer = Encoding.UTF8.GetBytes( Answer( json ) );
                    return Tuple.Create( 200, Crypt( answer, WTClientConfig.ResponseKey, WTClientConfig.ResponseIV, true ) );
                }, c => c.Execute( Team ), out contentType );

                // An encrypted request is sent as "application/octet-stream".
                Assert.Equal( "application/octet-stream", contentType );
                AssertEcho( result );
            }
            finally
            {
                WTClientConfig.UseEncription = false;
            }
        }

        /// <summary>
        /// 503 maps to its own result code, while a status with no mapping, such as 418, falls to
        /// OTHER; both give DebugMessage code 101.
        /// </summary>
        [Theory]
        [InlineData( 503, WTResultCodes.SERVICE_UNAVAILABLE )]
        [InlineData( 418, WTResultCodes.OTHER )]
        public void Execute_HttpErrorStatus_EndsWithStatusAsResultCode( int status, WTResultCodes expected )
        {
            WTClientConfig.UseEncription = false;
            string contentType;
            // Execute with no parameters; the empty body with an error status must not be parsed
            // as an answer.
            var result = Send( body => Tuple.Create( status, new byte[ 0 ] ), c => c.Execute(), out contentType );

            Assert.Equal( expected, result.ResultCode );
            Assert.Contains( "(CODE:101)", result.DebugMessage );
            // With no answer parsed, GetResultData gives the supplied default, null.
            Assert.Null( result.GetResultData<object>( "echo", null ) );
        }

        // ExecuteAsync: WWW and a coroutine on the given MonoBehaviour; the result comes through the callback with the tag.
        private static WTCommandResult RunAsync( EchoCommand command, IDictionary<string, object> parameters )
        {
            WTCommandResult got = null;
            object gotTag = null;
            var mono = new GameObject( "WebApi" ).AddComponent<Runner>();
            // The callback stores both the result and the tag, so the tag is checked to come back
            // unchanged.
            command.ExecuteAsync( parameters, "tag-1", ( r, tag ) => { got = r; gotTag = tag; }, mono );
            // The callback is expected within two engine frames; if it has not run by then, got is
            // still null and the caller's assertions fail.
            EngineLoop.Frames( 2 );
            Assert.Equal( "tag-1", gotTag );
            return got;
        }

        [Fact]
        public void ExecuteAsync_Plain_ReadsResultThroughCallback()
        {
            WTClientConfig.UseEncription = false;
            string contentType;
            var result = Send( body => Tuple.Create( 200, Encoding.UTF8.GetBytes( Answer( Encoding.UTF8.GetString( body ) ) ) ),
                               c => RunAsync( c, Team ), out contentType );

            // The async path sends "application/json; charset=utf-8", unlike the synchronous
            // "application/json"; both values are asserted exactly.
            Assert.Equal( "application/json; charset=utf-8", contentType );
            AssertEcho( result );
        }

        [Fact]
        public void ExecuteAsync_HttpErrorStatus_EndsWithStatusAsResultCode()
        {
            WTClientConfig.UseEncription = false;
            string contentType;
            // Null parameters; on the error path Raw must still hold the command name.
            var result = Send( body => Tuple.Create( 503, new byte[ 0 ] ), c => RunAsync( c, null ), out contentType );

            Assert.Equal( WTResultCodes.SERVICE_UNAVAILABLE, result.ResultCode );
            Assert.Equal( "echo", result.Raw[ "commandName" ] );
        }

        // RequestAsync (HttpWebRequest and a timeout watch on the MonoBehaviour): an answered request calls back once, not
        // again with RequestTimeout when the watch ends.
        [Fact]
        public void RequestAsync_Answered_CallsBackOnceWithoutTimeout()
        {
            WTClientConfig.UseEncription = false;
            var codes = new List<HttpStatusCode?>();
            string contentType;
            // The handler returns the request body unchanged with 200, since only the number of
            // callbacks matters here.
            Send( body => Tuple.Create( 200, body ), c =>
            {
                // The lock is there because the callback may run on a thread other than the
                // test's.
                WTRequestAsyncCallback callBack = ( code, json, tag, ex ) => { lock ( codes ) { codes.Add( code ); } };
                // RequestAsync is private and static, so it is reached by reflection with its four
                // arguments: JSON, callback, tag and host MonoBehaviour.
                typeof( WTClient ).GetMethod( "RequestAsync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static )
                    .Invoke( null, new object[] { "{\"command_name\":\"echo\"}", callBack, "tag-1", new GameObject( "WebApi" ).AddComponent<Runner>() } );
                // Pumps up to 300 frames of about 10 ms each, roughly 3 seconds, until the first
                // callback arrives.
                for ( int i = 0; i < 300 && codes.Count == 0; i++ ) { EngineLoop.Frame(); System.Threading.Thread.Sleep( 10 ); }
                // Waits and pumps more frames so that a late RequestTimeout callback would show up
                // as a second entry in codes.
                System.Threading.Thread.Sleep( 100 );
                EngineLoop.Frames( 3 );
                // Send's return value is not used by this test.
                return null;
            }, out contentType );

            Assert.Equal( new HttpStatusCode?[] { HttpStatusCode.OK }, codes.ToArray() );
        }

        [Fact]
        public void Execute_UnreachablePort_EndsWithRequestError()
        {
            WTClientConfig.UseEncription = false;
            // Nothing listens on a port just released by FreePort, so the connection is refused.
            WTClientConfig.Url = "http://127.0.0.1:" + FreePort() + "/";
            var result = new EchoCommand().Execute();

            Assert.Equal( WTResultCodes.REQUEST_ERROR, result.ResultCode );
            // A failed connection reports code 102, while an HTTP error status reports 101.
            Assert.Contains( "(CODE:102)", result.DebugMessage );
            Assert.Equal( "echo", result.Raw[ "commandName" ] );
        }
    }
}
