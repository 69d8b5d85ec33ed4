/*
 * Picks a limit-break light type from a roll, clamped to 0–1000, by walking the rank's cumulative
 * light probabilities.
 */
using Ws;
using UnityEngine;

internal static class ExMasterCardKnackRank
{
	/// <summary>
	/// 指定した確放値から光タイプを抽選
	/// </summary>
	public static Constants.Menu.Card.LimitBreak.LIGHT_TYPE GetLimitBreakLightType(this MasterCardKnackRank mstRank, uint probValue)
	{
		probValue = (uint)Mathf.Clamp(probValue, 0, 1000);

		int rank = 1;

		var lightRank = mstRank.GetLightProbs();

		uint probCount = 0 ;

		// With probs 600, 300, 100 and a roll of 750, the totals are 600 and then 900, so the type
		// is 2; a roll past every total stays 1.
		for(int i = 0; i < lightRank.Count; i++ ){
			probCount += lightRank[i];

			// 総確率から
			if( probValue < probCount ){
				// 0からなので
				rank = (i + 1);
				break;
			}
		}

		return (Constants.Menu.Card.LimitBreak.LIGHT_TYPE)(rank);
	}
}
