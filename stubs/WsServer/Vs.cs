// Stand-in for the game server: VS mode (mode.vs.*) and supporting another user (user.DoSupport).
// Matchmaking pairs the player with an NPC team of the master data (MasterNpc) chosen by the player's stadium rank;
// the search answers "still matching" for VsMatchingSec seconds of polls after the entry (longer than the matching dialog keeps
// its cancel locked), then the match starts at the next poll, as in Match.cs, and EndMatch moves the player's AP and stadium level
// along the rows of MasterVsStadiumRankLv. The bonus challenge: the player's challenges follow the rows of MasterVsChallenge
// in order, the next one after each VS match played; its AP is the stadium level's match_win_ap, one share for a bronze seal
// (vs_seal_id 4) and one more for each seal above it. The rival's challenge is the row after the player's; at the end of the
// match the player earns each challenge's AP that his side met in the match record the client sends (VsChallengeMet says
// which categories the record holds; the others are never met). The result suggests the other players of the server to support.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		public uint VsStadiumRank = 1;
		public uint VsStadiumLv;
		public uint VsBestRank = 1;
		public uint VsBestLv;
		public uint VsAp;
		public uint VsScarf;
		/// <summary>the BP and scarves spent on the VS match being played</summary>
		public uint VsMatchBp;
		public uint VsMatchScarf;
		/// <summary>the VS matches played, each with its bonus challenge</summary>
		public uint VsChallengesPlayed;
		/// <summary>the entry waiting for a rival (null: not matching)</summary>
		public VsEntryData VsEntry;
		/// <summary>the users this player supports</summary>
		public readonly SortedSet<ulong> Supporting = new SortedSet<ulong>();

		public sealed class VsEntryData
		{
			public uint DeckId;
			public long UniformSide;
			public uint ConsumeBp;
			public uint ConsumeScarf;
			/// <summary>the polls answered "still matching"</summary>
			public uint Polls;
		}
	}

	public sealed partial class Server
	{
		private const uint VsMaxConsumeScarf = 3;
		private const uint VsScarfApBonusRate = 50;
		private const uint VsPollingIntervalSec = 1;
		/// <summary>how long the search goes on before it pairs: past the 3 s that the matching dialog keeps its cancel locked</summary>
		private const uint VsMatchingSec = 5;

		/// <summary>the VS term: a week from Monday 0:00 JST, entries until Sunday 0:00</summary>
		private static DateTime VsTermStart(DateTime now)
		{
			return now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
		}

		[Command("mode.vs.GetVsInfo")]
		private void GetVsInfo(Request req, Answer ans)
		{
			VsState(req.Player, ans);
		}

		/// <summary>Mode.Vs: the term and the player's stadium, AP and bonus challenge (also sent with a suspended VS match's start)</summary>
		private void VsState(Player p, Answer ans)
		{
			DateTime start = VsTermStart(NowJst());
			var vs = ans.State("Mode", "Vs");
			vs["PollingIntervalSec"] = VsPollingIntervalSec;
			vs["ScarfApBonusRate"] = VsScarfApBonusRate;
			vs["MaxConsumeScarf"] = VsMaxConsumeScarf;
			vs["MatchEntryEndDt"] = DateText(start.AddDays(6));
			vs["NextTermStartDt"] = DateText(start.AddDays(7));
			var user = ans.State("Mode", "Vs", "User");
			user["BestVsStadiumRank"] = p.VsBestRank;
			user["BestVsStadiumLevel"] = p.VsBestLv;
			user["VsStadiumRank"] = p.VsStadiumRank;
			user["VsStadiumLv"] = p.VsStadiumLv;
			user["Ap"] = p.VsAp;
			user["Scarf"] = p.VsScarf;
			user["IsLvUp"] = false;
			int challenge = VsChallenge(p);
			user["VsChallengeNo"] = p.VsChallengesPlayed + 1;
			user["LastProcDt"] = DateText(start);
			user["VsChallengeId"] = challenge;
			user["VsChallengeAp"] = VsChallengeAp(p, challenge);
		}

		/// <summary>the player's bonus challenge now: the MasterVsChallenge rows in order of id, one a match played (next: the rival's, the row after)</summary>
		private int VsChallenge(Player p, int next = 0)
		{
			List<int> ids = _master["MasterVsChallenge"].Rows.Keys.OrderBy(id => id).ToList();
			return ids[(int)((p.VsChallengesPlayed + next) % ids.Count)];
		}

		/// <summary>
		/// whether the player's side met a challenge (vs_challenge_cat, norma_value) in the match record the client sent (EndMatch):
		/// a win by norma goals or more, no goal against, at most norma goals against, norma shots (PlayerStats.uShoot), norma goals;
		/// the record holds no scorers, cards, EP rate, skills or where goals came from, so those categories are not met
		/// </summary>
		private bool VsChallengeMet(int challenge, Player.Match m)
		{
			Master.Table t = _master["MasterVsChallenge"];
			long norma = long.Parse(t.Get(challenge, "norma_value"));
			var record = MiniJSON.Json.Deserialize(m.BattleResult ?? "") as Dictionary<string, object>;
			var stats = record != null && record.ContainsKey("PlayerStats") ? record["PlayerStats"] as Dictionary<string, object> : null;
			long shots = stats != null && stats.ContainsKey("uShoot") ? Convert.ToInt64(stats["uShoot"]) : 0;
			// CSDEF.VS.CHALLENGE_CAT: GOAL_DIFF_WIN 1, NO_LOST_POINT 5, LOST_POINT_NUM 6, SHOOT_COUNT 8, SCORED_COUNT 11
			switch (m.Retired ? "" : t.Get(challenge, "vs_challenge_cat"))
			{
				case "1": return Player.Won(m) && (long)m.SelfScore - m.RivalScore >= norma;
				case "5": return m.RivalScore == 0;
				case "6": return m.RivalScore <= norma;
				case "8": return shots >= norma;
				case "11": return m.SelfScore >= norma;
			}
			return false;
		}

		/// <summary>a challenge's AP at the player's stadium level: match_win_ap a share, (5 - vs_seal_id) shares</summary>
		private uint VsChallengeAp(Player p, int challenge)
		{
			Master.Table t = _master["MasterVsStadiumRankLv"];
			int row = VsLevels().FirstOrDefault(id => t.Get(id, "vs_stadium_rank") == p.VsStadiumRank.ToString() && t.Get(id, "vs_stadium_lv") == p.VsStadiumLv.ToString());
			uint seal = uint.Parse(_master["MasterVsChallenge"].Get(challenge, "vs_seal_id"));
			return row == 0 ? 0 : uint.Parse(t.Get(row, "match_win_ap")) * (uint)Math.Max(1, 5 - (int)seal);
		}

		/// <summary>enters the matching: the BP and scarves asked must be there; the match starts at the next poll</summary>
		[Command("mode.vs.EnterMatch")]
		private void VsEnterMatch(Request req, Answer ans)
		{
			Player p = req.Player;
			uint bp = (uint)req.Long("ConsumeBp");
			uint scarf = (uint)req.Long("ConsumeScarf");
			uint deckId = (uint)req.Long("DeckId");
			if (!p.Decks.ContainsKey(deckId) || bp == 0 || scarf > VsMaxConsumeScarf)
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			TakeBp(p, bp, false);
			if (p.VsScarf < scarf)
			{
				throw new CommandError(400, "NOT_ENOUGH_SCARF");
			}
			p.VsEntry = new Player.VsEntryData { DeckId = deckId, UniformSide = req.Long("UniformSide"), ConsumeBp = bp, ConsumeScarf = scarf };
		}

		/// <summary>pairs the entry with an NPC rival of the player's rank once it has searched VsMatchingSec; without an entry the matching has failed</summary>
		[Command("mode.vs.Polling")]
		private void VsPolling(Request req, Answer ans)
		{
			Player p = req.Player;
			var polling = ans.State("Result", "Mode", "Vs", "Polling");
			Player.VsEntryData e = p.VsEntry;
			if (e == null)
			{
				polling["IsMatchingFailed"] = true;
				return;
			}
			polling["IsMatchingFailed"] = false;
			if (++e.Polls * VsPollingIntervalSec < VsMatchingSec)
			{
				return;
			}
			p.VsEntry = null;
			List<int> npcs = _master["MasterNpc"].Rows.Keys.ToList();
			uint npcId = (uint)npcs[(int)(p.VsStadiumRank - 1) % npcs.Count];
			StartMatch(p, ans, 14, p.VsStadiumRank, e.DeckId, e.UniformSide, npcId, ModeMatchSettingId, 0, 0, 0);
			// the player's bonus challenge, shown at the match's start
			var vs = ans.State("Result", "StartMatch", "HomeTeam", "Mode", "Vs");
			vs["ConsumeBp"] = e.ConsumeBp;
			vs["VsStadiumRank"] = p.VsStadiumRank;
			vs["VsStadiumLv"] = p.VsStadiumLv;
			vs["VsChallengeId"] = VsChallenge(p);
			vs["VsChallengeAp"] = VsChallengeAp(p, VsChallenge(p));
			// the rival's bonus challenge, which the player may meet too
			var rivalVs = ans.State("Result", "StartMatch", "AwayTeam", "Mode", "Vs");
			rivalVs["VsChallengeId"] = VsChallenge(p, 1);
			rivalVs["VsChallengeAp"] = VsChallengeAp(p, VsChallenge(p, 1));
			TakeBp(p, e.ConsumeBp);
			p.VsScarf -= e.ConsumeScarf;
			p.VsMatchBp = e.ConsumeBp;
			p.VsMatchScarf = e.ConsumeScarf;
			polling["RivalUserId"] = 0;
			polling["MatchRoomId"] = "vs-" + p.UserId + "-" + p.CurrentMatch.MatchId;
			p.AddPointState(ans.State("User"));
		}

		/// <summary>takes the BP (only checks it when take is false); refused when the player has less</summary>
		private void TakeBp(Player p, uint cost, bool take = true)
		{
			uint now = Player.NowPoint(p.Bp, p.BpAt, p.BpMax, BpIntervalSec);
			if (now < cost)
			{
				throw new CommandError(400, "NOT_ENOUGH_BP");
			}
			if (take)
			{
				p.Bp = now - cost;
				p.BpAt = NowJst();
			}
		}

		[Command("mode.vs.CancelMatch")]
		private void VsCancelMatch(Request req, Answer ans)
		{
			req.Player.VsEntry = null;
		}

		/// <summary>the MasterVsStadiumRankLv rows in order of rank and level</summary>
		private List<int> VsLevels()
		{
			Master.Table t = _master["MasterVsStadiumRankLv"];
			return t.Rows.Keys.OrderBy(id => int.Parse(t.Get(id, "vs_stadium_rank"))).ThenBy(id => int.Parse(t.Get(id, "vs_stadium_lv"))).ToList();
		}

		/// <summary>
		/// the VS part of EndMatch, by the player's row of MasterVsStadiumRankLv: a win gives match_win_ap per BP (scarves
		/// raise it by ScarfApBonusRate), a loss takes match_lose_ap, a draw nothing; next_ap AP make the next level (the
		/// next row), AP under 0 fall to the row before
		/// </summary>
		private void VsEndMatch(Player p, Player.Match m, Answer ans)
		{
			Master.Table t = _master["MasterVsStadiumRankLv"];
			List<int> levels = VsLevels();
			int at = levels.FindIndex(id => t.Get(id, "vs_stadium_rank") == p.VsStadiumRank.ToString() && t.Get(id, "vs_stadium_lv") == p.VsStadiumLv.ToString());
			long bonus = VsBonusChallenge(p, m, ans);
			p.VsChallengesPlayed++;
			// the other players of the server with a team, not yet supported, to support
			ans.State("Result", "Mode", "Vs", "EndMatch")["SupportSuggests"] = _byPlayerId.Values.Where(o => o != p && o.Team.Count > 0 && !p.Supporting.Contains(o.UserId))
				.ToDictionary(o => o.UserId.ToString(), o => (object)OtherUserState(p, o));
			if (at < 0)
			{
				return;
			}
			uint bp = p.VsMatchBp;
			long ap = 0;
			if (!m.Retired && Player.Won(m))
			{
				ap = uint.Parse(t.Get(levels[at], "match_win_ap")) * bp;
				ap += p.VsMatchScarf > 0 ? ap * VsScarfApBonusRate / 100 : 0;
			}
			else if (m.Retired || m.SelfScore < m.RivalScore)
			{
				ap = -int.Parse(t.Get(levels[at], "match_lose_ap"));
			}
			long now = p.VsAp + ap + bonus;
			while (now >= uint.Parse(t.Get(levels[at], "next_ap")) && at + 1 < levels.Count)
			{
				now -= uint.Parse(t.Get(levels[at], "next_ap"));
				at++;
			}
			if (now < 0)
			{
				now = at > 0 ? uint.Parse(t.Get(levels[--at], "next_ap")) + now : 0;
			}
			p.VsAp = (uint)Math.Max(0, now);
			p.VsStadiumRank = uint.Parse(t.Get(levels[at], "vs_stadium_rank"));
			p.VsStadiumLv = uint.Parse(t.Get(levels[at], "vs_stadium_lv"));
			if (p.VsStadiumRank * 100 + p.VsStadiumLv > p.VsBestRank * 100 + p.VsBestLv)
			{
				p.VsBestRank = p.VsStadiumRank;
				p.VsBestLv = p.VsStadiumLv;
			}
			var aps = new Dictionary<string, object> { { "1", new Dictionary<string, object> { { "Index", 1 }, { "DispString", new Dictionary<string, object> { { "StrKey", "TXT_VM__00001" } } }, { "Value", ap } } } };
			ans.State("Result", "Mode", "Vs", "EndMatch", "ApResult")["Aps"] = aps;
		}

		/// <summary>
		/// Result.Mode.Vs.EndMatch.BonusChallenge: the player's and the rival's challenges of the match (shown at its start), each
		/// judged on the player's side of the match record, with its AP; the AP of those met (scarves raise it as the win's)
		/// </summary>
		private long VsBonusChallenge(Player p, Player.Match m, Answer ans)
		{
			var result = ans.State("Result", "Mode", "Vs", "EndMatch", "BonusChallenge");
			long bonus = 0;
			foreach (string side in new[] { "Self", "Rival" })
			{
				int challenge = VsChallenge(p, side == "Self" ? 0 : 1);
				uint ap = VsChallengeAp(p, challenge);
				bool met = VsChallengeMet(challenge, m);
				result[side + "ChallengeId"] = challenge;
				result[side + "ChallengeFlag"] = met;
				result[side + "ChallengeAp"] = ap;
				result[side + "ChallengeScarfNum"] = p.VsMatchScarf;
				bonus += met ? ap + (p.VsMatchScarf > 0 ? ap * VsScarfApBonusRate / 100 : 0) : 0;
			}
			return bonus;
		}

		/// <summary>supports another user (known to the server, not the player himself, not already supported, up to the level's max)</summary>
		[Command("user.DoSupport")]
		private void DoSupport(Request req, Answer ans)
		{
			Player p = req.Player;
			ulong userId = (ulong)req.Long("UserId");
			if (userId == p.UserId || !_byPlayerId.Values.Any(o => o.UserId == userId))
			{
				throw new CommandError(400, "USER_NOT_FOUND");
			}
			if (p.Supporting.Count >= MaxSupports(p))
			{
				throw new CommandError(400, "SUPPORT_MAX");
			}
			if (!p.Supporting.Add(userId))
			{
				throw new CommandError(400, "ALREADY_SUPPORTED");
			}
			SupporterState(p, ans);
		}
	}
}
