/*
 * Reads one gacha reward row of master data keyed by MsName and idKey. Three rewards are stored as
 * column groups, each holding a CATE category, two unsigned sub-values and a count. Four methods
 * turn these groups into three-entry read-only lists aligned by index. Index i in every list
 * belongs to reward i+1, so one reward is put together by reading the same index from all four
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using static CSDEF.REWARD;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterGachaReward : MasterBase
	{
		#region Constructor
		public MasterGachaReward()
		{
			MsName = "MasterGachaReward";
		}
		#endregion Constructor

		#region Accessor

		public uint GachaId
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "gacha_id", 0); }
		}

		public bool IsFirstCounter
		{
			get { return MasterData.Manager.Data.GetBool(MsName, idKey, "is_first_counter", false); }
		}

		public uint RewardCounterValue
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_counter_value", 0); }
		}

		/// <summary>
		/// Only the first of each reward's three category columns is typed as the CATE enum, read
		/// with no fallback argument. The other two and the count are uints defaulting to 0.
		/// </summary>
		public CATE Reward1RewardCat1
		{
			get { return MasterData.Manager.Data.GetEnum<CATE>(MsName, idKey, "reward_1_reward_cat_1"); }
		}

		public uint Reward1RewardCat2
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_1_reward_cat_2", 0); }
		}

		public uint Reward1RewardCat3
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_1_reward_cat_3", 0); }
		}

		public uint Reward1RewardNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_1_reward_num", 0); }
		}

		public CATE Reward2RewardCat1
		{
			get { return MasterData.Manager.Data.GetEnum<CATE>(MsName, idKey, "reward_2_reward_cat_1"); }
		}

		public uint Reward2RewardCat2
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_2_reward_cat_2", 0); }
		}

		public uint Reward2RewardCat3
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_2_reward_cat_3", 0); }
		}

		public uint Reward2RewardNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_2_reward_num", 0); }
		}

		public CATE Reward3RewardCat1
		{
			get { return MasterData.Manager.Data.GetEnum<CATE>(MsName, idKey, "reward_3_reward_cat_1"); }
		}

		public uint Reward3RewardCat2
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_3_reward_cat_2", 0); }
		}

		public uint Reward3RewardCat3
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_3_reward_cat_3", 0); }
		}

		public uint Reward3RewardNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_3_reward_num", 0); }
		}

		/// <summary>
		/// Cache for REWARD_CAT_1S, filled on the first call and never cleared in this class.
		/// </summary>
		private ReadOnlyCollection<CATE> _REWARD_CAT_1S;
		/// <summary>
		/// Returns Reward1RewardCat1, Reward2RewardCat1 and Reward3RewardCat1 in that order. Later
		/// calls return the cached instance without re-reading the store.
		/// </summary>
		public ReadOnlyCollection<CATE> REWARD_CAT_1S()
		{
			if (_REWARD_CAT_1S != null) { return _REWARD_CAT_1S; }
			// The list always has three entries, even when a reward's columns are absent and the
			// lookups return their fallbacks.
			List<CATE> _list = new List<CATE>(){ Reward1RewardCat1, Reward2RewardCat1, Reward3RewardCat1 };
			return _REWARD_CAT_1S = new ReadOnlyCollection<CATE>(_list);
		}

		private ReadOnlyCollection<uint> _REWARD_CAT_2S;
		/// <summary>
		/// Same one-time pattern over the second category column of rewards 1 to 3, with 0 for
		/// absent values.
		/// </summary>
		public ReadOnlyCollection<uint> REWARD_CAT_2S()
		{
			if (_REWARD_CAT_2S != null) { return _REWARD_CAT_2S; }
			List<uint> _list = new List<uint>(){ Reward1RewardCat2, Reward2RewardCat2, Reward3RewardCat2 };
			return _REWARD_CAT_2S = new ReadOnlyCollection<uint>(_list);
		}

		private ReadOnlyCollection<uint> _REWARD_CAT_3S;
		/// <summary>
		/// Same one-time pattern over the third category column of rewards 1 to 3.
		/// </summary>
		public ReadOnlyCollection<uint> REWARD_CAT_3S()
		{
			if (_REWARD_CAT_3S != null) { return _REWARD_CAT_3S; }
			List<uint> _list = new List<uint>(){ Reward1RewardCat3, Reward2RewardCat3, Reward3RewardCat3 };
			return _REWARD_CAT_3S = new ReadOnlyCollection<uint>(_list);
		}

		private ReadOnlyCollection<uint> _REWARD_NUMS;
		/// <summary>
		/// Example: if reward_2_reward_num holds 5, then REWARD_NUMS()[1] is 5, paired with
		/// REWARD_CAT_1S()[1], REWARD_CAT_2S()[1] and REWARD_CAT_3S()[1].
		/// </summary>
		public ReadOnlyCollection<uint> REWARD_NUMS()
		{
			if (_REWARD_NUMS != null) { return _REWARD_NUMS; }
			List<uint> _list = new List<uint>(){ Reward1RewardNum, Reward2RewardNum, Reward3RewardNum };
			return _REWARD_NUMS = new ReadOnlyCollection<uint>(_list);
		}
		#endregion Accessor
	}
}
