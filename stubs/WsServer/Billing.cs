// Stand-in for the game server: the PB store (billing.*) and mode.store.ExtendCardBox. The products, the player's age
// class and monthly payment limit, a nonce for a purchase before the store's payment. A receipt is never taken as paid
// (so the month's payments stay 0): the stand-in reaches no store that could verify it, so billing.Complete answers it unverified and gives
// nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WsServer
{
	public sealed partial class Player
	{
		/// <summary>PBStorePurchase.AGE_STATE (0: not registered)</summary>
		public int Age;
	}

	public sealed partial class Server
	{
		/// <summary>the products: purchase id, product id, price (yen), name, paid PB, free PB, buy limit (0: none)</summary>
		private static readonly object[][] Products =
		{
			new object[] { 1u, "ws.pb.0001", 120u, "PB x5", 5u, 0u, 0 },
			new object[] { 2u, "ws.pb.0002", 600u, "PB x25", 25u, 1u, 0 },
			new object[] { 3u, "ws.pb.0003", 1200u, "PB x52", 50u, 2u, 1 },
		};

		/// <summary>monthly payment limit by age class (0: none): under 16, 16-19, adult</summary>
		private static readonly uint[] PaymentLimits = { 0, 5000, 10000, 0 };

		/// <summary>PB taken to extend the card box, cards it adds, the largest box (CSDEF)</summary>
		private const uint CardBoxExtendPb = 5;
		private const uint CardBoxExtendNum = 5;
		private const uint CardBoxMax = 300;

		[Command("billing.GetPurchases")]
		private void GetPurchases(Request req, Answer ans)
		{
			var purchases = ans.State("Result", "Billing", "GetPurchases", "Purchases");
			foreach (object[] pr in Products)
			{
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["PurchaseId"] = pr[0];
				item["ProductId"] = pr[1];
				item["Price"] = pr[2].ToString();
				item["Currency"] = "JPY";
				item["Name"] = pr[3];
				item["Description"] = pr[3];
				item["IconId"] = pr[0];
				item["Priority"] = (int)(uint)pr[0];
				item["Kind"] = 0;
				item["LimitNum"] = pr[6];
				item["VmAmounts"] = pr[4];
				item["VmAmountsFree"] = pr[5];
				item["StartTime"] = "2026-01-01 00:00:00";
				item["EndTime"] = "2099-01-01 00:00:00";
				item["PurchaseCnt"] = 0;
				purchases[purchases.Count.ToString()] = item;
			}
			BillingUser(req.Player, ans.State("Result", "Billing", "GetPurchases", "User"));
		}

		[Command("billing.SetUserAge")]
		private void SetUserAge(Request req, Answer ans)
		{
			int age = (int)req.Long("age");
			if (age < 1 || age >= PaymentLimits.Length)
			{
				throw new CommandError(400, "INVALID_PARAM");
			}
			req.Player.Age = age;
		}

		/// <summary>whether the product may be bought: age class registered and the month's limit not passed</summary>
		[Command("billing.VerifyCanBuy")]
		private void VerifyCanBuy(Request req, Answer ans)
		{
			Player p = req.Player;
			object[] product = ProductOf((uint)req.Long("purchase_id"));
			uint limit = PaymentLimits[p.Age];
			var result = ans.State("Result", "Billing", "VerifyCanBuy");
			result["IsRegistedAge"] = p.Age != 0;
			result["CanBuy"] = p.Age != 0 && (limit == 0 || (uint)product[2] <= limit);
			BillingUser(p, ans.State("Result", "Billing", "VerifyCanBuy", "User"));
		}

		/// <summary>registers a purchase before the store's payment: its nonce</summary>
		[Command("billing.Regist")]
		private void RegistPurchase(Request req, Answer ans)
		{
			ProductOf((uint)req.Long("purchase_id"));
			ans.State("Result", "Billing", "Regist", "BillingState")["Nonce"] = NewKey();
		}

		/// <summary>a receipt from the store: not verifiable here, so nothing is given (IabError -1: the client keeps the purchase unconsumed)</summary>
		[Command("billing.Complete")]
		private void Complete(Request req, Answer ans)
		{
			ans.State("Result", "Billing", "Complete")["IabError"] = -1;
			BillingUser(req.Player, ans.State("Result", "Billing", "Complete", "User"));
		}

		/// <summary>more room in the card box for PB</summary>
		[Command("mode.store.ExtendCardBox")]
		private void ExtendCardBox(Request req, Answer ans)
		{
			Player p = req.Player;
			if (p.CardMax >= CardBoxMax)
			{
				throw new CommandError(400, "CARD_BOX_MAX");
			}
			TakePb(p, CardBoxExtendPb);
			p.CardMax = Math.Min(CardBoxMax, p.CardMax + CardBoxExtendNum);
			ans.State("User")["Pb"] = p.Pb;
			ans.State("User")["CardMax"] = p.CardMax;
		}

		private static object[] ProductOf(uint purchaseId)
		{
			object[] product = Products.FirstOrDefault(pr => (uint)pr[0] == purchaseId);
			if (product == null)
			{
				throw new CommandError(400, "PRODUCT_NOT_FOUND");
			}
			return product;
		}

		private static void BillingUser(Player p, Dictionary<string, object> user)
		{
			user["Age"] = p.Age;
			user["PaymentTotal"] = 0;
			user["PaymentLimit"] = PaymentLimits[p.Age];
		}
	}
}
