/*
 * Describes one gacha entry by reading its level as a CSDEF.TM.GACHA_LEVEL enum, Name and Desc
 * strings, an IsFinal flag and two rank bounds. All of them are fetched by key from the node on
 * every access, and none is cached.
 */
using System;
using System.Collections.Generic;

/*
 *  ガチャ情報のレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm.GachaInfo
{
	[Serializable]
	public sealed class GachaInfoWork : WorkNode
	{
		// コンストラクタ.
		public GachaInfoWork ()
		{
		}

		// rootDicを指定したConstructor.
		public GachaInfoWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public GachaInfoWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ガチャレベル.</summary>
		public CSDEF.TM.GACHA_LEVEL Level {
			get {
				return GetEnum< CSDEF.TM.GACHA_LEVEL > ("Level");
			}
		}

		/// <summary>ガチャ名.</summary>
		public string Name {
			get {
				return GetStr ("Name");
			}
		}

		/// <summary>ガチャ説明.</summary>
		public string Desc {
			get {
				return GetStr ("Desc");
			}
		}

		/// <summary>最終ガチャ.</summary>
		public bool IsFinal {
			get {
				return GetBool ("IsFinal");
			}
		}

		/// <summary>最終ガチャ範囲　開始順位.</summary>
		public uint FinalRankRangeBottom {
			// FinalRankRangeBottom and FinalRankRangeUpper are read independently, and this class
			// does not compare them or link them to IsFinal.
			get {
				return GetUint ("FinalRankRangeBottom");
			}
		}

		/// <summary>最終ガチャ範囲　終了順位.</summary>
		public uint FinalRankRangeUpper {
			get {
				return GetUint ("FinalRankRangeUpper");
			}
		}

	}
}
