// Stand-in for the in-house in-app billing plug-in (GarvetraCommonIAB): billing that answers unpaid.
// The store lists every product asked for (titled by its id, with no price); every purchase ends
// cancelled by the user, so nothing is ever paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GarvetraCommonIAB
{
	public class Result
	{
		/// <summary>0: success; -1005: cancelled by the user; -1008: billing not set up.</summary>
		public readonly int code;
		private readonly string m_message;

		public Result(int code, string message)
		{
			this.code = code;
			m_message = message;
		}

		public bool isSuccess() { return code == 0; }

		public int getResponse() { return code; }

		public string getMessage() { return m_message; }

		public override string ToString() { return "IabResult: " + code + " " + m_message; }
	}

	public class ProductInfo
	{
		public string productId;
		public string title;
		public string description;
		public float price;
		public string displayedPrice;
		public string currency;
	}

	public class Purchase
	{
		public string productId;
		public string orderId;

		/// <summary>The purchase data as the store gives it (JSON).</summary>
		public string getReceipt()
		{
			return string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\"}}", orderId, productId);
		}
	}

	public class AndroidPurchase : Purchase
	{
		public string developerPayload;
	}

	public class SimpleTuple<T1, T2>
	{
		public T1 First;
		public T2 Second;
	}

	public static class IabDelegate
	{
		public delegate void OnGetItemDetailsFinished(Result result, List<ProductInfo> details);
		public delegate void OnBuyFinishedDelegate(Result result, Purchase purchase);
		public delegate void OnGetInventoryFinished(Result result, List<Purchase> purchases);
		public delegate void OnConsumeFinished(Result result, Purchase purchase);
	}

	/// <summary>The billing service connection; canMakePayment is true once it is (re)started.</summary>
	public class InAppBilling : MonoBehaviour
	{
		internal static bool IsSetUp;

		void Awake()
		{
			Restart();
		}

		public static void Restart()
		{
			IsSetUp = true;
		}
	}

	public static class AndroidIAB
	{
		private const int UserCancelled = -1005;
		private const int NotSetUp = -1008;

		public static bool canMakePayment()
		{
			return InAppBilling.IsSetUp;
		}

		public static void getItemDetails(string[] productIds, IabDelegate.OnGetItemDetailsFinished callback)
		{
			if (!canMakePayment())
			{
				callback(new Result(NotSetUp, "Billing not set up"), new List<ProductInfo>());
				return;
			}
			List<ProductInfo> details = productIds.Select(id => new ProductInfo
			{
				productId = id,
				title = id,
				description = string.Empty,
				price = 0f,
				displayedPrice = string.Empty,
				currency = string.Empty,
			}).ToList();
			callback(new Result(0, "OK"), details);
		}

		public static bool buyItem(ProductInfo product, string developerPayload, IabDelegate.OnBuyFinishedDelegate callback)
		{
			if (!canMakePayment())
			{
				return false;
			}
			callback(new Result(UserCancelled, "User cancelled"), null);
			return true;
		}

		/// <summary>The purchases owned and not yet consumed: none, as nothing is ever paid.</summary>
		public static void getInventory(IabDelegate.OnGetInventoryFinished callback)
		{
			callback(new Result(0, "OK"), new List<Purchase>());
		}

		public static void consumeItem(Purchase purchase, IabDelegate.OnConsumeFinished callback)
		{
			callback(new Result(-8, "Item not owned"), purchase);
		}
	}
}
