/*
 * Reads a single string, Nonce, from its node by key; RegistWork exposes this node as BillingState
 * and creates it on first read.
 */
using System;
using System.Collections.Generic;

/*
 * stateレスポンス.
 */
namespace Ws.WorkData.Result.Billing.Billing.Regist
{
	[Serializable]
	public sealed class BillingStateWork : WorkNode
	{
		// コンストラクタ.
		public BillingStateWork ()
		{
		}

		// rootDicを指定したConstructor.
		public BillingStateWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public BillingStateWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>nonce.</summary>
		public string Nonce {
			get {
				// Returned as stored, with no check on length or format here.
				return GetStr ("Nonce");
			}
		}

	}
}
