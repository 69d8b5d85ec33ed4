/*
 * Reads a purchase-completion response from its node: an IabError code as a signed int and a user
 * child node. The unqualified UserWork here is the one declared in this same namespace in
 * RegistWork.cs, and it is created on first read.
 */
using System;
using System.Collections.Generic;

/*
 * 購入結果レスポンス.
 */
namespace Ws.WorkData.Result.Billing.Billing
{
	[Serializable]
	public sealed class CompleteWork : WorkNode
	{
		// コンストラクタ.
		public CompleteWork ()
		{
		}

		// rootDicを指定したConstructor.
		public CompleteWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public CompleteWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ユーザ情報.</summary>
		private UserWork _user = null;
		public UserWork User {
			get {
				return (_user != null) ? _user
											 : _user = new UserWork(this, "User");
			}
		}

		public int IabError {
			get {
				return GetInt ("IabError");
			}
		}

	}
}
