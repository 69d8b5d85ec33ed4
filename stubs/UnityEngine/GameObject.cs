// Stand-in for the Unity engine (UnityEngine.dll): GameObject with its components, activation, tags, Find and messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		// プレハブ等のアセット: シーンに属さず、メッセージも受けない
		internal bool m_isAsset;
		// ルートのときに属するシーン
		internal SceneData m_scene;
		// 埋め草のプレハブとその空の子: 中身の分からないプレハブの一部なので、求められたコンポーネントを持たせる
		internal bool m_blank;
		// インスペクタのデータがゲームのスクリプトを全て置いたオブジェクト: 埋め草でも、ほかのスクリプトは育たない
		internal bool m_scripted;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_isAsset = EngineLoop.s_buildingAsset;
			m_transform = new Transform();
			EngineLoop.Attach(m_transform, this);
			EngineLoop.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed)
				{
					return false;
				}
				for (Transform t = m_transform; (object)t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public Scene scene
		{
			get
			{
				Transform root = m_transform.root;
				return new Scene(root.m_gameObject.m_isAsset ? null : root.m_gameObject.m_scene);
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_activeSelf = value;
			EngineLoop.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					return c;
				}
			}
			if (m_blank && type == typeof(RectTransform))
			{
				// 埋め草のオブジェクトに RectTransform を求めるのは UI のプレハブ: UI のオブジェクトにする
				return EngineLoop.EnsureRectTransform(this);
			}
			// Unity returns null when no live component matches. On a blank object, this stub
			// instead returns the result of EngineLoop.Grow(this, type) when the type is a
			// concrete Component type that is not a Transform. It does not do this when
			// EngineLoop.IsVariantOfScript holds, or when the object is scripted and the type
			// comes from an assembly other than the engine's.
			return m_blank && !type.IsAbstract && typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type) && !EngineLoop.IsVariantOfScript(this, type) && !(m_scripted && type.Assembly != typeof(Object).Assembly) ? EngineLoop.Grow(this, type) : null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(this, typeof(T), list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, Type type, List<T> results)
		{
			foreach (Component c in go.m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					results.Add((T)(object)c);
				}
			}
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		// Unity のように、自分は常に探す。その下は、自分から見てアクティブな子 (子とその間の親が activeSelf) だけ (includeInactive で全て)
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> all = new List<T>();
			CollectBelow(this, typeof(T), includeInactive, all);
			// When nothing matches anywhere below, even among inactive objects, a blank object
			// falls back to GetComponent. It can therefore return a component made on the spot,
			// where Unity would return null.
			return all.Count > 0 ? all[0] : m_blank && GetComponentsInChildren<T>(true).Length == 0 ? (T)(object)GetComponent(typeof(T)) : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, typeof(T), includeInactive, list);
			return list.ToArray();
		}

		// 深さ優先 (自分、子の順)
		private static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> results)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			Collect(go, type, results);
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				CollectInChildren(child.m_gameObject, type, includeInactive, results);
			}
		}

		private static void CollectBelow<T>(GameObject go, Type type, bool includeInactive, List<T> results)
		{
			Collect(go, type, results);
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (includeInactive || child.m_gameObject.m_activeSelf)
				{
					CollectBelow(child.m_gameObject, type, includeInactive, results);
				}
			}
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

		// UI の部品は Canvas の下にある: 埋め草の UI (プレハブ、シーンの中身) の上に Canvas が無ければ、その一番上の UI のオブジェクトが持つ
		public T GetComponentInParent<T>(bool includeInactive)
		{
			T[] all = GetComponentsInParent<T>(includeInactive);
			if (all.Length == 0 && typeof(T) == typeof(Canvas) && m_transform is RectTransform)
			{
				Transform top = m_transform;
				while (top.m_parent is RectTransform)
				{
					top = top.m_parent;
				}
				return top.m_gameObject.m_blank && (includeInactive || top.m_gameObject.activeInHierarchy) ? (T)(object)top.m_gameObject.GetComponent(typeof(Canvas)) : default(T);
			}
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			for (Transform t = m_transform; (object)t != null; t = t.m_parent)
			{
				if (includeInactive || t.m_gameObject.activeInHierarchy)
				{
					Collect(t.m_gameObject, typeof(T), list);
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in GetComponentsInChildren<Transform>(false))
			{
				received |= EngineLoop.Send(t.m_gameObject, methodName, parameter);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		// 名前 ("a/b" はパス) でアクティブなオブジェクトを探す。パスの上の段が埋め草なら、無い下の段はその空の子として作る (Transform.Find)
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (go.activeInHierarchy && EngineLoop.MatchesPath(go.m_transform, name))
				{
					return go;
				}
			}
			string[] parts = name.Split('/');
			for (int k = parts.Length - 1; k >= 1; k--)
			{
				string head = string.Join("/", parts, 0, k);
				foreach (GameObject go in EngineLoop.LiveObjects())
				{
					if (go.m_blank && go.activeInHierarchy && head.Trim('/').Length > 0 && EngineLoop.MatchesPath(go.m_transform, head))
					{
						Transform found = go.m_transform.Find(string.Join("/", parts, k, parts.Length - k));
						return (object)found != null && found.m_gameObject.activeInHierarchy ? found.m_gameObject : null;
					}
				}
			}
			// シーンの埋め草: シーンの唯一のルート ("X") はシーンのオブジェクトの代わり。コントローラのオブジェクト ("XController") もそれ
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (parts.Length == 1 && go.m_blank && go.activeInHierarchy && (object)go.m_transform.m_parent == null && go.m_scene != null && go.m_scene.name == go.name && go.name + "Controller" == name
					&& go.m_components.Exists(c => c.GetType().Name == name && !c.m_destroyed))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// Tags are compared here as plain strings, so an undefined tag gives null here and an
			// empty array from FindGameObjectsWithTag. Unity throws a UnityException for a tag
			// that is not defined.
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (go.activeInHierarchy && go.tag == tag)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
