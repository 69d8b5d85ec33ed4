/*
 * Holds the nested records of the SpLeague mode in their own SpLeague.SpLeague namespace.
 * DailyResultWork covers one day's division, rank and win/lose/draw tally. SecWork covers one
 * scheduled match against a rival user. Both are read-only WorkNode wrappers whose scalar getters
 * re-read their key each time.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;
using System;

namespace Ws.WorkData.Mode.SpLeague.SpLeague {
	[System.Serializable]
	public sealed class DailyResultWork : WorkNode {
		public DailyResultWork() {
		}

		public DailyResultWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public DailyResultWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		public uint Day {
			get { return this.GetUint("Day", 0); }
		}
		/// <summary>
		/// Division values here are raw uint, while SpLeagueWork.SpLeagueDiv reads the DIV enum, so
		/// comparing the two needs a conversion.
		/// </summary>
		public uint SpLeagueDiv {
			get { return this.GetUint("SpLeagueDiv", 0); }
		}
		public uint NextSpLeagueDiv {
			get { return this.GetUint("NextSpLeagueDiv", 0); }
		}
		public uint Rank {
			get { return this.GetUint("Rank", 0); }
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
		public DateTime MatchDt {
			get { return this.GetDateTime("MatchDt"); }
		}
		public uint RivalUserId {
			get { return this.GetUint("RivalUserId", 0); }
		}

		/// <summary>
		/// RivalTeam uses the shared Common.TeamWork, not RoadToGlory's TeamWork. It is created
		/// under the key "RivalTeam" on first read and cached.
		/// </summary>
		private Common.TeamWork _rivalteam = null;
		public Common.TeamWork RivalTeam {
			get {
				return _rivalteam ?? (_rivalteam = new Common.TeamWork(this, "RivalTeam"));
			}
		}
		public uint SelfScore {
			get { return this.GetUint("SelfScore", 0); }
		}
		public uint RivalScore {
			get { return this.GetUint("RivalScore", 0); }
		}
	}
}
