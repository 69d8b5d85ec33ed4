// Stand-in for the game server: tournament (mode.tm.EnterTaikai, GetNewInfo, EnterMatch, Polling, CancelMatch,
// SetPushNotificationSetting, GetUserHistory). A tournament is held every week (TmNo: the week, as the league's number):
// qualifiers Monday to Friday, finals on the weekend, one period a day. An entered player plays NPC teams of the master
// data (MasterNpc) as in VS mode; TmFinalistWins wins in the qualifiers make him a finalist, and only finalists play the finals.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>the tournaments entered (by TmNo) and this player's record in each</summary>
		public readonly SortedDictionary<uint, TmRecord> TmRecords = new SortedDictionary<uint, TmRecord>();
		public bool TmPushOn = true;
		/// <summary>the deck and uniform of the matching asked for (null: not matching)</summary>
		public Tuple<uint, long> TmEntry;

		public sealed class TmRecord
		{
			public uint TmId;
			public uint Wins;
			public uint WinningStreak;
			public uint TotalEp;
			public readonly Dictionary<DateTime, uint> MatchesByDay = new Dictionary<DateTime, uint>();
		}
	}

	public sealed partial class Server
	{
		private const uint TmFinalistWins = 3;
		private const uint TmConsumeBp = 1;
		private const int TmQualifiersDays = 5;

		private static bool TmFinals(DateTime now)
		{
			return (now - VsTermStart(now)).TotalDays >= TmQualifiersDays;
		}

		private static Dictionary<string, object> TmRange(DateTime start, DateTime end)
		{
			return new Dictionary<string, object> { { "StartDt", DateText(start) }, { "EndDt", DateText(end) } };
		}

		[Command("mode.tm.GetNewInfo")]
		private void TmGetNewInfo(Request req, Answer ans)
		{
			Player p = req.Player;
			DateTime now = NowJst(), start = VsTermStart(now);
			uint tmNo = LeagueNo(now);
			Player.TmRecord rec;
			p.TmRecords.TryGetValue(tmNo, out rec);
			var tm = ans.State("Mode", "Tm");
			tm["isReleased"] = true;
			tm["PollingIntervalSec"] = tm["PollingIntervalSecForNewInfo"] = 1;
			uint tmId = req.Long("TmId") != 0 ? (uint)req.Long("TmId") : 1;
			var taikai = ans.State("Mode", "Tm", "Taikais", tmId.ToString());
			taikai["TmId"] = tmId;
			taikai["TmNo"] = tmNo;
			taikai["Day"] = (uint)(now - start).TotalDays + 1;
			taikai["Period"] = 1;
			taikai["PeriodStartDt"] = DateText(now.Date);
			taikai["PeriodEndDt"] = DateText(now.Date.AddDays(1));
			taikai["PeriodMinutes"] = 24 * 60;
			taikai["TmState"] = TmFinals(now) ? 5 : 2;
			taikai["QualifiersSchedule"] = TmRange(start, start.AddDays(TmQualifiersDays));
			taikai["FinalsSchedule"] = TmRange(start.AddDays(TmQualifiersDays), start.AddDays(7));
			taikai["AllSchedule"] = TmRange(start, start.AddDays(7));
			var user = ans.State("Mode", "Tm", "Taikais", tmId.ToString(), "User");
			uint today;
			user["Entered"] = rec != null;
			user["ConsumeBp"] = TmConsumeBp;
			user["TodayMatchCnt"] = rec != null && rec.MatchesByDay.TryGetValue(now.Date, out today) ? today : 0;
			user["WinningStreak"] = rec != null ? rec.WinningStreak : 0;
			user["IsFinalist"] = rec != null && rec.Wins >= TmFinalistWins;
			user["PushNotifictionOn"] = p.TmPushOn;
		}

		/// <summary>enters this week's tournament, during its qualifiers only, once</summary>
		[Command("mode.tm.EnterTaikai")]
		private void TmEnterTaikai(Request req, Answer ans)
		{
			Player p = req.Player;
			uint tmNo = LeagueNo(NowJst());
			if ((uint)req.Long("TmNo") != tmNo || TmFinals(NowJst()))
			{
				throw new CommandError(400, "OUT_OF_PERIOD");
			}
			if (p.TmRecords.ContainsKey(tmNo))
			{
				throw new CommandError(400, "ALREADY_ENTERED");
			}
			p.TmRecords[tmNo] = new Player.TmRecord { TmId = (uint)req.Long("TmId") };
			TmGetNewInfo(req, ans);
		}

		[Command("mode.tm.SetPushNotificationSetting")]
		private void TmSetPushNotificationSetting(Request req, Answer ans)
		{
			req.Player.TmPushOn = req.Bool("Enabled");
		}

		/// <summary>asks for a match: an entered player, in the finals a finalist, with the BP</summary>
		[Command("mode.tm.EnterMatch")]
		private void TmEnterMatch(Request req, Answer ans)
		{
			Player p = req.Player;
			Player.TmRecord rec;
			if (!p.TmRecords.TryGetValue((uint)req.Long("TmNo"), out rec) || (uint)req.Long("TmNo") != LeagueNo(NowJst()))
			{
				throw new CommandError(400, "NOT_ENTERED");
			}
			if (TmFinals(NowJst()) && rec.Wins < TmFinalistWins)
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

		/// <summary>the match asked for starts against an NPC team that follows the player's wins; without one the matching has failed</summary>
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
			StartMatch(p, ans, 12, (uint)req.Long("TmNo"), p.TmEntry.Item1, p.TmEntry.Item2, (uint)npcs[(int)rec.Wins % npcs.Count], 0, 0, 0, 0);
			p.TmEntry = null;
			TakeBp(p, TmConsumeBp);
			uint today;
			rec.MatchesByDay.TryGetValue(NowJst().Date, out today);
			rec.MatchesByDay[NowJst().Date] = today + 1;
			polling["IsMatchingFailed"] = false;
			polling["RivalUserId"] = 0;
			polling["MatchRoomId"] = "tm-" + p.UserId + "-" + p.CurrentMatch.MatchId;
			p.AddPointState(ans.State("User"));
		}

		[Command("mode.tm.CancelMatch")]
		private void TmCancelMatch(Request req, Answer ans)
		{
			req.Player.TmEntry = null;
		}

		/// <summary>the tournament part of EndMatch: the win counts and the winning streak, the EP adds up</summary>
		private void TmEndMatch(Player p, Player.Match m)
		{
			Player.TmRecord rec;
			if (!p.TmRecords.TryGetValue(m.ModeId, out rec))
			{
				return;
			}
			bool won = Player.Won(m);
			rec.Wins += won ? 1u : 0;
			rec.WinningStreak = won ? rec.WinningStreak + 1 : 0;
			rec.TotalEp += m.Retired ? 0 : m.SelfEp;
		}

		/// <summary>the tournaments the player entered, newest first</summary>
		[Command("mode.tm.GetUserHistory")]
		private void TmGetUserHistory(Request req, Answer ans)
		{
			Player p = req.Player;
			DateTime first = VsTermStart(NowJst()).AddDays(-7 * (LeagueNo(NowJst()) - 1));
			Dictionary<string, object> histories = new Dictionary<string, object>();
			int n = 0;
			foreach (KeyValuePair<uint, Player.TmRecord> r in p.TmRecords.Reverse())
			{
				DateTime start = first.AddDays(7 * (r.Key - 1));
				histories[(++n).ToString()] = new Dictionary<string, object>
				{
					{ "Index", n }, { "TmId", r.Value.TmId }, { "TmNo", r.Key }, { "QualifiersStartDt", DateText(start) }, { "FinalsEndDt", DateText(start.AddDays(7)) },
					{ "IsFinalist", r.Value.Wins >= TmFinalistWins }, { "BestRank", 0 }, { "BestTotalEpHiScore", r.Value.TotalEp },
				};
			}
			var history = ans.State("Result", "Mode", "Tm", "GetUserHistory");
			history["UserHistories"] = histories;
			history["BestEpHiScoreOfAll"] = p.TmRecords.Values.Select(r => r.TotalEp).DefaultIfEmpty(0u).Max();
		}
	}
}
