/*
 * Gives read access to an end-of-match EP reward. The EP amount and the reward id are read from
 * this node on every access, and the reward list is built once and cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.EndMatch.Common
{
	[Serializable]
	public sealed class EpRewardWork : WorkNode
	{
		public EpRewardWork () : base ()
		{
		}
		
		public EpRewardWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public EpRewardWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		WorkNodeDic<global::Ws.WorkData.Common.RewardWork> _rewards;
		/// <summary>
		/// The global:: prefix starts the lookup at the root namespace, so the shared
		/// Ws.WorkData.Common.RewardWork is used.
		/// </summary>
		public WorkNodeDic<global::Ws.WorkData.Common.RewardWork> Rewards {
			get {
				if (_rewards != null) {
					return _rewards;
				}
				else {
					return _rewards = new WorkNodeDic<global::Ws.WorkData.Common.RewardWork>(this, "Rewards");
				}
			}
		}
		
		/// <summary>
		/// EP
		/// </summary>
		public uint Ep {
			get {
				return GetUint("Ep", 0);
			}
		}
		
		/// <summary>
		/// 獲得したEPの区分を表すID
		/// </summary>
		public uint EpRewardId {
			get {
				return GetUint("EpRewardId", 0);
			}
		}
	}
}
