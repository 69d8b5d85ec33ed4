// Stand-in for the game server: supporters (Player.Supporting; user.DoSupport is in Vs.cs): a player supports others up to
// MasterUserLevel.max_support_num for its level; user.GetSupportListCache/GetSupportListDetail, SearchUser, CancelSupport.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		[Command("user.GetSupportListCache")]
		private void GetSupportListCache(Request req, Answer ans)
		{
			SupporterState(req.Player, ans);
		}

		[Command("user.GetSupportListDetail")]
		private void GetSupportListDetail(Request req, Answer ans)
		{
			var users = ans.State("Mode", "Supporter", "Users");
			foreach (Player other in req.ULongs("UserIds").Select(PlayerOf).Where(o => o != null))
			{
				users[other.UserId.ToString()] = OtherUserState(req.Player, other);
			}
		}

		/// <summary>the player with the player id (the ID code shown in the profile), if any</summary>
		[Command("user.SearchUser")]
		private void SearchUser(Request req, Answer ans)
		{
			Player other;
			if (_byPlayerId.TryGetValue(req.Str("PlayerId"), out other) && other.Team.Count > 0)
			{
				ans.State("Result", "User", "SearchUser")["User"] = OtherUserState(req.Player, other);
			}
		}

		[Command("user.CancelSupport")]
		private void CancelSupport(Request req, Answer ans)
		{
			ulong id = (ulong)req.Long("UserId");
			if (!req.Player.Supporting.Remove(id))
			{
				throw new CommandError(400, "NOT_SUPPORTED");
			}
			SupporterState(req.Player, ans);
			ans.State("Mode", "Supporter", "SupportUserIds")[id.ToString()] = Deleted();
		}

		private Player PlayerOf(ulong userId)
		{
			return _byPlayerId.Values.FirstOrDefault(o => o.UserId == userId);
		}

		private uint MaxSupports(Player p)
		{
			Master.Table levels = _master["MasterUserLevel"];
			return levels.Rows.Keys.Where(id => levels.Get(id, "user_level") == p.Level.ToString()).Select(id => uint.Parse(levels.Get(id, "max_support_num"))).FirstOrDefault();
		}

		/// <summary>whom the player supports, who supports the player, and those players</summary>
		private void SupporterState(Player p, Answer ans)
		{
			var state = ans.State("Mode", "Supporter");
			state["MaxSupporterNum"] = MaxSupports(p);
			List<Player> supporters = _byPlayerId.Values.Where(o => o.Supporting.Contains(p.UserId)).ToList();
			var supports = ans.State("Mode", "Supporter", "SupportUserIds");
			var supporterIds = ans.State("Mode", "Supporter", "SupporterUserIds");
			var users = ans.State("Mode", "Supporter", "Users");
			int i = 0;
			foreach (ulong id in p.Supporting)
			{
				supports[id.ToString()] = new Dictionary<string, object> { { "Index", i++ }, { "Value", id } };
				users[id.ToString()] = OtherUserState(p, PlayerOf(id));
			}
			i = 0;
			foreach (Player o in supporters)
			{
				supporterIds[o.UserId.ToString()] = new Dictionary<string, object> { { "Index", i++ }, { "Value", o.UserId } };
				users[o.UserId.ToString()] = OtherUserState(p, o);
			}
		}
	}
}
