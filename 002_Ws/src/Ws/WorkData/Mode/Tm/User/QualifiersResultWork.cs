/*
 * Reads a qualifying result from its node: Rank, Day and TotalEpHiScore, each an unsigned value
 * fetched by key on every access. The Tm UserWork exposes one instance of it through its
 * QualifiersResult property.
 */
using System;
using System.Collections.Generic;

/*
 *  本日の予選結果のレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm.User
{
	[Serializable]
	public sealed class QualifiersResultWork : WorkNode
	{
		// コンストラクタ.
		public QualifiersResultWork ()
		{
		}

		// rootDicを指定したConstructor.
		public QualifiersResultWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public QualifiersResultWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>順位.</summary>
		public uint Rank {
			get {
				return GetUint ("Rank");
			}
		}

		/// <summary>回日数.</summary>
		public uint Day {
			get {
				return GetUint ("Day");
			}
		}

		/// <summary>トータルハイスコア.</summary>
		public uint TotalEpHiScore {
			get {
				return GetUint ("TotalEpHiScore");
			}
		}

	}
}
