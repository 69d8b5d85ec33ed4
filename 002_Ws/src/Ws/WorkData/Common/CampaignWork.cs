/*
 * Read-only view of one campaign notice record. Each property reads the key of the same name
 * through WorkNode's typed getters, and the constructors attach the record to a root dictionary or
 * to a parent node under a key.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class CampaignWork : WorkNode {
		//0:ゲーム内テキスト通知
		//1:ゲーム内テキスト更新通知
		//2:ゲーム内モーダル通知
		//3:ゲーム内モーダル更新通知
		public uint Index{get{ return GetUint("Index", 0);}}
		//メッセージID
		public uint CampaignId{get{ return GetUint("CampaignId", 0);}}
		//表示開始日時
		public System.DateTime StartDt{get{ return GetDateTime("StartDt");}}
		//表示終了日時
		public System.DateTime EndDt{get{ return GetDateTime("EndDt");}}
	
		public CampaignWork(){}
        public CampaignWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public CampaignWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
