/*
 * Reads one row of the MasterLoadBundles table: a name through plain GetStr and a Size read as a
 * 64-bit unsigned value with 0 as the fallback.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterLoadBundles : MasterBase
	{
		#region Constructor
		public MasterLoadBundles()
		{
			MsName = "MasterLoadBundles";
		}
		#endregion Constructor

		#region Accessor

		public string Name
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "name", string.Empty); }
		}

		public ulong Size
		{
			get { return MasterData.Manager.Data.GetUlong(MsName, idKey, "size", 0); }
		}
		#endregion Accessor
	}
}
