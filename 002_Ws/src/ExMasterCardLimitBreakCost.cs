/*
 * Looks up limit-break costs by taking the first master row whose base card rarity and trainer
 * card rarity both match. GetCost reads one entry of that row's cost list. GetCostForGlory reads
 * the knack-add cost. Both multiply by 100 and return 0 when no row matches.
 */
using Ws;

internal static class ExMasterCardLimitBreakCost
{
    public static uint GetCost( this MasterDataAccessor< MasterCardLimitBreakCost > mstCardLimitBreakCost, uint baseRarity, uint trainerRarity, uint lbCnt )
    {
        uint cost = 0;
        // The break count is clamped to 1..10 and made zero-based, so 0 reads entry 0 and 15 reads
        // entry 9. The row's cost list must hold at least ten entries.
        int index = UnityEngine.Mathf.Clamp( ( int )lbCnt, 1, 10 ) - 1;

        foreach ( var item in mstCardLimitBreakCost )
        {
            if ( item.BaseCardRarityId == baseRarity && item.TrainerCardRarityId == trainerRarity )
            {
                var costs = item.GetLimitBreakCosts();
                cost = costs[ index ] * 100;
                break;
            }
        }

        return cost;
    }

	public static uint GetCostForGlory( this MasterDataAccessor< MasterCardLimitBreakCost > mstCardLimitBreakCost, uint baseRarity, uint trainerRarity )
    {
		uint cost = 0;

		foreach ( var item in mstCardLimitBreakCost )
		{
			if ( item.BaseCardRarityId == baseRarity && item.TrainerCardRarityId == trainerRarity )
			{
				cost = item.KnackAddCost * 100;
				break;
			}
		}

		return cost;
    }
}
