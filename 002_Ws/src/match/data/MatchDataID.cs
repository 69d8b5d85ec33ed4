/*
 * Serializable wrappers that give card, glitter and goal-demo IDs distinct types instead of bare
 * numbers.
 */
using System;

namespace match.data
{
	/// <summary>カードID.</summary>
	[Serializable]
	internal struct CardID
	{
		public uint ID;
	}

	/// <summary>キラ(グリッター)ID. 0 はキラ無し.</summary>
	[Serializable]
	internal struct GlitterID
	{
		public long ID;
	}

	/// <summary>ゴール演出ID.</summary>
	[Serializable]
	internal struct GoalDemoID
	{
		public int ID;
	}
}
