/*
 * Exposes the player's SpLeague state: the entry flag, day counters, rank and win/lose/draw totals
 * as scalars. It also builds children lazily for match start hours, the Secs collection and the
 * DailyResult node. STATE and DIV resolve to CSDEF.SP_LEAGUE through the static using, so they are
 * not the League mode's types of the same name.
 */
using System.Collections.Generic;
using static CSDEF.SP_LEAGUE;
using System;

namespace Ws.WorkData.Mode.SpLeague {
	[System.Serializable]
	public sealed class SpLeagueWork : WorkNode {
		public SpLeagueWork() {
		}

		public SpLeagueWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public SpLeagueWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint SpLeagueId {
			get { return this.GetUint("SpLeagueId", 0); }
		}
		public bool IsEntry {
			get { return this.GetBool("IsEntry", false); }
		}
		public uint Day {
			get { return this.GetUint("Day", 0); }
		}
		public DateTime LeagueStartDt {
			get { return this.GetDateTime("LeagueStartDt"); }
		}
		public uint MaxDay {
			get { return this.GetUint("MaxDay", 0); }
		}

		/// <summary>
		/// Each entry of MatchStartHours wraps a single uint, so the hours come back as nodes, not
		/// as a list of numbers.
		/// </summary>
		private WorkNodeDic<Common.UintValueWork> _matchstarthours = null;
		public WorkNodeDic<Common.UintValueWork> MatchStartHours {
			get {
				return _matchstarthours ?? (_matchstarthours = new WorkNodeDic<Common.UintValueWork>(this, "MatchStartHours"));
			}
		}
		public STATE SpLeagueState {
			get { return this.GetEnum<STATE>("SpLeagueState", STATE.NONE); }
		}
		public DIV SpLeagueDiv {
			get { return this.GetEnum<DIV>("SpLeagueDiv", DIV.NONE); }
		}
		public uint NextSecNo {
			get { return this.GetUint("NextSecNo", 0); }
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
		/// SpLeague.SecWork here resolves to the nested Ws.WorkData.Mode.SpLeague.SpLeague
		/// namespace, where the match records are defined.
		/// </summary>
		private WorkNodeDic<SpLeague.SecWork> _secs = null;
		public WorkNodeDic<SpLeague.SecWork> Secs {
			get {
				return _secs ?? (_secs = new WorkNodeDic<SpLeague.SecWork>(this, "Secs"));
			}
		}
		private SpLeague.DailyResultWork _dailyresult = null;
		public SpLeague.DailyResultWork DailyResult {
			get {
				return _dailyresult ?? (_dailyresult = new SpLeague.DailyResultWork(this, "DailyResult"));
			}
		}
	}
}
