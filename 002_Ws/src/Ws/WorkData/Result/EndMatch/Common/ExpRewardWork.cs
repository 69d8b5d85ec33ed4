/*
 * Exposes the entries under the "UserCardIds" key as a collection that is created on first access
 * and cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.EndMatch.Common
{
	[Serializable]
	public sealed class ExpRewardWork : WorkNode
	{
		public ExpRewardWork () : base ()
		{
		}
		
		public ExpRewardWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public ExpRewardWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		WorkNodeDic<UserCardIdWork> _usercardids;
		/// <summary>
		/// UserCardIdWork here is the one in this namespace, whose Id is read as a 32-bit value,
		/// and not Ws.WorkData.Common.UserCardIdWork.
		/// </summary>
		public WorkNodeDic<UserCardIdWork> UserCardIds {
			get {
				if (_usercardids != null) {
					return _usercardids;
				}
				else {
					return _usercardids = new WorkNodeDic<UserCardIdWork>(this, "UserCardIds");
				}
			}
		}
	}
}
