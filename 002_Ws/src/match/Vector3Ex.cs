using match.defines;
using UnityEngine;

namespace match
{
	/// <summary>
	/// Vector3拡張
	/// </summary>
	static class Vector3Ex
	{
		/// <summary>
		///ホーム側の座標をサイド側の座標に変換する
		/// </summary>
		/// <param name="pos">変換する対象</param>
		/// <param name="side">どちらの攻撃側のサイドになるのか</param>
		/// <returns>変換された座標</returns>
		public static Vector3 GetOffenseCoordinate(this Vector3 pos, Side side)
		{
			// dir is ±1, so the x and z mirror switches the point to the other half of the pitch.
			// y is left unchanged.
			float dir = side.OffenseDir().x;
			pos.x *= dir;
			pos.z *= dir;
			return pos;
		}
		/// <summary>
		///ホーム側の描画座標をサイド側に変換する
		/// </summary>
		/// <param name="pos">変換する対象</param>
		/// <param name="side">どちらの描画側になるのか</param>
		/// <returns>変換された座標</returns>
		public static Vector3 GetDrawCoordinate(this Vector3 pos, Side side)
		{
			// This does the same math as GetOffenseCoordinate; both follow the current half's
			// direction.
			float dir = side.OffenseDir().x;
			pos.x *= dir;
			pos.z *= dir;
			return pos;
		}
	}
}
