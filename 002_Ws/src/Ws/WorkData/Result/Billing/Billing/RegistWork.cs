/*
 * Declares two node types in the billing namespace. RegistWork only hands out a lazily built
 * BillingStateWork. UserWork reads Age as a signed int and PaymentTotal and PaymentLimit as
 * unsigned values, and it is the type that CompleteWork, GetPurchasesWork and VerifyCanBuyWork use
 * without qualification.
 */
using System;
using System.Collections.Generic;

/*
 * 購入登録リクエストのレスポンスデータ.
 */
namespace Ws.WorkData.Result.Billing.Billing
{
	[Serializable]
	public sealed class RegistWork : WorkNode
	{
		// コンストラクタ.
		public RegistWork ()
		{
		}

		// rootDicを指定したConstructor.
		public RegistWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public RegistWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>stateレスポンス.</summary>
		private Ws.WorkData.Result.Billing.Billing.Regist.BillingStateWork _billingstate = null;
		public Ws.WorkData.Result.Billing.Billing.Regist.BillingStateWork BillingState {
			get {
				return (_billingstate != null) ? _billingstate
											 : _billingstate = new Ws.WorkData.Result.Billing.Billing.Regist.BillingStateWork(this, "BillingState");
			}
		}

	}
	/// <summary>
	/// Shared user node for the billing responses in this namespace.
	/// </summary>
	[Serializable]
	public sealed class UserWork : WorkNode
	{
		// コンストラクタ.
		public UserWork ()
		{
		}

		// rootDicを指定したConstructor.
		public UserWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public UserWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>「ＡＧＥ」情報.</summary>
		public int Age {
			get {
				return GetInt ("Age");
			}
		}

		/// <summary>課金種別毎の支払い金額総計.</summary>
		public uint PaymentTotal {
			get {
				return GetUint ("PaymentTotal");
			}
		}

		/// <summary>課金種別毎の上限制限値.</summary>
		public uint PaymentLimit {
			// PaymentTotal and PaymentLimit are only read here; comparing them against each other
			// is left to callers.
			get {
				return GetUint ("PaymentLimit");
			}
		}

	}
}
