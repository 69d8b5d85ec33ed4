/*
 * Reads a reward popup the same way as CommonDialogWork, with Index, Title and Message by key. It
 * adds a keyed collection of RewardWork items built on first read.
 */
using System;
using System.Collections.Generic;

/*
 * リザルト共通報酬ダイアログのレスポンスデータ.
 */
namespace Ws.WorkData.Result.Common
{
	[Serializable]
	public sealed class CommonRewardPopupWork : WorkNode
	{
		// コンストラクタ.
		public CommonRewardPopupWork ()
		{
		}

		// rootDicを指定したConstructor.
		public CommonRewardPopupWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public CommonRewardPopupWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ダイアログのデザインインデックス.</summary>
		public uint Index {
			get {
				return GetUint ("Index");
			}
		}

		/// <summary>ダイアログのタイトル.</summary>
		public string Title {
			get {
				return GetStr ("Title");
			}
		}

		/// <summary>ダイアログのメッセージ.</summary>
		public string Message {
			get {
				return GetStr ("Message");
			}
		}

		/// <summary> ダイアログ遷移後に表示される報酬リスト REWARD > 0.</summary>
		private WorkNodeDic<Ws.WorkData.Common.RewardWork> _rewards = null;
		/// <summary>
		/// Created once under key Rewards with this node as parent. Its item type differs from
		/// LastDailyResultWork.Rewards, which holds RewardPopupWork items.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Common.RewardWork> Rewards {
			get {
				return (_rewards != null) ? _rewards
											 : _rewards = new WorkNodeDic<Ws.WorkData.Common.RewardWork>(this, "Rewards");
			}
		}

	}
}
