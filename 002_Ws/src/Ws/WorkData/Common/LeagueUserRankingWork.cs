/*
 * Read-only ranking entry for one user in a league. Rank, user id, win points, match and goal
 * counts and supporter state are read from same-named keys through WorkNode. The team data is a
 * nested node that is created lazily and then cached.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class LeagueUserRankingWork : WorkNode {
		//順位
		public uint Rank{get{ return GetUint("Rank", 0);}}
		//ユーザーOBJECT_ID
		public ulong UserId{get{ return GetUlong("UserId", 0);}}
		//[JSON](lmサーバー)TeamWork(dicKey=Team)
		TeamWork _team;
		/// <summary>
		/// Built on first access as a child of this node under the key "Team" and reused
		/// afterwards, so repeated reads return the same TeamWork instance.
		/// </summary>
		public TeamWork Team{get{ return _team != null ? _team : (_team = new TeamWork(this, "Team"));}}
		//勝利点
		public uint WinPt{get{ return GetUint("WinPt", 0);}}
		//勝利数
		public uint WinCnt{get{ return GetUint("WinCnt", 0);}}
		//敗北数
		public uint LoseCnt{get{ return GetUint("LoseCnt", 0);}}
		//引き分け数
		public uint DrawCnt{get{ return GetUint("DrawCnt", 0);}}
		//総得点
		public uint GoalFor{get{ return GetUint("GoalFor", 0);}}
		//総失点
		public uint GoalAgainst{get{ return GetUint("GoalAgainst", 0);}}
		//サポーター申請状態(0:申請無し, 1:申請中, 2:承認待ち, 3:サポーター)
		public CSDEF.USER.SUPPORTER_STATE SupporterState{get{ return GetEnum<CSDEF.USER.SUPPORTER_STATE>("SupporterState", CSDEF.USER.SUPPORTER_STATE.NONE);}}
	
		public LeagueUserRankingWork(){}
        public LeagueUserRankingWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public LeagueUserRankingWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
