/*
 * Reads a Vs user's standing from its node: best and current stadium rank and level, Ap, Scarf,
 * the challenge number, id and Ap value, an IsLvUp flag, and LastProcDt as a DateTime. Every value
 * is fetched by key on each access, so nothing here is cached.
 */
using System;
using System.Collections.Generic;

/*
 * 対戦大会ユーザ情報レスポンスデータ.
 */
namespace Ws.WorkData.Mode.Vs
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

		/// <summary>過去最高順位.</summary>
		public uint BestVsStadiumRank {
			// Best values and current values come from separate keys, and nothing here keeps the
			// best at or above the current one.
			get {
				return GetUint ("BestVsStadiumRank");
			}
		}

		/// <summary>過去最高スタジアムレベル.</summary>
		public uint BestVsStadiumLevel {
			get {
				return GetUint ("BestVsStadiumLevel");
			}
		}

		/// <summary>今回の成績.</summary>
		public uint VsStadiumRank {
			get {
				return GetUint ("VsStadiumRank");
			}
		}

		/// <summary>現在のスタジアムレベル.</summary>
		public uint VsStadiumLv {
			get {
				return GetUint ("VsStadiumLv");
			}
		}

		/// <summary>現在のAP.</summary>
		public uint Ap {
			get {
				return GetUint ("Ap");
			}
		}

		/// <summary>スカーフ.</summary>
		public uint Scarf {
			get {
				return GetUint ("Scarf");
			}
		}

		/// <summary>レベルアップしたか.</summary>
		public bool IsLvUp {
			get {
				return GetBool ("IsLvUp");
			}
		}

		/// <summary>挑戦回数.</summary>
		public uint VsChallengeNo {
			get {
				return GetUint ("VsChallengeNo");
			}
		}

		/// <summary>最終処理日時.</summary>
		public DateTime LastProcDt {
			get {
				return GetDateTime ("LastProcDt");
			}
		}

		/// <summary>挑戦内容ＩＤ.</summary>
		public int VsChallengeId {
			// VsChallengeId is the only signed value in this class, read with GetInt; the other
			// counters use GetUint.
			get {
				return GetInt ("VsChallengeId");
			}
		}

		/// <summary>挑戦APバリュー.</summary>
		public uint VsChallengeAp {
			get {
				return GetUint ("VsChallengeAp");
			}
		}

	}
}
