// Stand-in for the game server: account.* commands.
using System;

namespace WsServer
{
	public sealed partial class Server
	{
		/// <summary>country the server reports (ServerUrl.Country); WS_COUNTRY sets it</summary>
		private static readonly string Country = Environment.GetEnvironmentVariable("WS_COUNTRY") ?? "JP";

		/// <summary>the last user id given: each account gets a new one, none used again after a deletion</summary>
		private ulong _lastUserId;

		/// <summary>the URLs of the services: all of them this server</summary>
		[Command("account.GetServerURL", NoSession = true)]
		private void GetServerURL(Request req, Answer ans)
		{
			string root = req.BaseUrl.Substring(0, req.BaseUrl.IndexOf('/', "http://".Length) + 1);
			ans.Result["api"] = req.BaseUrl;
			ans.Result["api_host"] = new Uri(req.BaseUrl).Authority;
			ans.Result["socket"] = root + "socket";
			ans.Result["asset"] = root + "asset/";
			ans.Result["asset_cdn"] = root + "asset/";
			ans.Result["site"] = root + "site";
			ans.Result["official"] = root + "official/";
			ans.Result["country"] = Country;
			ans.Result["ggl"] = root + "store/google";
			ans.Result["apl"] = root + "store/apple";
		}

		/// <summary>a new player for the device: its auth token and player id</summary>
		[Command("account.Regist", NoSession = true)]
		private void Regist(Request req, Answer ans)
		{
			Player p = new Player();
			p.DeviceId = req.Str("device_id");
			p.Language = req.Long("disp_lang");
			p.Token = NewKey();
			p.UserId = ++_lastUserId;
			do
			{
				p.PlayerId = string.Format("{0:000}-{1:000}-{2:000}", _random.Next(1000), _random.Next(1000), _random.Next(1000));
			}
			while (_byPlayerId.ContainsKey(p.PlayerId));
			_byToken[p.Token] = p;
			_byPlayerId[p.PlayerId] = p;
			ans.Result["token"] = p.Token;
			ans.Result["player_id"] = p.PlayerId;
		}

		/// <summary>a new session for the token's player; the player's state</summary>
		[Command("account.SignIn", NoSession = true)]
		private void SignIn(Request req, Answer ans)
		{
			Player p;
			if (!_byToken.TryGetValue(req.Str("token"), out p))
			{
				throw new CommandError(401, "INVALID_TOKEN");
			}
			if (p.Session != null)
			{
				_bySession.Remove(p.Session);
			}
			p.Session = NewKey();
			p.LastSignIn = NowJst();
			_bySession[p.Session] = p;
			p.Language = req.Long("LanguageText");
			ans.Result["ssid"] = p.Session;
			ans.GameState["User"] = p.UserState(_master);
		}

		[Command("account.RegistDeviceToken")]
		private void RegistDeviceToken(Request req, Answer ans)
		{
			req.Player.DeviceToken = req.Str("device_token");
		}
	}
}
