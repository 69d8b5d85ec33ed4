/*
 * Wraps the entry-rate response as one collection of per-role rate entries stored under the
 * "RoleEntryRates" key.
 */
using System;
using System.Collections.Generic;
using static CSDEF.CARD;

namespace Ws.WorkData.Result.Em.GetEntryRates
{
	/// <summary>
	/// エントリーレート取得API Work
	/// </summary>
	[Serializable]
	public sealed class GetEntryRatesWork : WorkNode
	{
		public GetEntryRatesWork () : base ()
		{
		}
		
		public GetEntryRatesWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public GetEntryRatesWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		WorkNodeDic<RoleEntryRatesWork> _roleentryrates;
		/// <summary>2種類のロールごとにレートマップを返す。順番は固定！</summary>
		public WorkNodeDic<RoleEntryRatesWork> RoleEntryRates {
			get {
				if (_roleentryrates != null) {
					return _roleentryrates;
				}
				else {
					// Built once with this node as parent and then reused, so every caller sees
					// the same collection instance.
					return _roleentryrates = new WorkNodeDic<RoleEntryRatesWork>(this, "RoleEntryRates");
				}
			}
		}
	}
}
