/*
 * Stores skill effect settings as assets. Each config lists its effects plus a slow-motion length
 * and speed. The DB maps string keys to configs, and MatchSkillEffectID builds those keys from a
 * skill and its sense bits.
 */
using UnityEngine;

namespace CSMatchEvent
{
	/// <summary>スキルの演出: 出すエフェクトと、スロー再生の長さ・速さ</summary>
	[CreateAssetMenu(fileName = "new - MatchSkillEffectConfig", menuName = "Wscs/Match/スキル/エフェクトの設定")]
	internal class MatchSkillEffectConfig : match.DisposableScriptableObject
	{
		public match.skill.MatchSkillEffectItem[] Effects = new match.skill.MatchSkillEffectItem[0];
		public float SlowTime;
		public float SlowSpeed = 1.0f;
	}
}

namespace match.skill
{
	using CSMatchEvent;

	/// <summary>
	/// スキルの演出のキー: スキル、発動したセンスがあればその組 (ビット). 演出は選手によらない
	/// </summary>
	internal struct MatchSkillEffectID
	{
		public string ID;

		public MatchSkillEffectID(SkillID skillId)
		{
			ID = skillId.ID.ToString();
		}

		public MatchSkillEffectID(SkillID skillId, PlayerID playerId, uint senseIndices)
		{
			// The player is not part of the key. For example, skill ID 12 with senseIndices 5
			// gives "12_5", and with 0 gives just "12", the same key as the one-argument
			// constructor.
			ID = senseIndices != 0 ? string.Format("{0}_{1}", skillId.ID, senseIndices) : skillId.ID.ToString();
		}
	}

	[CreateAssetMenu(fileName = "new - MatchSkillEffectDB", menuName = "Wscs/Match/DB/スキルエフェクトDB")]
	internal class MatchSkillEffectDB : KeyValueStore<string, MatchSkillEffectConfig>
	{
	}
}
