// Stand-in for the game server: the user info screen's commands (user.SetUserTeamName, SetUserEmblem, SetUserUniform,
// SetUserCountryId, GetUserStats). A player owns the emblems and uniforms that MasterEmblem / MasterUniform give from the
// start, and those of the team.
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the emblems and uniforms the player owns (the "EmblemIds" / "UniformIds" of the user's state)</summary>
		public List<uint> EmblemIds(Master master)
		{
			Master.Table emblems = master["MasterEmblem"];
			return emblems.Rows.Keys.Where(id => emblems.Get(id, "has_initially") == "1").Select(id => (uint)id)
				.Union(new[] { TeamUint("EmblemId") }).Where(id => id != 0).ToList();
		}

		public List<uint> UniformIds(Master master)
		{
			Master.Table uniforms = master["MasterUniform"];
			return uniforms.Rows.Keys.Where(id => uniforms.Get(id, "is_keeper") == "0").Select(id => (uint)id)
				.Union(new[] { "Home", "Away" }.Select(side => Team.ContainsKey(side + "Uniform") ? (uint)(long)((Dictionary<string, object>)Team[side + "Uniform"])["UniformId"] : 0))
				.Where(id => id != 0).ToList();
		}

		private uint TeamUint(string key)
		{
			return Team.ContainsKey(key) ? (uint)(long)Team[key] : 0;
		}

		private void AddOwnedState(Dictionary<string, object> user, Master master)
		{
			user["EmblemIds"] = EmblemIds(master).ToDictionary(id => id.ToString(), id => (object)new Dictionary<string, object> { { "Id", id } });
			user["UniformIds"] = UniformIds(master).ToDictionary(id => id.ToString(), id => (object)new Dictionary<string, object> { { "Id", id } });
		}
	}

	public sealed partial class Server
	{
		[Command("user.SetUserTeamName")]
		private void SetUserTeamName(Request req, Answer ans)
		{
			string name = req.Str("TeamName");
			string shortName = req.Str("ShortTeamName");
			if (!IsOkWord(name) || (shortName != "" && !IsOkWord(shortName)))
			{
				throw new CommandError(400, "NG_WORD");
			}
			req.Player.Team["TeamName"] = name;
			req.Player.Team["ShortTeamName"] = shortName;
			TeamState(req.Player, ans);
		}

		[Command("user.SetUserEmblem")]
		private void SetUserEmblem(Request req, Answer ans)
		{
			long id = req.Long("EmblemId");
			if (!req.Player.EmblemIds(_master).Contains((uint)id))
			{
				throw new CommandError(400, "NOT_OWNED");
			}
			req.Player.Team["EmblemId"] = id;
			TeamState(req.Player, ans);
		}

		/// <summary>both uniforms; each one owned</summary>
		[Command("user.SetUserUniform")]
		private void SetUserUniform(Request req, Answer ans)
		{
			List<uint> owned = req.Player.UniformIds(_master);
			string[] sides = { "Home", "Away" };
			if (sides.Any(side => !owned.Contains((uint)req.Long(side + "UniformId"))))
			{
				throw new CommandError(400, "NOT_OWNED");
			}
			foreach (string side in sides)
			{
				var uniform = new Dictionary<string, object>();
				foreach (string key in new[] { "UniformId", "SocksUniformId", "MainColorId", "SubColorId" })
				{
					uniform[key] = req.Long(side + key);
				}
				req.Player.Team[side + "Uniform"] = uniform;
			}
			TeamState(req.Player, ans);
		}

		[Command("user.SetUserCountryId")]
		private void SetUserCountryId(Request req, Answer ans)
		{
			long id = req.Long("CountryId");
			if (!_master["MasterCountry"].Rows.ContainsKey((int)id))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			req.Player.Team["CountryId"] = id;
			TeamState(req.Player, ans);
		}

		/// <summary>the player's records that the server keeps (CSDEF.USER_STATS.CAT): cards had, limit breaks, knacks got</summary>
		[Command("user.GetUserStats")]
		private void GetUserStats(Request req, Answer ans)
		{
			Player p = req.Player;
			var stats = new Dictionary<int, long>
			{
				{ 11, p.Cards.Values.Sum(c => (long)c.LbCnt) },
				{ 12, p.Cards.Values.Count(c => c.KnackAddCnt > 0) },
				{ 14, p.CardsHad.Count },
				{ 17, p.Cards.Values.Sum(c => (long)c.KnackAddCnt) },
			};
			var state = ans.State("Result", "User", "GetUserStats", "UserStats");
			foreach (var s in stats)
			{
				state[s.Key.ToString()] = new Dictionary<string, object> { { "UserStatsCat", s.Key }, { "Value", s.Value } };
			}
		}

		private void TeamState(Player p, Answer ans)
		{
			ans.State("User")["Team"] = new Dictionary<string, object>(p.Team);
		}
	}
}
