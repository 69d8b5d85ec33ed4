/*
 * Holds supporter data. Three uint limits and counters are read on demand. Two lists of user ids
 * are wrapped as UlongValueWork nodes, and a Users collection holds OtherUserWork entries. All
 * three collections are created lazily under their keys and cached.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Mode.Supporter {
	[System.Serializable]
	public sealed class SupporterWork : WorkNode {
		public SupporterWork() {
		}

		public SupporterWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public SupporterWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint MaxSupporterNum {
			get { return this.GetUint("MaxSupporterNum", 0); }
		}
		public uint SupporterLoginBonusNorma {
			get { return this.GetUint("SupporterLoginBonusNorma", 0); }
		}
		public uint CurrentSupporterLoginBonus {
			get { return this.GetUint("CurrentSupporterLoginBonus", 0); }
		}

		/// <summary>
		/// SupportUserIds and SupporterUserIds differ by only two letters and sit under separate
		/// keys. Each id is stored as a ulong, which is wider than the uint user ids used
		/// elsewhere, such as RivalUserId.
		/// </summary>
		private WorkNodeDic<Common.UlongValueWork> _supportuserids = null;
		public WorkNodeDic<Common.UlongValueWork> SupportUserIds {
			get {
				return _supportuserids ?? (_supportuserids = new WorkNodeDic<Common.UlongValueWork>(this, "SupportUserIds"));
			}
		}
		private WorkNodeDic<Common.UlongValueWork> _supporteruserids = null;
		public WorkNodeDic<Common.UlongValueWork> SupporterUserIds {
			get {
				return _supporteruserids ?? (_supporteruserids = new WorkNodeDic<Common.UlongValueWork>(this, "SupporterUserIds"));
			}
		}
		private WorkNodeDic<Common.OtherUserWork> _users = null;
		public WorkNodeDic<Common.OtherUserWork> Users {
			get {
				return _users ?? (_users = new WorkNodeDic<Common.OtherUserWork>(this, "Users"));
			}
		}
	}
}
