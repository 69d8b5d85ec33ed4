// Stand-in for the game server: the developer commands (debug.user.*, debug.match.*, debug.gacha.*) that the debug
// overlay, the match tools and the EvleraGacha scene send. debug.match answers from the matches that match.EndMatch recorded (Match.cs) and the teams the
// players hold; a log id is the user id * 10000 + the match id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Server
	{
		private const int LogIdUnit = 10000;
		/// <summary>the matches one GetEndMatchInfo answers (the match_simulator reads keys "0" to "4")</summary>
		private const int EndMatchInfoMax = 5;

		[Command("debug.user.HealGpFull")]
		private void HealGpFull(Request req, Answer ans)
		{
			req.Player.Gp = GpMax(req.Player);
			req.Player.GpAt = NowJst();
			req.Player.AddPointState(ans.State("User"));
		}

		[Command("debug.user.HealBpFull")]
		private void HealBpFull(Request req, Answer ans)
		{
			req.Player.Bp = req.Player.BpMax;
			req.Player.BpAt = NowJst();
			req.Player.AddPointState(ans.State("User"));
		}

		/// <summary>takes the GP and BP asked for (refused when the player has less)</summary>
		[Command("debug.user.ConsumeGpBp")]
		private void ConsumeGpBp(Request req, Answer ans)
		{
			Player p = req.Player;
			uint bp = Player.NowPoint(p.Bp, p.BpAt, p.BpMax, BpIntervalSec);
			if (bp < req.Long("Bp"))
			{
				throw new CommandError(400, "NOT_ENOUGH_BP");
			}
			TakeGp(p, (uint)req.Long("Gp"));
			p.Bp = bp - (uint)req.Long("Bp");
			p.BpAt = NowJst();
			p.AddPointState(ans.State("User"));
		}

		[Command("debug.user.AddExp")]
		private void DebugAddExp(Request req, Answer ans)
		{
			AddUserExp(req.Player, (uint)Math.Max(0, req.Long("AddValue")));
			ans.GameState["User"] = req.Player.UserState(_master);
		}

		[Command("debug.user.AddPb")]
		private void DebugAddPb(Request req, Answer ans)
		{
			req.Player.Pb = (uint)Math.Max(0, Math.Min(99999, req.Player.Pb + req.Long("AddValue")));
			ans.State("User")["Pb"] = req.Player.Pb;
		}

		[Command("debug.user.AddMoney")]
		private void DebugAddMoney(Request req, Answer ans)
		{
			req.Player.Money = (uint)Math.Max(0, req.Player.Money + req.Long("AddValue"));
			Grant(req.Player, 2, 0, 0, 0, ans);
		}

		[Command("debug.user.AddCard")]
		private void DebugAddCard(Request req, Answer ans)
		{
			if (!_master["MasterCard"].Rows.ContainsKey((int)req.Long("CardId")))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			Grant(req.Player, 3, (uint)req.Long("CardId"), 0, 1, ans);
		}

		[Command("debug.user.AddItem")]
		private void DebugAddItem(Request req, Answer ans)
		{
			Grant(req.Player, 4, (uint)req.Long("ItemCatId"), (uint)req.Long("ItemId"), (uint)req.Long("Num"), ans);
		}

		[Command("debug.user.AddReward")]
		private void DebugAddReward(Request req, Answer ans)
		{
			Grant(req.Player, (uint)req.Long("RewardCat1"), (uint)req.Long("RewardCat2"), (uint)req.Long("RewardCat3"), (uint)req.Long("Num"), ans);
		}

		/// <summary>a draw of a gacha of the master as mode.gacha.DoGacha draws it, for no cost; the cards given and the draw counted
		/// only when IsWrite</summary>
		[Command("debug.gacha.DoDebugGacha")]
		private void DoDebugGacha(Request req, Answer ans)
		{
			if (!_master["MasterGacha"].Rows.ContainsKey((int)req.Long("GachaId")))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			DrawGacha(req.Player, (uint)req.Long("GachaId"), req.Bool("IsWrite"), ans);
		}

		/// <summary>the deck of a player as the home team of a match start (Result.StartMatch.HomeTeam)</summary>
		[Command("debug.match.GetHomeTeamInfo")]
		private void GetHomeTeamInfo(Request req, Answer ans)
		{
			Player p = _byPlayerId.Values.FirstOrDefault(o => o.UserId == (ulong)req.Long("UserId"));
			if (p == null || !p.Decks.ContainsKey((uint)req.Long("DeckId")))
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			ans.State("Result", "StartMatch")["HomeTeam"] = UserTeam(p, (uint)req.Long("DeckId"), req.Long("UniformSide"));
		}

		/// <summary>the last ended matches of a player of one match type (MatchCategoryId), newest first</summary>
		[Command("debug.match.GetEndMatchInfo")]
		private void GetEndMatchInfo(Request req, Answer ans)
		{
			Player p = _byPlayerId.Values.FirstOrDefault(o => o.UserId == (ulong)req.Long("UserId"));
			IEnumerable<Player.Match> matches = p == null ? Enumerable.Empty<Player.Match>() : p.Matches.Where(m => m.Ended && m.Type == req.Long("MatchCategoryId"));
			int n = 0;
			foreach (Player.Match m in matches.Reverse().Take(EndMatchInfoMax))
			{
				ans.Result[(n++).ToString()] = EndMatchInfo(p, m);
			}
		}

		[Command("debug.match.GetEndMatchInfoById")]
		private void GetEndMatchInfoById(Request req, Answer ans)
		{
			long logId = req.Long("LogId");
			Player p = _byPlayerId.Values.FirstOrDefault(o => o.UserId == (ulong)(logId / LogIdUnit));
			Player.Match match = p == null ? null : p.Matches.FirstOrDefault(m => m.Ended && m.MatchId == logId % LogIdUnit);
			if (match == null)
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			ans.Result["0"] = EndMatchInfo(p, match);
		}

		private static Dictionary<string, object> EndMatchInfo(Player p, Player.Match m)
		{
			return new Dictionary<string, object>
			{
				{ "LogId", p.UserId * LogIdUnit + m.MatchId }, { "UserId", p.UserId }, { "MatchCategoryId", m.Type },
				{ "StartMatchConf", m.StartMatchConf }, { "BattleResult", m.BattleResult },
			};
		}
	}
}
