// Stand-in for the game server: the gachas on offer (Mode.Gacha of the home data) and mode.gacha.DoGacha. A draw takes
// its cost (PB, paid PB only (a part of PB; none is ever paid here, see Billing.cs), or gacha tickets: MasterGacha) and gives MasterGacha.card_num cards, each drawn from the
// lottery rows that apply to the draw (MasterGachaLottery by gacha and counter, as the client's GachaCommon picks them);
// a lottery row's cards are the MasterRewardProb rows of the group of its id, weighted by reward_prob_1.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		public uint PaidPb;
		public uint GachaTicket;

		public sealed class GachaCounter
		{
			public uint PlayCnt;
			public uint FirstLotteryCnt;
			public uint LotteryCnt;
			public uint ResetCnt;
		}

		/// <summary>draws by gacha id</summary>
		public readonly Dictionary<uint, GachaCounter> GachaCounters = new Dictionary<uint, GachaCounter>();

		public GachaCounter GachaOf(uint gachaId)
		{
			GachaCounter c;
			if (!GachaCounters.TryGetValue(gachaId, out c))
			{
				c = GachaCounters[gachaId] = new GachaCounter();
			}
			return c;
		}
	}

	public sealed partial class Server
	{
		/// <summary>the server's gacha schedule: gacha id, priority, plate type (GachaMenuPlateItemObj.PlateType), start, end</summary>
		private static readonly object[][] GachaSchedule =
		{
			new object[] { 1u, 10u, "Normal", "2026-01-01 00:00:00", "2099-01-01 00:00:00" },
			new object[] { 2u, 10u, "Normal", "2026-01-01 00:00:00", "2099-01-01 00:00:00" },
			new object[] { 3u, 5u, "Normal", "2026-01-01 00:00:00", "2099-01-01 00:00:00" },
		};

		/// <summary>adds the gachas running now and the player's counts to the answer (Mode.Gacha.Gachas)</summary>
		private void GachaState(Player p, Answer ans, params uint[] only)
		{
			foreach (object[] g in GachaSchedule.Where(g => only.Length == 0 || only.Contains((uint)g[0])))
			{
				Player.GachaCounter c = p.GachaOf((uint)g[0]);
				var state = ans.State("Mode", "Gacha", "Gachas", g[0].ToString());
				state["GachaId"] = g[0];
				state["Priority"] = g[1];
				state["PlateType"] = g[2];
				state["StartDt"] = g[3];
				state["EndDt"] = g[4];
				state["PlayCnt"] = c.PlayCnt;
				state["FirstLotteryCnt"] = c.FirstLotteryCnt;
				state["LotteryCnt"] = c.LotteryCnt;
				state["ResetCnt"] = c.ResetCnt;
			}
		}

		[Command("mode.gacha.DoGacha")]
		private void DoGacha(Request req, Answer ans)
		{
			Player p = req.Player;
			uint gachaId = (uint)req.Long("GachaId");
			Master.Table gacha = _master["MasterGacha"];
			object[] sched = GachaSchedule.FirstOrDefault(g => (uint)g[0] == gachaId);
			DateTime now = NowJst();
			if (sched == null || !gacha.Rows.ContainsKey((int)gachaId) || now < Date((string)sched[3]) || Date((string)sched[4]) <= now)
			{
				throw new CommandError(400, "GACHA_NOT_OPEN");
			}
			Player.GachaCounter counter = p.GachaOf(gachaId);
			uint maxPlay = (uint)ULong(gacha, (int)gachaId, "max_play_count");
			if (maxPlay != 0 && counter.PlayCnt >= maxPlay)
			{
				throw new CommandError(400, "GACHA_PLAY_LIMIT");
			}
			if (p.Cards.Count > p.CardMax)
			{
				throw new CommandError(400, "CARD_BOX_FULL");
			}

			// the cost: tickets, or PB (a gacha for paid PB only takes paid PB; else free PB first)
			bool ticket = req.Bool("UseGachaTicket");
			bool paidOnly = gacha.Get((int)gachaId, "is_only_paid_pb") == "1";
			uint cost = (uint)ULong(gacha, (int)gachaId, ticket ? "gacha_ticket_consume_num" : "consume_num");
			if (ticket ? cost == 0 || p.GachaTicket < cost : paidOnly ? p.PaidPb < cost : p.Pb < cost)
			{
				throw new CommandError(400, ticket ? "NOT_ENOUGH_TICKET" : "NOT_ENOUGH_PB");
			}

			DrawGacha(p, gachaId, true, ans);
			if (ticket)
			{
				p.GachaTicket -= cost;
			}
			else
			{
				p.PaidPb -= paidOnly ? cost : 0;
				TakePb(p, cost);
			}
			ans.State("User")["Pb"] = p.Pb;
			ans.State("User")["PaidPb"] = p.PaidPb;
			ans.State("User")["GachaTicket"] = p.GachaTicket;
		}

		/// <summary>draws the cards of gacha gachaId for p into the answer (Result.Mode.Gacha.DoGacha.GachaDisp); only when write
		/// are the cards given and the draw counted</summary>
		private void DrawGacha(Player p, uint gachaId, bool write, Answer ans)
		{
			Master.Table gacha = _master["MasterGacha"];
			Player.GachaCounter counter = p.GachaOf(gachaId);
			uint cardNum = (uint)ULong(gacha, (int)gachaId, "card_num");
			// the lottery rows of this draw: the first-time rows of the next first-time count while there are any, else the
			// rows of the next count (as the plate shows them), and their cards
			Master.Table lottery = _master["MasterGachaLottery"];
			Master.Table prob = _master["MasterRewardProb"];
			Func<bool, uint, List<string>> rowsOf = (first, cnt) => lottery.Rows.Keys.Where(id => lottery.Get(id, "gacha_id") == gachaId.ToString()
				&& (lottery.Get(id, "is_first_counter") == "1") == first && ULong(lottery, id, "lottery_counter_value") == cnt + 1).Select(id => id.ToString()).ToList();
			List<string> groups = rowsOf(true, counter.FirstLotteryCnt);
			bool firstTime = groups.Count > 0;
			if (!firstTime)
			{
				groups = rowsOf(false, counter.LotteryCnt);
			}
			List<int> pool = prob.Rows.Keys.Where(id => groups.Contains(prob.Get(id, "reward_prob_group_id")) && prob.Get(id, "reward_cat_1_id") == "3").ToList();
			ulong total = (ulong)pool.Sum(id => (long)ULong(prob, id, "reward_prob_1"));
			if (total == 0)
			{
				throw new CommandError(500, "GACHA_NO_LOTTERY");
			}

			var disp = ans.State("Result", "Mode", "Gacha", "DoGacha", "GachaDisp");
			var results = ans.State("Result", "Mode", "Gacha", "DoGacha", "GachaDisp", "GachaResults");
			uint bestRarity = 0;
			int target = 0;
			for (int i = 0; i < cardNum; i++)
			{
				ulong pick = (ulong)(_random.NextDouble() * total);
				int row = pool.First(id =>
				{
					ulong w = ULong(prob, id, "reward_prob_1");
					if (pick < w)
					{
						return true;
					}
					pick -= w;
					return false;
				});
				uint cardId = uint.Parse(prob.Get(row, "reward_cat_2_id"));
				bool isNew = !p.CardsHad.Contains(cardId);
				Player.Card card = write ? p.AddCard(cardId) : new Player.Card { CardId = cardId, BirthDt = NowJst() };
				if (write)
				{
					ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
				}
				if (Rarity(cardId) > bestRarity)
				{
					bestRarity = Rarity(cardId);
					target = i;
				}
				Dictionary<string, object> result = new Dictionary<string, object>();
				result["Index"] = i;
				result["Reward"] = new Dictionary<string, object> { { "RewardCat1", 3 }, { "RewardCat2", cardId }, { "RewardCat3", 0 }, { "RewardValue", 1 } };
				result["UserCardId"] = card.UserCardId;
				result["Card"] = card.State();
				result["IsNew"] = isNew;
				results[i.ToString()] = result;
			}

			// the balls the play shows: one per rarity, the shot one that of the best card
			Master.Table rarity = _master["MasterCardRarity"];
			disp["GachaId"] = gachaId;
			disp["ShootBallId"] = ULong(rarity, (int)bestRarity, "ball_id");
			disp["TargetIndex"] = target;
			var balls = ans.State("Result", "Mode", "Gacha", "DoGacha", "GachaDisp", "Balls");
			foreach (int r in rarity.Rows.Keys)
			{
				balls[r.ToString()] = new Dictionary<string, object> { { "BallId", ULong(rarity, r, "ball_id") }, { "Prob", 100 / rarity.Rows.Count } };
			}
			disp["RetryCnt"] = 0;
			if (!write)
			{
				return;
			}

			// the counters: the lottery counter goes back as MasterGacha's reset category says (CSDEF.GACHA.COUNTER_RESET_CAT)
			counter.PlayCnt++;
			if (firstTime)
			{
				counter.FirstLotteryCnt++;
			}
			else
			{
				counter.LotteryCnt++;
			}
			uint last = (uint)ULong(gacha, (int)gachaId, "lottery_counter_last_value");
			string reset = gacha.Get((int)gachaId, "lottery_counter_reset_cat");
			if (!firstTime && last != 0 && counter.LotteryCnt >= last && reset != "0")
			{
				uint lap = Math.Max(1u, (uint)ULong(gacha, (int)gachaId, "count_per_lap"));
				counter.LotteryCnt = reset == "1" ? last - 1 : reset == "2" ? last - lap : 0;
				counter.ResetCnt += reset == "3" ? 1u : 0u;
			}
			GachaState(p, ans, gachaId);
		}
	}
}
