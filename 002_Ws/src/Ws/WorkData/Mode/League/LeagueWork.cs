/*
 * Gives typed, read-only access to one league's record in the work-data tree. Scalar getters
 * re-read their key through WorkNode's typed accessors on every call. The Secs collection and the
 * LastResult child are built on first access, with this node as parent, and then kept. CAT, STATE,
 * DIV and DIV_CHANGE_STATE come from CSDEF.LEAGUE through the static using, so the same short
 * names in other mode files can be different types.
 */
using System.Collections.Generic;
using static CSDEF.LEAGUE;
using System;

namespace Ws.WorkData.Mode.League {
	[System.Serializable]
	public sealed class LeagueWork : WorkNode {
		public LeagueWork() {
		}

		public LeagueWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public LeagueWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		/// <summary>
		/// Each scalar getter uses its property name as the key and passes 0, false or NONE as the
		/// default argument. No value is cached here, so the accessor runs again on every read.
		/// </summary>
		public uint LeagueNo {
			get { return this.GetUint("LeagueNo", 0); }
		}
		public CAT LeagueCat {
			get { return this.GetEnum<CAT>("LeagueCat", CAT.NONE); }
		}
		public uint UserRankRewardGroupId {
			get { return this.GetUint("UserRankRewardGroupId", 0); }
		}
		public uint ScorerRankRewardGroupId {
			get { return this.GetUint("ScorerRankRewardGroupId", 0); }
		}
		public uint AssistRankRewardGroupId {
			get { return this.GetUint("AssistRankRewardGroupId", 0); }
		}
		public uint MvpRankRewardGroupId {
			get { return this.GetUint("MvpRankRewardGroupId", 0); }
		}
		public STATE LeagueState {
			get { return this.GetEnum<STATE>("LeagueState", STATE.NONE); }
		}
		public DIV Div {
			get { return this.GetEnum<DIV>("Div", DIV.NONE); }
		}
		public DIV NextDiv {
			get { return this.GetEnum<DIV>("NextDiv", DIV.NONE); }
		}
		public DIV_CHANGE_STATE DivChangeState {
			get { return this.GetEnum<DIV_CHANGE_STATE>("DivChangeState", DIV_CHANGE_STATE.NONE); }
		}
		public uint MaxSecNo {
			get { return this.GetUint("MaxSecNo", 0); }
		}
		public uint NextSecNo {
			get { return this.GetUint("NextSecNo", 0); }
		}
		public bool IsEntry {
			get { return this.GetBool("IsEntry", false); }
		}
		public uint Rank {
			get { return this.GetUint("Rank", 0); }
		}
		public uint PrevRank {
			get { return this.GetUint("PrevRank", 0); }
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
		/// This field is null until Secs is first read. The ?? assignment then stores one
		/// WorkNodeDic keyed "Secs" under this node, and every later read returns that same object.
		/// </summary>
		private WorkNodeDic<League.SecWork> _secs = null;
		public WorkNodeDic<League.SecWork> Secs {
			get {
				return _secs ?? (_secs = new WorkNodeDic<League.SecWork>(this, "Secs"));
			}
		}
		private League.LastResultWork _lastresult = null;
		public League.LastResultWork LastResult {
			get {
				return _lastresult ?? (_lastresult = new League.LastResultWork(this, "LastResult"));
			}
		}
	}
}
