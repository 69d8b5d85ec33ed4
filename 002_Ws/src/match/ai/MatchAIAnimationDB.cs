/*
 * Stores per-action root motion, rotation and frame counts for the AI as a flat short array and
 * converts one action's values into AI coordinates on request.
 */
using UnityEngine;

namespace match.ai
{
	/// <summary>
	/// AIのアニメーションの情報。
	/// </summary>
	[CreateAssetMenu(fileName = "new - MatchAIAnimationDB", menuName = "Wscs/Match/AIのアニメデータ")]
	internal class MatchAIAnimationDB : DisposableScriptableObject
	{
		/// <summary>
		/// Field order within each action's block; Max_ is the block size of 5.
		/// </summary>
		private enum Info
		{
			PosX = 0,
			PosZ,
			RotY,
			TotalFrame,
			HitFrame,

			Max_,
		}

		// 最初はshortで。
		[SerializeField, HideInInspector]
		private short[] m_infos;

		/// <summary>
		/// short→degree。
		/// </summary>
		private const float Short2Degree = 0.017578984f;
		/// <summary>
		/// degree→short。Short2Degreeの逆数。
		/// </summary>
		private const float Degree2Short = 56.88611f;

		/// <summary>
		/// 指定のタイプから情報を取得する。
		/// </summary>
		public AIAnimationInfo GetInfo(AIAnimationType type)
		{
			// Block for a type starts at type × 5: type 3 reads slots 15 to 19. Rotation is scaled
			// to degrees, then z and rotation are negated and rotation becomes radians; x and the
			// frame counts pass through unchanged.
			var start = (int)type * (int)Info.Max_;
			int posX = m_infos[start + (int)Info.PosX];
			int posZ = m_infos[start + (int)Info.PosZ];
			var rotY = m_infos[start + (int)Info.RotY] * Short2Degree;
			S2MatchUnity.UnityRootMotionToAIRootMotion(ref posX, ref posZ, ref rotY);
			return new AIAnimationInfo()
			{
				RootMotionX = posX,
				RootMotionZ = posZ,
				RootRotY = rotY,
				TotalFrame = m_infos[start + (int)Info.TotalFrame],
				HitFrame = m_infos[start + (int)Info.HitFrame],
			};
		}
	}

	internal class AIAnimationInfo
	{
		public int RootMotionX;
		public int RootMotionZ;
		public float RootRotY;
		public int TotalFrame;
		public int HitFrame;

		public override string ToString()
		{
			return string.Format("{{Total:{3} Hit:{4} X:{0} Z:{1} RotY:{2}}}"
				, RootMotionX, RootMotionZ, RootRotY, TotalFrame, HitFrame);
		}
	}
}
