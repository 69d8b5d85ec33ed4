/*
 * Wraps one player animation, or its mirrored copy, and answers timing and root-motion questions
 * about it. Frame counts from the animation and flags from DB entry m_no are turned into seconds
 * with AI.Frame2Second. Init must run once before RootMotion, MovingDistance or HitInfoCoordinates
 * return anything but zero: it plays the animation frame by frame and stores the root bone's
 * offset for each frame. Dispose discards that table, so a later Init rebuilds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Anim = anim3d.Anim3D;
using Anim3DPlayer = anim3d.Anim3DPlayer;
using Skeleton = anim3d.Skeleton;
using SkeletonBinder = anim3d.SkeletonBinder;
using SkeletonHierarchy = anim3d.SkeletonHierarchy;

namespace match
{
	/// <summary>
	/// プレイヤーのアニメ1つ(ミラー別)の情報。ルートモーションは初回の Init でアニメを1フレームずつ再生して求める。
	/// </summary>
	internal class PlayerAnimationInfo : IDisposable
	{
		/// <summary>
		/// アニメ開始からの座標。
		/// </summary>
		internal class Coordinate
		{
			public float OfsX;
			public float OfsY;
			public float OfsZ;

			public Coordinate(Vector3 ofs)
			{
				OfsX = ofs.x;
				OfsY = ofs.y;
				OfsZ = ofs.z;
			}
		}

		private PlayerAnimationDB m_db;
		private int m_no;
		/// <summary>
		/// フレーム毎のルートの移動量 (x, 回転Y(度), z)。Init まで null。
		/// </summary>
		private Vector3[] m_rootMotion;

		public Anim Anim { get; private set; }
		public bool IsMirror { get; private set; }
		/// <summary>
		/// Yields "anim3" or "anim3_mirror" for m_no 3.
		/// </summary>
		public string Name { get { return string.Format(IsMirror ? "anim{0}_mirror" : "anim{0}", m_no); } }

		public byte PrevSpeed { get { return m_db.PrevSpeed(m_no); } }
		public byte PostSpeed { get { return m_db.PostSpeed(m_no); } }
		public bool IsLoop { get { return m_db.IsLoop(m_no); } }
		public bool IsIdle { get { return m_db.IsIdle(m_no); } }
		public bool IsMoving { get { return m_db.IsMoving(m_no); } }

		/// <summary>
		/// 次のアニメへ遷移する時間(最初のブレンド開始、無ければ全体)。
		/// </summary>
		public float BlendTime { get { return Anim.GetFrameCount(PlayerMotion.Timing.All, false) * ai.AI.Frame2Second; } }

		public int HitInfoCount { get { return Anim.HitInfoCount; } }
		public int CancelFrameCount { get { return Anim.CancelInfoCount; } }

		/// <summary>
		/// ブレンド開始までのXZ移動距離。
		/// </summary>
		public float MovingDistance
		{
			get
			{
				var motion = RootMotion(BlendTime);
				// Only x and z are used because the y slot of the root-motion vector holds a
				// rotation in degrees, not a height.
				return Mathf.Sqrt(motion.x * motion.x + motion.z * motion.z);
			}
		}

		public static PlayerAnimationInfo Create(PlayerAnimationDB db, int no, Anim anim, bool isMirror)
		{
			return new PlayerAnimationInfo
			{
				m_db = db,
				m_no = no,
				Anim = anim,
				IsMirror = isMirror,
			};
		}

		public float HitInfoStartTime(int no) { return Anim.HitInfoStartFrame(no) * ai.AI.Frame2Second; }
		public float CancelFrameTime(int no) { return Anim.CancelInfoFrame(no) * ai.AI.Frame2Second; }

		/// <summary>
		/// ヒット開始時点の、アニメ開始からの位置。
		/// </summary>
		public Coordinate HitInfoCoordinates(int no)
		{
			var motion = RootMotion(HitInfoStartTime(no));
			return new Coordinate(new Vector3(motion.x, 0f, motion.z));
		}

		/// <summary>
		/// アニメ開始から time までのルートモーション (x, 回転Y(度), z)。フレーム間は補間、範囲外は端の値。
		/// </summary>
		public Vector3 RootMotion(float time)
		{
			if (m_rootMotion == null || m_rootMotion.Length == 0)
			{
				return Vector3.zero;
			}
			// Example: a time worth 2.5 frames gives frame 2.5, f0 2, f1 3 and a halfway blend.
			// Times past the last frame clamp to it, so f0 and f1 both point at the end.
			float frame = Mathf.Clamp(time / ai.AI.Frame2Second, 0f, m_rootMotion.Length - 1);
			int f0 = (int)frame;
			int f1 = Mathf.Min(f0 + 1, m_rootMotion.Length - 1);
			return Vector3.LerpUnclamped(m_rootMotion[f0], m_rootMotion[f1], frame - f0);
		}

		/// <summary>
		/// 初回だけ、ルートの骨の動きをフレーム毎に記録する。基準は初期姿勢(skeleton)。
		/// </summary>
		public void Init(SkeletonHierarchy[] hrc, Dictionary<string, int> boneIndices, SkeletonBinder binder, Skeleton skeleton)
		{
			if (m_rootMotion != null)
			{
				return;
			}
			// ルートの骨だけを持つ読み取り用の階層。
			var reader = new GameObject(hrc[0].Name);
			var readerBinder = SkeletonBinder.Create(hrc, reader.transform, false);
			skeleton.CopyTo(readerBinder);
			Vector3 basePos = reader.transform.localPosition;
			float baseRotY = yaw(reader.transform.localRotation);

			// FrameCount + 1 entries, so both frame 0 and the final frame are sampled.
			var motion = new Vector3[Anim.FrameCount + 1];
			using (var player = Anim3DPlayer.Create(hrc, binder))
			{
				player.Anim = Anim;
				for (int f = 0; f < motion.Length; ++f)
				{
					// The first step advances by zero to sample the starting pose; each later step
					// advances exactly one AI frame.
					player.UpdateDelta(f == 0 ? 0f : ai.AI.Frame2Second);
					player.Skeleton.CopyTo(readerBinder);
					Vector3 ofs = reader.transform.localPosition - basePos;
					float rotY = yaw(reader.transform.localRotation) - baseRotY;
					// Wraps the yaw difference into -180..180, so 350 becomes -10 and a small turn
					// across the 0/360 seam is not stored as nearly a full turn.
					if (rotY > 180f) { rotY -= 360f; }
					else if (rotY < -180f) { rotY += 360f; }
					// ミラーは左右(x)と回転が逆。
					motion[f] = IsMirror ? new Vector3(-ofs.x, -rotY, ofs.z) : new Vector3(ofs.x, rotY, ofs.z);
				}
			}
			readerBinder.Dispose();
			UnityEngine.Object.Destroy(reader);
			m_rootMotion = motion;
		}

		/// <summary>
		/// Y軸回りの回転(度)。ルートの骨はY軸回りにしか回らない。
		/// </summary>
		private static float yaw(Quaternion rot)
		{
			// For a rotation only about Y, the quaternion is (0, sin(a/2), 0, cos(a/2)), so twice
			// Atan2(y, w) recovers a. For 90 degrees, y = w ≈ 0.707, Atan2 gives 45 and the result
			// is 90.
			return 2f * Mathf.Atan2(rot.y, rot.w) * Mathf.Rad2Deg;
		}

		public void Dispose()
		{
			m_rootMotion = null;
		}
	}
}
