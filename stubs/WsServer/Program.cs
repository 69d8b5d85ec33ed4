// Stand-in for the game server: a plain HTTP server on 127.0.0.1 that answers the commands the client sends.
// Usage: WsServer.exe <port>   (port 0: a free port; the first line of output names the URL)
// Each POST carries the game's RequestData as JSON ({"command_name", "ssid", "params", ...}); the answer is the
// envelope that the web-API library reads: commandName, resultCode, errorCode, errorMessage, gameState{}, result{}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WsServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: WsServer.exe <port>");
				return 2;
			}
			HttpListener listener = Listen(port);
			Console.WriteLine("WsServer listening on " + listener.Prefixes.First());
			Serve(listener, new Server(Master.Load(Master.FindAssets())));
			return 0;
		}

		/// <summary>A listener on 127.0.0.1:port (0: a free port)</summary>
		public static HttpListener Listen(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			return listener;
		}

		/// <summary>Answers requests one at a time until the listener stops</summary>
		public static void Serve(HttpListener listener, Server server)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				Uri url = context.Request.Url;
				Dictionary<string, object> answer = server.Handle(body, "http://" + url.Authority + url.AbsolutePath);
				byte[] bytes = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(answer));
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}
	}
}
