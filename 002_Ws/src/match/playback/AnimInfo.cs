/*
 * Describes one playback action as a chain of animation segments. Create starts the chain from one
 * PlayerAnimationInfo, optionally cut at a hit's start time, and Push appends further animations.
 * Each segment keeps its own BlendTime, but its HitInfoCount and RootMotion are running totals
 * through the end of that segment. Queries that take a time or an index therefore walk the
 * segments, subtracting earlier segments' time or count and starting from the previous segment's
 * totals. ApplyTo replays the same segments into an Anim3DPlayer. Push and most queries read the
 * last segment, so they rely on Create having added one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace match.playback
{
	/// <summary>
	/// アニメ情報 (AnimationController の AnimNo に対応)
	/// </summary>
	internal class AnimInfo
	{
		#region Create
		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="info">アニメ情報</param>
		/// <returns>生成したインスタンス</returns>
		public static AnimInfo Create(PlayerAnimationInfo info)
		{
			AnimInfo obj = new AnimInfo();
			obj.init(info, -1);
			return obj;
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="info">アニメ情報</param>
		/// <param name="hitInfoCount">HitInfo数 (-1は NoAttack 指定)</param>
		/// <returns>生成したインスタンス</returns>
		public static AnimInfo Create(PlayerAnimationInfo info, int hitInfoCount)
		{
			AnimInfo obj = new AnimInfo();
			obj.init(info, hitInfoCount);
			return obj;
		}

		/// <summary>
		/// A hitInfoNo below zero keeps the whole animation. Zero or more cuts the segment at that
		/// hit's start time, counts only the hits before it, and takes MovingDistance as the
		/// horizontal length of the motion up to that point; for example, x 3 and z 4 give 5.
		/// </summary>
		void init(PlayerAnimationInfo info, int hitInfoNo)
		{
			float blendTime;
			Vector3 rootMotion;
			int hitInfoCount;
			if (hitInfoNo < 0)
			{
				// 通常
				blendTime = info.BlendTime;
				rootMotion = info.RootMotion(blendTime);
				hitInfoCount = info.HitInfoCount;
				MovingDistance = info.MovingDistance;
			}
			else
			{
				// コンボ
				blendTime = info.HitInfoStartTime(hitInfoNo);
				rootMotion = info.RootMotion(blendTime);
				hitInfoCount = hitInfoNo;
				MovingDistance = Mathf.Sqrt(rootMotion.x * rootMotion.x + rootMotion.z * rootMotion.z);
			}
			BlendTime = blendTime;
			PrevSpeed = info.PrevSpeed;
			PostSpeed = info.PostSpeed;
			IsLoop = info.IsLoop;
			IsMoving = info.IsMoving;
			CancelFrameCount = info.CancelFrameCount;
			// Clearing makes the new segment the only one, so it becomes the base that Push builds
			// on.
			m_infos.Clear();
			m_infos.Add(new Anim()
			{
				Info = info,
				HitInfoCount = hitInfoCount,
				BlendTime = blendTime,
				RootMotion = rootMotion
			});
		}
		#endregion

		#region Push 追加再生
		/// <summary>
		/// アニメを追加 (DashStop→TurnAround とか)
		/// </summary>
		public void Push(PlayerAnimationInfo info)
		{
			m_prevIsLoop = IsLoop;
			m_prevIsMoving = IsMoving;
			// The totals grow by this animation: BlendTime, distance and cancel frames add up, and
			// PostSpeed becomes the newest one while PrevSpeed stays from the first. The chain
			// counts as looping or moving only if every part does.
			float blendTime = info.BlendTime;
			BlendTime += blendTime;
			PostSpeed = info.PostSpeed;
			IsLoop &= info.IsLoop;
			IsMoving &= info.IsMoving;
			MovingDistance += info.MovingDistance;
			CancelFrameCount += info.CancelFrameCount;
			// Hit count and root motion are stored as running totals by adding the previous last
			// segment's values; for example, hit counts of 2 and then 3 are stored as 2 and 5.
			m_infos.Add(new Anim()
			{
				Info = info,
				HitInfoCount = info.HitInfoCount + m_infos[m_infos.Count - 1].HitInfoCount,
				BlendTime = blendTime,
				RootMotion = info.RootMotion(blendTime) + m_infos[m_infos.Count - 1].RootMotion,
			});
		}
		#endregion

		#region ApplyTo
		/// <summary>
		/// Anim3DPlayer に反映
		/// </summary>
		public void ApplyTo(anim3d.Anim3DPlayer player)
		{
			// The player's old anims are cleared, then each segment is added in chain order with
			// its own blend time, not a running total.
			player.ClearAnims();
			for (int i = 0; i < m_infos.Count; ++i)
			{
				PlayerAnimationInfo info = m_infos[i].Info;
				player.AddAnim(info.Anim, info.IsMirror, m_infos[i].BlendTime);
			}
		}
		#endregion

		#region パラメタ
		/// <summary>
		/// 名前一覧 (スペース区切り)
		/// </summary>
		public string Names
		{
			get
			{
				// Segment names are joined with single spaces, in chain order.
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < m_infos.Count; ++i)
				{
					if (i != 0)
						sb.Append(' ');
					sb.Append(m_infos[i].Info.Name);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// 複数アニメが繋がったものか？
		/// </summary>
		public bool IsMultiple { get { return m_infos.Count > 1; } }

		/// <summary>
		/// BlendTime
		/// </summary>
		public float BlendTime { get; private set; }

		/// <summary>
		/// 先頭アニメの PrevSpeed
		/// </summary>
		public byte PrevSpeed { get; private set; }

		/// <summary>
		/// 最後のアニメの PostSpeed
		/// </summary>
		public byte PostSpeed { get; private set; }

		/// <summary>
		/// ループか？
		/// </summary>
		public bool IsLoop { get; private set; }

		/// <summary>
		/// 移動するか？
		/// </summary>
		public bool IsMoving { get; private set; }

		/// <summary>
		/// 移動距離
		/// </summary>
		public float MovingDistance { get; private set; }

		/// <summary>
		/// 移動X
		/// </summary>
		public float MovingX
        {
			// The last segment's accumulated root motion is the motion over the whole chain.
			get
            {
				Anim anim = m_infos[m_infos.Count - 1];
				return anim.RootMotion.x;
            }
        }

		/// <summary>
		/// 移動Z
		/// </summary>
		public float MovingZ
		{
			get
			{
				Anim anim = m_infos[m_infos.Count - 1];
				return anim.RootMotion.z;
			}
		}

		/// <summary>
		/// 回転Y
		/// </summary>
		public float RotationY
		{
			get
			{
				// The y component of a root motion holds the Y rotation, not height.
				Anim anim = m_infos[m_infos.Count - 1];
				return anim.RootMotion.y;
			}
		}

		/// <summary>
		/// RootMotionを取得
		/// </summary>
		/// <param name="time">Player.AnimTime</param>
		public Vector3 RootMotion(float time)
		{
			// Whole segments before the given time contribute their accumulated motion, and the
			// segment containing the time adds its own motion at the local time. For example,
			// blends of 0.5 and 0.4 with time 0.7 give segment 0's total plus segment 1's motion
			// at 0.2. A time past the end returns the whole chain's motion.
			Vector3 ret = Vector3.zero;
			for (int i=0; i<m_infos.Count; ++i)
            {
				float blend = m_infos[i].BlendTime;
				if (time <= blend)
                {
					ret += m_infos[i].Info.RootMotion(time);
					break;
                }
				time -= blend;
				ret = m_infos[i].RootMotion;
			}
			return ret;
		}

		/// <summary>
		/// RootMotion
		/// </summary>
		public Vector3 RootMotion(float time, Vector3 basePos, float baseRotY, float scale = 1f)
        {
			// The rotation is built from baseRotY as an angle in degrees around the up axis.
			return RootMotion(time, basePos, baseRotY, Quaternion.AngleAxis(baseRotY, Vector3.up), scale);
        }

		/// <summary>
		/// RootMotion
		/// </summary>
		public Vector3 RootMotion(float time, Vector3 basePos, float baseRotY, Quaternion baseRot, float scale = 1f)
		{
			Vector3 ofs = RootMotion(time);

			// 位置
			Vector3 pos = baseRot * ofs;
			pos *= scale;
			Vector3 p;
			p.x = basePos.x + pos.x;
			p.y = baseRotY + ofs.y;
			p.z = basePos.z + pos.z;
			return p;
		}

		/// <summary>
		/// HitInfo数 (NoAttack なら 0)
		/// </summary>
		public int HitInfoCount { get { return m_infos[m_infos.Count - 1].HitInfoCount; } }

		/// <summary>
		/// 攻撃ボタンを押してから攻撃判定がでるまでの座標を累積で取得
		/// </summary>
		/// <param name="no">パーツ番号</param>
		public PlayerAnimationInfo.Coordinate HitInfoCoordinates(int no)
		{
			// HitInfoCount values are running totals, so the first segment whose total exceeds no
			// holds that hit, at local index no minus the earlier total. The result adds that
			// local coordinate to the earlier segments' accumulated motion; for example, totals 2
			// and 5 with no 3 read hit 1 of the second segment. If no is past all hits, the
			// chain's end motion is returned.
			Vector3 ofs = Vector3.zero;
			int prevCount = 0;
			for (int i = 0; i < m_infos.Count; ++i)
			{
				int count = m_infos[i].HitInfoCount;
				if (no < count)
				{
					PlayerAnimationInfo.Coordinate info = m_infos[i].Info.HitInfoCoordinates(no - prevCount);
					ofs.x += info.OfsX;
					ofs.y += info.OfsY;
					ofs.z += info.OfsZ;
					break;
				}
				prevCount = count;
				ofs = m_infos[i].RootMotion;
			}
			return new PlayerAnimationInfo.Coordinate(ofs);
		}

		/// <summary>
		/// 攻撃ボタンを押してから攻撃判定がでるまでの時間を累積で取得
		/// </summary>
		/// <param name="no">パーツ番号</param>
		public float HitInfoStartTime(int no)
		{
			// This is the same walk as HitInfoCoordinates, summing earlier segments' blend times
			// before adding the local start time. If no is past all hits, the total blend time is
			// returned.
			float time = 0f;
			int prevCount = 0;
			for (int i = 0; i < m_infos.Count; ++i)
			{
				int count = m_infos[i].HitInfoCount;
				if (no < count)
				{
					time += m_infos[i].Info.HitInfoStartTime(no - prevCount);
					break;
				}
				prevCount = count;
				time += m_infos[i].BlendTime;
			}
			return time;
		}

		/// <summary>
		/// キャンセル可能フレーム数 (累積)
		/// </summary>
		public int CancelFrameCount { get; private set; }

		/// <summary>
		/// キャンセル可能フレーム時間
		/// </summary>
		/// <param name="no">パーツ番号</param>
		public float CancelFrameTime(int no)
        {
			// Cancel frame totals are summed here from each Info's CancelFrameCount instead of
			// being read from stored running totals.
			float time = 0;
			int prevCount = 0;
			for (int i = 0; i < m_infos.Count; ++i)
			{
				int count = prevCount + m_infos[i].Info.CancelFrameCount;
				if (no < count)
				{
					time += m_infos[i].Info.CancelFrameTime(no - prevCount);
					break;
				}
				prevCount = count;
				time += m_infos[i].BlendTime;
			}
			return time;
		}

		/// <summary>
		/// 同じアニメで構成されているか比較
		/// </summary>
		public bool IsSameAnims(AnimInfo v)
        {
			// Only each segment's Anim is compared, in order; blend times and cut points are not.
			int n = m_infos.Count;
			if (n != v.m_infos.Count)
				return false;
			for (int i = 0; i < n; ++i)
				if (m_infos[i].Info.Anim != v.m_infos[i].Info.Anim)
					return false;
			return true;
        }
		#endregion

		#region メンバ
		/// <summary>
		/// This is never empty once Create has run, and index 0 holds the base animation.
		/// </summary>
		List<Anim> m_infos;
		bool m_prevIsLoop;
		bool m_prevIsMoving;
		#endregion

		#region 構造体
		/// <summary>
		/// HitInfoCount and RootMotion are accumulated up to the end of this segment, while
		/// BlendTime is this segment's own.
		/// </summary>
		struct Anim
		{
			public PlayerAnimationInfo Info;
			public int HitInfoCount;
			public float BlendTime;
			public Vector3 RootMotion;
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// The constructor is private, so instances come only from Create, which always adds a
		/// first segment.
		/// </summary>
		private AnimInfo()
        {
			m_infos = new List<Anim>();
		}
		#endregion
	}
}
