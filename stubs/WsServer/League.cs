// Stand-in for the game server: league and SP league (mode.league.*, mode.spleague.GetSpLeagueData; user.GetMyInfo's answer
// carries the SP league's state too, which the special entry screen reads).
// A league is a week (from Monday 0:00 JST) of seven sections, one a day at 20:00, played by the server: the player's team
// and seven NPC teams of the master data (MasterNpc) in a round robin; each match's score follows from the teams, the league
// and the section, so every answer of the week tells the same results. The previous league is last week's, all played. The
// card rankings give the goals of the player's team to the cards of his current deck (forwards first), as the section's
// score tells; replays are the sections' matches (StartMatch of the two teams, seeded by the section). The SP league is the
// same week's league, entered once by mode.spleague.EnterSpLeague. A team not entered (the league: under the unlock level; the
// SP league: not entered that week) is not in the standings and plays no section. The league's ranks are rewarded from
// MasterReward group 401.
// Replays play in the league's match setting (CSDEF.LEAGUE.MATCH_SETTING_ID, the SP league's too). Divisions are not modelled:
// no shipped master data moves a team by its rank (no promotion or demotion rule), so the league and the SP league answer
// division 10 (TRIAL, BEGGINER) whatever the previous league's rank (PrevRank).
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the SP leagues entered (by league number)</summary>
		public readonly SortedSet<uint> SpLeagues = new SortedSet<uint>();
	}

	public sealed partial class Server
	{
		private const int LeagueTeams = 8;
		private const uint LeagueUnlockLevel = 10;
		private const int LeagueMatchHour = 20;
		/// <summary>the MasterReward group of the league's final ranks</summary>
		private const uint LeagueRewardGroupId = 401;
		/// <summary>CSDEF.LEAGUE.MATCH_SETTING_ID (and CSDEF.SP_LEAGUE's)</summary>
		private const uint LeagueMatchSettingId = 11;

		/// <summary>one team's record in the player's league</summary>
		private sealed class LeagueRecord
		{
			public int Index;
			public uint Win, Lose, Draw, GoalFor, GoalAgainst;
			public uint WinPt { get { return Win * 3 + Draw; } }
		}

		private static uint LeagueNo(DateTime now)
		{
			return (uint)((VsTermStart(now) - new DateTime(2017, 1, 2)).TotalDays / 7) + 1;
		}

		/// <summary>sections played so far this week</summary>
		private static int LeagueSecsPlayed(DateTime now)
		{
			return Math.Min(LeagueTeams - 1, (int)(now - VsTermStart(now)).TotalDays + (now.Hour >= LeagueMatchHour ? 1 : 0));
		}

		/// <summary>the rival of team t in section sec (circle method: team 0 fixed, the others turn)</summary>
		private static int LeagueRival(int t, int sec)
		{
			int n = LeagueTeams - 1;
			if (t == 0)
			{
				return (sec - 1) % n + 1;
			}
			if ((t - 1 + n - (sec - 1)) % n == 0)
			{
				return 0;
			}
			return ((2 * (sec - 1) - (t - 1) + 2 * n) % n) + 1;
		}

		/// <summary>the goals of team a against team b in a section</summary>
		private static uint LeagueGoals(Player p, uint leagueNo, int sec, int a, int b)
		{
			return (uint)new Random((int)(p.UserId * 31 + leagueNo * 17 + (ulong)sec * 7 + (ulong)a * 3 + (ulong)b) & int.MaxValue).Next(0, 5);
		}

		/// <summary>whether the player's team is in the league (the SP league: entered that week; the league: at the unlock level)</summary>
		private static bool LeagueEntered(Player p, uint leagueNo, bool sp)
		{
			return sp ? p.SpLeagues.Contains(leagueNo) : p.Level >= LeagueUnlockLevel;
		}

		/// <summary>the standings: win points, goal difference, goals; a team not entered is not in them (its rivals rest that section)</summary>
		private List<LeagueRecord> LeagueStandings(Player p, uint leagueNo, int played, bool entry)
		{
			List<LeagueRecord> records = Enumerable.Range(0, LeagueTeams).Where(i => entry || i != 0).Select(i => new LeagueRecord { Index = i }).ToList();
			for (int sec = 1; sec <= played; sec++)
			{
				foreach (LeagueRecord r in records)
				{
					int rival = LeagueRival(r.Index, sec);
					if (!entry && rival == 0)
					{
						continue;
					}
					uint own = LeagueGoals(p, leagueNo, sec, r.Index, rival), other = LeagueGoals(p, leagueNo, sec, rival, r.Index);
					r.GoalFor += own;
					r.GoalAgainst += other;
					if (own > other) { r.Win++; } else if (own < other) { r.Lose++; } else { r.Draw++; }
				}
			}
			return records.OrderByDescending(r => r.WinPt).ThenByDescending(r => (int)r.GoalFor - (int)r.GoalAgainst).ThenByDescending(r => r.GoalFor).ThenBy(r => r.Index).ToList();
		}

		/// <summary>team i of the player's league: 0 the player, else an NPC team</summary>
		private Dictionary<string, object> LeagueTeam(Player p, int i)
		{
			if (i == 0)
			{
				return new Dictionary<string, object>(p.Team);
			}
			List<int> npcs = _master["MasterNpc"].Rows.Keys.ToList();
			int id = npcs[(i - 1) % npcs.Count];
			return new Dictionary<string, object>
			{
				{ "TeamName", Text(_master["MasterNpc"].Get(id, "npc_team_name")) }, { "EmblemId", uint.Parse(_master["MasterNpc"].Get(id, "npc_emblem_id")) }, { "IsNpc", true },
			};
		}

		private void LeagueState(Player p, Dictionary<string, object> league, bool sp)
		{
			DateTime now = NowJst();
			uint leagueNo = LeagueNo(now);
			int played = LeagueSecsPlayed(now);
			bool entry = LeagueEntered(p, leagueNo, sp);
			List<LeagueRecord> standings = LeagueStandings(p, leagueNo, played, entry);
			LeagueRecord own = standings.FirstOrDefault(r => r.Index == 0) ?? new LeagueRecord();
			league[sp ? "SpLeagueState" : "LeagueState"] = played < LeagueTeams - 1 ? 3 : 5;
			league["IsEntry"] = entry;
			league["NextSecNo"] = played + 1;
			league["Rank"] = entry ? standings.IndexOf(own) + 1 : 0;
			league["PrevRank"] = LeagueStandings(p, leagueNo - 1, LeagueTeams - 1, LeagueEntered(p, leagueNo - 1, sp)).FindIndex(r => r.Index == 0) + 1;
			league["WinCnt"] = own.Win;
			league["LoseCnt"] = own.Lose;
			league["DrawCnt"] = own.Draw;
			Dictionary<string, object> secs = new Dictionary<string, object>();
			for (int sec = 1; entry && sec < LeagueTeams; sec++)
			{
				int rival = LeagueRival(0, sec);
				Dictionary<string, object> s = new Dictionary<string, object>
				{
					{ "SecNo", sec }, { "MatchDt", DateText(VsTermStart(now).AddDays(sec - 1).AddHours(LeagueMatchHour)) }, { "RivalUserId", 0 }, { "RivalTeam", LeagueTeam(p, rival) },
				};
				if (sec <= played)
				{
					s["SelfScore"] = LeagueGoals(p, leagueNo, sec, 0, rival);
					s["RivalScore"] = LeagueGoals(p, leagueNo, sec, rival, 0);
				}
				secs[sec.ToString()] = s;
			}
			league["Secs"] = secs;
			if (!sp)
			{
				league["LeagueNo"] = leagueNo;
				league["LeagueCat"] = 1;
				league["MaxSecNo"] = LeagueTeams - 1;
				league["Div"] = league["NextDiv"] = 10;
				league["UserRankRewardGroupId"] = LeagueRewardGroupId;
			}
		}

		[Command("mode.league.GetLeagueData")]
		private void GetLeagueData(Request req, Answer ans)
		{
			LeagueState(req.Player, ans.State("Mode", "League"), false);
			ans.State("Result", "Mode", "League", "GetLeagueData")["RewardPopups"] = new Dictionary<string, object>();
		}

		[Command("mode.spleague.GetSpLeagueData")]
		private void GetSpLeagueData(Request req, Answer ans)
		{
			Dictionary<string, object> sp = ans.State("Mode", "SpLeague");
			LeagueState(req.Player, sp, true);
			DateTime start = VsTermStart(NowJst());
			sp["SpLeagueId"] = _master["MasterSpLeague"].Rows.Keys.FirstOrDefault();
			sp["SpLeagueDiv"] = 10;
			sp["LeagueStartDt"] = DateText(start);
			sp["Day"] = (uint)(NowJst() - start).TotalDays + 1;
			sp["MaxDay"] = LeagueTeams - 1;
			sp["MatchStartHours"] = new Dictionary<string, object> { { "1", new Dictionary<string, object> { { "Index", 1 }, { "Value", LeagueMatchHour } } } };
		}

		/// <summary>the standings of the player's league (that of leagueNo, played sections), in rank order; rank 0 for a team not entered</summary>
		private void LeagueRankingState(Player p, Dictionary<string, object> ranking, uint leagueNo, int played, bool sp)
		{
			bool entry = LeagueEntered(p, leagueNo, sp);
			List<LeagueRecord> standings = LeagueStandings(p, leagueNo, played, entry);
			LeagueRecord own = standings.FirstOrDefault(r => r.Index == 0) ?? new LeagueRecord();
			ranking["Rank"] = standings.IndexOf(own) + 1;
			ranking["PrevRank"] = LeagueStandings(p, leagueNo - 1, LeagueTeams - 1, LeagueEntered(p, leagueNo - 1, sp)).FindIndex(r => r.Index == 0) + 1;
			ranking["WinCnt"] = own.Win;
			ranking["LoseCnt"] = own.Lose;
			ranking["DrawCnt"] = own.Draw;
			Dictionary<string, object> rows = new Dictionary<string, object>();
			for (int i = 0; i < standings.Count; i++)
			{
				LeagueRecord r = standings[i];
				rows[(i + 1).ToString()] = new Dictionary<string, object>
				{
					{ "Rank", i + 1 }, { "UserId", r.Index == 0 ? p.UserId : 0 }, { "Team", LeagueTeam(p, r.Index) }, { "WinPt", r.WinPt },
					{ "WinCnt", r.Win }, { "LoseCnt", r.Lose }, { "DrawCnt", r.Draw }, { "GoalFor", r.GoalFor }, { "GoalAgainst", r.GoalAgainst },
				};
			}
			ranking["Ranking"] = rows;
		}

		[Command("mode.league.GetUserRanking")]
		private void GetLeagueUserRanking(Request req, Answer ans)
		{
			LeagueRankingState(req.Player, ans.State("Result", "Mode", "League", "GetUserRanking", "UserRanking"), LeagueNo(NowJst()), LeagueSecsPlayed(NowJst()), false);
		}

		[Command("mode.league.GetPrevUserRanking")]
		private void GetLeaguePrevUserRanking(Request req, Answer ans)
		{
			LeagueRankingState(req.Player, ans.State("Result", "Mode", "League", "GetPrevUserRanking", "UserRanking"), LeagueNo(NowJst()) - 1, LeagueTeams - 1, false);
		}

		/// <summary>
		/// the cards of the player's current deck by goals (SCORER), assists (ASSIST) or both (MVP, with EP): each goal of a
		/// section goes to a card of the deck drawn by the section (forwards, the last positions, first), the assist to the next;
		/// a team not entered has played no section
		/// </summary>
		private void LeagueCardRankingState(Player p, Dictionary<string, object> result, uint leagueNo, int played, long cat)
		{
			List<ulong> deck = p.Decks.ContainsKey(p.CurrentDeckId) ? p.Decks[p.CurrentDeckId].Take(11).Where(id => id != 0 && p.Cards.ContainsKey(id)).Reverse().ToList() : new List<ulong>();
			Dictionary<ulong, uint> goals = deck.ToDictionary(id => id, id => 0u), assists = deck.ToDictionary(id => id, id => 0u);
			for (int sec = 1; sec <= played && deck.Count > 0; sec++)
			{
				uint n = LeagueGoals(p, leagueNo, sec, 0, LeagueRival(0, sec));
				Random r = new Random((int)(p.UserId * 13 + leagueNo * 5 + (ulong)sec) & int.MaxValue);
				for (uint g = 0; g < n; g++)
				{
					int at = r.Next(Math.Min(3, deck.Count));
					goals[deck[at]]++;
					assists[deck[(at + 1) % deck.Count]]++;
				}
			}
			Func<ulong, uint> score = id => cat == 1 ? goals[id] : cat == 2 ? assists[id] : goals[id] * 2 + assists[id];
			Dictionary<string, object> rows = new Dictionary<string, object>();
			int rank = 0;
			foreach (ulong id in deck.Where(id => score(id) > 0).OrderByDescending(score).ThenBy(id => id))
			{
				rank++;
				rows[rank.ToString()] = new Dictionary<string, object>
				{
					{ "Rank", rank }, { "Card", p.Cards[id].State() }, { "TotalGoal", goals[id] }, { "TotalAssist", assists[id] }, { "TotalEp", score(id) * 10 }, { "Team", new Dictionary<string, object>(p.Team) },
				};
			}
			result["CardRanking"] = rows;
		}

		[Command("mode.league.GetCardRanking")]
		private void GetLeagueCardRanking(Request req, Answer ans)
		{
			LeagueCardRankingState(req.Player, ans.State("Result", "Mode", "League", "GetCardRanking"), LeagueNo(NowJst()), LeagueEntered(req.Player, LeagueNo(NowJst()), false) ? LeagueSecsPlayed(NowJst()) : 0, req.Long("LeagueCardRankingCat"));
		}

		[Command("mode.league.GetPrevCardRanking")]
		private void GetLeaguePrevCardRanking(Request req, Answer ans)
		{
			LeagueCardRankingState(req.Player, ans.State("Result", "Mode", "League", "GetPrevCardRanking"), LeagueNo(NowJst()) - 1, LeagueEntered(req.Player, LeagueNo(NowJst()) - 1, false) ? LeagueTeams - 1 : 0, req.Long("LeagueCardRankingCat"));
		}

		/// <summary>a league team's deck: the player's own (current deck) or an NPC team's (UserId 0 or unknown: the first rival)</summary>
		[Command("mode.league.GetLeagueDeck")]
		private void GetLeagueDeck(Request req, Answer ans)
		{
			Player p = req.Player;
			Player o = _byPlayerId.Values.FirstOrDefault(x => x.UserId == (ulong)req.Long("UserId"));
			Dictionary<string, object> team = o != null && o.Decks.ContainsKey(o.CurrentDeckId) ? UserTeam(o, o.CurrentDeckId, 1) : NpcTeam((uint)_master["MasterNpc"].Rows.Keys.First(), 1);
			var result = ans.State("Result", "Mode", "League", "GetLeagueDeck");
			result["Deck"] = new Dictionary<string, object> { { "DeckId", o != null ? o.CurrentDeckId : 0 }, { "FormationId", team.ContainsKey("FormationId") ? team["FormationId"] : 1 } };
			result["Cards"] = ((Dictionary<string, object>)team["Cards"]).ToDictionary(c => c.Key, c => ((Dictionary<string, object>)c.Value)["Card"]);
		}

		/// <summary>a played section's match, to watch: the player's team against the section's rival, seeded by the section</summary>
		private void LeagueReplay(Player p, Answer ans, uint leagueNo, int sec)
		{
			uint now = LeagueNo(NowJst());
			if (sec < 1 || sec >= LeagueTeams || leagueNo > now || leagueNo == now && sec > LeagueSecsPlayed(NowJst()) || !p.Decks.ContainsKey(p.CurrentDeckId))
			{
				throw new CommandError(400, "REPLAY_NOT_FOUND");
			}
			int rival = LeagueRival(0, sec);
			List<int> npcs = _master["MasterNpc"].Rows.Keys.ToList();
			var start = ans.State("Result", "StartMatch");
			start["MatchType"] = 20;
			start["IsHome"] = true;
			start["Seed"] = (uint)(p.UserId * 31 + leagueNo * 17 + (ulong)sec * 7) & int.MaxValue;
			start["MatchSettingId"] = LeagueMatchSettingId;
			start["HomeTeam"] = UserTeam(p, p.CurrentDeckId, 1);
			start["AwayTeam"] = NpcTeam((uint)npcs[(rival - 1) % npcs.Count], 2);
		}

		[Command("mode.league.GetReplayData")]
		private void GetLeagueReplayData(Request req, Answer ans)
		{
			LeagueReplay(req.Player, ans, req.Long("LeagueNo") != 0 ? (uint)req.Long("LeagueNo") : LeagueNo(NowJst()), (int)req.Long("SecNo"));
		}

		[Command("mode.spleague.GetReplayData")]
		private void GetSpLeagueReplayData(Request req, Answer ans)
		{
			LeagueReplay(req.Player, ans, LeagueNo(NowJst()), (int)req.Long("SecNo"));
		}

		/// <summary>enters this week's SP league, once, with a team of the league's level</summary>
		[Command("mode.spleague.EnterSpLeague")]
		private void EnterSpLeague(Request req, Answer ans)
		{
			Player p = req.Player;
			if (p.Level < LeagueUnlockLevel)
			{
				throw new CommandError(400, "LEVEL_SHORT");
			}
			if (!p.SpLeagues.Add(LeagueNo(NowJst())))
			{
				throw new CommandError(400, "ALREADY_ENTERED");
			}
			GetSpLeagueData(req, ans);
		}

		[Command("mode.spleague.GetUserRanking")]
		private void GetSpLeagueUserRanking(Request req, Answer ans)
		{
			LeagueRankingState(req.Player, ans.State("Result", "Mode", "SpLeague", "GetUserRanking", "UserRanking"), LeagueNo(NowJst()), LeagueSecsPlayed(NowJst()), true);
		}

		[Command("mode.spleague.GetPrevUserRanking")]
		private void GetSpLeaguePrevUserRanking(Request req, Answer ans)
		{
			LeagueRankingState(req.Player, ans.State("Result", "Mode", "SpLeague", "GetPrevUserRanking", "UserRanking"), LeagueNo(NowJst()) - 1, LeagueTeams - 1, true);
		}
	}
}
