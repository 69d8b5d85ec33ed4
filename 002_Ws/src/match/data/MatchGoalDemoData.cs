/*
 * Serializable goal-demo entry holding an ID, a goal-demo condition, a name and the cut scene to
 * play.
 */
using UnityEngine;
using System;
using MATCH3D = CSDEF.MATCH3D;
using cutscene = match.cutscene;

namespace match.data
{
	/// <summary>
	/// ゴールデモデータ.
	/// </summary>
	[Serializable]
	internal struct MatchGoalDemoData
	{
		public GoalDemoID ID;
		public MATCH3D.GOALDEMO_CONDITION Condition;
		public string Name;
		public cutscene.CutScene CutScene;
	}
}
