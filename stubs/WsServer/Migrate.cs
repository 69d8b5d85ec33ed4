// Stand-in for the game server: taking a player over to another device (user.MigrateBy*, debug.user.MigrateByPlayerId)
// and recovering a player whose device gave up its data (user.GetRecoverUserInfo, user.RecoverClientData).
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the ID account linked to the player (user.AuthGarvetraId); "" none</summary>
		public string GarvetraId = "";
		/// <summary>the Google account linked to the player (user.SetGoogleId); "" none</summary>
		public string GoogleId = "";
	}

	public sealed partial class Server
	{
		/// <summary>players whose device gave up its data (user.DeleteClientData), by player id, until recovered</summary>
		private readonly Dictionary<string, Player> _deleted = new Dictionary<string, Player>();

		/// <summary>the code the ID service hands back after its login names the ID account (the service is not here)</summary>
		[Command("user.MigrateByGarvetraId", NoSession = true)]
		private void MigrateByGarvetraId(Request req, Answer ans)
		{
			string id = req.Str("Code");
			Migrate(Players().FirstOrDefault(p => id != "" && p.GarvetraId == id), req, ans, "MigrateByGarvetraId");
		}

		[Command("user.MigrateByGoogleId", NoSession = true)]
		private void MigrateByGoogleId(Request req, Answer ans)
		{
			string id = req.Str("GoogleId");
			Migrate(Players().FirstOrDefault(p => id != "" && p.GoogleId == id), req, ans, "MigrateByGoogleId");
		}

		/// <summary>debug: takes over the player of the id (answered where the ID code's answer stands)</summary>
		[Command("debug.user.MigrateByPlayerId", NoSession = true)]
		private void MigrateByPlayerId(Request req, Answer ans)
		{
			string id = req.Str("PlayerId");
			Migrate(Players().FirstOrDefault(p => p.PlayerId == id), req, ans, "MigrateByGarvetraId");
		}

		/// <summary>every player, also those whose device gave the data up (a linked account is taken over after that too)</summary>
		private IEnumerable<Player> Players()
		{
			return _byPlayerId.Values.Concat(_deleted.Values);
		}

		/// <summary>the player moves to the asking device: a new token, the old device's token and session end</summary>
		private void Migrate(Player p, Request req, Answer ans, string key)
		{
			var result = ans.State("Result", "User", key);
			if (p == null)
			{
				result["MigrationResultCat"] = 1; // CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT
				return;
			}
			_byToken.Remove(p.Token);
			if (p.Session != null)
			{
				_bySession.Remove(p.Session);
				p.Session = null;
			}
			p.Token = NewKey();
			_byToken[p.Token] = p;
			_deleted.Remove(p.PlayerId);
			_byPlayerId[p.PlayerId] = p;
			p.Language = req.Long("LanguageText");
			result["MigrationResultCat"] = 0;
			result["PlayerId"] = p.PlayerId;
			result["AuthToken"] = p.Token;
		}

		/// <summary>the team and level of the deleted player that the device's backup names</summary>
		[Command("user.GetRecoverUserInfo", NoSession = true)]
		private void GetRecoverUserInfo(Request req, Answer ans)
		{
			ans.GameState["User"] = Deleted(req).UserState(_master);
		}

		/// <summary>the deleted player comes back with its token</summary>
		[Command("user.RecoverClientData", NoSession = true)]
		private void RecoverClientData(Request req, Answer ans)
		{
			Player p = Deleted(req);
			_deleted.Remove(p.PlayerId);
			_byToken[p.Token] = p;
			_byPlayerId[p.PlayerId] = p;
		}

		private Player Deleted(Request req)
		{
			Player p;
			if (!_deleted.TryGetValue(req.Str("PlayerId"), out p) || p.Token != req.Str("Token"))
			{
				throw new CommandError(400, "INVALID_ACCOUNT");
			}
			return p;
		}
	}
}
