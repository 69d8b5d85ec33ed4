// Stand-in for the game server: command dispatch and the answer envelope.
// A handler is a method of Server marked [Command("group.Name")] taking (Request, Answer); handlers of one command group
// stand in one file (Account.cs, Systems.cs, User.cs, Mode.cs ...), so a new group is a new file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace WsServer
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class CommandAttribute : Attribute
	{
		public readonly string Name;

		/// <summary>true: answered without a signed-in session</summary>
		public bool NoSession;

		public CommandAttribute(string name) { Name = name; }
	}

	/// <summary>An answer that is not 200 (resultCode, errorCode)</summary>
	public sealed class CommandError : Exception
	{
		public readonly int ResultCode;
		public readonly string ErrorCode;

		public CommandError(int resultCode, string errorCode) : base(errorCode)
		{
			ResultCode = resultCode;
			ErrorCode = errorCode;
		}
	}

	public sealed class Request
	{
		public string Command;
		public Dictionary<string, object> Params;
		public Player Player;
		public string BaseUrl;

		public string Str(string key)
		{
			object v;
			return Params.TryGetValue(key, out v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : "";
		}

		public long Long(string key)
		{
			object v;
			return Params.TryGetValue(key, out v) && v != null ? Convert.ToInt64(v, CultureInfo.InvariantCulture) : 0;
		}
	}

	public sealed class Answer
	{
		public readonly Dictionary<string, object> Result = new Dictionary<string, object>();
		public readonly Dictionary<string, object> GameState = new Dictionary<string, object>();

		/// <summary>The gameState branch at path (made if missing), e.g. State("Result", "User", "GetMyInfo")</summary>
		public Dictionary<string, object> State(params string[] path)
		{
			Dictionary<string, object> d = GameState;
			foreach (string key in path)
			{
				object next;
				if (!d.TryGetValue(key, out next))
				{
					next = new Dictionary<string, object>();
					d[key] = next;
				}
				d = (Dictionary<string, object>)next;
			}
			return d;
		}
	}

	public sealed partial class Server
	{
		private readonly Dictionary<string, MethodInfo> _handlers = new Dictionary<string, MethodInfo>();
		private readonly Master _master;
		private readonly Dictionary<string, Player> _byToken = new Dictionary<string, Player>();
		private readonly Dictionary<string, Player> _bySession = new Dictionary<string, Player>();
		private readonly Dictionary<string, Player> _byPlayerId = new Dictionary<string, Player>();
		private readonly Random _random = new Random();

		public Server(Master master)
		{
			_master = master;
			foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				CommandAttribute attr = (CommandAttribute)Attribute.GetCustomAttribute(m, typeof(CommandAttribute));
				if (attr != null)
				{
					_handlers[attr.Name] = m;
				}
			}
		}

		public Dictionary<string, object> Handle(string body, string baseUrl)
		{
			Dictionary<string, object> req = MiniJSON.Json.Deserialize(body) as Dictionary<string, object>;
			Request request = new Request();
			request.BaseUrl = baseUrl;
			request.Command = req != null && req.ContainsKey("command_name") ? Convert.ToString(req["command_name"]) : "";
			request.Params = (req != null ? req.ContainsKey("params") ? req["params"] : null : null) as Dictionary<string, object> ?? new Dictionary<string, object>();
			object ssid;
			if (req != null && req.TryGetValue("ssid", out ssid) && ssid != null)
			{
				_bySession.TryGetValue(Convert.ToString(ssid), out request.Player);
			}

			Answer answer = new Answer();
			int resultCode = 200;
			string errorCode = "";
			MethodInfo handler;
			try
			{
				if (!_handlers.TryGetValue(request.Command, out handler))
				{
					throw new CommandError(404, "UNKNOWN_COMMAND");
				}
				if (request.Player == null && !((CommandAttribute)Attribute.GetCustomAttribute(handler, typeof(CommandAttribute))).NoSession)
				{
					throw new CommandError(401, "INVALID_SESSION");
				}
				try
				{
					handler.Invoke(this, new object[] { request, answer });
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}
			catch (CommandError e)
			{
				resultCode = e.ResultCode;
				errorCode = e.ErrorCode;
				answer = new Answer();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				resultCode = 500;
				errorCode = "INTERNAL_ERROR";
				answer = new Answer();
			}
			Console.WriteLine("{0} -> {1} {2}", request.Command, resultCode, errorCode);

			Dictionary<string, object> envelope = new Dictionary<string, object>();
			envelope["commandName"] = request.Command;
			envelope["resultCode"] = resultCode;
			envelope["errorCode"] = errorCode;
			envelope["errorMessage"] = "";
			envelope["gameState"] = answer.GameState;
			envelope["result"] = answer.Result;
			return envelope;
		}

		private string NewKey()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>Server time in JST as the client's work data reads dates</summary>
		public static DateTime NowJst()
		{
			return DateTime.UtcNow.AddHours(9);
		}

		public static string DateText(DateTime dt)
		{
			return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
