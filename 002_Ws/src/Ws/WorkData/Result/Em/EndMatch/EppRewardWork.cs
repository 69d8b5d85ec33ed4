/*
 * Carries an EPP reward for one user card. The 64-bit card id is read on each access. The EPP and
 * campaign key/value lists are built on first access under "Epps" and "Campaigns" and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Em.EndMatch
{
	[Serializable]
	public sealed class EppRewardWork : WorkNode
	{
		public EppRewardWork () : base ()
		{
		}
		
		public EppRewardWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public EppRewardWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public ulong UserCardId {
			get {
				// GetUlong is used so that ids beyond the 32-bit range are kept intact; 0 is
				// passed as the default value.
				return GetUlong("UserCardId", 0);
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _epps;
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> Epps {
			get {
				if (_epps != null) {
					return _epps;
				}
				else {
					return _epps = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "Epps");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _campaigns;
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> Campaigns {
			get {
				if (_campaigns != null) {
					return _campaigns;
				}
				else {
					return _campaigns = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "Campaigns");
				}
			}
		}
	}
}
