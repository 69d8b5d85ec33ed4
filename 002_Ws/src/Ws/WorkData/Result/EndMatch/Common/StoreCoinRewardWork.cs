/*
 * Bundles a store id with store coin and campaign key/value lists. The id is read on each access,
 * and each list is created once under its own key and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.EndMatch.Common
{
	[Serializable]
	public sealed class StoreCoinRewardWork : WorkNode
	{
		public StoreCoinRewardWork () : base ()
		{
		}
		
		public StoreCoinRewardWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public StoreCoinRewardWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		/// <summary>
		/// STORE_COIN_MASTER.csv id優先で使用する。
		/// 指定したstoreIdのマップが優先される
		/// </summary>
		public uint StoreId {
			get {
				// This getter returns only the id, with 0 passed as the default value. The
				// priority described above is not applied here.
				return GetUint("StoreId", 0);
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _storecoins;
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> StoreCoins {
			get {
				if (_storecoins != null) {
					return _storecoins;
				}
				else {
					// The first read builds the wrapper with this node as parent and stores it in
					// _storecoins, so later reads skip construction.
					return _storecoins = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "StoreCoins");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _campaigns;
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> Campaigns {
			get {
				if (_campaigns != null) {
					return _campaigns;
				}
				else {
					return _campaigns = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "Campaigns");
				}
			}
		}
	}
}
