/*
 * Holds a player's serialized animation clips, per-clip flag words, bone hierarchy and motions,
 * and turns them into runtime PlayerAnimationInfo entries. InitAsync must run to completion before
 * Get is used. It builds two entries per clip and picks a fallback entry. It also clones the scene
 * skeleton twice into hidden objects: one clone is the bind pose handed to every clip, the other
 * resets playback. Last, it maps bone names to indices. Get then initialises an entry with that
 * shared state and returns it, or returns the fallback on any failure, while the extension classes
 * turn motion timings into start and stop frames or seconds at the AI frame rate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Anim = anim3d.Anim3D;
using AnimHrc = anim3d.Anim3DHrc;
using Skeleton = anim3d.Skeleton;
using SkeletonBinder = anim3d.SkeletonBinder;
using SkeletonHierarchy = anim3d.SkeletonHierarchy;
using Task = waitable_task.Task;

namespace match
{
	/// <summary>
	/// プレイヤーのアニメデータの参照。
	/// </summary>
	internal class PlayerAnimationDB : DisposableScriptableObject
	{
		/// <summary>
		/// Name given to each hidden parent object that createBones makes.
		/// </summary>
		private static readonly string DummyBoneName = "PlayerAnimationDB";

		/// <summary>
		/// 不正のアニメの番号。
		/// </summary>
		private const int InvalidAnimationNo = 0;

		// アニメのフラグ
		private const int F_ISLOOP_BITS = 1;
		/// <summary>
		/// Flag word layout, low bit first: bit 0 loop, bits 1–3 post-transition speed, bit 4 idle,
		/// bits 5–7 pre-transition speed, bit 8 moving. Example: 0x145 gives loop 1, post speed 2,
		/// idle 0, prev speed 2, moving 1.
		/// </summary>
		private const uint F_ISLOOP_MASK = (uint)((1u << F_ISLOOP_BITS) - 1);
		private const int F_ISLOOP_SHIFT = 0;
		private const int F_POST_SPEED_BITS = 3;
		private const uint F_POST_SPEED_MASK = (uint)((1u << F_POST_SPEED_BITS) - 1);
		private const int F_POST_SPEED_SHIFT = (F_ISLOOP_SHIFT + F_ISLOOP_BITS);
		private const int F_ISIDLE_BITS = 1;
		private const uint F_ISIDLE_MASK = (uint)((1u << F_ISIDLE_BITS) - 1);
		private const int F_ISIDLE_SHIFT = 4;
		private const int F_PREV_SPEED_BITS = 3;
		private const uint F_PREV_SPEED_MASK = (uint)((1u << F_PREV_SPEED_BITS) - 1);
		private const int F_PREV_SPEED_SHIFT = F_ISIDLE_SHIFT + F_ISIDLE_BITS;
		private const int F_ISMOVING_BITS = 1;
		private const uint F_ISMOVING_MASK = (uint)((1u << F_ISMOVING_BITS) - 1);
		private const int F_ISMOVING_SHIFT = F_PREV_SPEED_SHIFT + F_PREV_SPEED_BITS;

		/// <summary>
		/// Clips indexed by animation number; a null slot gets no entries in m_db, so Get returns
		/// the fallback for it.
		/// </summary>
		[SerializeField, HideInInspector]
		private Anim[] m_anims;

		/// <summary>
		/// アニメの付加情報。
		/// </summary>
		[SerializeField, HideInInspector]
		private ushort[] m_flags;

		/// <summary>
		/// 骨階層。
		/// </summary>
		[SerializeField]
		private AnimHrc m_hrc;

		/// <summary>
		/// モーション。
		/// </summary>
		[SerializeField]
		private PlayerMotion[] m_motions;

		/// <summary>
		/// データの参照。
		/// index Anim3DIndex * 2 + (low speed ? 0 : 1)
		/// </summary>
		private PlayerAnimationInfo[] m_db;

		/// <summary>
		/// 不正のアニメーション。Idel優先。
		/// </summary>
		private PlayerAnimationInfo m_invalidAnimationInfo;

		/// <summary>
		/// 骨の名前とインデックス。
		/// </summary>
		private Dictionary<string, int> m_boneIndices;

		/// <summary>
		/// 再生中のスケルトンの状態の初期化用。
		/// </summary>
		private GameObject m_initBone;
		/// <summary>
		/// Binder and skeleton over the cloned hierarchy under m_initBone; Get passes both to each
		/// entry's Init.
		/// </summary>
		private SkeletonBinder m_initBoneBinder;
		private Skeleton m_initBoneSkeleton;

		/// <summary>
		/// Hidden clone whose skeleton becomes the bind pose for every clip and for m_hrc.
		/// </summary>
		private GameObject m_bindPose;
		private SkeletonBinder m_bindPoseBinder;
		private Skeleton m_bindPoseSkeleton;

		/// <summary>
		/// 骨階層。
		/// </summary>
		public SkeletonHierarchy[] Hrc { get { return m_hrc.Hrc; } }

		/// <summary>
		/// フォールバック用のアニメ。
		/// </summary>
		public PlayerAnimationInfo FallbackAnim { get { return m_invalidAnimationInfo; } }

		/// <summary>
		/// Releases both hidden skeleton clones with their binders and skeletons, then the runtime
		/// entries.
		/// </summary>
		private void OnDestroy()
		{
			Util.Dispose(ref m_bindPose);
			Util.Dispose(ref m_bindPoseBinder);
			Util.Dispose(ref m_bindPoseSkeleton);

			Util.Dispose(ref m_initBone);
			Util.Dispose(ref m_initBoneBinder);
			Util.Dispose(ref m_initBoneSkeleton);

			Util.Dispose(ref m_db);
		}

		/// <summary>
		/// 作成。
		/// </summary>
		public Task InitAsync(Transform root) { return Task.Run(initAsync, root); }

		/// <summary>
		/// Runs as a waitable task, yielding once after the entries are built. Throws when root is
		/// null or has no descendant named after the first hierarchy bone. Entries are rebuilt only
		/// when m_db is missing or not twice the clip count, so a repeat call keeps existing
		/// entries but still makes new skeleton clones and a new bone index map.
		/// </summary>
		private IEnumerator<object> initAsync(Transform root)
		{
			var pp = new Profile(10, "AnimDB::InitAsync");
			if (root != null)
			{
				// Searches depth-first for the bone matching the hierarchy's first entry, so the
				// rest of the method works from that bone rather than from the given root.
				root = root.FindChildDFS(Hrc[0].Name);
			}
			if (root == null)
			{
				throw new System.Exception();
			}
			if (m_db == null || m_db.Length != m_anims.Length * 2)
			{
				m_invalidAnimationInfo = null;
				// Clip i gets slots i*2 and i*2+1, created with the last Create argument false and
				// true respectively; for 3 clips the array has 6 slots.
				m_db = new PlayerAnimationInfo[m_anims.Length * 2];

				for (int i = 0; i < m_anims.Length; ++i)
				{
					// 作成済みはスルー。
					if (m_db[i * 2] != null)
					{
						continue;
					}
					var anim = m_anims[i];
					if (anim == null)
					{
						continue;
					}
					m_db[i * 2] = PlayerAnimationInfo.Create(this, i, anim, false);
					m_db[i * 2 + 1] = PlayerAnimationInfo.Create(this, i, anim, true);
				}
				yield return Task.Yield();
			}
			if (m_invalidAnimationInfo == null)
			{
				// Fallback order: slot 0 (clip 0, first variant), else the first idle entry, else
				// any entry; it is null only when every slot is empty.
				m_invalidAnimationInfo = m_db[InvalidAnimationNo] ?? m_db.FirstOrDefault(e => e != null && e.IsIdle) ?? m_db.FirstOrDefault(e => e != null);
			}
			{
				Transform parent = null;
				// Clones go under the common root transform when one exists, otherwise at scene
				// root.
				var common = MatchCommon.Common;
				if(common!=null)
				{
					parent = common.RootTransform;
				}
				createBones(parent, root.gameObject, out m_bindPose, out m_bindPoseBinder, out m_bindPoseSkeleton);
				foreach (var anim in m_anims)
				{
					if (anim != null)
					{
						// The bind pose goes to every clip and to m_hrc before the reset clone is
						// built; both clones copy the same source bones.
						anim.SetBindPose(m_bindPoseSkeleton);
					}
				}
				m_hrc.BindPose = m_bindPoseSkeleton;
				createBones(parent, root.gameObject, out m_initBone, out m_initBoneBinder, out m_initBoneSkeleton);
			}
			{
				// 骨のインデックスの初期化。
				var indices = new Dictionary<string, int>();
				m_boneIndices = indices;
				// Maps each hierarchy bone name to its position in Hrc; a repeated name keeps the
				// last index. Get passes this map to each entry's Init.
				for (int i = 0; i < m_hrc.Hrc.Length; ++i)
				{
					indices[m_hrc.Hrc[i].Name] = i;
				}
			}
		}

		/// <summary>
		/// 骨構築。
		/// </summary>
		private void createBones(Transform parent, GameObject root, out GameObject objs, out SkeletonBinder binder, out Skeleton skeleton)
		{
			// The parent is created inactive, so the cloned bones under it stay inactive in the
			// scene; SetParent with false keeps its identity local pose under parent.
			var dummy = new GameObject(DummyBoneName);
			dummy.SetActive(false);
			dummy.transform.SetParent(parent, false);
			root = cloneHrc(root);
			// This SetParent keeps world pose by default; since the clone was built unparented,
			// its local pose becomes the source root's local values expressed relative to the
			// dummy's world transform.
			root.transform.SetParent(dummy.transform);
			objs = dummy;

			var hierarchy = Hrc;
			// Binds the hierarchy to the cloned bones, then fills a new skeleton from that binder.
			binder = SkeletonBinder.Create(hierarchy, root.transform, true);
			skeleton = Skeleton.Create(hierarchy);
			skeleton.CopyFrom(binder);
		}

		/// <summary>
		/// 骨をコピーする。
		/// </summary>
		private GameObject cloneHrc(GameObject parent)
		{
			// Recursively copies names, local position and local rotation; every copy is inactive
			// and has unit scale whatever the source scale, and no components are copied.
			var result = new GameObject(parent.name);
			result.SetActive(false);
			result.transform.localPosition = parent.transform.localPosition;
			result.transform.localRotation = parent.transform.localRotation;
			result.transform.localScale = Vector3.one;

			foreach (Transform child in parent.transform)
			{
				var go = cloneHrc(child.gameObject);
				// Passing false keeps the copied local values under the new parent.
				go.transform.SetParent(result.transform, false);
			}
			return result;
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		private void debugInitAnimNames()
		{
		}

		/// <summary>
		/// アニメを取得。
		/// </summary>
		public PlayerAnimationInfo Get(int id)
		{
			// Locks on m_db, so m_db must already exist. An out-of-range id throws inside the try
			// and, like a null slot, returns the fallback; a found entry is re-initialised on each
			// call with the shared hierarchy, bone map and reset skeleton.
			lock (m_db)
			{
				try
				{
					var info = m_db[id];
					if (info != null)
					{
						info.Init(Hrc, m_boneIndices, m_initBoneBinder, m_initBoneSkeleton);
						return info;
					}
				}
				catch
				{
				}
				return m_invalidAnimationInfo;
			}
		}

		/// <summary>
		/// 遷移前の速度。
		/// </summary>
		public byte PrevSpeed(int no) { return (byte)((m_flags[no] >> F_PREV_SPEED_SHIFT) & F_PREV_SPEED_MASK); }
		/// <summary>
		/// 遷移後の速度。
		/// </summary>
		public byte PostSpeed(int no) { return (byte)((m_flags[no] >> F_POST_SPEED_SHIFT) & F_POST_SPEED_MASK); }
		/// <summary>
		/// ループ。
		/// </summary>
		public bool IsLoop(int no) { return (m_flags[no] >> F_ISLOOP_SHIFT & F_ISLOOP_MASK) != 0; }
		/// <summary>
		/// 待機。
		/// </summary>
		public bool IsIdle(int no) { return (m_flags[no] >> F_ISIDLE_SHIFT & F_ISIDLE_MASK) != 0; }
		/// <summary>
		/// 移動系。
		/// </summary>
		public bool IsMoving(int no) { return (m_flags[no] >> F_ISMOVING_SHIFT & F_ISMOVING_MASK) != 0; }

		/// <summary>
		/// モーションを取得。
		/// </summary>
		public PlayerMotion GetMotion(int id)
		{
			// Out-of-range ids, including negative ones, give the type's default value instead of
			// throwing.
			if (0 <= id && id < m_motions.Length)
			{
				return m_motions[id];
			}
			return default(PlayerMotion);
		}

		[Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string format, params object[] args)
		{
		}
	}

	/// <summary>
	/// PlayerAnimation 拡張。
	/// </summary>
	internal static class PlayerAnimationInfoEx
	{
		/// <summary>
		/// 開始のフレーム数を計算する。
		/// </summary>
		public static int GetStartFrameCount(this PlayerAnimationInfo info, PlayerMotion.Timing timing)
		{
			// The start/stop flag only changes the result for Timing.All, where start is frame 0.
			return info.Anim.GetFrameCount(timing, true);
		}

		/// <summary>
		/// 開始の時間を計算する。
		/// </summary>
		public static float GetStartTime(this PlayerAnimationInfo info, PlayerMotion.Timing timing)
		{
			// Frames times 1/30 s: a start frame of 45 gives 1.5 seconds.
			return info.Anim.GetFrameCount(timing, true) * match.ai.AI.Frame2Second;
		}

		/// <summary>
		/// 終了のフレーム数を計算する。
		/// </summary>
		public static int GetStopFrameCount(this PlayerAnimationInfo info, PlayerMotion.Timing timing)
		{
			return info.Anim.GetFrameCount(timing, false);
		}

		/// <summary>
		/// 終了の時間を計算する。
		/// </summary>
		public static float GetStopTime(this PlayerAnimationInfo info, PlayerMotion.Timing timing)
		{
			return info.Anim.GetFrameCount(timing, false) * match.ai.AI.Frame2Second;
		}
	}

	internal static class Anim3dEx
	{
		/// <summary>
		/// Each indexed timing subtracts a fixed base from its enum value to get an index into the
		/// clip's blend, hit or cancel table; when the index is at or past that table's count, or a
		/// call throws, the clip's FrameCount is returned. Timings not listed also return
		/// FrameCount.
		/// </summary>
		public static int GetFrameCount(this Anim anim, PlayerMotion.Timing timing, bool isStart)
		{
			try
			{
				switch (timing)
				{
					// 全体。
					default:
						return anim.FrameCount;

					case PlayerMotion.Timing.All:
						if (isStart)
						{
							return 0;
						}
						else
						{
							// Stop of the whole motion is the first blend start frame, or the clip
							// end when the clip has none.
							var hitIndex = 0;
							return anim.BlendStartInfoCount <= hitIndex ? anim.FrameCount : anim.BlendStartInfoFrame(hitIndex);
						}

					// ブレンドを開始するフレーム。
					case PlayerMotion.Timing.BlendStart_0:
						{
							// Enum value minus 16 indexes the blend start table.
							var hitIndex = (int)timing - 16;
							return anim.BlendStartInfoCount <= hitIndex ? anim.FrameCount : anim.BlendStartInfoFrame(hitIndex);
						}

					// ヒットが始まるフレーム。
					case PlayerMotion.Timing.HitStart_0:
						{
							// Enum value minus 32 indexes the hit table; the result is that hit's
							// start frame.
							var hitIndex = (int)timing - 32;
							return anim.HitInfoCount <= hitIndex ? anim.FrameCount : anim.HitInfoStartFrame(hitIndex);
						}

					// キャンセル可能になるフレーム。
					case PlayerMotion.Timing.Cancel_0:
					case PlayerMotion.Timing.Cancel_1:
					case PlayerMotion.Timing.Cancel_2:
					case PlayerMotion.Timing.Cancel_3:
					case PlayerMotion.Timing.Cancel_4:
					case PlayerMotion.Timing.Cancel_5:
					case PlayerMotion.Timing.Cancel_6:
					case PlayerMotion.Timing.Cancel_7:
					case PlayerMotion.Timing.Cancel_8:
					case PlayerMotion.Timing.Cancel_9:
						{
							// Enum value minus 48 indexes the cancel table, for any of the ten
							// cancel timings.
							var hitIndex = (int)timing - 48;
							return anim.CancelInfoCount <= hitIndex ? anim.FrameCount : anim.CancelInfoFrame(hitIndex);
						}
				}
			}
			catch
			{
				// A failing lookup, for example a negative index, also yields the full frame
				// count.
				return anim.FrameCount;
			}
		}
	}
}
