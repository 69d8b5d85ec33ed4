// Stand-in for the game server: the player's items, store coins, rare points and GP/BP, a new team's starting
// goods (squad, stamps, items, coins, money), and the user.SellItem / user.UseRecoveryItem commands (MasterItemRecovery, MasterItemCardExp,
// MasterItemSkillMaterial).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WsServer
{
	/// <summary>item categories (CSDEF.ITEM.CATE)</summary>
	public enum ItemCat
	{
		Recovery = 1,
		SpSkillMaterial = 2,
		CardExp = 3,
	}

	public sealed partial class Player
	{
		/// <summary>item counts by category, then item id</summary>
		public readonly SortedDictionary<uint, SortedDictionary<uint, uint>> Items = new SortedDictionary<uint, SortedDictionary<uint, uint>>();
		/// <summary>coins by coin store id</summary>
		public readonly SortedDictionary<uint, uint> StoreCoins = new SortedDictionary<uint, uint>();
		public uint RarePt;
		/// <summary>GP and BP as last set, and when (MinValue: never set, so full)</summary>
		public uint Gp;
		public DateTime GpAt = DateTime.MinValue;
		public uint Bp;
		public DateTime BpAt = DateTime.MinValue;

		public uint ItemNum(uint cat, uint id)
		{
			uint num;
			return Items.ContainsKey(cat) && Items[cat].TryGetValue(id, out num) ? num : 0;
		}

		public void GiveItem(uint cat, uint id, uint num)
		{
			if (!Items.ContainsKey(cat))
			{
				Items[cat] = new SortedDictionary<uint, uint>();
			}
			Items[cat][id] = ItemNum(cat, id) + num;
		}

		public void TakeItem(uint cat, uint id, uint num)
		{
			if (ItemNum(cat, id) < num)
			{
				throw new CommandError(400, "NOT_ENOUGH_ITEM");
			}
			Items[cat][id] -= num;
		}

		/// <summary>GP (or BP) now: one point back each interval up to max, never lowered</summary>
		public static uint NowPoint(uint value, DateTime at, uint max, int intervalSec)
		{
			if (at == DateTime.MinValue)
			{
				return max;
			}
			long add = (long)((Server.NowJst() - at).TotalSeconds / intervalSec);
			return add > 0 && value < max ? (uint)Math.Min(max, value + add) : value;
		}

		public void AddItemState(Dictionary<string, object> user)
		{
			user["Items"] = Items.ToDictionary(c => c.Key.ToString(), c => (object)c.Value.ToDictionary(i => i.Key.ToString(),
				i => (object)new Dictionary<string, object> { { "ItemCatId", c.Key }, { "ItemId", i.Key }, { "ItemNum", i.Value } }));
		}

		public void AddStoreCoinState(Dictionary<string, object> user)
		{
			user["StoreCoins"] = StoreCoins.ToDictionary(c => c.Key.ToString(), c => (object)new Dictionary<string, object> { { "StoreId", c.Key }, { "Coin", c.Value } });
		}

		private void AddInventoryState(Dictionary<string, object> user, Master master)
		{
			AddCardState(user);
			AddItemState(user);
			AddStoreCoinState(user);
			AddStampState(user);
			user["RarePt"] = RarePt;
			AddPointState(user);
		}

		public void AddPointState(Dictionary<string, object> user)
		{
			if (GpAt != DateTime.MinValue)
			{
				user["GpLastUpdated"] = Gp;
				user["GpLastUpdatedDt"] = Server.DateText(GpAt);
			}
			if (BpAt != DateTime.MinValue)
			{
				user["BpLastUpdated"] = Bp;
				user["BpLastUpdatedDt"] = Server.DateText(BpAt);
			}
		}
	}

	/// <summary>reading the request's arrays and flags (JsonUtility writes arrays as lists, bools as true/false)</summary>
	public static class RequestValues
	{
		public static ulong[] ULongs(this Request req, string key)
		{
			object v;
			return req.Params.TryGetValue(key, out v) && v is List<object> ? ((List<object>)v).Select(o => Convert.ToUInt64(o, CultureInfo.InvariantCulture)).ToArray() : new ulong[0];
		}

		public static uint[] UInts(this Request req, string key)
		{
			return req.ULongs(key).Select(n => (uint)n).ToArray();
		}

		public static bool Bool(this Request req, string key)
		{
			object v;
			return req.Params.TryGetValue(key, out v) && v is bool && (bool)v;
		}
	}

	public sealed partial class Server
	{
		private const int GpIntervalSec = 5 * 60;
		private const int BpIntervalSec = 30 * 60;

		/// <summary>a new team's goods: its squad, an SP match unlock item, some of each item, coins of each coin store, money and free PB</summary>
		private void GiveStarter(Player p)
		{
			GiveSquad(p);
			GiveStamps(p);
			p.GiveItem(SpUnlockItemCat, SpUnlockItemId, 1);
			foreach (ItemCat cat in Enum.GetValues(typeof(ItemCat)))
			{
				foreach (int id in _master[ItemTable(cat)].Rows.Keys)
				{
					p.GiveItem((uint)cat, (uint)id, 5);
				}
			}
			foreach (int id in _master["MasterCoinStore"].Rows.Keys)
			{
				p.StoreCoins[(uint)id] = 100;
			}
			p.Money += 10000;
			p.Pb += 300;
		}

		private static string ItemTable(ItemCat cat)
		{
			return cat == ItemCat.Recovery ? "MasterItemRecovery" : cat == ItemCat.SpSkillMaterial ? "MasterItemSkillMaterial" : "MasterItemCardExp";
		}

		/// <summary>sells items at their price (recovery items have none and are not sold)</summary>
		[Command("user.SellItem")]
		private void SellItem(Request req, Answer ans)
		{
			Player p = req.Player;
			uint cat = (uint)req.Long("ItemCat");
			uint id = (uint)req.Long("ItemId");
			uint num = (uint)req.Long("ItemNum");
			Master.Table table = _master[ItemTable((ItemCat)cat)];
			if (cat == (uint)ItemCat.Recovery || !Enum.IsDefined(typeof(ItemCat), (int)cat) || !table.Rows.ContainsKey((int)id) || num == 0)
			{
				throw new CommandError(400, "ITEM_NOT_SELLABLE");
			}
			p.TakeItem(cat, id, num);
			p.AddMoney(ulong.Parse(table.Get((int)id, "price")) * num);
			p.AddItemState(ans.State("User"));
			ans.State("User")["Money"] = p.Money;
		}

		/// <summary>restores GP or BP by a rate of the max or a fixed value; refused once the value passes twice the max</summary>
		[Command("user.UseRecoveryItem")]
		private void UseRecoveryItem(Request req, Answer ans)
		{
			Player p = req.Player;
			uint id = (uint)req.Long("ItemId");
			uint num = Math.Max(1u, (uint)req.Long("ItemNum"));
			Master.Table table = _master["MasterItemRecovery"];
			if (!table.Rows.ContainsKey((int)id))
			{
				throw new CommandError(400, "ITEM_NOT_FOUND");
			}
			bool gp = table.Get((int)id, "recovery_param_cat") == "1";
			uint max = gp ? (uint)p.UserState(_master)["GpMax"] : p.BpMax;
			uint now = gp ? Player.NowPoint(p.Gp, p.GpAt, max, GpIntervalSec) : Player.NowPoint(p.Bp, p.BpAt, max, BpIntervalSec);
			uint value = uint.Parse(table.Get((int)id, "recovery_value"));
			uint add = (table.Get((int)id, "recovery_value_cat") == "1" ? max * value / 100 : value) * num;
			var result = ans.State("Result", "User", "UseRecoveryItem");
			if (now > max * 2)
			{
				result["IsRecovery"] = false;
				result["RecoveryStatus"] = 2;
				return;
			}
			p.TakeItem((uint)ItemCat.Recovery, id, num);
			if (gp)
			{
				p.Gp = now + add;
				p.GpAt = NowJst();
			}
			else
			{
				p.Bp = Math.Min(max, now + add);
				p.BpAt = NowJst();
			}
			result["IsRecovery"] = true;
			result["RecoveryStatus"] = 0;
			p.AddItemState(ans.State("User"));
			p.AddPointState(ans.State("User"));
		}
	}
}
