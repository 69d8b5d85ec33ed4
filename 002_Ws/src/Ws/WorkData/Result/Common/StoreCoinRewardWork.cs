/*
 * Bundles a store id with two key/value lists, one for store coins and one for campaigns. Both
 * lists are held as StrKeyAndValueWork collections that are created on first access under this
 * node and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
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
				// The id is read fresh on each call with 0 as the default. This getter only
				// returns the id and applies no priority rule itself.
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
					return _storecoins = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "StoreCoins");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _campaigns;
		/// <summary>
		/// This collection has a separate field from _storecoins, so the two lists are built and
		/// cached independently even though they share an element type.
		/// </summary>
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
