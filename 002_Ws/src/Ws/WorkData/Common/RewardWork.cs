/*
 * Read-only reward entry: an index, a category enum with two numeric subcategories, an amount and
 * a mail flag, each read from the same-named key through WorkNode. The constructors bind it to a
 * root dictionary or to a parent node under a key.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class RewardWork : WorkNode {
		//データインデックス
		public uint Index{get{ return GetUint("Index", 0);}}
		//列挙型：報酬カテゴリ1
		public CSDEF.REWARD.CATE RewardCat1{get{ return GetEnum<CSDEF.REWARD.CATE>("RewardCat1", CSDEF.REWARD.CATE.NONE);}}
		//報酬カテゴリ2
		public uint RewardCat2{get{ return GetUint("RewardCat2", 0);}}
		//報酬カテゴリ3
		public uint RewardCat3{get{ return GetUint("RewardCat3", 0);}}
		//報酬量
		public uint RewardValue{get{ return GetUint("RewardValue", 0);}}
		//メインメールに同報するか
		public bool IsMail{get{ return GetBool("IsMail", false);}}
	
		public RewardWork(){}
        public RewardWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public RewardWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
