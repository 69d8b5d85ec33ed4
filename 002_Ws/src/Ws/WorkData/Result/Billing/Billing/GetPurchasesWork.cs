/*
 * Groups a purchase list response: a keyed collection of PurchasesWork items plus a user node,
 * both created lazily with this node as parent. UserWork is the type from this namespace declared
 * in RegistWork.cs.
 */
using System;
using System.Collections.Generic;

/*
 * 販売アイテムリストのレスポンスデータ.
 */
namespace Ws.WorkData.Result.Billing.Billing
{
	[Serializable]
	public sealed class GetPurchasesWork : WorkNode
	{
		// コンストラクタ.
		public GetPurchasesWork ()
		{
		}

		// rootDicを指定したConstructor.
		public GetPurchasesWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public GetPurchasesWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary> 販売アイテムリスト PURCHASES > 0.</summary>
		private WorkNodeDic<Ws.WorkData.Result.Billing.Billing.GetPurchases.PurchasesWork> _purchases = null;
		/// <summary>
		/// Each element is a PurchasesWork; the collection object is built once under key Purchases
		/// and then returned from _purchases.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Result.Billing.Billing.GetPurchases.PurchasesWork> Purchases {
			get {
				return (_purchases != null) ? _purchases
											 : _purchases = new WorkNodeDic<Ws.WorkData.Result.Billing.Billing.GetPurchases.PurchasesWork>(this, "Purchases");
			}
		}

		/// <summary>ユーザ情報.</summary>
		private UserWork _user = null;
		public UserWork User {
			get {
				return (_user != null) ? _user
											 : _user = new UserWork(this, "User");
			}
		}

	}
}
