// Stand-in for the Unity engine (UnityEngine.dll): the base of engine objects. A destroyed object compares equal to null;
// Destroy takes effect at the end of the frame; Instantiate clones (see EngineLoop.Clone).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;

		private readonly int m_instanceId = ++s_nextId;
		internal string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && (object)c.m_gameObject != null ? c.m_gameObject.m_name : m_name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c.m_gameObject != null)
				{
					c.m_gameObject.m_name = value;
				}
				else
				{
					m_name = value;
				}
			}
		}

		public int GetInstanceID() { return m_instanceId; }

		public override int GetHashCode() { return m_instanceId; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
			{
				return false;
			}
			// Unity のように、同じオブジェクトどうしは破棄されていても等しい
			return (object)o != null ? ReferenceEquals(this, o) : this == o;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		private static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
			{
				return xn && yn;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineLoop.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
		/// asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsNull(obj))
			{
				EngineLoop.DestroyNow(obj);
			}
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target) { EngineLoop.DontDestroyOnLoad(target); }

		public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return EngineLoop.Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return EngineLoop.Clone(original, parent, instantiateInWorldSpace, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineLoop.Clone(original, null, false, new Pose(position, rotation)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return EngineLoop.Clone(original, parent, false, new Pose(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		// 読み込まれたシーンの有効なオブジェクトから探す (非アクティブなものは含まない)
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					result.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			Array typed = Array.CreateInstance(type, result.Count);
			Array.Copy(result.ToArray(), typed, result.Count);
			return (Object[])typed;
		}
	}

	// Instantiate に渡す位置と回転
	internal sealed class Pose
	{
		public readonly Vector3 position;
		public readonly Quaternion rotation;

		public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
	}
}
