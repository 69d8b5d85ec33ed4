/*
 * Describes SpMatch mode data as a tree. SpMatchWork owns two keyed collections,
 * SkillAndGuerrillaMatchGroups and PresentMatches, plus the last unlocked group id and an effect
 * end time. Each group holds campaigns and ScheduleWork slots. Each present match holds plain
 * datetime ranges and a Completed flag. Every child collection is built with its parent and key
 * when first read, then cached in a private field.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;
using System;

namespace Ws.WorkData.Mode.SpMatch {
	[System.Serializable]
	public sealed class PresentMatchesWork : WorkNode {
		public PresentMatchesWork() {
		}

		public PresentMatchesWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public PresentMatchesWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint SpMatchId {
			get { return this.GetUint("SpMatchId", 0); }
		}

		/// <summary>
		/// Uses the same key name "Schedules" as SkillAndGuerrillaMatchGroupsWork.Schedules but
		/// holds DatetimeRangeValueWork items, not ScheduleWork. The two collections cannot be
		/// handled as one type.
		/// </summary>
		private WorkNodeDic<DatetimeRangeValueWork> _schedules = null;
		public WorkNodeDic<DatetimeRangeValueWork> Schedules {
			get {
				return _schedules ?? (_schedules = new WorkNodeDic<DatetimeRangeValueWork>(this, "Schedules"));
			}
		}
		public bool Completed {
			get { return this.GetBool("Completed", false); }
		}
	}

	/// <summary>
	/// One schedule slot: an Index, a StartDt/EndDt window, and whether an unlock item was used on
	/// it. Of the types here, only SkillAndGuerrillaMatchGroupsWork collects it.
	/// </summary>
	[System.Serializable]
	public sealed class ScheduleWork : WorkNode {
		public ScheduleWork() {
		}

		public ScheduleWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public ScheduleWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint Index {
			get { return this.GetUint("Index", 0); }
		}
		public bool UnlockItemUsed {
			get { return this.GetBool("UnlockItemUsed", false); }
		}
		public DateTime StartDt {
			get { return this.GetDateTime("StartDt"); }
		}
		public DateTime EndDt {
			get { return this.GetDateTime("EndDt"); }
		}
	}

	[System.Serializable]
	public sealed class SkillAndGuerrillaMatchGroupsWork : WorkNode {
		public SkillAndGuerrillaMatchGroupsWork() {
		}

		public SkillAndGuerrillaMatchGroupsWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public SkillAndGuerrillaMatchGroupsWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint SpMatchGroupId {
			get { return this.GetUint("SpMatchGroupId", 0); }
		}

		private WorkNodeDic<CampaignWork> _campaigns = null;
		public WorkNodeDic<CampaignWork> Campaigns {
			get {
				return _campaigns ?? (_campaigns = new WorkNodeDic<CampaignWork>(this, "Campaigns"));
			}
		}
		private WorkNodeDic<SpMatch.ScheduleWork> _schedules = null;
		public WorkNodeDic<SpMatch.ScheduleWork> Schedules {
			get {
				return _schedules ?? (_schedules = new WorkNodeDic<SpMatch.ScheduleWork>(this, "Schedules"));
			}
		}
	}

	[System.Serializable]
	public sealed class SpMatchWork : WorkNode {
		public SpMatchWork() {
		}

		public SpMatchWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public SpMatchWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		/// <summary>
		/// The cache field's name is the property name in lower case, the same pattern as every
		/// other cache field here.
		/// </summary>
		private WorkNodeDic<SpMatch.SkillAndGuerrillaMatchGroupsWork> _skillandguerrillamatchgroups = null;
		public WorkNodeDic<SpMatch.SkillAndGuerrillaMatchGroupsWork> SkillAndGuerrillaMatchGroups {
			get {
				return _skillandguerrillamatchgroups ?? (_skillandguerrillamatchgroups = new WorkNodeDic<SpMatch.SkillAndGuerrillaMatchGroupsWork>(this, "SkillAndGuerrillaMatchGroups"));
			}
		}
		private WorkNodeDic<SpMatch.PresentMatchesWork> _presentmatches = null;
		public WorkNodeDic<SpMatch.PresentMatchesWork> PresentMatches {
			get {
				return _presentmatches ?? (_presentmatches = new WorkNodeDic<SpMatch.PresentMatchesWork>(this, "PresentMatches"));
			}
		}
		/// <summary>
		/// LastUnlockSpMatchGroupId and LastUnlockEffectEndDt are flat values on SpMatchWork, not
		/// inside any group node, so they record one unlock at a time.
		/// </summary>
		public uint LastUnlockSpMatchGroupId {
			get { return this.GetUint("LastUnlockSpMatchGroupId", 0); }
		}
		public DateTime LastUnlockEffectEndDt {
			get { return this.GetDateTime("LastUnlockEffectEndDt"); }
		}
	}
}
