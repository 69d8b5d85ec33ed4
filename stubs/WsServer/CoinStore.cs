// Stand-in for the game server: mode.coinstore.BuyCoinStoreItem, exchanging a coin store's coins for the item's
// reward (MasterCoinStoreItem: price, reward, sale period, total/daily/weekly/monthly buy limits).
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		public sealed class BuyCounter
		{
			public uint Total;
			public uint Daily;
			public uint Weekly;
			public uint Monthly;
			public DateTime Last = DateTime.MinValue;
		}

		/// <summary>purchases by coin store item id</summary>
		public readonly Dictionary<uint, BuyCounter> BuyCounters = new Dictionary<uint, BuyCounter>();
	}

	public sealed partial class Server
	{
		[Command("mode.coinstore.BuyCoinStoreItem")]
		private void BuyCoinStoreItem(Request req, Answer ans)
		{
			Player p = req.Player;
			int id = (int)req.Long("CoinStoreItemId");
			uint num = (uint)req.Long("Value");
			Master.Table items = _master["MasterCoinStoreItem"];
			DateTime now = NowJst();
			if (!items.Rows.ContainsKey(id) || num == 0 || now < Date(items.Get(id, "sale_start_dt")) || Date(items.Get(id, "sale_end_dt")) <= now)
			{
				throw new CommandError(400, "NOT_ON_SALE");
			}

			// the periods' counts go back to 0 at the next day, Monday and 1st after the last purchase (as WTTime's boundaries)
			Player.BuyCounter counter;
			if (!p.BuyCounters.TryGetValue((uint)id, out counter))
			{
				counter = p.BuyCounters[(uint)id] = new Player.BuyCounter();
			}
			DateTime last = counter.Last;
			uint daily = now < last.Date.AddDays(1) ? counter.Daily : 0;
			uint weekly = now < last.Date.AddDays(((int)DayOfWeek.Monday - (int)last.DayOfWeek + 6) % 7 + 1) ? counter.Weekly : 0;
			uint monthly = now < new DateTime(last.Year, last.Month, 1).AddMonths(1) ? counter.Monthly : 0;
			string[] limits = { "max_buy_cnt", "max_daily_buy_cnt", "max_weekly_buy_cnt", "max_monthly_buy_cnt" };
			uint[] counts = { counter.Total, daily, weekly, monthly };
			for (int i = 0; i < limits.Length; i++)
			{
				uint max = uint.Parse(items.Get(id, limits[i]));
				if (max != 0 && counts[i] + num > max)
				{
					throw new CommandError(400, "BUY_LIMIT");
				}
			}

			uint storeId = uint.Parse(items.Get(id, "coin_store_id"));
			uint price = uint.Parse(items.Get(id, "price")) * num;
			uint coins;
			p.StoreCoins.TryGetValue(storeId, out coins);
			if (coins < price)
			{
				throw new CommandError(400, "NOT_ENOUGH_COIN");
			}
			if (items.Get(id, "reward_cat1") == "3" && p.Cards.Count + uint.Parse(items.Get(id, "reward_num")) * num > p.CardMax)
			{
				throw new CommandError(400, "CARD_BOX_FULL");
			}
			p.StoreCoins[storeId] = coins - price;
			Grant(p, uint.Parse(items.Get(id, "reward_cat1")), uint.Parse(items.Get(id, "reward_cat2")), uint.Parse(items.Get(id, "reward_cat3")),
				uint.Parse(items.Get(id, "reward_num")) * num, ans);

			counter.Total += num;
			counter.Daily = daily + num;
			counter.Weekly = weekly + num;
			counter.Monthly = monthly + num;
			counter.Last = now;
			var state = ans.State("Mode", "CoinStore", "BuyCounters", id.ToString());
			state["CoinStoreItemId"] = id;
			state["BuyCnt"] = counter.Total;
			state["DailyBuyCnt"] = counter.Daily;
			state["WeeklyBuyCnt"] = counter.Weekly;
			state["MonthlyBuyCnt"] = counter.Monthly;
			state["LastUpdateDt"] = DateText(now);
			p.AddStoreCoinState(ans.State("User"));
		}

		/// <summary>gives a reward (CSDEF.REWARD.CATE: money, card, item, gacha ticket, store coin, rare points, scratch card) and puts what changed in the answer</summary>
		private void Grant(Player p, uint cat1, uint cat2, uint cat3, uint num, Answer ans)
		{
			var user = ans.State("User");
			switch (cat1)
			{
				case 2:
					p.AddMoney(num);
					user["Money"] = p.Money;
					break;
				case 3:
					for (uint i = 0; i < num; i++)
					{
						Player.Card card = p.AddCard(cat2);
						ans.State("User", "Cards")[card.UserCardId.ToString()] = card.State();
					}
					break;
				case 4:
					p.GiveItem(cat2, cat3, num);
					p.AddItemState(user);
					break;
				case 9:
					p.GachaTicket += num;
					user["GachaTicket"] = p.GachaTicket;
					break;
				case 10:
					p.StoreCoins[cat2] = (p.StoreCoins.ContainsKey(cat2) ? p.StoreCoins[cat2] : 0) + num;
					p.AddStoreCoinState(user);
					break;
				case 14:
					p.RarePt += num;
					user["RarePt"] = p.RarePt;
					break;
				case ScratchCardCat:
					MailScratchCard(p, cat2, num, ans);
					break;
				default:
					throw new CommandError(500, "REWARD_NOT_GIVEN");
			}
		}
	}
}
