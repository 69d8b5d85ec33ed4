/*
 * Serializable snapshot of a run's progress, stored as JSON in PlayerPrefs so a run can resume;
 * Init resets it with the pairing index at -1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace match_repeater
{
	[System.Serializable]
	public class MatchLog
	{
		public List<int> mUsers = new List<int>();
		public int mSetCount;
		public int mCurrentSetId;
		public int mCurrentMatchId;
		public string mMatchDate;
		public int mCurrentIndex;

		public void Init()
		{
			mUsers.Clear();
			mSetCount = 0;
			mCurrentSetId = 0;
			mCurrentMatchId = 0;
			mMatchDate = string.Empty;
			mCurrentIndex = -1;
		}
	}
}
