/*
 * Maps an SP index of 0, 1 or 2 to the card's matching SP skill id; any other index gives 0.
 */
using Ws;

internal static class ExMasterCard
{
	/// <summary>
	/// 指定した番号のSPスキルIDを取得
	/// </summary>
	public static uint GetSpSkillId(this MasterCard card, int spIndex)
	{
		uint skillId = 0;

		switch( spIndex ){
			case 0:
				skillId = card.SpSkill1Id;
				break;
			case 1:
				skillId = card.SpSkill2Id;
				break;
			case 2:
				skillId = card.SpSkill3Id;
				break;
		}

		return skillId;
	}
}
