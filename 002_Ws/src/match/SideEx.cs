/*
 * Side helpers. Reverse flips a side, and a shared offense-direction table, set at the start of
 * each half, gives each side its attack direction along x.
 */
using match.defines;
using UnityEngine;

namespace match
{
	/// <summary>
	///サイド拡張
	/// </summary>
	static class SideEx
	{
		//ホーム側サイドから見た攻める方向
		private static Vector3[] g_dirInit = new Vector3[] {new Vector3(-1, 0, 0),  new Vector3( 1, 0, 0)};
		private static Vector3[] g_dir; // 実際の攻める方向

		/// <summary>
		/// 反対側のサイドを取得する
		/// </summary>
		/// <param name="side">自身のサイド</param>
		/// <returns>反対側のサイド</returns>
		public static Side Reverse(this Side side)
		{
			return Side.Away ^ side;
		}
		/// <summary>
		///  前後半の開始時にどちらにいくかを設定する
		/// </summary>
		/// <param name="half">前後半</param>
		public static void SetOffenseDir(MatchHalf half)
		{
			if (half==MatchHalf.First)
			{
				g_dir = new Vector3[]{ g_dirInit[0], g_dirInit[1]};
			}
			else
			{
				// The second half swaps the table, so each side attacks the opposite way.
				g_dir = new Vector3[]{g_dirInit[1], g_dirInit[0]};
			}
		}

		/// <summary>
		/// ホーム側チームが現在どちらかを取得する
		/// </summary>
		/// <returns>左側なら前半。右側なら後半</returns>
		public static MatchHalf GetOffenseDir()
		{
			// Index 0 is compared with the first-half direction. SetOffenseDir must have run
			// first, because g_dir starts null.
			return g_dir[0]==g_dirInit[0] ? MatchHalf.First : MatchHalf.Second;
		}

		public static Vector3 OffenseDir(this Side side)
		{
			return g_dir[(int)side];
		}
	}
}
