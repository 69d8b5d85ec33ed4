/*
 * Groups the end-of-match EP and experience rewards as two child nodes. Each is created on first
 * access under its own key and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.EndMatch.Common
{
	[Serializable]
	public sealed class CommonWork : WorkNode
	{
		public CommonWork () : base ()
		{
		}
		
		public CommonWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public CommonWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		EpRewardWork _epreward;
		/// <summary>
		/// The unqualified type binds to the EpRewardWork in this EndMatch.Common namespace, not
		/// the one in Result.Common.
		/// </summary>
		public EpRewardWork EpReward {
			get {
				if (_epreward != null) {
					return _epreward;
				}
				else {
					return _epreward = new EpRewardWork(this, "EpReward");
				}
			}
		}

		ExpRewardWork _expreward;
		public ExpRewardWork ExpReward {
			get {
				if (_expreward != null) {
					return _expreward;
				}
				else {
					return _expreward = new ExpRewardWork(this, "ExpReward");
				}
			}
		}
	}
}
