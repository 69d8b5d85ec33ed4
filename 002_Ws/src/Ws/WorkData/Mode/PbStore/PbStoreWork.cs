/*
 * Wraps the PbStore mode's data and exposes only CampaignDts. CampaignDts is a keyed collection of
 * DatetimeRangeValueWork nodes, created on first access and cached for later reads.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Mode.PbStore {
	[System.Serializable]
	public sealed class PbStoreWork : WorkNode {
		public PbStoreWork() {
		}

		public PbStoreWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public PbStoreWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		private WorkNodeDic<DatetimeRangeValueWork> _campaigndts = null;
		public WorkNodeDic<DatetimeRangeValueWork> CampaignDts {
			get {
				return _campaigndts ?? (_campaigndts = new WorkNodeDic<DatetimeRangeValueWork>(this, "CampaignDts"));
			}
		}
	}
}
