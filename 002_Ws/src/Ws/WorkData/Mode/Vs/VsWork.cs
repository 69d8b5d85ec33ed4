/*
 * Root of the Vs mode data. It reads a polling interval, the scarf rate and limit values, and two
 * DateTime deadlines by key. It also hands out a Vs UserWork and a LastResultWork, each built on
 * first read and cached.
 */
using System;
using System.Collections.Generic;

/*
 * 対戦大会データのレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Vs
{
	[Serializable]
	public sealed class VsWork : WorkNode
	{
		// コンストラクタ.
		public VsWork ()
		{
		}

		// rootDicを指定したConstructor.
		public VsWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public VsWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>
		/// The same key name also appears on the Tm nodes, and each class reads it from its own
		/// node.
		/// </summary>
		public uint PollingIntervalSec {
			get {
				return GetUint ("PollingIntervalSec");
			}
		}

		/// <summary>スカーフAPボーナスレート.</summary>
		public uint ScarfApBonusRate {
			get {
				return GetUint ("ScarfApBonusRate");
			}
		}

		/// <summary>最大消費スカーフ数.</summary>
		public uint MaxConsumeScarf {
			get {
				return GetUint ("MaxConsumeScarf");
			}
		}

		/// <summary>エントリー締め切り日時.</summary>
		public DateTime MatchEntryEndDt {
			get {
				return GetDateTime ("MatchEntryEndDt");
			}
		}

		/// <summary>次回大会開始日時.</summary>
		public DateTime NextTermStartDt {
			get {
				return GetDateTime ("NextTermStartDt");
			}
		}

		/// <summary>ユーザー情報.</summary>
		private Ws.WorkData.Mode.Vs.UserWork _user = null;
		/// <summary>
		/// Fully qualified to the Vs UserWork, created with this node as parent and key User.
		/// </summary>
		public Ws.WorkData.Mode.Vs.UserWork User {
			get {
				return (_user != null) ? _user
											 : _user = new Ws.WorkData.Mode.Vs.UserWork(this, "User");
			}
		}

		/// <summary>前回成績.</summary>
		private Ws.WorkData.Mode.Vs.LastResultWork _lastresult = null;
		public Ws.WorkData.Mode.Vs.LastResultWork LastResult {
			get {
				return (_lastresult != null) ? _lastresult
											 : _lastresult = new Ws.WorkData.Mode.Vs.LastResultWork(this, "LastResult");
			}
		}

	}
}
