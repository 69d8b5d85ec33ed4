/*
 * Exposes the entries under this node's "UserCardIds" key as a typed collection of the shared
 * Ws.WorkData.Common.UserCardIdWork entries.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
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
		WorkNodeDic<global::Ws.WorkData.Common.UserCardIdWork> _usercardids;
		/// <summary>
		/// Built on first read and kept in _usercardids, so later reads share one collection
		/// object.
		/// </summary>
		public WorkNodeDic<global::Ws.WorkData.Common.UserCardIdWork> UserCardIds {
			get {
				if (_usercardids != null) {
					return _usercardids;
				}
				else {
					return _usercardids = new WorkNodeDic<global::Ws.WorkData.Common.UserCardIdWork>(this, "UserCardIds");
				}
			}
		}
	}
}
