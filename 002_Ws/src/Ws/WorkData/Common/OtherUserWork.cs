/*
 * Read-only profile of another user: ids, names, level, league and supporter details, last login
 * and match times, and last-tournament results. Each value is read from the same-named key through
 * WorkNode. The main card is a nested CardWork built from the "MainCard" key, so card fields are
 * read through that object and not from this one.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class OtherUserWork : WorkNode {
		//USER.USER_ID
		public ulong UserId{get{ return GetUlong("UserId", 0);}}
		//[Workデータ](USERCARD.MAIN_USERCARD_OID)メインカードID CardWork(dicKey=MainCard)
		CardWork _maincard;
		/// <summary>
		/// Created once on first access with this node as parent, then cached in _maincard, so
		/// later reads return the same object.
		/// </summary>
		public CardWork MainCard{get{ return _maincard != null ? _maincard : (_maincard = new CardWork(this, "MainCard"));}}
		//USER.EMBLEM_ID
		public uint EmblemId{get{ return GetUint("EmblemId", 0);}}
		//USER.COUNTRY_ID
		public uint CountryId{get{ return GetUint("CountryId", 0);}}
		//USER.SHORT_TEAM_NAME
		public string ShortTeamName{get{ return GetStr("ShortTeamName", null);}}
		//USER.TEAM_NAME
		public string TeamName{get{ return GetStr("TeamName", null);}}
		//USER.USER_LEVEL
		public uint UserLevel{get{ return GetUint("UserLevel", 0);}}
		//USER.LEAGUE_DIVISION
		public uint LeagueDivision{get{ return GetUint("LeagueDivision", 0);}}
		//USER.SUPPORTER_NUM
		public uint SupporterNum{get{ return GetUint("SupporterNum", 0);}}
		//USER.LAST_LOGIN_DT
		public System.DateTime LastLoginDt{get{ return GetDateTime("LastLoginDt");}}
		//USER.LAST_MATCH_DT
		public System.DateTime LastMatchDt{get{ return GetDateTime("LastMatchDt");}}
		//USER.SUPPORTER_STATE
		public CSDEF.USER.SUPPORTER_STATE SupporterState{get{ return GetEnum<CSDEF.USER.SUPPORTER_STATE>("SupporterState", CSDEF.USER.SUPPORTER_STATE.NONE);}}
		//LEAGUEMASTER.LEAGUE_MASTER_ID
		public uint LastTmId{get{ return GetUint("LastTmId", 0);}}
		//LEAGUEMASTER.DIV
		public uint LastTmNo{get{ return GetUint("LastTmNo", 0);}}
		//LEAGUEMASTER.IS_FINALS
		public bool LastTmIsFinals{get{ return GetBool("LastTmIsFinals", false);}}
		//LEAGUEMASTER.RANK
		public uint LastTmRank{get{ return GetUint("LastTmRank", 0);}}
	
		public OtherUserWork(){}
        public OtherUserWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public OtherUserWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
    }
}
