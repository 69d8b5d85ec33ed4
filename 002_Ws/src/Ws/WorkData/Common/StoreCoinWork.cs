/*
 * Pairs a store id with a coin amount, both read by key name through WorkNode. It can be built
 * from a root dictionary or under a parent node.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class StoreCoinWork : WorkNode {
		//ショップ売却タイプID
		public uint StoreId{get{ return GetUint("StoreId", 0);}}
		//名声値
		public uint Coin{get{ return GetUint("Coin", 0);}}
	
		public StoreCoinWork(){}
        public StoreCoinWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public StoreCoinWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
