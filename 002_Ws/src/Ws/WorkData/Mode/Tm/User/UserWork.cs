/*
 * Reads the per-user part of a tournament entry: Rank, counters such as WinningStreak and
 * TodayMatchCnt, several flags, CurrentGachaLevel as an enum, two score collections and a nested
 * qualifying result. Scalars are read by key on each access. The collections and the
 * QualifiersResultWork child are created on first read and cached in private fields, each tied to
 * this node by its key.
 */
using System;
using System.Collections.Generic;

/*
 * アカウントユーザー情報レスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm.User
{
	[Serializable]
	public sealed class UserWork : WorkNode
	{
		// コンストラクタ.
		public UserWork ()
		{
		}

		// rootDicを指定したConstructor.
		public UserWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public UserWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ユーザーの現在通算順位.</summary>
		public uint Rank {
			get {
				return GetUint ("Rank");
			}
		}

		/// <summary> ユーザーのハイスコアリスト EP_HISCORE > UINT_VALUE.</summary>
		private WorkNodeDic<Ws.WorkData.Common.UintValueWork> _ephiscores = null;
		/// <summary>
		/// EpHiScores and BestEpHiScores are separate collections under different keys; both hold
		/// UintValueWork items, and neither is derived from the other here.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Common.UintValueWork> EpHiScores {
			get {
				return (_ephiscores != null) ? _ephiscores
											 : _ephiscores = new WorkNodeDic<Ws.WorkData.Common.UintValueWork>(this, "EpHiScores");
			}
		}

		/// <summary> ユーザーのベストハイスコアリスト EP_HISCORE > UINT_VALUE.</summary>
		private WorkNodeDic<Ws.WorkData.Common.UintValueWork> _bestephiscores = null;
		public WorkNodeDic<Ws.WorkData.Common.UintValueWork> BestEpHiScores {
			get {
				return (_bestephiscores != null) ? _bestephiscores
											 : _bestephiscores = new WorkNodeDic<Ws.WorkData.Common.UintValueWork>(this, "BestEpHiScores");
			}
		}

		/// <summary>大会に出場したかどうか.</summary>
		public bool Entered {
			get {
				return GetBool ("Entered");
			}
		}

		/// <summary>デイリー決勝進出済み.</summary>
		public bool IsFinalist {
			get {
				return GetBool ("IsFinalist");
			}
		}

		/// <summary>デイリー決勝進出回日数.</summary>
		public uint QualifiedFinalsDay {
			// QualifiedFinalsDay and IsFinalist come from separate keys, and this class does not
			// check that they agree.
			get {
				return GetUint ("QualifiedFinalsDay");
			}
		}

		/// <summary>連勝数.</summary>
		public uint WinningStreak {
			get {
				return GetUint ("WinningStreak");
			}
		}

		/// <summary>本日の対戦回数.</summary>
		public uint TodayMatchCnt {
			get {
				return GetUint ("TodayMatchCnt");
			}
		}

		/// <summary>消費BP.</summary>
		public uint ConsumeBp {
			get {
				return GetUint ("ConsumeBp");
			}
		}

		/// <summary>プッシュ通知許可.</summary>
		public bool PushNotifictionOn {
			// The key literal is spelled PushNotifictionOn, and the property reads exactly that
			// key.
			get {
				return GetBool ("PushNotifictionOn");
			}
		}

		/// <summary>現在突入中のガチャレベル.</summary>
		public CSDEF.TM.GACHA_LEVEL CurrentGachaLevel {
			get {
				return GetEnum< CSDEF.TM.GACHA_LEVEL > ("CurrentGachaLevel");
			}
		}

		/// <summary>ガチャ(初回 or 最終)結果実行済みか.</summary>
		public bool IsGachaExecuted {
			get {
				return GetBool ("IsGachaExecuted");
			}
		}

		/// <summary> 本日の予選結果.</summary>
		private QualifiersResultWork _qualifiersresult = null;
		/// <summary>
		/// QualifiersResultWork resolves without qualification to the type in this same namespace;
		/// it is created under key QualifiersResult on first read.
		/// </summary>
		public QualifiersResultWork QualifiersResult {
			get {
				return (_qualifiersresult != null) ? _qualifiersresult
											 : _qualifiersresult = new QualifiersResultWork(this, "QualifiersResult");
			}
		}
	}
}
