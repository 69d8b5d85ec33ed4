/*
 * Describes one item of a purchase list, reading ids, text fields, price and currency strings,
 * counters, and sale start and end times by key. Price, Currency, StartTime and EndTime stay
 * strings here, so callers must parse them if they need numbers or dates.
 */
using System;
using System.Collections.Generic;

/*
 * 販売アイテムリスト レスポンス.
 */
namespace Ws.WorkData.Result.Billing.Billing.GetPurchases
{
	[Serializable]
	public sealed class PurchasesWork : WorkNode
	{
		// コンストラクタ.
		public PurchasesWork ()
		{
		}

		// rootDicを指定したConstructor.
		public PurchasesWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public PurchasesWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>販売アイテムID.</summary>
		public uint PurchaseId {
			get {
				return GetUint ("PurchaseId");
			}
		}

		/// <summary>アイテムID.</summary>
		public string ProductId {
			get {
				return GetStr ("ProductId");
			}
		}

		/// <summary>価格を定義した文字列.</summary>
		public string Price {
			get {
				return GetStr ("Price");
			}
		}

		/// <summary>通貨を定義した文字列.</summary>
		public string Currency {
			get {
				return GetStr ("Currency");
			}
		}

		/// <summary>アイテム名.</summary>
		public string Name {
			get {
				return GetStr ("Name");
			}
		}

		/// <summary>アイテム説明.</summary>
		public string Description {
			get {
				return GetStr ("Description");
			}
		}

		/// <summary>アイテムアイコン.</summary>
		public uint IconId {
			get {
				return GetUint ("IconId");
			}
		}

		/// <summary>優先順位.</summary>
		public int Priority {
			// Priority, Kind and LimitNum are signed ints read with GetInt, while the ids and
			// amounts are unsigned; Kind is not mapped to an enum here.
			get {
				return GetInt ("Priority");
			}
		}

		/// <summary>種別.</summary>
		public int Kind {
			get {
				return GetInt ("Kind");
			}
		}

		/// <summary>限定回数.</summary>
		public int LimitNum {
			get {
				return GetInt ("LimitNum");
			}
		}

		/// <summary>アイテムVm数.</summary>
		public uint VmAmounts {
			get {
				return GetUint ("VmAmounts");
			}
		}

		/// <summary>ユーザの購入回数が0時、1アイテムあたりのVm数.</summary>
		public uint VmAmountsFree {
			// VmAmountsFree and VmAmounts are separate keys, and this class does not decide which
			// one applies for a given PurchaseCnt.
			get {
				return GetUint ("VmAmountsFree");
			}
		}

		/// <summary>販売開始日時.</summary>
		public string StartTime {
			get {
				return GetStr ("StartTime");
			}
		}

		/// <summary>販売終了日時.</summary>
		public string EndTime {
			get {
				return GetStr ("EndTime");
			}
		}

		/// <summary>購入数.</summary>
		public uint PurchaseCnt {
			// Read fresh on each access, like every other value here.
			get {
				return GetUint ("PurchaseCnt");
			}
		}

	}
}
