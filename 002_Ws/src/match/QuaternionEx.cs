using UnityEngine;

namespace match
{
	/// <summary>
	/// Quaternion拡張
	/// </summary>
	static class QuaternionEx
	{
		/// <summary>
		/// Y軸回転を取得する(ラジアン角)
		/// </summary>
		/// <param name="q">Quaternion</param>
		/// <returns>Y軸回転(ラジアン角)</returns>
		public static float EulerAngleYRad(this Quaternion q)
		{
			// This only holds for a rotation about Y alone, where q = (0, sin(a/2), 0, cos(a/2));
			// x here holds q.y.
			float x = q.y;
			float w = q.w;
			// sin = 2·sin(a/2)·cos(a/2) = sin(a); dif = cos(a).
			float sin = 2.0f * x * w;
			float dif = (w * w) - (x * x);
			float rad = Mathf.Asin(sin);
			// Asin alone gives only [-π/2, π/2]; a negative cosine moves the result to the back
			// half, so the result spans (-π, π].
			if (dif < 0)
			{
				rad = (rad > 0) ? Mathf.PI - rad : -Mathf.PI - rad;
			}
			return rad;
		}

		/// <summary>
		/// Y軸回転を取得する(度角)
		/// </summary>
		/// <param name="q">Quaternion</param>
		/// <returns>Y軸回転(度角)</returns>
		public static float EulerAngleYDeg(this Quaternion q)
		{
			return q.EulerAngleYRad() * Mathf.Rad2Deg;
		}
	}
}
