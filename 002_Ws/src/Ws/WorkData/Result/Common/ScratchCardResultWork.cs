/*
 * Reads a scratch card result. Index, ScratchCardId and Times are scalar reads made on each
 * access, and the reward list is a cached child collection.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
{
	/// <summary>
	/// スクラッチカード結果API Work
	/// </summary>
	[Serializable]
	public sealed class ScratchCardResultWork : WorkNode
	{
		public ScratchCardResultWork () : base ()
		{
		}
		
		public ScratchCardResultWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public ScratchCardResultWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		/// <summary>
		/// スクラッチカードIndex
		/// </summary>
		public uint Index {
			get {
				return GetUint("Index", 0);
			}
		}
		
		/// <summary>
		/// スクラッチカードId
		/// </summary>
		public uint ScratchCardId {
			get {
				return GetUint("ScratchCardId", 0);
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.RewardWork> _rewards;
		/// <summary>報酬</summary>
		public WorkNodeDic<global::Ws.WorkData.Common.RewardWork> Rewards {
			get {
				if (_rewards != null) {
					return _rewards;
				}
				else {
					// Created only when Rewards is first read, so a node whose rewards are never
					// read never builds this wrapper.
					return _rewards = new WorkNodeDic<global::Ws.WorkData.Common.RewardWork>(this, "Rewards");
				}
			}
		}
		
		/// <summary>
		/// スクラッチの実行回数
		/// </summary>
		public uint Times {
			get {
				// As with the other counts, 0 is passed as the default value.
				return GetUint("Times", 0);
			}
		}
	}
}
