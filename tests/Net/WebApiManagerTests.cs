/*
 * Checks that requests made through WebApiManager go out one at a time over real HTTP to a
 * loopback HttpListener, and that each answer's gameState reaches Work before that request's
 * callback runs. Serve answers on a background task while RunUntil pumps engine frames on the test
 * thread. The test needs this order: reset the engine loop, add the manager component, call
 * Work.Init, clear the session id, then start the listener before ServerUrl.Set and the requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Garvetra.WT.WebApi;
using UnityEngine;
using Ws.Net;
using Ws.WorkData;
using Xunit;

namespace Tests.Net
{
    // Job #1 (boot) path through the game's network layer: WebApiManager -> library -> HTTP -> Work.
    public class WebApiManagerTests
    {
        /// <summary>
        /// Binding port 0 makes the OS pick an unused port; the listener is stopped at once, so the
        /// number is free for HttpListener to take next.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Serves `count` requests in order on 127.0.0.1, answering each with answer(request); returns the requests' bodies.
        private static Task<List<Dictionary<string, object>>> Serve(HttpListener listener, int count, Func<Dictionary<string, object>, int, Dictionary<string, object>> answer)
        {
            return Task.Run(() =>
            {
                var seen = new List<Dictionary<string, object>>();
                for (int i = 0; i < count; i++)
                {
                    // GetContext blocks until the next request arrives, so requests are answered
                    // in the order they come and i is 0 for the first.
                    var ctx = listener.GetContext();
                    var body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    var req = (Dictionary<string, object>)MiniJSON.Json.Deserialize(body);
                    seen.Add(req);
                    // The answer sees the parsed request and its index, so each reply can differ
                    // (here by i).
                    var bytes = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(answer(req, i)));
                    ctx.Response.StatusCode = 200;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                return seen;
            });
        }

        private static Dictionary<string, object> Envelope(string command, long resultCode, Dictionary<string, object> gameState, Dictionary<string, object> result)
        {
            return new Dictionary<string, object>
            {
                { "commandName", command }, { "resultCode", resultCode }, { "errorCode", "" }, { "errorMessage", "" },
                { "gameState", gameState }, { "result", result },
            };
        }

        /// <summary>
        /// Each frame advances the manager's coroutines; after 20 seconds of wall time it stops
        /// silently and the assertions that follow report the failure.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            var limit = DateTime.UtcNow.AddSeconds(20);
            while (!done() && DateTime.UtcNow < limit)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
        }

        [Fact]
        public void RequestsGoOneAtATimeAndLandInWorkBeforeTheirCallbacks()
        {
            EngineLoop.Reset();
            new GameObject("WebApiManager").AddComponent<WebApiManager>();
            Work.Init();
            // An empty session id here is what the first request must carry (checked at
            // sent[0]["ssid"]).
            WTClientConfig.SessionID = string.Empty;
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // The first answer opens a session and sets the bundle build number; the second moves it on.
                var server = Serve(listener, 2, (req, i) => Envelope((string)req["command_name"], 200,
                    new Dictionary<string, object> { { "Systems", new Dictionary<string, object> { { "BundleBuildNo", 41L + i } } } },
                    i == 0 ? new Dictionary<string, object> { { "ssid", "session-1" } } : new Dictionary<string, object>()));
                // Points the game's API URL at the listener started above.
                ServerUrl.Set(new Dictionary<string, object> { { "api", "http://127.0.0.1:" + port + "/" } });

                var seenInCallback = new List<uint>();
                // Both callbacks read Work.Systems.BundleBuildNo, not the response; answers carry
                // 41L + i, so seeing 41 then 42 proves each answer's gameState was stored before
                // its own callback ran.
                WebApiManager.Request(new Ws.Net.Systems.GetBundleBuildNo(), r => seenInCallback.Add(Work.Systems.BundleBuildNo), isBlock: false);
                var second = WebApiManager.Request(new Ws.Net.Systems.GetBundleBuildNo(), r => seenInCallback.Add(Work.Systems.BundleBuildNo), isBlock: false);
                // done() itself calls MoveNext on the enumerator returned for the second request,
                // so the loop steps it and ends once it reports finished.
                RunUntil(() => !second.MoveNext());

                Assert.Equal(new List<uint> { 41, 42 }, seenInCallback);
                // With both requests answered, nothing may be left queued or in flight in the
                // manager.
                Assert.False(WebApiManager.Instance.IsBusy());
                // Result waits for the serving task, which ends only after both requests were
                // read.
                var sent = server.Result;
                Assert.Equal("systems.GetBundleBuildNo", sent[0]["command_name"]);
                Assert.True(((Dictionary<string, object>)sent[0]["params"]).ContainsKey("Platform"));
                // The second request went out only after the first answer, with the session it opened.
                Assert.Equal("", sent[0]["ssid"]);
                // The second request carries the ssid from the first answer's result, so it could
                // only have been built after that answer arrived.
                Assert.Equal("session-1", sent[1]["ssid"]);
            }
            finally
            {
                // Closing in finally frees the port even when an assertion throws.
                listener.Close();
            }
        }
    }
}
