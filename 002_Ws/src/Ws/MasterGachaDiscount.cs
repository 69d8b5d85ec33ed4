/*
 * Exposes one gacha discount row as three unsigned values. Each value is fetched from the master
 * data on every read by MsName, idKey and a column name, with 0 passed as the fallback.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	/// <summary>
	/// Row view over "MasterGachaDiscount"; GachaId ties each row to a MasterGacha entry.
	/// </summary>
	[Serializable]
	public class MasterGachaDiscount : MasterBase
	{
		#region Constructor
		public MasterGachaDiscount()
		{
			// Table key used by every accessor below.
			MsName = "MasterGachaDiscount";
		}
		#endregion Constructor

		#region Accessor

		public uint GachaId
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "gacha_id", 0); }
		}

		public uint DiscountCounterValue
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "discount_counter_value", 0); }
		}

		public uint DiscountNum
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "discount_num", 0); }
		}
		#endregion Accessor
	}
}
