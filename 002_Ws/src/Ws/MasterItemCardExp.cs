/*
 * Reads one card-experience item row of master data by MsName and idKey. The name, description and
 * obtain text go through the string master, and the numeric columns are unsigned with 0 as the
 * fallback.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterItemCardExp : MasterBase
	{
		#region Constructor
		public MasterItemCardExp()
		{
			MsName = "MasterItemCardExp";
		}
		#endregion Constructor

		#region Accessor

		public string ItemCardExpName
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "item_card_exp_name", string.Empty); }
		}

		/// <summary>
		/// CardFilterGroupId is only a stored number; no filtering happens in this class.
		/// </summary>
		public uint CardFilterGroupId
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "card_filter_group_id", 0); }
		}

		public uint BaseExp
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "base_exp", 0); }
		}

		public uint Price
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "price", 0); }
		}

		public string Desc
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "desc", string.Empty); }
		}

		/// <summary>
		/// OrderPriority is returned as stored, and any sorting by it happens in the callers.
		/// </summary>
		public uint OrderPriority
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "order_priority", 0); }
		}

		public string Obtain
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "obtain", string.Empty); }
		}
		#endregion Accessor
	}
}
