/*
 * Converts positions, angles and root motion between AI and Unity coordinates: AI values are
 * hundredths of a Unity unit and the z axis points the other way.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace match.ai
{
	internal static class S2MatchUnity
	{
		// メートル＞センチメートル変換。
		private const float AI2Unity = 0.01f;
		private const float Unity2AI = 100.0f;

		/// <summary>
		/// AIの座標系をUnityの座標系に変換する。
		/// </summary>
		public static Vector3 ToPos(this S2MatchDef.Vec3 v)
		{
			return new Vector3(
				(float)v.x * AI2Unity,
				(float)v.y * AI2Unity,
				-(float)v.z * AI2Unity);
		}

		public static Vector3 ToPos(this S2MatchDef.Vec2 v)
		{
			return new Vector3(
				(float)v.x * AI2Unity,
				0f,
				-(float)v.z * AI2Unity);
		}

		/// <summary>
		/// 度数法に変換する。
		/// </summary>
		public static float ToDeg(this float v)
		{
			// Maps radians to degrees measured from 90: 0 rad gives 90, π/2 gives 0.
			return 90.0f - v * Mathf.Rad2Deg;
		}

		/// <summary>
		/// ルートモーションの座標系からAIのルートモーションの座標系に変換する。
		/// </summary>
		public static void UnityRootMotionToAIRootMotion(ref int x, ref int z, ref float rotY)
		{
			z = -z;
			rotY = -rotY * Mathf.Deg2Rad;
		}

		/// <summary>
		/// AIのルートモーションの座標系からルートモーションの座標系に変換する。
		/// </summary>
		public static void AIRootMotionToUnityRootMotion(ref int x, ref int z, ref float rotY)
		{
			// Inverse of UnityRootMotionToAIRootMotion: applying both restores z and rotY.
			z = -z;
			rotY = -rotY * Mathf.Rad2Deg;
		}

		public static S2MatchDef.Vec2 ToAI(this Vector3 pos)
		{
			// Scales by 100, flips z and truncates to short, so (1.5, 0, 2) becomes (150, -200); y
			// is dropped.
			short x = (short)(pos.x * Unity2AI);
			short z = (short)(-pos.z * Unity2AI);
			return new S2MatchDef.Vec2(x, z);
		}
	}
}
