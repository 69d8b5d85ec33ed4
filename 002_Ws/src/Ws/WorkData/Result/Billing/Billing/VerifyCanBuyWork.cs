/*
 * Reads a purchase-permission response: CanBuy and IsRegistedAge flags by key, and a billing
 * UserWork child created on first read. CanBuy is taken as stored, and this class does not work it
 * out from the user's Age or payment values.
 */
using System;
using System.Collections.Generic;

/*
 * 購入登録画面表示時に制限状態を確認するレスポンスデータ.
 */
namespace Ws.WorkData.Result.Billing.Billing
{
	[Serializable]
	public sealed class VerifyCanBuyWork : WorkNode
	{
		// コンストラクタ.
		public VerifyCanBuyWork ()
		{
		}

		// rootDicを指定したConstructor.
		public VerifyCanBuyWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public VerifyCanBuyWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>購入状態フラグ.</summary>
		public bool CanBuy {
			get {
				return GetBool ("CanBuy");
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

		/// <summary>「登録済みの年齢」が存在するかどうか.</summary>
		public bool IsRegistedAge {
			get {
				return GetBool ("IsRegistedAge");
			}
		}

	}
}
