/*
 * Gives typed read access to an EP reward entry held in a dictionary tree. Ep and EpRewardId are
 * read from this node's keys on every access. The reward list and the detail list are child
 * collections that are built on first access and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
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
		/// The collection is created once, bound to this node under the "Rewards" key. Later reads
		/// return that same instance.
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

		WorkNodeDic<EpRewardDetailWork> _eprewarddetails;
		public WorkNodeDic<EpRewardDetailWork> EpRewardDetails {
			get {
				if (_eprewarddetails != null) {
					return _eprewarddetails;
				}
				else {
					return _eprewarddetails = new WorkNodeDic<EpRewardDetailWork>(this, "EpRewardDetails");
				}
			}
		}
	}
}
