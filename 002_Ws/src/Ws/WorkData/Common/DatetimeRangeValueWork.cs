/*
 * Read-only accessors for an indexed record with start and end times, read by key name through
 * WorkNode. The constructors attach it to a root dictionary or to a parent node.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class DatetimeRangeValueWork : WorkNode {
		//データインデックス
		public uint Index{get{ return GetUint("Index", 0);}}
		//表示開始日時
		public System.DateTime StartDt{get{ return GetDateTime("StartDt");}}
		//表示終了日時
		public System.DateTime EndDt{get{ return GetDateTime("EndDt");}}
	
		public DatetimeRangeValueWork(){}
        public DatetimeRangeValueWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public DatetimeRangeValueWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
