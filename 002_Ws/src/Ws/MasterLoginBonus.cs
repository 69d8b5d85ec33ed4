/*
 * Reads one login bonus row keyed by MsName and idKey: start and end DateTimes, a reward group id,
 * a texture name and a highlight login count, each looked up on every access.
 */
using System;
using System.Data;
using System.Xml.Serialization;
#pragma warning disable
#pragma warning restore // CS0108
namespace Ws
{
	[Serializable]
	public class MasterLoginBonus : MasterBase
	{
		#region Constructor
		public MasterLoginBonus()
		{
			MsName = "MasterLoginBonus";
		}
		#endregion Constructor

		#region Accessor

		/// <summary>
		/// GetDateTime is called with no fallback argument, unlike the other getters, so
		/// GetDateTime alone decides what a missing date yields.
		/// </summary>
		public DateTime StartDt
		{
			get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "start_dt"); }
		}

		public DateTime EndDt
		{
			get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "end_dt"); }
		}

		public uint RewardGroupId
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_group_id", 0); }
		}

		public string TexName
		{
		  get { return MasterData.Manager.Data.GetStr(MsName, idKey, "tex_name", string.Empty); }
		}

		public uint HighlightLoginCnt
		{
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "highlight_login_cnt", 0); }
		}
		#endregion Accessor
	}
}
