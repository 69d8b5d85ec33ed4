/*
 * Root node of the billing responses, handing out four child nodes under fixed keys: GetPurchases,
 * VerifyCanBuy, Regist and Complete. Each child is created the first time its property is read and
 * then kept, so reading one response part does not create the others.
 */
using System;
using System.Collections.Generic;

/*
 * 課金情報取得リクエスト、及び購入登録リクエストのレスポンスデータ.
 */
namespace Ws.WorkData.Result.Billing
{
	[Serializable]
	public sealed class BillingWork : WorkNode
	{
		// コンストラクタ.
		public BillingWork ()
		{
		}

		// rootDicを指定したConstructor.
		public BillingWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public BillingWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>販売アイテムリスト.</summary>
		private Ws.WorkData.Result.Billing.Billing.GetPurchasesWork _getpurchases = null;
		/// <summary>
		/// The child gets this node as parent and key GetPurchases, and the same instance is
		/// returned for as long as this BillingWork object is used.
		/// </summary>
		public Ws.WorkData.Result.Billing.Billing.GetPurchasesWork GetPurchases {
			get {
				return (_getpurchases != null) ? _getpurchases
											 : _getpurchases = new Ws.WorkData.Result.Billing.Billing.GetPurchasesWork(this, "GetPurchases");
			}
		}

		/// <summary>購入登録画面表示時に制限状態を確認するレスポンスデータ.</summary>
		private Ws.WorkData.Result.Billing.Billing.VerifyCanBuyWork _verifycanbuy = null;
		public Ws.WorkData.Result.Billing.Billing.VerifyCanBuyWork VerifyCanBuy {
			get {
				return (_verifycanbuy != null) ? _verifycanbuy
											 : _verifycanbuy = new Ws.WorkData.Result.Billing.Billing.VerifyCanBuyWork(this, "VerifyCanBuy");
			}
		}

		/// <summary>購入登録レスポンス.</summary>
		private Ws.WorkData.Result.Billing.Billing.RegistWork _regist = null;
		public Ws.WorkData.Result.Billing.Billing.RegistWork Regist {
			get {
				return (_regist != null) ? _regist
											 : _regist = new Ws.WorkData.Result.Billing.Billing.RegistWork(this, "Regist");
			}
		}

		/// <summary>購入結果レスポンス.</summary>
		private Ws.WorkData.Result.Billing.Billing.CompleteWork _complete = null;
		/// <summary>
		/// Complete follows the same pattern; its IabError and user data belong to the node under
		/// key Complete.
		/// </summary>
		public Ws.WorkData.Result.Billing.Billing.CompleteWork Complete {
			get {
				return (_complete != null) ? _complete
											 : _complete = new Ws.WorkData.Result.Billing.Billing.CompleteWork(this, "Complete");
			}
		}

	}
}
