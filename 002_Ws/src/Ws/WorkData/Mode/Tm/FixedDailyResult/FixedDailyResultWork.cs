/*
 * Reads one day's result from the node: Day and Rank as unsigned values, fetched by key on every
 * read. It also exposes a keyed collection of EpHiScore entries, built on demand as UintValueWork
 * children.
 */
using System;
using System.Collections.Generic;

/*
 *  大会当日結果のレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm.FixedDailyResult
{
	[Serializable]
	public sealed class FixedDailyResultWork : WorkNode
	{
		// コンストラクタ.
		public FixedDailyResultWork ()
		{
		}

		// rootDicを指定したConstructor.
		public FixedDailyResultWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public FixedDailyResultWork (WorkNode parent, string dicKey)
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
		/// Built on first access with this node as parent and key EpHiScores, then kept in
		/// _ephiscores, so later reads return the same collection object.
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

	}
}
