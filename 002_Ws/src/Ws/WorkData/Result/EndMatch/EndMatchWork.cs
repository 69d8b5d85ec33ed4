/*
 * Holds the end-of-match result as a node in a tree of work data. Each of its three child nodes is
 * built on first access, with this instance as parent and a key equal to its property name. The
 * child is then cached in a field, so later reads return the same object.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;
using Ws.WorkData.Result.EndMatch.Common;

namespace Ws.WorkData.Result.EndMatch
{
	[System.Serializable]
	public sealed class EndMatchWork : WorkNode
	{
		//※設計書上は構造が Dictionary<Int32, WorkNode> だが、
		//WorkNode は配列を持てないためWorkNodeのDictionary で代用する
		//文字列はInt１に変換して使用する
		private WorkNodeDic<UintValueWork> _campaignids;
		private CommonWork _common;
		private Rtg.RtgWork _rtg;


		//========================================================================
		public EndMatchWork() { }
		public EndMatchWork(Dictionary<string, System.Object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
		public EndMatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }


		public WorkNodeDic<UintValueWork> CampaignIds
		{
			// The ?? assignment runs the constructor only while the field is null, so every caller
			// shares one collection wrapper.
			get { return _campaignids ?? (_campaignids = new WorkNodeDic<UintValueWork>(this, "CampaignIds")); }
		}
		public CommonWork Common
		{
			get { return _common ?? (_common = new CommonWork(this, "Common")); }
		}
		public Rtg.RtgWork Rtg
		{
			get { return _rtg ?? (_rtg = new Rtg.RtgWork(this, "Rtg")); }
		}
	}
}
