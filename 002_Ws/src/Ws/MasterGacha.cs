/*
 * Wraps one gacha row of master data. Each typed column is read from MasterData.Manager.Data using
 * the table name MsName, the current idKey and a column name, and no values are kept in the
 * object. Numeric columns fall back to 0 and the flag to false.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterGacha : MasterBase
	{
		#region Constructor
		public MasterGacha()
		{
			MsName = "MasterGacha";
		}
		#endregion Constructor

		#region Accessor

		/// <summary>
		/// The name goes through the string master, while BillboardTex at the end uses plain
		/// GetStr, so the two kinds of text are looked up differently.
		/// </summary>
		public string GachaName
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "gacha_name", string.Empty); }
		}

		/// <summary>
		/// All the counts below are unsigned and are read again on each access.
		/// </summary>
		public uint GachaGroupId
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "gacha_group_id", 0); }
		}

		public uint CardNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "card_num", 0); }
		}

		public bool IsOnlyPaidPb
		{
			get { return MasterData.Manager.Data.GetBool(MsName, idKey, "is_only_paid_pb", false); }
		}

		public uint ConsumeNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "consume_num", 0); }
		}

		public uint GachaTicketConsumeNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "gacha_ticket_consume_num", 0); }
		}

		public uint MaxRetryCount
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "max_retry_count", 0); }
		}

		public uint CountPerLap
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "count_per_lap", 0); }
		}

		public uint MaxPlayCount
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "max_play_count", 0); }
		}

		public uint LotteryCounterResetCat
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "lottery_counter_reset_cat", 0); }
		}

		public uint LotteryCounterLastValue
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "lottery_counter_last_value", 0); }
		}

		public string BillboardTex
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "billboard_tex", string.Empty); }
		}
		#endregion Accessor
	}
}
