/*
 * Run-wide state shared by the repeater's views through a static singleton. Init replaces it with
 * a fresh instance holding two empty team slots, 0 for home and 1 for away.
 */
using UnityEngine;
using static CSDEF.KNACK;
using static CSDEF.CARD;
using System.Collections.Generic;
using Ws;
using static S2MatchInterface;

namespace match_repeater
{
	class MatchRepeaterParam
	{
		/// <summary>
		/// Null until Init runs.
		/// </summary>
		static MatchRepeaterParam instance = null;
		public static MatchRepeaterParam Instance
		{
			get { return instance; }
		}
		public static void Init()
		{
			instance = new MatchRepeaterParam();
			instance.mTeams = new MatchDataManager.StartInfo.TeamInfo[2];
		}

		public List<int> mUsers = new List<int>();
		public int mSetCount = 0;
		public int mMatchHomeUserId = 0;
		public int mMatchAwayUserId = 0;
		public int mMatchSettingID = 0;
		public int mCurrentMatchId = 0;
		public int mCurrentSetId = 0;
		public string mMatchDate = string.Empty;
		public match.MatchConfig mMatchConfig;
		public s2mInitData mEditData;
		public MatchDataManager.StartInfo.TeamInfo[] mTeams;
		public MatchResult mResult = new MatchResult();
		public bool mHalt = false;

		/// <summary>
		/// PlayerPrefs key for the saved MatchLog; its presence means a run can resume.
		/// </summary>
		public static readonly string MATCHVIEWER_MATCHLOG_KEY = "MatchViewer_MatchLog_Key";

		public string BasePath()
		{
			// Per-run folder under persistentDataPath, named by mMatchDate.
			return Application.persistentDataPath + "/MatchRepeater/" + mMatchDate + "/";
		}
	}
}
