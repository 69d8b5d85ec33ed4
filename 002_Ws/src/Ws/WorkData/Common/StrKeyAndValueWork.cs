/*
 * Reads one indexed display string and an integer parameter from dictionary data. Index and Value
 * fall back to 0, and DispString is a child node over the "DispString" key, built on first access
 * and then reused.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class StrKeyAndValueWork : WorkNode {
		//データインデックス
		public uint Index{get{ return GetUint("Index", 0);}}
		//DispStringWork(dicKey=DispString)
		DispStringWork _dispstring;
		/// <summary>
		/// Created once on first access and reused afterwards.
		/// </summary>
		public DispStringWork DispString{get{ return _dispstring != null ? _dispstring : (_dispstring = new DispStringWork(this, "DispString"));}}
		//文言に指定するパラメータ
		public int Value{get{ return GetInt("Value", 0);}}
	
		public StrKeyAndValueWork(){}
        public StrKeyAndValueWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		/// <summary>
		/// Binds this entry under a parent node's key, the same way DispString is bound to this
		/// entry.
		/// </summary>
		public StrKeyAndValueWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
