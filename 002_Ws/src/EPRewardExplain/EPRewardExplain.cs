/*
 * Shared state and plain records for the reward-contents screen. Common.Set keeps only the
 * campaigns running at the current JST time. With them it picks the EpReward master row for a
 * group and the RewardProb ids of that row's prob group, and stores both in static properties. The
 * controller later reads those properties, so Set has to run before the screen builds its lists.
 * NormaElm and RewardElm are the row records, and WorkData carries the two lists that the view
 * draws.
 */
using System.Collections.Generic;
using System.Linq;
using Ws;

namespace EPRewardExplain
{
	/// <summary>
	/// 報酬内容画面の共通データ
	/// </summary>
	public static class Common
	{
		public static uint EpRewardId { get; set; }
		public static IEnumerable<uint> RewardProbIds { get; set; }

		//----------
		public static void Set(uint epRewardGroupId, IEnumerable<Ws.WorkData.Common.CampaignWork> campaignWks)
		{
			System.DateTime now = WTTime.GetNowJST();
			// A campaign counts as active from StartDt inclusive to EndDt exclusive, so one ending
			// exactly at now is dropped. The query is lazy, so each of the two lookups below
			// enumerates campaignWks again.
			IEnumerable<uint> campaignIds = campaignWks.Where(c => c.StartDt <= now && now < c.EndDt).Select(c => c.CampaignId);
			MasterEpReward epReward = MasterDataUtil.Get(MasterData.EpReward, epRewardGroupId, campaignIds);
			EpRewardId = (uint)epReward.Id;
			// Select is deferred, so the RewardProb ids are produced only when a caller enumerates
			// RewardProbIds.
			RewardProbIds = MasterDataUtil.GetList(MasterData.RewardProb, epReward.RewardProbGroupId, campaignIds).Select(m => (uint)m.Id);
		}
	}

	/// <summary>
	/// ノルマ項目
	/// </summary>
	[System.Serializable]
	public class NormaElm
	{
		public CSDEF.REWARD.BOX box { get; set; }
		public uint ep { get; set; }
	}

	/// <summary>
	/// 報酬項目
	/// </summary>
	[System.Serializable]
	public class RewardElm : System.IEquatable<RewardElm>
	{
		public CSDEF.REWARD.CATE cate { get; set; }
		public uint sub1 { get; set; }
		public uint sub2 { get; set; }
		public uint num { get; set; }
		public bool rare { get; set; }

		public string name {
			get {
				// The name is rebuilt from the current fields on every read, with the fourth
				// argument fixed at zero.
				return ItemUtil.GetRewardName(cate, sub1, sub2, 0ul, num);
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null) {
				return false;
			}
			RewardElm other = obj as RewardElm;
			if (other == null) {
				return false;
			}
			return Equals(other);
		}

		public bool Equals(RewardElm other)
		{
			if (other == null) {
				return false;
			}
			// All five fields take part, rare included, so the same item with a different
			// highlight flag is a separate element. List.Contains relies on this to merge
			// duplicate rows.
			return cate.Equals(other.cate) && sub1.Equals(other.sub1) && sub2.Equals(other.sub2) && num.Equals(other.num) && rare.Equals(other.rare);
		}

		public override int GetHashCode()
		{
			// XOR of the field hashes keeps equal elements at equal hashes. Swapped sub1 and sub2
			// values give the same hash, which only adds collisions.
			return cate.GetHashCode() ^ sub1.GetHashCode() ^ sub2.GetHashCode() ^ num.GetHashCode() ^ rare.GetHashCode();
		}
	}

	/// <summary>
	/// 表示データ
	/// </summary>
	[System.Serializable]
	public class WorkData
	{
		public List<NormaElm> normas = new List<NormaElm>();
		public List<RewardElm> rewards = new List<RewardElm>();
	}
}
