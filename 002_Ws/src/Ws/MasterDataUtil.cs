/*
 * Extension lookups that pick campaign-specific reward rows. For a group id they keep rows with no
 * campaign (CampaignId 0) or an available campaign, then prefer the highest campaign id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ws
{
	public static class MasterDataUtil
	{
		public static IEnumerable<MasterRewardProb> GetList(this MasterDataAccessor<MasterRewardProb> ms, uint rewardProbGroupId, IEnumerable<uint> availableCampaignIds)
		{
			IEnumerable<MasterRewardProb> source = ms.Where((MasterRewardProb m) => m.RewardProbGroupId == rewardProbGroupId).Where((MasterRewardProb m) => m.CampaignId == 0 || availableCampaignIds.Contains(m.CampaignId));
			// Campaigns 0, 5 and 7 with {5} available leave 0 and 5, so only the rows for 5 are
			// returned. Max throws if no row is left.
			uint maxCampaignId = source.Max((MasterRewardProb i) => i.CampaignId);
			IEnumerable<MasterRewardProb> result = source.Where((MasterRewardProb i) => i.CampaignId == maxCampaignId);
			return result;
		}

		public static MasterEpReward Get(this MasterDataAccessor<MasterEpReward> ms, uint epRewardGroupId, IEnumerable<uint> availableCampaignIds)
		{
			return MasterData.EpReward.Where((MasterEpReward m) => m.EpRewardGroupId == epRewardGroupId).Where((MasterEpReward m) => m.CampaignId == 0 || availableCampaignIds.Contains(m.CampaignId)).FindMax((MasterEpReward m) => m.CampaignId);
		}
	}
}
