/*
 * Describes one gacha result slot. Index, UserCardId and IsNew are read from this node's keys on
 * each access. The Reward and Card sub-nodes are created on first access under the "Reward" and
 * "Card" keys and then cached in private fields.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common.GachaDisp
{
	[Serializable]
	public sealed class GachaResultWork : WorkNode
	{
		public GachaResultWork () : base ()
		{
		}
		
		public GachaResultWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public GachaResultWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public uint Index {
			get {
				return GetUint("Index", 0);
			}
		}

		global::Ws.WorkData.Common.RewardWork _reward;
		public global::Ws.WorkData.Common.RewardWork Reward {
			get {
				if (_reward != null) {
					return _reward;
				}
				else {
					return _reward = new global::Ws.WorkData.Common.RewardWork(this, "Reward");
				}
			}
		}
		
		/// <summary>
		/// 獲得したカードのID
		/// </summary>
		public ulong UserCardId {
			get {
				// The card id is read through GetUlong as a 64-bit value, while Index is read as a
				// 32-bit uint.
				return GetUlong("UserCardId", 0);
			}
		}

		global::Ws.WorkData.Common.CardWork _card;
		public global::Ws.WorkData.Common.CardWork Card {
			get {
				if (_card != null) {
					return _card;
				}
				else {
					return _card = new global::Ws.WorkData.Common.CardWork(this, "Card");
				}
			}
		}
		
		/// <summary>
		/// 真の時は演出で「NEW」が表示される
		/// </summary>
		public bool IsNew {
			get {
				return GetBool("IsNew", false);
			}
		}
	}
}
