/*
 * Reads one recovery item row of master data by MsName and idKey. It has two enums from
 * CSDEF.ITEM, RecoveryParamCat and RecoveryValueCat, both read with no fallback argument.
 * Alongside them are an unsigned RecoveryValue, text resolved through the string master, and an
 * ordering priority.
 */
using System;
using System.Xml.Serialization;
using static CSDEF.ITEM;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterItemRecovery : MasterBase
	{
		#region Constructor
		public MasterItemRecovery()
		{
			MsName = "MasterItemRecovery";
		}
		#endregion Constructor

		#region Accessor

		public string ItemRecoveryName
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "item_recovery_name", string.Empty); }
		}

		public RECOVERY_PARAM_CAT RecoveryParamCat
		{
			get { return MasterData.Manager.Data.GetEnum<RECOVERY_PARAM_CAT>(MsName, idKey, "recovery_param_cat"); }
		}

		public RECOVERY_VALUE_CAT RecoveryValueCat
		{
			get { return MasterData.Manager.Data.GetEnum<RECOVERY_VALUE_CAT>(MsName, idKey, "recovery_value_cat"); }
		}

		/// <summary>
		/// RecoveryValue is unsigned and falls back to 0. This class does not decide how it is
		/// applied.
		/// </summary>
		public uint RecoveryValue
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "recovery_value", 0); }
		}

		public string Desc
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "desc", string.Empty); }
		}

		public uint OrderPriority
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "order_priority", 0); }
		}
		#endregion Accessor
	}
}
