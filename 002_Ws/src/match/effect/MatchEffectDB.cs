/*
 * Maps effect names to prefabs; MatchEffectMan.CreateEffect looks up EffectID.ID here.
 */
using System;
using UnityEngine;

namespace match.effect
{
	/// <summary>エフェクトの名前 (DB のキー)</summary>
	[Serializable]
	internal struct EffectID
	{
		public string ID;
	}

	/// <summary>名前で引くエフェクトのプレハブ</summary>
	[CreateAssetMenu(fileName = "new - MatchEffectDB", menuName = "Wscs/Match/DB/エフェクトDB")]
	internal class MatchEffectDB : KeyValueStore<string, GameObject>
	{
	}
}
