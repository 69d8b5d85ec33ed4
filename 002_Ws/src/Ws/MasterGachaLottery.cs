/*
 * Reads one lottery-counter row of master data, looking up each property's column under MsName and
 * idKey on every access. GachaId is a plain uint column, and nothing here checks it against a
 * MasterGacha row.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterGachaLottery : MasterBase
	{
		#region Constructor
		public MasterGachaLottery()
		{
			MsName = "MasterGachaLottery";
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

		public uint LotteryCounterValue
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "lottery_counter_value", 0); }
		}

		/// <summary>
		/// DispText is looked up through the string master. The caption prefab names and numbers
		/// use plain GetStr.
		/// </summary>
		public string DispText
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "disp_text", string.Empty); }
		}

		public string LeftupCaption1PrefabName
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "leftup_caption1_prefab_name", string.Empty); }
		}

		public uint LeftupCaption1Priority
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "leftup_caption1_priority", 0); }
		}

		/// <summary>
		/// Caption numbers come back as unparsed strings, with an empty-string fallback, not as
		/// uints.
		/// </summary>
		public string LeftupCaption1Num
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "leftup_caption1_num", string.Empty); }
		}

		public string LeftupCaption2PrefabName
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "leftup_caption2_prefab_name", string.Empty); }
		}

		public uint LeftupCaption2Priority
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "leftup_caption2_priority", 0); }
		}

		public string LeftupCaption2Num
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "leftup_caption2_num", string.Empty); }
		}
		#endregion Accessor
	}
}
