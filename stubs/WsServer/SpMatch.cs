// Stand-in for the game server: special matches (mode.spmatch.*) from MasterSpMatch / MasterSpMatchGroup.
// Groups that are not unlockable stand open all day; an unlockable group opens once the player uses
// an unlock item (item category 4, id 1) on it, for the 30 minutes the unlock dialog (SPMatchBaseObj) tells.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>until when each unlocked SP match group stays open</summary>
		public readonly SortedDictionary<uint, DateTime> SpUnlocked = new SortedDictionary<uint, DateTime>();
		public uint SpLastUnlockGroupId;
		/// <summary>SP matches won</summary>
		public readonly HashSet<uint> SpCompleted = new HashSet<uint>();
	}

	public sealed partial class Server
	{
		private const uint SpUnlockItemCat = 4;
		private const uint SpUnlockItemId = 1;
		private const int SpUnlockMinutes = 30;
		/// <summary>the category of the present matches (CSDEF.SP_MATCH.CAT.PRESENT), played once each</summary>
		private const string SpPresentCat = "3";

		/// <summary>the group's open schedule now (null: closed)</summary>
		private Dictionary<string, object> SpSchedule(Player p, int groupId)
		{
			DateTime until;
			if (_master["MasterSpMatchGroup"].Get(groupId, "is_unlockable") != "1")
			{
				DateTime today = NowJst().Date;
				return new Dictionary<string, object> { { "Index", 1 }, { "UnlockItemUsed", false }, { "StartDt", DateText(today) }, { "EndDt", DateText(today.AddDays(1)) } };
			}
			if (p.SpUnlocked.TryGetValue((uint)groupId, out until) && NowJst() < until)
			{
				return new Dictionary<string, object> { { "Index", 1 }, { "UnlockItemUsed", true }, { "StartDt", DateText(until.AddMinutes(-SpUnlockMinutes)) }, { "EndDt", DateText(until) } };
			}
			return null;
		}

		/// <summary>the Mode.SpMatch branch: the skill and guerrilla groups open now, the present matches with whether they were won</summary>
		private void SpMatchState(Player p, Answer ans)
		{
			var state = ans.State("Mode", "SpMatch");
			var groups = new Dictionary<string, object>();
			foreach (int id in _master["MasterSpMatchGroup"].Rows.Keys.Where(g => _master["MasterSpMatchGroup"].Get(g, "sp_match_cat") != SpPresentCat))
			{
				Dictionary<string, object> schedule = SpSchedule(p, id);
				groups[id.ToString()] = schedule == null ? new Dictionary<string, object> { { "_isDelete", 1 } } : new Dictionary<string, object>
				{
					{ "SpMatchGroupId", id }, { "Schedules", new Dictionary<string, object> { { "1", schedule } } },
				};
			}
			state["SkillAndGuerrillaMatchGroups"] = groups;
			var present = new Dictionary<string, object>();
			Master.Table sp = _master["MasterSpMatch"];
			foreach (int id in sp.Rows.Keys.Where(m => _master["MasterSpMatchGroup"].Get(int.Parse(sp.Get(m, "sp_match_group_id")), "sp_match_cat") == SpPresentCat))
			{
				Dictionary<string, object> schedule = SpSchedule(p, int.Parse(sp.Get(id, "sp_match_group_id")));
				present[id.ToString()] = new Dictionary<string, object>
				{
					{ "SpMatchId", id }, { "Completed", p.SpCompleted.Contains((uint)id) }, { "Schedules", new Dictionary<string, object> { { "1", schedule } } },
				};
			}
			state["PresentMatches"] = present;
			state["LastUnlockSpMatchGroupId"] = p.SpLastUnlockGroupId;
			DateTime last;
			state["LastUnlockEffectEndDt"] = DateText(p.SpUnlocked.TryGetValue(p.SpLastUnlockGroupId, out last) ? last : DateTime.MinValue);
		}

		/// <summary>opens an unlockable group for 30 minutes for one unlock item</summary>
		[Command("mode.spmatch.UseSpMatchUnlockItem")]
		private void UseSpMatchUnlockItem(Request req, Answer ans)
		{
			Player p = req.Player;
			int groupId = (int)req.Long("SpMatchGroupId");
			if (!_master["MasterSpMatchGroup"].Rows.ContainsKey(groupId) || _master["MasterSpMatchGroup"].Get(groupId, "is_unlockable") != "1")
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			if (SpSchedule(p, groupId) != null)
			{
				throw new CommandError(400, "SP_MATCH_ALREADY_OPEN");
			}
			p.TakeItem(SpUnlockItemCat, SpUnlockItemId, 1);
			p.SpUnlocked[(uint)groupId] = NowJst().AddMinutes(SpUnlockMinutes);
			p.SpLastUnlockGroupId = (uint)groupId;
			SpMatchState(p, ans);
			p.AddItemState(ans.State("User"));
		}

		/// <summary>starts an SP match of a group open now (a present match not yet won) against its NPC deck, for its GP, in the server's first match setting</summary>
		[Command("mode.spmatch.StartMatch")]
		private void SpStartMatch(Request req, Answer ans)
		{
			Player p = req.Player;
			Master.Table sp = _master["MasterSpMatch"];
			int id = (int)req.Long("SpMatchId");
			int groupId = sp.Rows.ContainsKey(id) ? int.Parse(sp.Get(id, "sp_match_group_id")) : 0;
			if (groupId == 0 || SpSchedule(p, groupId) == null || _master["MasterSpMatchGroup"].Get(groupId, "sp_match_cat") == SpPresentCat && p.SpCompleted.Contains((uint)id))
			{
				throw new CommandError(400, "SP_MATCH_CLOSED");
			}
			StartMatch(p, ans, 2, (uint)id, (uint)req.Long("DeckId"), req.Long("UniformSide"), uint.Parse(sp.Get(id, "npc_deck_id")), (uint)_master["MasterMatchSetting"].Rows.Keys.FirstOrDefault(),
				uint.Parse(sp.Get(id, "consume_gp")), uint.Parse(sp.Get(id, "user_exp")), uint.Parse(sp.Get(id, "ep_reward_group_id")));
		}

		/// <summary>a won SP match is marked completed</summary>
		private void SpMatchEndMatch(Player p, Player.Match m, Answer ans)
		{
			if (Player.Won(m))
			{
				p.SpCompleted.Add(m.ModeId);
			}
			SpMatchState(p, ans);
		}
	}
}
