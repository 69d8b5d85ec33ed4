/*
 * Reads three values from the node that VsWork exposes as LastResult: VsStadiumRank and
 * VsStadiumLv as unsigned values and an IsEntry flag. Each is fetched by key on every access.
 */
using System;
using System.Collections.Generic;

/*
 * 前回大会成績レスポンスデータ.
 */
namespace Ws.WorkData.Mode.Vs
{
	[Serializable]
	public sealed class LastResultWork : WorkNode
	{
		// コンストラクタ.
		public LastResultWork ()
		{
		}

		// rootDicを指定したConstructor.
		public LastResultWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public LastResultWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>成績.</summary>
		public uint VsStadiumRank {
			get {
				return GetUint ("VsStadiumRank");
			}
		}

		/// <summary>スタジアムレベル.</summary>
		public uint VsStadiumLv {
			get {
				return GetUint ("VsStadiumLv");
			}
		}

		/// <summary>前回大会にエントリーしたかどうか.</summary>
		public bool IsEntry {
			get {
				return GetBool ("IsEntry");
			}
		}

	}
}
