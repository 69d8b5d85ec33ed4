// Stand-in for the game server: tournament (mode.tm.*; SetPushNotificationSetting is in Push.cs). The tournaments are the rows
// of MasterTm (TmId, TmNo: the newest row of a TmId is held this week): qualifiers Monday to Friday, finals on the weekend,
// the periods of a day those of MasterTmDaily. An entered player plays another one entered this week (his current deck),
// chosen by his wins as an NPC team (MasterNpc) is while no other has entered. Each match played is kept as a replay with
// its rival (his rank and total EP as ranked); each day keeps the player's best EP scores (TmEpHiScoreCount of them), their
// sum his total EP for the day; the ranking orders the entered players by their best day's total; a player placed with an EP
// score within the day's qualifiers_border_rank (MasterTmDaily; in the finals the last qualifier day's) is a finalist, and
// only finalists play the finals. The reward rows of MasterTm's groups (daily total EP, finals ranking, supporters) are given
// at the end of a day or of the finals, which the stand-in does not model. The reward gacha draws once a tournament, at the
// level (CSDEF.TM.GACHA_LEVEL) of the player's place: HERCULES once entered, in the finals a finalist in the ranking places
// of TmGachaRanks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the tournaments entered (by TmNo) and this player's record in each</summary>
		public readonly SortedDictionary<uint, TmRecord> TmRecords = new SortedDictionary<uint, TmRecord>();
		/// <summary>the start answer of the tournament match being played (kept as its replay)</summary>
		public Dictionary<string, object> TmStart;
		/// <summary>the deck and uniform of the matching asked for (null: not matching)</summary>
		public Tuple<uint, long> TmEntry;
		/// <summary>the rival of the tournament match being played (null: an NPC team)</summary>
		public Player TmRival;

		public sealed class TmRecord
		{
			public uint TmId;
			public DateTime Start;
			public bool GachaDone;
			public uint Wins;
			public uint WinningStreak;
			public readonly Dictionary<DateTime, uint> MatchesByDay = new Dictionary<DateTime, uint>();
			/// <summary>each day's best EP scores, best first</summary>
			public readonly SortedDictionary<DateTime, List<uint>> EpHiScores = new SortedDictionary<DateTime, List<uint>>();

			/// <summary>the best day's scores</summary>
			public List<uint> BestEpHiScores
			{
				get { return EpHiScores.Values.OrderByDescending(s => s.Sum(e => (long)e)).FirstOrDefault() ?? new List<uint>(); }
			}

			/// <summary>the total EP of the best day</summary>
			public uint TotalEp
			{
				get { return (uint)BestEpHiScores.Sum(e => (long)e); }
			}
		}
	}

	public sealed partial class Server
	{
		private const uint TmConsumeBp = 1;
		private const int TmQualifiersDays = 5;
		/// <summary>the tournament's coin store (CSDEF.COIN_STORE.STORE_ID.TM)</summary>
		private const uint TmStoreId = 5;
		/// <summary>the EP scores kept a day (the client's TMDataManager.EP_SCORE_NUM_MAX)</summary>
		private const int TmEpHiScoreCount = 3;
		/// <summary>the reward gachas by level (CSDEF.TM.GACHA_LEVEL): their names, and the finalist's best and worst ranking
		/// places of each (FinalRankRangeUpper, FinalRankRangeBottom); HERCULES, every entered player's, is no finals gacha (IsFinal)</summary>
		private static readonly string[] TmGachaNames = { "", "HERCULES", "POSEIDON", "ARES", "ATHENA", "ZEUS" };
		private static readonly uint[,] TmGachaRanks = { { 0, 0 }, { 0, 0 }, { 6, 10 }, { 4, 5 }, { 2, 3 }, { 1, 1 } };

		/// <summary>EP scores as the client reads them (UintValueWork by index from 1); the places beyond them deleted</summary>
		private static Dictionary<string, object> TmScores(List<uint> scores)
		{
			return Enumerable.Range(1, TmEpHiScoreCount).ToDictionary(i => i.ToString(), i => (object)(i <= scores.Count
				? new Dictionary<string, object> { { "Index", i }, { "Value", scores[i - 1] } } : new Dictionary<string, object> { { "_isDelete", 1 } }));
		}

		private static bool TmFinals(DateTime now)
		{
			return (now - VsTermStart(now)).TotalDays >= TmQualifiersDays;
		}

		private static Dictionary<string, object> TmRange(DateTime start, DateTime end)
		{
			return new Dictionary<string, object> { { "StartDt", DateText(start) }, { "EndDt", DateText(end) } };
		}

		/// <summary>the TmNo held this week for the tournament (the newest MasterTm row of the TmId; 0: none)</summary>
		private uint TmNoOf(uint tmId)
		{
			Master.Table t = _master["MasterTm"];
			return t.Rows.Keys.Where(id => t.Get(id, "tm_id") == tmId.ToString()).Select(id => uint.Parse(t.Get(id, "tm_no"))).DefaultIfEmpty(0u).Max();
		}

		/// <summary>the tournaments of MasterTm as the match hub reads them (with mode.home.GetHomeData)</summary>
		private void TmState(Player p, Answer ans)
		{
			Master.Table t = _master["MasterTm"];
			foreach (uint tmId in t.Rows.Keys.Select(id => uint.Parse(t.Get(id, "tm_id"))).Distinct())
			{
				TmTaikaiState(p, ans, tmId);
			}
		}

		[Command("mode.tm.GetNewInfo")]
		private void TmGetNewInfo(Request req, Answer ans)
		{
			TmTaikaiState(req.Player, ans, req.Long("TmId") != 0 ? (uint)req.Long("TmId") : 1);
		}

		private void TmTaikaiState(Player p, Answer ans, uint tmId)
		{
			DateTime now = NowJst(), start = VsTermStart(now);
			uint tmNo = TmNoOf(tmId);
			Player.TmRecord rec;
			p.TmRecords.TryGetValue(tmNo, out rec);
			rec = rec != null && rec.Start == start ? rec : null;
			var tm = ans.State("Mode", "Tm");
			tm["isReleased"] = true;
			tm["PollingIntervalSec"] = tm["PollingIntervalSecForNewInfo"] = 1;
			var taikai = ans.State("Mode", "Tm", "Taikais", tmId.ToString());
			uint day = (uint)(now - start).TotalDays + 1;
			taikai["TmId"] = tmId;
			taikai["TmNo"] = tmNo;
			// the period: of the day's MasterTmDaily start hours, an hour long, the one on or the next (the client reads the next
			// between periods); after the day's last, the next day's first (before the finals' first day, TmState BEFORE_FINALS);
			// after the week's last, that last, the finals ended (FINALS_RESULT_CONFIRMATION)
			Master.Table daily = _master["MasterTmDaily"];
			Func<uint, List<int>> hoursOf = d =>
			{
				int row = daily.Rows.Keys.FirstOrDefault(id => daily.Get(id, "tm_id") == tmId.ToString() && daily.Get(id, "tm_no") == tmNo.ToString() && daily.Get(id, "day") == d.ToString());
				return row == 0 ? new List<int>() : Enumerable.Range(1, 8).Select(n => int.Parse(daily.Get(row, "period_no_" + n + "_start_hour"))).Where(h => h > 0).ToList();
			};
			List<int> hours = hoursOf(day);
			int period = hours.Count(h => h + 1 <= now.Hour) + 1;
			bool ended = period > hours.Count && hoursOf(day + 1).Count == 0;
			if (period > hours.Count && !ended)
			{
				hours = hoursOf(++day);
				period = 1;
			}
			period = Math.Min(hours.Count, period);
			// the day answered, by its date (the EP scores are kept by the date of the match, played in the day's periods)
			DateTime date = start.AddDays(day - 1), periodStart = date.AddHours(period > 0 ? hours[period - 1] : 0);
			taikai["Day"] = day;
			taikai["Period"] = period;
			taikai["PeriodStartDt"] = DateText(periodStart);
			taikai["PeriodEndDt"] = DateText(periodStart.AddMinutes(60));
			taikai["PeriodMinutes"] = 60;
			taikai["TmState"] = ended ? 7 : day > TmQualifiersDays ? (TmFinals(now) ? 5 : 4) : 2;
			taikai["QualifiersSchedule"] = TmRange(start, start.AddDays(TmQualifiersDays));
			taikai["FinalsSchedule"] = TmRange(start.AddDays(TmQualifiersDays), start.AddDays(7));
			taikai["AllSchedule"] = TmRange(start, start.AddDays(7));
			// the EP rewards (the best day's total EP): MasterTm's daily total EP reward group
			Master.Table tms = _master["MasterTm"];
			taikai["BestEpHiScoreRewardGroupId"] = tms.Rows.Keys.Where(id => tms.Get(id, "tm_id") == tmId.ToString() && tms.Get(id, "tm_no") == tmNo.ToString()).Select(id => uint.Parse(tms.Get(id, "daily_total_ep_hi_scores_reward_group_id"))).FirstOrDefault();
			var user = ans.State("Mode", "Tm", "Taikais", tmId.ToString(), "User");
			uint today;
			user["Entered"] = rec != null;
			user["ConsumeBp"] = TmConsumeBp;
			user["TodayMatchCnt"] = rec != null && rec.MatchesByDay.TryGetValue(now.Date, out today) ? today : 0;
			user["WinningStreak"] = rec != null ? rec.WinningStreak : 0;
			user["IsFinalist"] = TmFinalist(p, tmNo, rec);
			object push;
			user["PushNotifictionOn"] = !p.Option.TryGetValue("TmPushNotificationEnabled", out push) || (bool)push;
			user["IsGachaExecuted"] = rec != null && rec.GachaDone;
			user["CurrentGachaLevel"] = TmGachaLevel(p, tmNo, rec);
			user["Rank"] = rec != null ? TmRanking(tmNo).FindIndex(r => r.Key == p) + 1 : 0;
			List<uint> scores;
			user["EpHiScores"] = TmScores(rec != null && rec.EpHiScores.TryGetValue(date, out scores) ? scores : new List<uint>());
			user["BestEpHiScores"] = TmScores(rec != null ? rec.BestEpHiScores : new List<uint>());
			// the days before the day answered (after a day's last period, the next day's: the day ended is fixed): their scores
			// and the player's rank among the entered players by that day's total
			if (rec != null)
			{
				var results = ans.State("Mode", "Tm", "Taikais", tmId.ToString(), "FixedDailyResults");
				foreach (KeyValuePair<DateTime, List<uint>> d in rec.EpHiScores.Where(d => d.Key < date))
				{
					uint dayNo = (uint)(d.Key - start).TotalDays + 1;
					long total = d.Value.Sum(e => (long)e);
					int rank = 1 + _byPlayerId.Values.Count(o => o.TmRecords.ContainsKey(tmNo) && o.TmRecords[tmNo].Start == start && o.TmRecords[tmNo].EpHiScores.ContainsKey(d.Key)
						&& o.TmRecords[tmNo].EpHiScores[d.Key].Sum(e => (long)e) > total);
					var result = new Dictionary<string, object> { { "Day", dayNo }, { "EpHiScores", TmScores(d.Value) }, { "Rank", rank } };
					results[dayNo.ToString()] = result;
					taikai["LastDailyResult"] = result;
				}
			}
			var gachas = ans.State("Mode", "Tm", "Taikais", tmId.ToString(), "GachaInfos");
			for (int level = 1; level <= 5; level++)
			{
				gachas[level.ToString()] = new Dictionary<string, object> { { "Level", level }, { "Name", TmGachaNames[level] }, { "Desc", "" }, { "IsFinal", level > 1 },
					{ "FinalRankRangeUpper", TmGachaRanks[level, 0] }, { "FinalRankRangeBottom", TmGachaRanks[level, 1] } };
			}
		}

		/// <summary>the qualifying border rank of a day of the tournament (MasterTmDaily; 0: none)</summary>
		private int TmBorderRank(long tmId, uint tmNo, long day)
		{
			Master.Table daily = _master["MasterTmDaily"];
			int dayRow = daily.Rows.Keys.FirstOrDefault(id => daily.Get(id, "tm_id") == tmId.ToString() && daily.Get(id, "tm_no") == tmNo.ToString() && daily.Get(id, "day") == day.ToString());
			return dayRow == 0 ? 0 : int.Parse(daily.Get(dayRow, "qualifiers_border_rank"));
		}

		/// <summary>a finalist: placed, with an EP score, in the ranking within the day's border rank (in the finals, and for a
		/// past week, the last qualifier day's)</summary>
		private bool TmFinalist(Player p, uint tmNo, Player.TmRecord rec)
		{
			int rank = rec == null || !rec.EpHiScores.Values.Any(s => s.Count > 0) ? 0 : TmRanking(tmNo, rec.Start).FindIndex(r => r.Key == p) + 1;
			return rank > 0 && rank <= TmBorderRank(rec.TmId, tmNo, Math.Min(TmQualifiersDays, (int)(NowJst() - rec.Start).TotalDays + 1));
		}

		/// <summary>the reward gacha's level (CSDEF.TM.GACHA_LEVEL): 0 before entry, HERCULES once entered, in the finals for a
		/// finalist the highest level whose ranking places (TmGachaRanks) hold his place in this week's ranking</summary>
		private uint TmGachaLevel(Player p, uint tmNo, Player.TmRecord rec)
		{
			int rank = TmRanking(tmNo).FindIndex(r => r.Key == p) + 1;
			uint level = rec == null ? 0u : 1u;
			while (TmFinals(NowJst()) && TmFinalist(p, tmNo, rec) && level < 5 && rank <= TmGachaRanks[level + 1, 1])
			{
				level++;
			}
			return level;
		}

		/// <summary>enters this week's tournament, during its qualifiers only, once</summary>
		[Command("mode.tm.EnterTaikai")]
		private void TmEnterTaikai(Request req, Answer ans)
		{
			Player p = req.Player;
			uint tmNo = TmNoOf((uint)req.Long("TmId"));
			if (tmNo == 0 || (uint)req.Long("TmNo") != tmNo || TmFinals(NowJst()))
			{
				throw new CommandError(400, "OUT_OF_PERIOD");
			}
			if (p.TmRecords.ContainsKey(tmNo) && p.TmRecords[tmNo].Start == VsTermStart(NowJst()))
			{
				throw new CommandError(400, "ALREADY_ENTERED");
			}
			p.TmRecords[tmNo] = new Player.TmRecord { TmId = (uint)req.Long("TmId"), Start = VsTermStart(NowJst()) };
			TmGetNewInfo(req, ans);
		}

		/// <summary>asks for a match: an entered player, in the finals a finalist, with the BP</summary>
		[Command("mode.tm.EnterMatch")]
		private void TmEnterMatch(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.TmRecord rec;
			if (!p.TmRecords.TryGetValue((uint)req.Long("TmNo"), out rec) || rec.Start != VsTermStart(NowJst()))
			{
				throw new CommandError(400, "NOT_ENTERED");
			}
			if (TmFinals(NowJst()) && !TmFinalist(p, (uint)req.Long("TmNo"), rec))
			{
				throw new CommandError(400, "NOT_FINALIST");
			}
			uint deckId = (uint)req.Long("DeckId");
			if (!p.Decks.ContainsKey(deckId))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			TakeBp(p, TmConsumeBp, false);
			p.TmEntry = Tuple.Create(deckId, req.Long("UniformSide"));
		}

		/// <summary>the match asked for starts against another entered player, else an NPC team, that follows the player's wins; without
		/// one the matching has failed</summary>
		[Command("mode.tm.Polling")]
		private void TmPolling(Request req, Answer ans)
		{
			Player p = req.Player;
			var polling = ans.State("Result", "Mode", "Tm", "Polling");
			Player.TmRecord rec;
			if (p.TmEntry == null || !p.TmRecords.TryGetValue((uint)req.Long("TmNo"), out rec))
			{
				polling["IsMatchingFailed"] = true;
				return;
			}
			List<int> npcs = _master["MasterNpc"].Rows.Keys.ToList();
			List<Player> rivals = TmRanking((uint)req.Long("TmNo")).Select(r => r.Key).Where(o => o != p).OrderBy(o => o.UserId).ToList();
			StartMatch(p, ans, 12, (uint)req.Long("TmNo"), p.TmEntry.Item1, p.TmEntry.Item2, (uint)npcs[(int)rec.Wins % npcs.Count], ModeMatchSettingId, 0, 0, 0);
			p.TmStart = ans.State("Result", "StartMatch");
			p.TmRival = rivals.Count > 0 ? rivals[(int)rec.Wins % rivals.Count] : null;
			if (p.TmRival != null)
			{
				// the rival's team as the friend match builds its away team
				p.TmStart["NpcId"] = 0;
				p.TmStart["AwayTeam"] = UserTeam(p.TmRival, p.TmRival.CurrentDeckId, p.TmEntry.Item2 == 2 ? 1 : 2);
			}
			p.TmEntry = null;
			TakeBp(p, TmConsumeBp);
			uint today;
			rec.MatchesByDay.TryGetValue(NowJst().Date, out today);
			rec.MatchesByDay[NowJst().Date] = today + 1;
			polling["IsMatchingFailed"] = false;
			polling["RivalUserId"] = p.TmRival != null ? p.TmRival.UserId : 0;
			polling["MatchRoomId"] = "tm-" + p.UserId + "-" + p.CurrentMatch.MatchId;
			p.AddPointState(ans.State("User"));
		}

		[Command("mode.tm.CancelMatch")]
		private void TmCancelMatch(Request req, Answer ans)
		{
			req.Player.TmEntry = null;
		}

		/// <summary>the tournament part of EndMatch: the win counts and the winning streak, the EP adds up (the result screen's EP);
		/// the store coins of the tournament's MasterTm row (CSDEF.COIN_STORE.STORE_ID.TM, the lines and texts of the client's reward
		/// list, TMDataManager.GetReward*): for the match played and for a win, in the qualifiers or the finals, and for reaching the
		/// finals on the match that places the player within the border</summary>
		private void TmEndMatch(Player p, Player.Match m, Answer ans)
		{
			Player.TmRecord rec;
			if (!p.TmRecords.TryGetValue(m.ModeId, out rec))
			{
				return;
			}
			bool won = Player.Won(m), wasFinalist = TmFinalist(p, m.ModeId, rec);
			rec.Wins += won ? 1u : 0;
			rec.WinningStreak = won ? rec.WinningStreak + 1 : 0;
			List<uint> scores;
			if (!rec.EpHiScores.TryGetValue(NowJst().Date, out scores))
			{
				rec.EpHiScores[NowJst().Date] = scores = new List<uint>();
			}
			var ep = ans.State("Result", "Mode", "Tm", "EndMatch", "EpHiScoreResult");
			ep["BeforeEpHiScores"] = TmScores(scores);
			ep["SelfEp"] = ep["TotalEp"] = m.Retired ? 0 : m.SelfEp;
			if (!m.Retired)
			{
				scores.Add(m.SelfEp);
				scores.Sort((a, b) => b.CompareTo(a));
				scores.RemoveRange(Math.Min(scores.Count, TmEpHiScoreCount), Math.Max(0, scores.Count - TmEpHiScoreCount));
			}
			Master.Table t = _master["MasterTm"];
			int row = t.Rows.Keys.First(id => t.Get(id, "tm_id") == rec.TmId.ToString() && t.Get(id, "tm_no") == m.ModeId.ToString());
			string stage = TmFinals(NowJst()) ? "finals" : "qualifiers";
			var lines = new List<Tuple<string, string>> { Tuple.Create("TXT_TM__00012", stage + "_match_play_coins") };
			if (won)
			{
				lines.Add(Tuple.Create("TXT_TM__00080", stage + "_match_win_coins"));
			}
			if (stage == "qualifiers" && !wasFinalist && TmFinalist(p, m.ModeId, rec))
			{
				lines.Add(Tuple.Create("TXT_TM__00045", "reach_finals_coins"));
			}
			var reward = ans.State("Result", "Mode", "Tm", "EndMatch", "StoreCoinReward");
			reward["StoreId"] = TmStoreId;
			var coins = ans.State("Result", "Mode", "Tm", "EndMatch", "StoreCoinReward", "StoreCoins");
			foreach (Tuple<string, string> line in lines.Where(l => t.Get(row, l.Item2) != "0"))
			{
				uint value = uint.Parse(t.Get(row, line.Item2));
				int index = coins.Count + 1;
				coins[index.ToString()] = new Dictionary<string, object> { { "Index", index }, { "DispString", new Dictionary<string, object> { { "StrKey", line.Item1 } } }, { "Value", value } };
				p.StoreCoins[TmStoreId] = (p.StoreCoins.ContainsKey(TmStoreId) ? p.StoreCoins[TmStoreId] : 0) + value;
			}
			p.AddStoreCoinState(ans.State("User"));
			_tmReplays.Add(new TmReplay { Id = (ulong)_tmReplays.Count + 1, TmNo = m.ModeId, Player = p, Rival = p.TmRival, Start = p.TmStart, Match = m, Dt = NowJst() });
			TmTaikaiState(p, ans, rec.TmId);
		}

		/// <summary>the tournaments the player entered, newest first</summary>
		[Command("mode.tm.GetUserHistory")]
		private void TmGetUserHistory(Request req, Answer ans)
		{
			Player p = req.Player;
			Dictionary<string, object> histories = new Dictionary<string, object>();
			int n = 0;
			foreach (KeyValuePair<uint, Player.TmRecord> r in p.TmRecords.Reverse())
			{
				DateTime start = r.Value.Start;
				histories[(++n).ToString()] = new Dictionary<string, object>
				{
					{ "Index", n }, { "TmId", r.Value.TmId }, { "TmNo", r.Key }, { "QualifiersStartDt", DateText(start) }, { "FinalsEndDt", DateText(start.AddDays(7)) },
					{ "IsFinalist", TmFinalist(p, r.Key, r.Value) }, { "BestRank", 0 }, { "BestTotalEpHiScore", r.Value.TotalEp },
				};
			}
			var history = ans.State("Result", "Mode", "Tm", "GetUserHistory");
			history["UserHistories"] = histories;
			history["BestEpHiScoreOfAll"] = p.TmRecords.Values.Select(r => r.TotalEp).DefaultIfEmpty(0u).Max();
		}

		/// <summary>a tournament match played, kept for watching</summary>
		private sealed class TmReplay
		{
			public ulong Id;
			public uint TmNo;
			public Player Player;
			/// <summary>the entered player played (null: an NPC team)</summary>
			public Player Rival;
			public Dictionary<string, object> Start;
			public Player.Match Match;
			public DateTime Dt;
		}

		private readonly List<TmReplay> _tmReplays = new List<TmReplay>();

		private const int TmRankingPageSize = 20;

		/// <summary>this week's entered players of the tournament by total EP, best first</summary>
		private List<KeyValuePair<Player, Player.TmRecord>> TmRanking(uint tmNo)
		{
			return TmRanking(tmNo, VsTermStart(NowJst()));
		}

		/// <summary>the entered players of the tournament held from start by total EP, best first</summary>
		private List<KeyValuePair<Player, Player.TmRecord>> TmRanking(uint tmNo, DateTime start)
		{
			return _byPlayerId.Values.Where(o => o.TmRecords.ContainsKey(tmNo) && o.TmRecords[tmNo].Start == start)
				.Select(o => new KeyValuePair<Player, Player.TmRecord>(o, o.TmRecords[tmNo])).OrderByDescending(r => r.Value.TotalEp).ThenBy(r => r.Key.UserId).ToList();
		}

		/// <summary>one page of the ranking, and the player at the day's qualifying border rank (MasterTmDaily)</summary>
		[Command("mode.tm.GetRanking")]
		private void TmGetRanking(Request req, Answer ans)
		{
			uint tmNo = (uint)req.Long("TmNo");
			List<KeyValuePair<Player, Player.TmRecord>> ranking = TmRanking(tmNo);
			int pages = Math.Max(1, (ranking.Count + TmRankingPageSize - 1) / TmRankingPageSize);
			int page = Math.Min(Math.Max(1, (int)req.Long("PageNo")), pages);
			Func<int, Dictionary<string, object>> row = i => new Dictionary<string, object>
			{
				{ "Index", i + 1 }, { "TmRank", i + 1 }, { "TotalEpHiScore", ranking[i].Value.TotalEp }, { "User", OtherUserState(req.Player, ranking[i].Key) },
			};
			var result = ans.State("Result", "Mode", "Tm", "GetRanking");
			result["MaxPageNo"] = pages;
			result["CurrentPageNo"] = page;
			var users = ans.State("Result", "Mode", "Tm", "GetRanking", "RankingUsers");
			for (int i = (page - 1) * TmRankingPageSize; i < Math.Min(ranking.Count, page * TmRankingPageSize); i++)
			{
				users[(i + 1).ToString()] = row(i);
			}
			int border = TmBorderRank(req.Long("TmId"), tmNo, req.Long("TmDay"));
			if (border > 0 && border <= ranking.Count)
			{
				result["BorderUser"] = row(border - 1);
			}
		}

		private Dictionary<string, object> TmReplaySummary(Player viewer, TmReplay r)
		{
			List<KeyValuePair<Player, Player.TmRecord>> ranking = TmRanking(r.TmNo);
			int rank = ranking.FindIndex(x => x.Key == r.Player) + 1;
			var home = (Dictionary<string, object>)r.Start["HomeTeam"];
			var away = (Dictionary<string, object>)r.Start["AwayTeam"];
			return new Dictionary<string, object>
			{
				{ "MatchReplayId", r.Id }, { "MatchDt", DateText(r.Dt) },
				{ "HomeUser", new Dictionary<string, object> { { "TeamTotalParam", home.ContainsKey("TotalParam") ? home["TotalParam"] : 0 }, { "TmRank", rank }, { "TotalEp", r.Match.SelfEp }, { "User", OtherUserState(viewer, r.Player) } } },
				{ "AwayUser", new Dictionary<string, object> { { "TeamTotalParam", away.ContainsKey("TotalParam") ? away["TotalParam"] : 0 }, { "TmRank", ranking.FindIndex(x => x.Key == r.Rival) + 1 }, { "TotalEp", r.Rival != null ? r.Rival.TmRecords[r.TmNo].TotalEp : 0 },
					{ "User", r.Rival != null ? OtherUserState(viewer, r.Rival) : new Dictionary<string, object> { { "UserId", 0 }, { "TeamName", away.ContainsKey("TeamName") ? away["TeamName"] : "" }, { "EmblemId", away.ContainsKey("EmblemId") ? away["EmblemId"] : 0 } } } } },
			};
		}

		/// <summary>the replays of the tournament: the newest, the best by EP, and the top-ranked player's best</summary>
		[Command("mode.tm.GetReplaySummaryList")]
		private void TmGetReplaySummaryList(Request req, Answer ans)
		{
			uint tmNo = (uint)req.Long("TmNo");
			List<TmReplay> replays = _tmReplays.Where(r => r.TmNo == tmNo && r.Start != null).ToList();
			var result = ans.State("Result", "Mode", "Tm", "GetReplaySummaryList");
			result["NewReplaySummaryList"] = replays.OrderByDescending(r => r.Id).Take(10).Select((r, i) => new { r, i }).ToDictionary(x => (x.i + 1).ToString(), x => (object)TmReplaySummary(req.Player, x.r));
			result["BestEpReplaySummaryList"] = replays.OrderByDescending(r => r.Match.SelfEp).ThenBy(r => r.Id).Take(10).Select((r, i) => new { r, i }).ToDictionary(x => (x.i + 1).ToString(), x => (object)TmReplaySummary(req.Player, x.r));
			KeyValuePair<Player, Player.TmRecord> top = TmRanking(tmNo).FirstOrDefault();
			TmReplay best = replays.Where(r => r.Player == top.Key).OrderByDescending(r => r.Match.SelfEp).FirstOrDefault();
			if (best != null)
			{
				result["TopUserReplay"] = TmReplaySummary(req.Player, best);
			}
		}

		/// <summary>a replay: the start answer of the match it keeps, to be played again as it was (same teams, same seed)</summary>
		[Command("mode.tm.ReplayMatch")]
		private void TmReplayMatch(Request req, Answer ans)
		{
			TmReplay r = _tmReplays.FirstOrDefault(x => x.Id == (ulong)req.Long("MatchReplayId") && x.TmNo == (uint)req.Long("TmNo") && x.Start != null);
			if (r == null)
			{
				throw new CommandError(400, "REPLAY_NOT_FOUND");
			}
			ans.State("Result")["StartMatch"] = r.Start;
		}

		/// <summary>the reward gacha, once a tournament for an entered player: one card of a rarity up to the gacha's level</summary>
		[Command("mode.tm.DoGacha")]
		private void TmDoGacha(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.TmRecord rec;
			if (!p.TmRecords.TryGetValue((uint)req.Long("TmNo"), out rec) || rec.Start != VsTermStart(NowJst()))
			{
				throw new CommandError(400, "NOT_ENTERED");
			}
			if (rec.GachaDone)
			{
				throw new CommandError(400, "ALREADY_EXECUTED");
			}
			if (p.Cards.Count > p.CardMax)
			{
				throw new CommandError(400, "CARD_BOX_FULL");
			}
			uint level = TmGachaLevel(p, (uint)req.Long("TmNo"), rec);
			List<int> pool = _master["MasterCard"].Rows.Keys.Where(id => id != 0 && Rarity((uint)id) <= level).ToList();
			uint cardId = (uint)pool[_random.Next(pool.Count)];
			bool isNew = !p.CardsHad.Contains(cardId);
			Player.Card card = p.AddCard(cardId);
			rec.GachaDone = true;
			ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
			Master.Table rarity = _master["MasterCardRarity"];
			var disp = ans.State("Result", "Mode", "Tm", "DoGacha", "GachaDisp");
			disp["GachaId"] = 0;
			disp["ShootBallId"] = ULong(rarity, (int)Rarity(cardId), "ball_id");
			disp["TargetIndex"] = 0;
			disp["RetryCnt"] = 0;
			ans.State("Result", "Mode", "Tm", "DoGacha", "GachaDisp", "GachaResults")["0"] = new Dictionary<string, object>
			{
				{ "Index", 0 }, { "Reward", new Dictionary<string, object> { { "RewardCat1", 3 }, { "RewardCat2", cardId }, { "RewardCat3", 0 }, { "RewardValue", 1 } } },
				{ "UserCardId", card.UserCardId }, { "Card", card.State() }, { "IsNew", isNew },
			};
			TmTaikaiState(p, ans, rec.TmId);
		}
	}
}
