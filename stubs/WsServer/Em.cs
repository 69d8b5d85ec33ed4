// Stand-in for the game server: eleven match (mode.em.*, mode.em.room.*). Each player brings one card; a team is eleven
// players. Random matching: the entry waits one poll, then the team is filled with the NPC team's players of the master data
// (MasterNpc) and meets another NPC team. Rooms: a host makes a room with a code, others enter by the code (or find the rooms
// of users they support), each taking the first free position of the day's formation for his card's role (or the first free
// one); the room waits for the host (MatchState WAITING_FOR_READY_HOST) until he is ready with another member in the room
// (SECOND_POLLING_OK), then each member's next poll of the matching (mode.em.Polling) starts the match, the free positions
// filled the same way. A random match's team is one match for all its entered players, as a room's: the entries that arrive
// while the first entry waits join it, the poll that forms the team clears their entries, and each other's next poll starts
// the same match.
// The start answer (Result.StartMatch) is built with Match.cs's NPC team, the players' cards in their positions. The matches
// offered are the rows of MasterEmMatch (EmId: the row id), open all day, each difficulty of a group against its rival
// (NpcIds: MasterNpc's rows in turn, the first for difficulty 1); a room tells its difficulty to the members who enter it
// (Mode.Em.Room.Difficulty); a win clears the difficulty, and the end answer suggests the other players of the team for a
// friend request.
// The end answer's EPP page (EppReward) has what the match and the team give: the goal difference, the people in the eleven,
// the total level and the average rarity (x100, a full bar at CSDEF.CARD.MAX_RARITY 5) of their cards; no shipped rule grades
// these values or turns them into EPP (MasterEmMission's categories mean nothing to the code), so the grades, the total and
// the card's EPP stay 0. The coin page (StoreCoinReward) is the eleven match's store (CSDEF.COIN_STORE.STORE_ID.EM, 3); no
// shipped rule gives its coins, so none are won. No master row names an eleven match's user EXP (see Match.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the hardest difficulty won, by MasterEmMatch group</summary>
		public readonly Dictionary<uint, uint> EmCleared = new Dictionary<uint, uint>();
		/// <summary>the other players of the eleven match being played</summary>
		public List<Player> EmMates = new List<Player>();
		public uint EmMatchEmId;
		/// <summary>the player's own card in the eleven match being played</summary>
		public ulong EmUserCardId;
		/// <summary>the people in the eleven match being played (the player too) and their cards</summary>
		public Dictionary<Player, ulong> EmCards = new Dictionary<Player, ulong>();
		/// <summary>the random-matching entry (null: none)</summary>
		public EmEntryData EmEntry;

		public sealed class EmEntryData
		{
			public uint EmId;
			public uint Difficulty;
			public ulong UserCardId;
			/// <summary>the entry has waited one poll for others</summary>
			public bool Waited;
		}
	}

	public sealed partial class Server
	{
		private const int EmTeamSize = 11;
		private const uint EmConsumeBp = 1;
		/// <summary>CSDEF.COIN_STORE.STORE_ID.EM</summary>
		private const uint EmStoreId = 3;

		private sealed class EmRoom
		{
			public string RoomCode;
			public Player Host;
			public uint EmId;
			public uint Difficulty;
			/// <summary>the players in the room: their card and position (0: none yet)</summary>
			public readonly Dictionary<Player, ulong> Cards = new Dictionary<Player, ulong>();
			public readonly Dictionary<Player, uint> PosNums = new Dictionary<Player, uint>();
			public uint Seed;
			/// <summary>the members whose match has started</summary>
			public readonly HashSet<Player> Started = new HashSet<Player>();
		}

		/// <summary>the formation of the day (Mode.Em.Matches' TodaysFormationId)</summary>
		private const int EmFormationId = 1;

		private readonly Dictionary<string, EmRoom> _emRooms = new Dictionary<string, EmRoom>();

		private static readonly string[] EmRoleColumns = { "gk", "cb", "rsb", "lsb", "dmf", "rmf", "lmf", "cmf", "omf", "rwg", "lwg", "st", "cf" };

		/// <summary>a card's role (CSDEF.CARD.ROLE): the one of its best position aptitude</summary>
		private int EmRole(Player p, ulong userCardId)
		{
			int cardId = (int)p.Cards[userCardId].CardId;
			int[] apt = EmRoleColumns.Select(c => int.Parse(_master["MasterCard"].Get(cardId, "pos_apt_" + c))).ToArray();
			return Array.IndexOf(apt, apt.Max()) + 1;
		}

		/// <summary>the matches offered (Mode.Em.Matches, with mode.home.GetHomeData): one per MasterEmMatch group, its first row</summary>
		private void EmState(Player p, Answer ans)
		{
			Master.Table t = _master["MasterEmMatch"];
			var em = ans.State("Mode", "Em");
			em["PollingIntervalSec"] = 1;
			em["TimeoutSecSinceLastUpdated"] = 60;
			var matches = ans.State("Mode", "Em", "Matches");
			DateTime today = NowJst().Date;
			foreach (IGrouping<string, int> g in t.Rows.Keys.GroupBy(id => t.Get(id, "em_match_group_id")))
			{
				uint group = uint.Parse(g.Key), cleared;
				p.EmCleared.TryGetValue(group, out cleared);
				matches[g.First().ToString()] = new Dictionary<string, object>
				{
					{ "EmId", g.First() }, { "EmMatchGroupId", group }, { "DispId", group }, { "ConsumeBp", EmConsumeBp }, { "TodaysFormationId", EmFormationId },
					{ "ClearedDifficulty", cleared }, { "StartDt", DateText(today) }, { "EndDt", DateText(today.AddDays(1)) },
					{ "NpcIds", g.Select(id => int.Parse(t.Get(id, "difficulty"))).ToDictionary(d => d.ToString(), d => (object)new Dictionary<string, object> { { "Index", d }, { "Value", EmRivalNpc((uint)d) } }) },
				};
			}
		}

		/// <summary>the eleven-match part of EndMatch: a win clears the difficulty of the match's group; the team mates are suggested</summary>
		private void EmEndMatch(Player p, Player.Match m, Answer ans)
		{
			Master.Table t = _master["MasterEmMatch"];
			uint group = t.Rows.ContainsKey((int)p.EmMatchEmId) ? uint.Parse(t.Get((int)p.EmMatchEmId, "em_match_group_id")) : 0, cleared;
			p.EmCleared.TryGetValue(group, out cleared);
			if (!m.Retired && Player.Won(m) && m.ModeId > cleared)
			{
				p.EmCleared[group] = m.ModeId;
			}
			// the card the player played and what the match and the team give (no EPP rule is shipped: its EPP stays as it was)
			List<Player.Card> cards = p.EmCards.Where(c => c.Key.Cards.ContainsKey(c.Value)).Select(c => c.Key.Cards[c.Value]).ToList();
			ans.State("Result", "Mode", "Em", "EndMatch")["EppReward"] = new Dictionary<string, object>
			{
				{ "UserCardId", p.EmUserCardId }, { "EppValueGoalDiff", (int)m.SelfScore - (int)m.RivalScore }, { "EppValueMemberNum", p.EmCards.Count },
				{ "EppValueTotalCardLv", cards.Sum(c => (long)c.Level) }, { "EppValueAvgRarity", cards.Count == 0 ? 0 : cards.Sum(c => (long)Rarity(c.CardId) * 100) / cards.Count },
			};
			ans.State("Result", "Mode", "Em", "EndMatch")["StoreCoinReward"] = new Dictionary<string, object> { { "StoreId", EmStoreId }, { "StoreCoins", new Dictionary<string, object>() } };
			ans.State("Result", "Mode", "Em", "EndMatch")["SupportSuggests"] = p.EmMates.Where(o => !p.Supporting.Contains(o.UserId))
				.ToDictionary(o => o.UserId.ToString(), o => (object)OtherUserState(p, o));
			EmState(p, ans);
		}

		/// <summary>the entries now waiting for the match, counted by the role of their cards, and the thresholds of few and many</summary>
		[Command("mode.em.GetEntryRates")]
		private void EmGetEntryRates(Request req, Answer ans)
		{
			uint emId = (uint)req.Long("EmId");
			List<Player> waiting = _byPlayerId.Values.Where(o => o.EmEntry != null && o.EmEntry.EmId == emId).ToList();
			var rates = ans.State("Result", "Mode", "Em", "GetEntryRates");
			Dictionary<string, object> roles = new Dictionary<string, object>();
			for (int role = 1; role <= EmRoleColumns.Length; role++)
			{
				roles[role.ToString()] = new Dictionary<string, object> { { "Role", role }, { "Rate", waiting.Count(o => EmRole(o, o.EmEntry.UserCardId) == role) } };
			}
			rates["RoleEntryRates"] = roles;
			rates["RateThreshold"] = new Dictionary<string, object> { { "1", new Dictionary<string, object> { { "Index", 1 }, { "Value", 1 } } }, { "2", new Dictionary<string, object> { { "Index", 2 }, { "Value", 3 } } } };
		}

		/// <summary>enters the random matching with one card</summary>
		[Command("mode.em.Entry")]
		private void EmEntry(Request req, Answer ans)
		{
			Player p = req.Player;
			ulong card = (ulong)req.Long("UserCardId");
			if (!p.Cards.ContainsKey(card))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			TakeBp(p, EmConsumeBp, false);
			p.EmEntry = new Player.EmEntryData { EmId = (uint)req.Long("EmId"), Difficulty = (uint)req.Long("Difficulty"), UserCardId = card };
		}

		/// <summary>the entry waits one poll for others; the team forms at its next poll: the entered players of the same match and NPC players for the rest</summary>
		[Command("mode.em.Polling")]
		private void EmPolling(Request req, Answer ans)
		{
			Player p = req.Player;
			var polling = ans.State("Result", "Mode", "Em", "Polling");
			Player.EmEntryData e = p.EmEntry;
			EmRoom room = _emRooms.Values.FirstOrDefault(r => r.Seed != 0 && r.Cards.ContainsKey(p) && !r.Started.Contains(p));
			if (e == null && room != null)
			{
				polling["CurrentUserNum"] = room.Cards.Count;
				polling["IsMatchingFailed"] = false;
				room.Started.Add(p);
				EmStartMatch(p, ans, room.Cards, room.PosNums, room.Difficulty, room.Seed, room.EmId);
				return;
			}
			if (e == null)
			{
				polling["IsMatchingFailed"] = true;
				return;
			}
			List<Player> team = _byPlayerId.Values.Where(o => o.EmEntry != null && o.EmEntry.EmId == e.EmId && o.EmEntry.Difficulty == e.Difficulty).Take(EmTeamSize).ToList();
			polling["CurrentUserNum"] = team.Count;
			polling["IsMatchingFailed"] = false;
			if (!e.Waited)
			{
				e.Waited = true;
				return;
			}
			// the team's match, kept as a started room (no code to enter by) that the other members' polls find
			room = new EmRoom { RoomCode = "random-" + p.UserId + "-" + p.Matches.Count, Host = p, EmId = e.EmId, Difficulty = e.Difficulty, Seed = (uint)_random.Next(1, int.MaxValue) };
			foreach (Player o in team)
			{
				room.Cards[o] = o.EmEntry.UserCardId;
				o.EmEntry = null;
			}
			_emRooms[room.RoomCode] = room;
			room.Started.Add(p);
			EmStartMatch(p, ans, room.Cards, room.PosNums, e.Difficulty, room.Seed, e.EmId);
		}

		[Command("mode.em.CancelJoin")]
		private void EmCancelJoin(Request req, Answer ans)
		{
			req.Player.EmEntry = null;
		}

		/// <summary>
		/// Result.StartMatch of an eleven match: the NPC team after the difficulty's rival at home, each player's card in his
		/// position (or the first free one), against the difficulty's rival; the BP taken
		/// </summary>
		private void EmStartMatch(Player p, Answer ans, Dictionary<Player, ulong> cards, Dictionary<Player, uint> posNums, uint difficulty, uint seed, uint emId)
		{
			uint homeNpc = EmRivalNpc(difficulty + 1), awayNpc = EmRivalNpc(difficulty);
			Dictionary<string, object> home = NpcTeam(homeNpc, 1);
			Dictionary<string, object> homeCards = (Dictionary<string, object>)home["Cards"];
			home["TeamName"] = p.Team.ContainsKey("TeamName") ? p.Team["TeamName"] : "";
			home["IsNpc"] = false;
			List<int> free = Enumerable.Range(1, EmTeamSize).ToList();
			foreach (KeyValuePair<Player, ulong> c in cards.OrderBy(c => posNums.ContainsKey(c.Key) ? 0 : 1))
			{
				uint pos;
				int at = posNums.TryGetValue(c.Key, out pos) && free.Contains((int)pos) ? (int)pos : free[0];
				free.Remove(at);
				Dictionary<string, object> slot = (Dictionary<string, object>)homeCards[at.ToString()];
				slot["Card"] = c.Key.Cards[c.Value].State();
				slot["User"] = new Dictionary<string, object> { { "UserId", c.Key.UserId }, { "TeamName", c.Key.Team.ContainsKey("TeamName") ? c.Key.Team["TeamName"] : "" } };
			}
			Player.Match m = new Player.Match { MatchId = (uint)p.Matches.Count + 1, Type = 11, ModeId = difficulty, NpcId = awayNpc, Seed = seed };
			p.EmUserCardId = cards[p];
			p.EmMates = cards.Keys.Where(o => o != p).ToList();
			p.EmCards = new Dictionary<Player, ulong>(cards);
			p.EmMatchEmId = emId;
			var start = ans.State("Result", "StartMatch");
			start["NpcId"] = awayNpc;
			start["MatchSettingId"] = ModeMatchSettingId;
			start["IsHome"] = true;
			start["Seed"] = seed;
			start["EpRewardId"] = 0;
			start["MatchType"] = m.Type;
			start["MatchId"] = m.MatchId;
			start["HomeTeam"] = home;
			start["AwayTeam"] = NpcTeam(awayNpc, 2);
			p.Matches.Add(m);
			TakeBp(p, EmConsumeBp);
			p.AddPointState(ans.State("User"));
		}

		/// <summary>the rival NPC team of a difficulty: MasterNpc's rows in turn, the first for difficulty 1</summary>
		private uint EmRivalNpc(uint difficulty)
		{
			List<int> npcs = _master["MasterNpc"].Rows.Keys.ToList();
			return (uint)npcs[((int)difficulty + npcs.Count - 1) % npcs.Count];
		}

		private void EmRoomState(Answer ans, EmRoom room)
		{
			var r = ans.State("Mode", "Em", "Room");
			r["HostUserId"] = room.Host.UserId;
			r["Difficulty"] = room.Difficulty;
			r["RoomCode"] = room.RoomCode;
			r["MatchState"] = room.Seed == 0 ? 1 : 2;
			var em = ans.State("Mode", "Em");
			em["PollingIntervalSec"] = 1;
			em["MatchRoomId"] = room.RoomCode;
		}

		[Command("mode.em.room.CreateRoom")]
		private void EmCreateRoom(Request req, Answer ans)
		{
			Player p = req.Player;
			ulong card = (ulong)req.Long("UserCardId");
			if (!p.Cards.ContainsKey(card))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			TakeBp(p, EmConsumeBp, false);
			string code;
			do
			{
				code = _random.Next(100000, 1000000).ToString();
			}
			while (_emRooms.ContainsKey(code));
			EmRoom room = new EmRoom { RoomCode = code, Host = p, EmId = (uint)req.Long("EmId"), Difficulty = (uint)req.Long("Difficulty") };
			room.Cards[p] = card;
			EmTakePos(room, p);
			_emRooms[code] = room;
			EmRoomState(ans, room);
		}

		/// <summary>enters a room by its code; IsFound false when there is no such room or it is full</summary>
		[Command("mode.em.room.EnterRoom")]
		private void EmEnterRoom(Request req, Answer ans)
		{
			Player p = req.Player;
			EmRoom room;
			ulong card = (ulong)req.Long("UserCardId");
			bool found = _emRooms.TryGetValue(req.Str("RoomCode"), out room) && room.Seed == 0 && (room.Cards.ContainsKey(p) || room.Cards.Count < EmTeamSize) && p.Cards.ContainsKey(card);
			ans.State("Result", "Mode", "Em", "Room", "EnterRoom")["IsFound"] = found;
			if (found)
			{
				TakeBp(p, EmConsumeBp, false);
				room.Cards[p] = card;
				EmTakePos(room, p);
				EmRoomState(ans, room);
			}
		}

		[Command("mode.em.room.GetRoomInfo")]
		private void EmGetRoomInfo(Request req, Answer ans)
		{
			EmRoom room;
			bool lost = !_emRooms.TryGetValue(req.Str("RoomCode"), out room) || room.Seed != 0 && !room.Cards.ContainsKey(req.Player);
			ans.State("Result", "Mode", "Em", "Room", "GetRoomInfo")["IsRoomLost"] = lost;
			if (!lost)
			{
				ans.State("Result", "Mode", "Em", "Room", "GetRoomInfo")["PosAssignedUsers"] = EmPosAssignedUsers(room);
				EmRoomState(ans, room);
			}
		}

		/// <summary>
		/// takes the player's card and position (a position taken by another is refused: IsRequestFailed), tells who stands
		/// where; the host's readiness starts the match for everyone in the room at their next poll
		/// </summary>
		[Command("mode.em.room.Polling")]
		private void EmRoomPolling(Request req, Answer ans)
		{
			Player p = req.Player;
			var polling = ans.State("Result", "Mode", "Em", "Room", "Polling");
			EmRoom room;
			if (!_emRooms.TryGetValue(req.Str("RoomCode"), out room) || !room.Cards.ContainsKey(p))
			{
				polling["IsMatchingFailed"] = true;
				return;
			}
			ulong card = (ulong)req.Long("UserCardId");
			uint pos = (uint)req.Long("PosNum");
			bool failed = card != 0 && !p.Cards.ContainsKey(card) || pos > EmTeamSize || pos != 0 && room.PosNums.Any(o => o.Key != p && o.Value == pos);
			if (!failed)
			{
				room.Cards[p] = card != 0 ? card : room.Cards[p];
				if (pos != 0)
				{
					room.PosNums[p] = pos;
				}
				if (p == room.Host && req.Bool("IsReady") && room.Seed == 0 && room.Cards.Count >= 2)
				{
					room.Seed = (uint)_random.Next(1, int.MaxValue);
				}
			}
			polling["IsRequestFailed"] = failed;
			polling["IsMatchingFailed"] = false;
			polling["PosAssignedUsers"] = EmPosAssignedUsers(room);
			EmRoomState(ans, room);
		}

		/// <summary>who stands where in the room</summary>
		private static Dictionary<string, object> EmPosAssignedUsers(EmRoom room)
		{
			return room.PosNums.ToDictionary(o => o.Value.ToString(), o => (object)new Dictionary<string, object>
			{
				{ "PosNum", o.Value }, { "UserId", o.Key.UserId }, { "TeamName", o.Key.Team.ContainsKey("TeamName") ? o.Key.Team["TeamName"] : "" },
				{ "CardId", o.Key.Cards[room.Cards[o.Key]].CardId }, { "IsKira", false }, { "EpLevel", 0 },
			});
		}

		/// <summary>a member's position on entering: the first free one of the day's formation for his card's role, or the first free one</summary>
		private void EmTakePos(EmRoom room, Player p)
		{
			if (room.PosNums.ContainsKey(p))
			{
				return;
			}
			Master.Table f = _master["MasterFormation"];
			List<int> free = Enumerable.Range(1, EmTeamSize).Where(n => !room.PosNums.ContainsValue((uint)n)).ToList();
			int role = EmRole(p, room.Cards[p]);
			room.PosNums[p] = (uint)free.Where(n => f.Get(EmFormationId, "pos" + n + "_role") == role.ToString()).DefaultIfEmpty(free[0]).First();
		}

		/// <summary>the open rooms of the match hosted by users the player supports</summary>
		[Command("mode.em.room.SearchRooms")]
		private void EmSearchRooms(Request req, Answer ans)
		{
			Player p = req.Player;
			uint emId = (uint)req.Long("EmId");
			ans.State("Result", "Mode", "Em", "Room", "SearchRooms")["FollowerRooms"] = _emRooms.Values
				.Where(r => r.EmId == emId && r.Seed == 0 && r.Host != p && p.Supporting.Contains(r.Host.UserId))
				.ToDictionary(r => r.RoomCode, r => (object)new Dictionary<string, object>
				{
					{ "HostUserId", r.Host.UserId }, { "RoomCode", r.RoomCode }, { "HostTeamName", r.Host.Team.ContainsKey("TeamName") ? r.Host.Team["TeamName"] : "" },
					{ "HostCardId", r.Host.Cards[r.Cards[r.Host]].CardId }, { "IsHostCardKira", false }, { "AssignedUserNum", r.Cards.Count },
				});
		}

		/// <summary>a member leaving frees his position; the host leaving closes the room</summary>
		[Command("mode.em.room.LeaveRoom")]
		private void EmLeaveRoom(Request req, Answer ans)
		{
			Player p = req.Player;
			EmRoom room;
			if (!_emRooms.TryGetValue(req.Str("RoomCode"), out room) || !room.Cards.ContainsKey(p))
			{
				throw new CommandError(400, "ROOM_NOT_FOUND");
			}
			if (room.Host == p)
			{
				_emRooms.Remove(room.RoomCode);
			}
			room.Cards.Remove(p);
			room.PosNums.Remove(p);
		}
	}
}
