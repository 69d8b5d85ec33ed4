/*
 * Reads one role's entry rate: the role as a ROLE enum and the rate as an unsigned integer. Both
 * are read on every access.
 */
using System;
using System.Collections.Generic;
using static CSDEF.CARD;

namespace Ws.WorkData.Result.Em.GetEntryRates
{
	[Serializable]
	public sealed class RoleEntryRatesWork : WorkNode
	{
		public RoleEntryRatesWork () : base ()
		{
		}
		
		public RoleEntryRatesWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public RoleEntryRatesWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public ROLE Role {
			get {
				// ROLE.NONE is passed as the default value. The static import of CSDEF.CARD lets
				// the code name it without that prefix.
				return GetEnum("Role", ROLE.NONE);
			}
		}
		
		/// <summary>
		/// レート
		/// </summary>
		public uint Rate {
			get {
				return GetUint("Rate", 0);
			}
		}
	}
}
