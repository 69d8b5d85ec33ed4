// Stand-in for the in-house skeletal animation library (namespace anim3d): animations carry their
// frame count and their hit, cancel and blend-start frames; a player keeps a chain of animations,
// its time and speed, and samples a pose into its skeleton (the bind pose: no key frames are kept);
// a binder ties a skeleton's bones to the Transforms of the same names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace anim3d
{
	[Serializable]
	public class SkeletonHierarchy
	{
		public string Name;
	}

	/// <summary>The bone hierarchy shared by a set of animations.</summary>
	[Serializable]
	public class Anim3DHrc
	{
		public SkeletonHierarchy[] Hrc = new SkeletonHierarchy[0];

		[NonSerialized]
		public Skeleton BindPose;
	}

	[Serializable]
	public class Anim3D
	{
		[SerializeField] private int m_frameCount = 1;
		[SerializeField] private int[] m_hitInfoStartFrames = new int[0];
		[SerializeField] private int[] m_cancelInfoFrames = new int[0];
		[SerializeField] private int[] m_blendStartInfoFrames = new int[0];

		[NonSerialized]
		private Skeleton m_bindPose;

		public int FrameCount { get { return m_frameCount; } }
		public int HitInfoCount { get { return m_hitInfoStartFrames.Length; } }
		public int CancelInfoCount { get { return m_cancelInfoFrames.Length; } }
		public int BlendStartInfoCount { get { return m_blendStartInfoFrames.Length; } }

		public int HitInfoStartFrame(int index) { return m_hitInfoStartFrames[index]; }
		public int CancelInfoFrame(int index) { return m_cancelInfoFrames[index]; }
		public int BlendStartInfoFrame(int index) { return m_blendStartInfoFrames[index]; }

		public void SetBindPose(Skeleton bindPose) { m_bindPose = bindPose; }

		/// <summary>The pose at a time: the bind pose, when one is set.</summary>
		internal void Sample(Skeleton target)
		{
			if (m_bindPose != null)
			{
				target.CopyFrom(m_bindPose);
			}
		}
	}

	/// <summary>A pose: a local position and rotation for each bone.</summary>
	public class Skeleton : IDisposable
	{
		private readonly Vector3[] m_pos;
		private readonly Quaternion[] m_rot;

		private Skeleton(int boneCount)
		{
			m_pos = new Vector3[boneCount];
			m_rot = Enumerable.Repeat(Quaternion.identity, boneCount).ToArray();
		}

		public static Skeleton Create(SkeletonHierarchy[] hierarchy)
		{
			return new Skeleton(hierarchy.Length);
		}

		public void SetPos(int bone, Vector3 pos) { m_pos[bone] = pos; }
		public void SetRot(int bone, Quaternion rot) { m_rot[bone] = rot; }

		public void CopyFrom(Skeleton source)
		{
			Array.Copy(source.m_pos, m_pos, Math.Min(m_pos.Length, source.m_pos.Length));
			Array.Copy(source.m_rot, m_rot, Math.Min(m_rot.Length, source.m_rot.Length));
		}

		/// <summary>Reads the bound Transforms' local pose.</summary>
		public void CopyFrom(SkeletonBinder binder)
		{
			for (int i = 0; i < m_pos.Length && i < binder.Bones.Length; ++i)
			{
				if (binder.Bones[i] != null)
				{
					m_pos[i] = binder.Bones[i].localPosition;
					m_rot[i] = binder.Bones[i].localRotation;
				}
			}
		}

		/// <summary>Writes the pose to the bound Transforms.</summary>
		public void CopyTo(SkeletonBinder binder)
		{
			for (int i = 0; i < m_pos.Length && i < binder.Bones.Length; ++i)
			{
				if (binder.Bones[i] != null)
				{
					binder.Bones[i].localPosition = m_pos[i];
					binder.Bones[i].localRotation = m_rot[i];
				}
			}
		}

		/// <summary>This pose becomes from blended towards to by weight (0: from, 1: to).</summary>
		public void Blend(Skeleton from, Skeleton to, float weight)
		{
			for (int i = 0; i < m_pos.Length; ++i)
			{
				m_pos[i] = Vector3.LerpUnclamped(from.m_pos[i], to.m_pos[i], weight);
				m_rot[i] = Quaternion.Lerp(from.m_rot[i], to.m_rot[i], weight);
			}
		}

		public void Dispose()
		{
		}
	}

	/// <summary>Finds, under a root, the Transform of each bone of a hierarchy by name.</summary>
	public class SkeletonBinder : IDisposable
	{
		internal readonly Transform[] Bones;

		public bool BindErrorOccurred { get; private set; }

		private SkeletonBinder(SkeletonHierarchy[] hierarchy, Transform root)
		{
			var byName = new Dictionary<string, Transform>();
			collect(root, byName);
			Bones = new Transform[hierarchy.Length];
			for (int i = 0; i < hierarchy.Length; ++i)
			{
				byName.TryGetValue(hierarchy[i].Name, out Bones[i]);
				BindErrorOccurred |= Bones[i] == null;
			}
		}

		public static SkeletonBinder Create(SkeletonHierarchy[] hierarchy, Transform root, bool setUserData)
		{
			return new SkeletonBinder(hierarchy, root);
		}

		private static void collect(Transform t, Dictionary<string, Transform> byName)
		{
			if (!byName.ContainsKey(t.name))
			{
				byName[t.name] = t;
			}
			foreach (Transform child in t)
			{
				collect(child, byName);
			}
		}

		public void Dispose()
		{
		}
	}

	/// <summary>Plays a chain of animations: each plays for its blend time, then the next starts; the last one runs on.</summary>
	public class Anim3DPlayer : IDisposable
	{
		private struct Entry
		{
			public Anim3D Anim;
			public bool Mirror;
			public float Length;
		}

		private readonly List<Entry> m_chain = new List<Entry>();

		public Skeleton Skeleton { get; private set; }

		public float Time { get; set; }

		public float Speed { get; set; }

		private Anim3DPlayer(SkeletonHierarchy[] hierarchy, SkeletonBinder binder)
		{
			Skeleton = Skeleton.Create(hierarchy);
			Skeleton.CopyFrom(binder);
			Speed = 1f;
		}

		public static Anim3DPlayer Create(SkeletonHierarchy[] hierarchy, SkeletonBinder binder)
		{
			return new Anim3DPlayer(hierarchy, binder);
		}

		/// <summary>The first animation of the chain; setting it starts a chain of that one alone (null: none).</summary>
		public Anim3D Anim
		{
			get { return m_chain.Count > 0 ? m_chain[0].Anim : null; }
			set
			{
				ClearAnims();
				if (value != null)
				{
					AddAnim(value, false, 0f);
				}
			}
		}

		public void ClearAnims()
		{
			m_chain.Clear();
			Time = 0f;
		}

		public void AddAnim(Anim3D anim, bool mirror, float blendTime)
		{
			m_chain.Add(new Entry { Anim = anim, Mirror = mirror, Length = blendTime });
		}

		public Anim3D CurrentAnim { get { return m_chain.Count > 0 ? m_chain[currentIndex()].Anim : null; } }

		public bool CurrentIsMirror { get { return m_chain.Count > 0 && m_chain[currentIndex()].Mirror; } }

		/// <summary>The time within the current animation.</summary>
		public float CurrentTime
		{
			get
			{
				float t = Time;
				for (int i = 0; i < currentIndex(); ++i)
				{
					t -= m_chain[i].Length;
				}
				return t;
			}
		}

		private int currentIndex()
		{
			float t = Time;
			int i = 0;
			while (i < m_chain.Count - 1 && t >= m_chain[i].Length)
			{
				t -= m_chain[i].Length;
				++i;
			}
			return i;
		}

		/// <summary>Moves the time on without sampling.</summary>
		public void SeekDelta(float deltaTime)
		{
			Time += deltaTime * Speed;
		}

		/// <summary>Moves the time on and samples the current animation's pose into the skeleton.</summary>
		public void UpdateDelta(float deltaTime)
		{
			SeekDelta(deltaTime);
			Anim3D anim = CurrentAnim;
			if (anim != null)
			{
				anim.Sample(Skeleton);
			}
		}

		public void Dispose()
		{
		}
	}
}
