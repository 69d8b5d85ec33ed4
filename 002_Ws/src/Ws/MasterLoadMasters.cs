/*
 * Reads one row of the MasterLoadMasters table, exposing only its name column through plain GetStr
 * with an empty-string fallback.
 */
using System;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterLoadMasters : MasterBase
	{
		#region Constructor
		public MasterLoadMasters()
		{
			MsName = "MasterLoadMasters";
		}
		#endregion Constructor

		#region Accessor

		public string Name
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "name", string.Empty); }
		}
		#endregion Accessor
	}
}
