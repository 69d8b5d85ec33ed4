/*
 * Wraps one user card id entry, reading its "Id" key on every access as an unsigned 32-bit integer
 * with 0 passed as the default value.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.EndMatch.Common
{
	[Serializable]
	public sealed class UserCardIdWork : WorkNode
	{
		public UserCardIdWork () : base ()
		{
		}
		
		public UserCardIdWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public UserCardIdWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public uint Id {
			get {
				return GetUint("Id", 0);
			}
		}
	}
}
