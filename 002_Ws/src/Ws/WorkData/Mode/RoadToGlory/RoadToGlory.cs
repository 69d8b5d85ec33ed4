/*
 * Models the RoadToGlory mode as nested WorkNode wrappers. RoadToGloryWork holds the per-stage
 * records, two campaign collections and two CurrentStageWork children. Each CurrentStageWork in
 * turn holds keyed collections of SecWork and TeamWork. Child nodes and collections are created on
 * first access with their parent and key, then cached. Scalar values are re-read from the node on
 * each access, with 0 or false as the default argument. The RoadToGlory. prefix picks this
 * namespace's SecWork and TeamWork rather than the same-named types of other modes.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;
using static CSDEF;
using System;

namespace Ws.WorkData.Mode.RoadToGlory {
	[System.Serializable]
	public sealed class CurrentStageWork : WorkNode {
		public CurrentStageWork() {
		}

		public CurrentStageWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public CurrentStageWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		/// <summary>
		/// These getters return 0 both for a stored 0 and whenever GetUint falls back to its
		/// default, so the value alone cannot tell the two apart.
		/// </summary>
		public uint StageId {
			get { return this.GetUint("StageId", 0); }
		}
		public uint SecNo {
			get { return this.GetUint("SecNo", 0); }
		}
		public uint EpBonusCnt {
			get { return this.GetUint("EpBonusCnt", 0); }
		}

		private WorkNodeDic<RoadToGlory.SecWork> _secs = null;
		public WorkNodeDic<RoadToGlory.SecWork> Secs {
			get {
				return _secs ?? (_secs = new WorkNodeDic<RoadToGlory.SecWork>(this, "Secs"));
			}
		}
		private WorkNodeDic<RoadToGlory.TeamWork> _teams = null;
		public WorkNodeDic<RoadToGlory.TeamWork> Teams {
			get {
				return _teams ?? (_teams = new WorkNodeDic<RoadToGlory.TeamWork>(this, "Teams"));
			}
		}
	}

	[System.Serializable]
	public sealed class RoadToGloryWork : WorkNode {
		public RoadToGloryWork() {
		}

		public RoadToGloryWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public RoadToGloryWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		private WorkNodeDic<RoadToGlory.StageWork> _stages = null;
		public WorkNodeDic<RoadToGlory.StageWork> Stages {
			get {
				return _stages ?? (_stages = new WorkNodeDic<RoadToGlory.StageWork>(this, "Stages"));
			}
		}
		private RoadToGlory.CurrentStageWork _currentstage = null;
		public RoadToGlory.CurrentStageWork CurrentStage {
			get {
				return _currentstage ?? (_currentstage = new RoadToGlory.CurrentStageWork(this, "CurrentStage"));
			}
		}
		/// <summary>
		/// Uses the same CurrentStageWork type as CurrentStage but reads from the separate
		/// "CurrentStageEvent" key. The two therefore hold independent data, each with its own
		/// cache field.
		/// </summary>
		private RoadToGlory.CurrentStageWork _currentstageevent = null;
		public RoadToGlory.CurrentStageWork CurrentStageEvent {
			get {
				return _currentstageevent ?? (_currentstageevent = new RoadToGlory.CurrentStageWork(this, "CurrentStageEvent"));
			}
		}
		private WorkNodeDic<CampaignWork> _campaigns = null;
		public WorkNodeDic<CampaignWork> Campaigns {
			get {
				return _campaigns ?? (_campaigns = new WorkNodeDic<CampaignWork>(this, "Campaigns"));
			}
		}
		/// <summary>
		/// Mirrors Campaigns with a different key and its own cache field. Both collections hold
		/// the unqualified CampaignWork type.
		/// </summary>
		private WorkNodeDic<CampaignWork> _eventcampaigns = null;
		public WorkNodeDic<CampaignWork> EventCampaigns {
			get {
				return _eventcampaigns ?? (_eventcampaigns = new WorkNodeDic<CampaignWork>(this, "EventCampaigns"));
			}
		}
	}

	[System.Serializable]
	public sealed class SecWork : WorkNode {
		public SecWork() {
		}

		public SecWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public SecWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint SecNo {
			get { return this.GetUint("SecNo", 0); }
		}
		public uint HomeScore {
			get { return this.GetUint("HomeScore", 0); }
		}
		public uint AwayScore {
			get { return this.GetUint("AwayScore", 0); }
		}
		/// <summary>
		/// MatchResult is a raw uint, not an enum, so callers compare plain numbers. 0 is the
		/// default argument.
		/// </summary>
		public uint MatchResult {
			get { return this.GetUint("MatchResult", 0); }
		}
		public uint NpcId {
			get { return this.GetUint("NpcId", 0); }
		}
		public bool IsHome {
			get { return this.GetBool("IsHome", false); }
		}
		public bool IsFinished {
			get { return this.GetBool("IsFinished", false); }
		}
	}

	[System.Serializable]
	public sealed class StageWork : WorkNode {
		public StageWork() {
		}

		public StageWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public StageWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint StageId {
			get { return this.GetUint("StageId", 0); }
		}
		public bool IsNew {
			get { return this.GetBool("IsNew", false); }
		}
		public uint ChampionCnt {
			get { return this.GetUint("ChampionCnt", 0); }
		}
		public uint BestRgWinPt {
			get { return this.GetUint("BestRgWinPt", 0); }
		}
		/// <summary>
		/// Unlike the numeric getters, the DateTime getters pass no default argument, so a missing
		/// key is left entirely to GetDateTime.
		/// </summary>
		public DateTime StartDt {
			get { return this.GetDateTime("StartDt"); }
		}
		public DateTime EndDt {
			get { return this.GetDateTime("EndDt"); }
		}
	}

	[System.Serializable]
	public sealed class TeamWork : WorkNode {
		public TeamWork() {
		}

		public TeamWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public TeamWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint Rank {
			get { return this.GetUint("Rank", 0); }
		}
		public uint NpcId {
			get { return this.GetUint("NpcId", 0); }
		}
		public bool IsPlayer {
			get { return this.GetBool("IsPlayer", false); }
		}
		public uint MatchCnt {
			get { return this.GetUint("MatchCnt", 0); }
		}
		public uint WinCnt {
			get { return this.GetUint("WinCnt", 0); }
		}
		public uint LoseCnt {
			get { return this.GetUint("LoseCnt", 0); }
		}
		public uint DrawCnt {
			get { return this.GetUint("DrawCnt", 0); }
		}
		/// <summary>
		/// GoalDiff is the one signed field, read with GetInt, so a negative value such as -3 can
		/// be held. The counts beside it are uint and cannot go below 0.
		/// </summary>
		public int GoalDiff {
			get { return this.GetInt("GoalDiff", 0); }
		}
		public uint WinPt {
			get { return this.GetUint("WinPt", 0); }
		}
	}
}
