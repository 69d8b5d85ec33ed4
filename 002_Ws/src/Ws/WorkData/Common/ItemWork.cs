/*
 * Read-only item record holding category id, item id and count, each read from the same-named key
 * through WorkNode. It can attach to a root dictionary or to a parent node.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class ItemWork : WorkNode {
		//アイテムカテゴリID
		public uint ItemCatId{get{ return GetUint("ItemCatId", 0);}}
		//アイテムID
		public uint ItemId{get{ return GetUint("ItemId", 0);}}
		//アイテム数
		public uint ItemNum{get{ return GetUint("ItemNum", 0);}}
	
		public ItemWork(){}
        public ItemWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public ItemWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
