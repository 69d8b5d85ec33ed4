/*
 * Pairs a text lookup key with literal text, both read by key name through WorkNode. The
 * constructors attach it to a root dictionary or to a parent node.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class DispStringWork : WorkNode {
		//文言取得用キー
		public string StrKey{get{ return GetStr("StrKey", null);}}
		//文言(文言取得用キーが存在しない場合に使用する)
		public string Str{get{ return GetStr("Str", null);}}
	
		public DispStringWork(){}
        public DispStringWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public DispStringWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
