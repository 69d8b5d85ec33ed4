/*
 * Exposes one row of the reward probability master, reading each column on access from
 * MasterData.Manager.Data under MsName and the inherited idKey. The ten probability columns are
 * also gathered by GetRewardProbs, in column order, into a read-only list. That list is cached in
 * a field after the first call.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////
// マスタ「リワード確率」.
//////////////////////////////////////////////////////////////////
using System;

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[Serializable]
	public class MasterRewardProb : MasterBase
	{	
		/// <summary>
		/// The table name every getter passes with idKey; it must match the table in the loaded
		/// master data.
		/// </summary>
		public MasterRewardProb()
		{
			// マスター名を設定
			MsName = "MasterRewardProb";
		}
		
		/// <summary>
		/// 同一確率グループをグループ化するid
		/// </summary>
		public uint RewardProbGroupId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_group_id", 0); }
		}

		/// <summary>
		/// キャンペーンID
		/// </summary>
		public uint CampaignId {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "campaign_id", 0); }
		}

		/// <summary>
		/// カテゴリ1
		/// </summary>
		public uint RewardCat1Id {
			// Read as a plain uint here, whereas MasterReward reads its category 1 column as a
			// CSDEF.REWARD.CATE enum.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat_1_id", 0); }
		}
		
		/// <summary>
		/// カテゴリ2
		/// </summary>
		public uint RewardCat2Id {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat_2_id", 0); }
		}
		
		/// <summary>
		/// カテゴリ3
		/// </summary>
		public uint RewardCat3Id {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat_3_id", 0); }
		}

		/// <summary>
		/// 数量
		/// </summary>
		public uint RewardNum {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_num", 0); }
		}

		/// <summary>
		/// 確率1
		/// </summary>
		public uint RewardProb1 {
			// Each probability column is read separately as a uint with 0 as the fallback
			// argument; nothing here normalizes the ten values or checks their sum.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_1", 0); }
		}
		
		/// <summary>
		/// 確率2
		/// </summary>
		public uint RewardProb2 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_2", 0); }
		}
		
		/// <summary>
		/// 確率3
		/// </summary>
		public uint RewardProb3 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_3", 0); }
		}
		
		/// <summary>
		/// 確率4
		/// </summary>
		public uint RewardProb4 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_4", 0); }
		}
		
		/// <summary>
		/// 確率5
		/// </summary>
		public uint RewardProb5 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_5", 0); }
		}
		
		/// <summary>
		/// 確率6
		/// </summary>
		public uint RewardProb6 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_6", 0); }
		}
		
		/// <summary>
		/// 確率7
		/// </summary>
		public uint RewardProb7 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_7", 0); }
		}
		
		/// <summary>
		/// 確率8
		/// </summary>
		public uint RewardProb8 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_8", 0); }
		}
		
		/// <summary>
		/// 確率9
		/// </summary>
		public uint RewardProb9 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_9", 0); }
		}
		
		/// <summary>
		/// 確率10
		/// </summary>
		public uint RewardProb10 {
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_prob_10", 0); }
		}
		
		/// <summary>
		/// 獲得ハイライト
		/// </summary>
		public bool IsHighlight {
			get { return MasterData.Manager.Data.GetBool(MsName, idKey, "is_highlight", false); }
		}
		/// <summary>
		/// Null until the first call to GetRewardProbs and never cleared here; because the list
		/// holds copied uint values, later changes in the master data are not seen through it.
		/// </summary>
		ReadOnlyCollection<uint> _GetRewardProbs = null;
		// 確率の配列を取得する
		public ReadOnlyCollection<uint> GetRewardProbs()
		{
			// After the first call, the same list is returned without further lookups.
			if(_GetRewardProbs != null) {
				return _GetRewardProbs;
			}
			
			// Index 0 holds RewardProb1 and index 9 holds RewardProb10. For example, a row with 30
			// in column 1, 70 in column 2 and the rest 0 yields [30, 70, 0, 0, 0, 0, 0, 0, 0, 0].
			var list = new List<uint>(){
				RewardProb1,
				RewardProb2,
				RewardProb3,
				RewardProb4,
				RewardProb5,
				RewardProb6,
				RewardProb7,
				RewardProb8,
				RewardProb9,
				RewardProb10,
			};
			// Callers get a read-only view, so they cannot change the cached values.
			return _GetRewardProbs = new ReadOnlyCollection<uint>(list);
		}
	}
}
