/*
 * Shared in-app purchase state and types: a static store-behaviour flag and its IsOn test, age
 * states, dev-setting flags, and StoreItem. StoreItem copies a server purchase record through Set,
 * and IsValid decides whether that product is on sale at a given time.
 */
using GarvetraCommonIAB;
using System;
using UnityEngine;
using Ws;

/// <summary>
/// 仮想通貨購入共通
/// </summary>
public static class PBStorePurchase
{
	public static STORE_BEHAVIOR StoreBehavior
	{
		get { return _storeBehavior; }
		set{ _storeBehavior = value; }
	}
	/// <summary>
	/// Testing for OffLine (0) needs an equality check, because flag &amp; 0 == 0 is always true.
	/// For example, EnableAll.IsOn(EnableStore) is true and EnableStore.IsOn(OffLine) is false.
	/// </summary>
	public static bool IsOn( this STORE_BEHAVIOR flag, STORE_BEHAVIOR bit)
	{
		if( bit == 0)
		{
			return ( flag == STORE_BEHAVIOR.OffLine);
		}
		
		return ( ( flag & bit) == bit);
	}	
	
	private static STORE_BEHAVIOR _storeBehavior = STORE_BEHAVIOR.EnableAll;

	[Flags]
	public enum STORE_BEHAVIOR
	{
		// オフライン
		OffLine					= 0,
		
		// ストアのみ利用
		EnableStore				= ( 1 << 0),
		// コンテンツサーバのみ利用
		EnableContentServer		= ( 1 << 1),
		// ストアとコンテンツサーバの両方を利用
		EnableAll				= ( EnableStore | EnableContentServer), 
	}
	
	public enum AGE_STATE
	{
		/// <summary>
		/// The names come in pairs that share a value, so Kids equals Limited1, Teen equals
		/// Limited2 and Adult equals Unlimited.
		/// </summary>
		Unregistered	= 0,
		Limited1		= 1,
		Kids			= 1,
		Limited2		= 2,
		Teen			= 2,
		Unlimited		= 3,
		Adult			= 3,
	}
	
	public static DEV_SETTING DevSetting
	{
		set
		{
		}
		get
		{
			return (DEV_SETTING)0;
		}
	}
	[Flags]
	public enum DEV_SETTING
	{
		NoVerify			=	( 1 << 1),	// Verifyを行わない
		NoConsume			=	( 1 << 2),
		ForceRegistAge		=	( 1 << 3),
		SkipPayableCheck	=	( 1 << 4),
		SkipPaymentRegist	=	( 1 << 5),
	}
	
	public static bool IsOn(this DEV_SETTING flag, DEV_SETTING bit) { return false; }

	public class StoreItem
	{
		public bool IsForceValid { get; set; }

		public uint PurchaseId { get; set; }
		public string ProductId { get; set; }
		public string Price { get; set; }
		public string Currency { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public uint IconId { get; set; }
		public int Priority { get; set; }
		public int Kind { get; set; }
		public int LimitNum { get; set; }
		public uint PurchaseCnt { get; set; }
		public uint VmAmounts { get; set; }
		public uint VmAmountsFree { get; set; }
		public DateTime StartDt { get; set; }
		public DateTime EndDt { get; set; }
		
		// IAP情報
		public ProductInfo ProductInfo { get; set; }
		
		public bool IsValid()
		{
			return IsValid( WTTime.GetNowJST());
		}

		/// <summary>
		/// Checks run in order: forced validity wins first, then a limited product with no
		/// purchases left fails, and otherwise checkDt must fall in [StartDt, EndDt).
		/// </summary>
		public bool IsValid( DateTime checkDt)
		{
			if( IsForceValid)
			{
				return true;
			}
			if( Kind != 0 && PurchaseCnt == 0)	// 永続以外で購入数に過ぎている
			{
				return false;
			}
			return ( StartDt <= checkDt && checkDt < EndDt);
		}
		
		public void Set( Ws.WorkData.Result.Billing.Billing.GetPurchases.PurchasesWork work)
		{
			PurchaseId			= work.PurchaseId;	// 仮想通貨商品ID
			ProductId			= work.ProductId;		// アイテムID
			Price				= work.Price;			// 売価
			Currency			= work.Currency;		// 売価通貨種別
			Name				= work.Name;			// アイテム名
			Description			= work.Description;		// アイテム説明
			IconId				= work.IconId;			// アイコンID
			Priority			= work.Priority;		// 表示優先度
			Kind				= work.Kind;			// 購入方法
			LimitNum			= work.LimitNum;		// 販売数
			PurchaseCnt			= work.PurchaseCnt;		// 残り購入回数

			VmAmounts			= work.VmAmounts;		// 仮想通貨個数
			VmAmountsFree		= work.VmAmountsFree;	// 仮想通貨のうちの無料購入分

			// DateTime.Parse uses the current culture and throws FormatException on a malformed
			// string.
			StartDt				= DateTime.Parse( work.StartTime);
			EndDt				= DateTime.Parse( work.EndTime);

			// The store product info is cleared here and must be attached separately before a
			// plate reads displayedPrice.
			ProductInfo			= null;
		}
	}

}
