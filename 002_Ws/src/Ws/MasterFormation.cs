/*
 * Exposes one formation row of master data as typed, read-only values. Each property asks
 * MasterData.Manager.Data for a named column, using the table name MsName set in the constructor
 * and the current idKey. The row describes eleven slots. Each slot has a role, a Z/X position and
 * an X/Y display point. The row also holds a tactics id and eight offence/defence tuning numbers.
 * Five list methods gather the per-slot values into index-ordered read-only collections and keep
 * them after their first call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using static CSDEF.CARD;
using static CSDEF.TEAM;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	/// <summary>
	/// Besides the five list caches, the object holds no row data. Which row a property reads
	/// depends on MsName and idKey at the moment of the read.
	/// </summary>
	[Serializable]
	public class MasterFormation : MasterBase
	{
		#region Constructor
		/// <summary>
		/// Every accessor below passes MsName as the table argument, so changing this string
		/// changes the table that all reads go to.
		/// </summary>
		public MasterFormation()
		{
			MsName = "MasterFormation";
		}
		#endregion Constructor

		#region Accessor

		/// <summary>
		/// Like every scalar property here, this is looked up again on each access, with false
		/// passed as the fallback value.
		/// </summary>
		public bool HasInitially
		{
			get { return MasterData.Manager.Data.GetBool(MsName, idKey, "has_initially", false); }
		}

		/// <summary>
		/// Text columns in this table go through GetStrByStringMaster with an empty-string
		/// fallback. Other tables use plain GetStr for prefab and texture names instead.
		/// </summary>
		public string FormationName
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "formation_name", string.Empty); }
		}

		public string Desc
		{
		  get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "desc", string.Empty); }
		}

		/// <summary>
		/// The eleven slot roles use GetEnum&lt;ROLE&gt; with no fallback argument, so GetEnum
		/// alone decides what a missing column yields.
		/// </summary>
		public ROLE Pos1Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos1_role"); }
		}

		public ROLE Pos2Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos2_role"); }
		}

		public ROLE Pos3Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos3_role"); }
		}

		public ROLE Pos4Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos4_role"); }
		}

		public ROLE Pos5Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos5_role"); }
		}

		public ROLE Pos6Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos6_role"); }
		}

		public ROLE Pos7Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos7_role"); }
		}

		public ROLE Pos8Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos8_role"); }
		}

		public ROLE Pos9Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos9_role"); }
		}

		public ROLE Pos10Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos10_role"); }
		}

		public ROLE Pos11Role
		{
			get { return MasterData.Manager.Data.GetEnum<ROLE>(MsName, idKey, "pos11_role"); }
		}

		/// <summary>
		/// Each slot has a Z and an X coordinate, with 0 as the fallback. GetPosZs and GetPosXs
		/// read these same eleven pairs in slot order.
		/// </summary>
		public int Pos1Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos1_z", 0); }
		}

		public int Pos1X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos1_x", 0); }
		}

		public int Pos2Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos2_z", 0); }
		}

		public int Pos2X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos2_x", 0); }
		}

		public int Pos3Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos3_z", 0); }
		}

		public int Pos3X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos3_x", 0); }
		}

		public int Pos4Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos4_z", 0); }
		}

		public int Pos4X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos4_x", 0); }
		}

		public int Pos5Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos5_z", 0); }
		}

		public int Pos5X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos5_x", 0); }
		}

		public int Pos6Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos6_z", 0); }
		}

		public int Pos6X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos6_x", 0); }
		}

		public int Pos7Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos7_z", 0); }
		}

		public int Pos7X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos7_x", 0); }
		}

		public int Pos8Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos8_z", 0); }
		}

		public int Pos8X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos8_x", 0); }
		}

		public int Pos9Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos9_z", 0); }
		}

		public int Pos9X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos9_x", 0); }
		}

		public int Pos10Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos10_z", 0); }
		}

		public int Pos10X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos10_x", 0); }
		}

		public int Pos11Z
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos11_z", 0); }
		}

		public int Pos11X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "pos11_x", 0); }
		}

		/// <summary>
		/// Display points use X and Y, not the Z and X used for slot positions. They feed GetDispXs
		/// and GetDispYs.
		/// </summary>
		public int Disp1X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp1_x", 0); }
		}

		public int Disp1Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp1_y", 0); }
		}

		public int Disp2X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp2_x", 0); }
		}

		public int Disp2Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp2_y", 0); }
		}

		public int Disp3X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp3_x", 0); }
		}

		public int Disp3Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp3_y", 0); }
		}

		public int Disp4X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp4_x", 0); }
		}

		public int Disp4Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp4_y", 0); }
		}

		public int Disp5X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp5_x", 0); }
		}

		public int Disp5Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp5_y", 0); }
		}

		public int Disp6X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp6_x", 0); }
		}

		public int Disp6Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp6_y", 0); }
		}

		public int Disp7X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp7_x", 0); }
		}

		public int Disp7Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp7_y", 0); }
		}

		public int Disp8X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp8_x", 0); }
		}

		public int Disp8Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp8_y", 0); }
		}

		public int Disp9X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp9_x", 0); }
		}

		public int Disp9Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp9_y", 0); }
		}

		public int Disp10X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp10_x", 0); }
		}

		public int Disp10Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp10_y", 0); }
		}

		public int Disp11X
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp11_x", 0); }
		}

		public int Disp11Y
		{
			get { return MasterData.Manager.Data.GetInt(MsName, idKey, "disp11_y", 0); }
		}

		/// <summary>
		/// The tactics id is read as a TACTICS enum, again with no fallback argument.
		/// </summary>
		public TACTICS TacticsId
		{
			get { return MasterData.Manager.Data.GetEnum<TACTICS>(MsName, idKey, "tactics_id"); }
		}

		/// <summary>
		/// Eight unsigned tuning values follow, all falling back to 0. Four are prefixed Off and
		/// four Def, with matching suffixes VCompactness, HCompactness, LineHeight and SideMind.
		/// </summary>
		public uint OffVCompactness
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "off_v_compactness", 0); }
		}

		public uint OffHCompactness
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "off_h_compactness", 0); }
		}

		public uint OffLineHeight
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "off_line_height", 0); }
		}

		public uint OffSideMind
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "off_side_mind", 0); }
		}

		public uint DefVCompactness
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "def_v_compactness", 0); }
		}

		public uint DefHCompactness
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "def_h_compactness", 0); }
		}

		public uint DefLineHeight
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "def_line_height", 0); }
		}

		public uint DefSideMind
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "def_side_mind", 0); }
		}

		/// <summary>
		/// Cache for GetPosRoles. It stays null until the first call, and nothing in this class
		/// resets it.
		/// </summary>
		private ReadOnlyCollection<ROLE> _GetPosRoles;
		/// <summary>
		/// Builds the list once: index 0 is Pos1Role and index 10 is Pos11Role, so GetPosRoles()[3]
		/// comes from the pos4_role column. Later calls return the same instance without
		/// re-reading, even if idKey has changed since.
		/// </summary>
		public ReadOnlyCollection<ROLE> GetPosRoles()
		{
			if (_GetPosRoles != null) { return _GetPosRoles; }
			// Reading the eleven properties here costs eleven separate store lookups, paid only on
			// the first call.
			List<ROLE> _list = new List<ROLE>(){ Pos1Role, Pos2Role, Pos3Role, Pos4Role, Pos5Role, Pos6Role, Pos7Role, Pos8Role, Pos9Role, Pos10Role, Pos11Role };
			// The ReadOnlyCollection wrapper stops callers from adding, removing or replacing
			// entries in the shared cached list.
			return _GetPosRoles = new ReadOnlyCollection<ROLE>(_list);
		}

		/// <summary>
		/// Cache for GetPosZs, filled once like the roles cache.
		/// </summary>
		private ReadOnlyCollection<int> _GetPosZs;
		/// <summary>
		/// Same one-time build as GetPosRoles, over Pos1Z to Pos11Z. Index i holds slot i+1, so
		/// index 0 is pos1_z.
		/// </summary>
		public ReadOnlyCollection<int> GetPosZs()
		{
			if (_GetPosZs != null) { return _GetPosZs; }
			List<int> _list = new List<int>(){ Pos1Z, Pos2Z, Pos3Z, Pos4Z, Pos5Z, Pos6Z, Pos7Z, Pos8Z, Pos9Z, Pos10Z, Pos11Z };
			return _GetPosZs = new ReadOnlyCollection<int>(_list);
		}

		private ReadOnlyCollection<int> _GetPosXs;
		/// <summary>
		/// Pairs index for index with GetPosZs: entry 4 of each list gives slot 5's X and Z, from
		/// pos5_x and pos5_z.
		/// </summary>
		public ReadOnlyCollection<int> GetPosXs()
		{
			if (_GetPosXs != null) { return _GetPosXs; }
			List<int> _list = new List<int>(){ Pos1X, Pos2X, Pos3X, Pos4X, Pos5X, Pos6X, Pos7X, Pos8X, Pos9X, Pos10X, Pos11X };
			return _GetPosXs = new ReadOnlyCollection<int>(_list);
		}

		private ReadOnlyCollection<int> _GetDispXs;
		/// <summary>
		/// Built once from disp1_x to disp11_x. It lines up by index with GetPosRoles and
		/// GetDispYs, so all three can be read together per slot.
		/// </summary>
		public ReadOnlyCollection<int> GetDispXs()
		{
			if (_GetDispXs != null) { return _GetDispXs; }
			List<int> _list = new List<int>(){ Disp1X, Disp2X, Disp3X, Disp4X, Disp5X, Disp6X, Disp7X, Disp8X, Disp9X, Disp10X, Disp11X };
			return _GetDispXs = new ReadOnlyCollection<int>(_list);
		}

		private ReadOnlyCollection<int> _GetDispYs;
		/// <summary>
		/// Companion to GetDispXs: GetDispXs()[0] and GetDispYs()[0] together form slot 1's display
		/// point (disp1_x, disp1_y).
		/// </summary>
		public ReadOnlyCollection<int> GetDispYs()
		{
			if (_GetDispYs != null) { return _GetDispYs; }
			List<int> _list = new List<int>(){ Disp1Y, Disp2Y, Disp3Y, Disp4Y, Disp5Y, Disp6Y, Disp7Y, Disp8Y, Disp9Y, Disp10Y, Disp11Y };
			return _GetDispYs = new ReadOnlyCollection<int>(_list);
		}
		#endregion Accessor
	}
}
