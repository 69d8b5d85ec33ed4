/*
 * Holds the last-day result: Day and Rank read by key, plus two child collections built on first
 * read. One collection holds UintValueWork scores and the other holds RewardPopupWork entries,
 * each tied to this node by its own key.
 */
using System;
using System.Collections.Generic;

/*
 *  大会最終日結果のレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm.LastDailyResult
{
	[Serializable]
	public sealed class LastDailyResultWork : WorkNode
	{
		// コンストラクタ.
		public LastDailyResultWork ()
		{
		}

		// rootDicを指定したConstructor.
		public LastDailyResultWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public LastDailyResultWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>大会回日数.</summary>
		public uint Day {
			get {
				return GetUint ("Day");
			}
		}

		/// <summary> ハイスコアリスト EP_HISCORE > UINT_VALUE.</summary>
		private WorkNodeDic<Ws.WorkData.Common.UintValueWork> _ephiscores = null;
		/// <summary>
		/// Same shape as the score list in FixedDailyResultWork: created once on first read, then
		/// returned from the field.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Common.UintValueWork> EpHiScores {
			get {
				return (_ephiscores != null) ? _ephiscores
											 : _ephiscores = new WorkNodeDic<Ws.WorkData.Common.UintValueWork>(this, "EpHiScores");
			}
		}

		/// <summary>大会での順位.</summary>
		public uint Rank {
			get {
				return GetUint ("Rank");
			}
		}

		/// <summary> ガチャレベルごとの配列 LEVEL_AWARD > REWARD_POPUP.</summary>
		private WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork> _rewards = null;
		/// <summary>
		/// Built on first read under key Rewards with this node as parent; until then _rewards
		/// stays null.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork> Rewards {
			get {
				return (_rewards != null) ? _rewards
											 : _rewards = new WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork>(this, "Rewards");
			}
		}

	}
}
