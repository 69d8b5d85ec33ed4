// Stand-in for the game server: data linkage (user.GetMigrationInfo, AuthGarvetraId, SetGoogleId, ClearGoogleId). A
// Garvetra ID or Google ID is linked to one player at a time; linking one that another player holds asks first
// (CONFIRM_OVERWRITE) and, allowed, moves it. The links are Player.GarvetraId / GoogleId (Migrate.cs).
using System;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		/// <summary>CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT</summary>
		private const int LinkSucceeded = 0;
		private const int LinkConfirmOverwrite = 1;
		private const int LinkError = 2;

		[Command("user.GetMigrationInfo")]
		private void GetMigrationInfo(Request req, Answer ans)
		{
			Player p = req.Player;
			var info = ans.State("Result", "User", "GetMigrationInfo");
			info["IsGarvetraIdAuthed"] = p.GarvetraId != "";
			info["GarvetraIdState"] = p.GarvetraId != "" ? 1 : 0;
			info["GameCenterId"] = "";
			info["GoogleId"] = p.GoogleId;
		}

		/// <summary>links the Garvetra ID that the sign-in page gave (Code)</summary>
		[Command("user.AuthGarvetraId")]
		private void AuthGarvetraId(Request req, Answer ans)
		{
			ans.State("Result", "User", "AuthGarvetraId")["MigrationSettingResultCat"] =
				Link(req, req.Str("Code"), p => p.GarvetraId, (p, id) => p.GarvetraId = id);
		}

		[Command("user.SetGoogleId")]
		private void SetGoogleId(Request req, Answer ans)
		{
			ans.State("Result", "User", "SetGoogleId")["MigrationSettingResultCat"] =
				Link(req, req.Str("GoogleId"), p => p.GoogleId, (p, id) => p.GoogleId = id);
		}

		[Command("user.ClearGoogleId")]
		private void ClearGoogleId(Request req, Answer ans)
		{
			req.Player.GoogleId = "";
		}

		/// <summary>links id to the player; an id held by another player is moved only when AllowOverwrite</summary>
		private int Link(Request req, string id, Func<Player, string> get, Action<Player, string> set)
		{
			if (id == "")
			{
				return LinkError;
			}
			Player holder = _byPlayerId.Values.FirstOrDefault(o => o != req.Player && get(o) == id);
			if (holder != null)
			{
				if (!req.Bool("AllowOverwrite"))
				{
					return LinkConfirmOverwrite;
				}
				set(holder, "");
			}
			set(req.Player, id);
			return LinkSucceeded;
		}
	}
}
