/*
 * Reads one reward result from its node: a dialog Index, a RewardProbId and two child nodes, a
 * RewardWork under key Reward and a CardWork under key Card. Both children are created on first
 * read and cached.
 */
using System;
using System.Collections.Generic;

/*
 * エピソードを読んだ際の報酬抽選結果のレスポンスデータ.
 */
namespace Ws.WorkData.Result.Common
{
	[Serializable]
	public sealed class EpRewardDetailWork : WorkNode
	{
		// コンストラクタ.
		public EpRewardDetailWork ()
		{
		}

		// rootDicを指定したConstructor.
		public EpRewardDetailWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public EpRewardDetailWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ダイアログのデザインインデックス.</summary>
		public uint Index {
			get {
				return GetUint ("Index");
			}
		}

		/// <summary> 付与した報酬の詳細 REWARD.</summary>
		private Ws.WorkData.Common.RewardWork _reward = null;
		public Ws.WorkData.Common.RewardWork Reward {
			get {
				return (_reward != null) ? _reward
											 : _reward = new Ws.WorkData.Common.RewardWork(this, "Reward");
			}
		}

		/// <summary>報酬確率ID.</summary>
		public uint RewardProbId {
			get {
				return GetUint ("RewardProbId");
			}
		}

		/// <summary> 付与報酬がカードだった場合はカード情報 CARD.</summary>
		private Ws.WorkData.Common.CardWork _card = null;
		/// <summary>
		/// Card is created whenever this property is read, whatever the reward is, and this class
		/// does not check whether the reward is a card.
		/// </summary>
		public Ws.WorkData.Common.CardWork Card {
			get {
				return (_card != null) ? _card
											 : _card = new Ws.WorkData.Common.CardWork(this, "Card");
			}
		}

	}
}
