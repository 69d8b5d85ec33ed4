/*
 * Reads one gacha effect row: a grade condition plus ten numbered unsigned columns, each property
 * doing its own lookup by MsName, idKey and column name with 0 as the fallback. PROB_CATS gathers
 * the ten numbered values into one indexed collection, so callers can loop over them instead of
 * naming each property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	/// <summary>
	/// Row view over "MasterGachaEffect", with ten probability category columns.
	/// </summary>
	[Serializable]
	public class MasterGachaEffect : MasterBase
	{
		#region Constructor
		public MasterGachaEffect()
		{
			MsName = "MasterGachaEffect";
		}
		#endregion Constructor

		#region Accessor

		public uint GradeCond
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "grade_cond", 0); }
		}

		public uint ProbCat1
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat1", 0); }
		}

		public uint ProbCat2
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat2", 0); }
		}

		public uint ProbCat3
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat3", 0); }
		}

		public uint ProbCat4
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat4", 0); }
		}

		public uint ProbCat5
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat5", 0); }
		}

		public uint ProbCat6
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat6", 0); }
		}

		public uint ProbCat7
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat7", 0); }
		}

		public uint ProbCat8
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat8", 0); }
		}

		public uint ProbCat9
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat9", 0); }
		}

		public uint ProbCat10
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "prob_cat10", 0); }
		}

		/// <summary>
		/// Stays null until PROB_CATS runs; once set, it is never cleared.
		/// </summary>
		private ReadOnlyCollection<uint> _PROB_CATS;
		/// <summary>
		/// Cached after the first call; index 0 holds ProbCat1, up to index 9 for ProbCat10, and
		/// there are always ten entries.
		/// </summary>
		public ReadOnlyCollection<uint> PROB_CATS()
		{
			if (_PROB_CATS != null) { return _PROB_CATS; }
			// Each property is read once here, so the collection snapshots the row at the first
			// call; for example, ProbCat3 lands at index 2, and any later change to prob_cat3
			// would show through ProbCat3 but not through this list.
			List<uint> _list = new List<uint>(){ ProbCat1, ProbCat2, ProbCat3, ProbCat4, ProbCat5, ProbCat6, ProbCat7, ProbCat8, ProbCat9, ProbCat10 };
			return _PROB_CATS = new ReadOnlyCollection<uint>(_list);
		}
		#endregion Accessor
	}
}
