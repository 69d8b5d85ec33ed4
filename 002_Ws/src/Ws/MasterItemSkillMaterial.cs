/*
 * Reads one skill-material item row, each property querying the master data afresh on every access
 * with MsName, idKey and the column name. The display strings go through the string-master lookup,
 * while price and order priority are unsigned numbers with 0 as the fallback.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	/// <summary>
	/// Row view over "MasterItemSkillMaterial"; its columns match MasterItemCardExp apart from the
	/// name, filter group and exp fields.
	/// </summary>
	[Serializable]
	public class MasterItemSkillMaterial : MasterBase
	{
		#region Constructor
		public MasterItemSkillMaterial()
		{
			MsName = "MasterItemSkillMaterial";
		}
		#endregion Constructor

		#region Accessor

		public string ItemSkillMaterialName
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "item_skill_material_name", string.Empty); }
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
		/// Unsigned with a fallback of 0, so no priority reads below 0.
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
