/*
 * Wraps one node of the response data and exposes three read-only values, a team name, EmblemId
 * and EpHiScore. Each value is fetched by its string key through the getters inherited from
 * WorkNode.
 */
using System;
using System.Collections.Generic;

/*
 *  決勝進出ボーダー情報のレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm.FinalistBorder
{
	[Serializable]
	public sealed class FinalistBorderWork : WorkNode
	{
		// コンストラクタ.
		public FinalistBorderWork ()
		{
		}

		// rootDicを指定したConstructor.
		public FinalistBorderWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public FinalistBorderWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ユーザーのチーム名.</summary>
		public string UserTeamName {
			get {
				// Fetched through GetStr on every read, because the class keeps no copy of its
				// own.
				return GetStr ("UserTeamName");
			}
		}

		/// <summary>ユーザーのエンブレムID.</summary>
		public uint EmblemId {
			get {
				return GetUint ("EmblemId");
			}
		}

		/// <summary>ユーザーの最高ハイスコア.</summary>
		public uint EpHiScore {
			get {
				return GetUint ("EpHiScore");
			}
		}

	}
}
