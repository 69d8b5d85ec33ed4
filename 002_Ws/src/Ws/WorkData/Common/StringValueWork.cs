/*
 * Indexed string entry whose Index and Value are read from same-named keys through WorkNode. It is
 * bound to a root dictionary or to a parent node.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class StringValueWork : WorkNode {
		//データインデックス
		public uint Index{get{ return GetUint("Index", 0);}}
		//文言取得用キー
		public string Value{get{ return GetStr("Value", null);}}
	
		public StringValueWork(){}
        public StringValueWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public StringValueWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
