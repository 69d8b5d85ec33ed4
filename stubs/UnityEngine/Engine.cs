// Stand-in for the Unity engine (UnityEngine.dll): the frame loop and the object runtime.
//
// Driver for the host program and tests:
//   EngineLoop.GameAssembly  the game's assembly (Assembly-CSharp). If not set, the loaded assembly named "Assembly-CSharp" is used.
//   EngineLoop.Reset()       drops every object (they compare equal to null afterwards), coroutine, loaded asset and scene;
//                            starts over with one empty active scene "Main" and Time at 0; PlayerPrefs are read again
//                            from (a possibly new) persistentDataPath; the calling thread is the main thread.
//   EngineLoop.Frame()       runs one frame: Time advances 1/30 s; due async operations (scene loads, asset loads) finish;
//                            Start for behaviours not yet started (those a Start adds too); Update; coroutines; LateUpdate; OnGUI; coroutines waiting for the
//                            end of the frame; Destroy()ed objects go.
//   EngineLoop.Frames(n)     runs n frames.
// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) are found by name by reflection, private ones too.
// Game objects made while the engine builds a placeholder or a clone are assets (prefabs): they get no messages until they
// are instantiated into a scene.
// Placeholder filling (as Unity deserializes a prefab whose contents are not written): each serialized field of a
// placeholder's components gets a blank value; an asset field (Sprite, Texture, Material with its Shader, AudioClip, Font,
// Mesh, RuntimeAnimatorController...) a blank asset named after the field, and so do the asset properties of the engine
// components that filling makes (Image.sprite, Text.font, Renderer.sharedMaterial...). Components that game code adds
// itself stay as Unity leaves them. A placeholder prefab named after a game script does not grow another mode's version of
// that script (TMMatchBeforeBaseObj on the MatchBeforeBaseObj prefab).
// Prefab content that the code looks up: a placeholder (placeholder prefab, its blank children, a scene's root) asked by
// Transform.Find for a child it lacks gets a blank child of that name, each step of a path; GameObject.Find of a path under
// one does the same, and a scene's root also answers to the name of its controller's object ("XController"). Objects the game
// makes itself keep Unity's plain Find. Inspector values: InspectorData.cs (Assets/Inspector/<ComponentType>.json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static Assembly s_gameAssembly;
		internal static bool s_buildingAsset;

		public static Assembly GameAssembly
		{
			get
			{
				if (s_gameAssembly == null)
				{
					s_gameAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
				}
				return s_gameAssembly;
			}
			set { s_gameAssembly = value; s_gameTypes.Clear(); }
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects)
			{
				Drop(go);
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_operations.Clear();
			SceneManager.Reset("Main");
			Time.Reset();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			Application.MainThread = System.Threading.Thread.CurrentThread;
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.Advance();
			foreach (AsyncOperation op in s_operations.ToArray())
			{
				s_operations.Remove(op);
				op.Complete();
			}
			for (bool started = true; started; )
			{
				started = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (!mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
					{
						mb.m_started = started = true;
						IEnumerator routine = CallMessage(mb, "Start", null) as IEnumerator;
						if (routine != null)
						{
							StartCoroutine(mb, routine, null);
						}
					}
				}
			}
			// No FixedUpdate or physics step runs here. Unity calls FixedUpdate zero or more times
			// each frame, before Update.
			CallAll("Update");
			RunCoroutines(false);
			CallAll("LateUpdate");
			// OnGUI is called once per frame here. Unity calls it at least twice per frame
			// (layout, then repaint), and once more for each input event.
			CallAll("OnGUI");
			RunCoroutines(true);
			// what OnDestroy asks to destroy goes in the same pass, as Unity destroys everything due before the frame is drawn
			for (KeyValuePair<Object, float>[] due = DueDestroys(); due.Length > 0; due = DueDestroys())
			{
				foreach (KeyValuePair<Object, float> entry in due)
				{
					DestroyNow(entry.Key);
				}
			}
		}

		// the objects due to be destroyed, taken from the queue
		private static KeyValuePair<Object, float>[] DueDestroys()
		{
			KeyValuePair<Object, float>[] due = s_destroyQueue.Where(entry => entry.Value <= Time.time).ToArray();
			s_destroyQueue.RemoveAll(entry => entry.Value <= Time.time);
			return due;
		}

		private static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
				{
					CallMessage(mb, message, null);
				}
			}
		}

		// ---- messages ----

		private static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				s_methods[type] = byName;
			}
			string key = withArgument ? name + "/1" : name;
			MethodInfo found;
			if (!byName.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					MethodInfo[] candidates = t.GetMethods(AllInstance | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
					// 値を渡すときは引数 1 つのものを優先し、渡さないときは引数の無いものだけ
					found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? (withArgument ? candidates.FirstOrDefault() : null);
				}
				byName[key] = found;
			}
			return found;
		}

		// メッセージを呼ぶ。例外は Unity と同じくログに出して続ける
		internal static object CallMessage(Object target, string name, object argument)
		{
			MethodInfo method = FindMethod(target.GetType(), name, argument != null);
			if (method == null)
			{
				return null;
			}
			return Invoke(target, method, argument);
		}

		private static object Invoke(Object mb, MethodInfo method, object argument)
		{
			try
			{
				return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// 非アクティブなオブジェクトには送られない
		internal static bool Send(GameObject go, string name, object argument)
		{
			bool found = false;
			if (!go.activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				MethodInfo method = mb == null || mb.m_destroyed ? null : FindMethod(mb.GetType(), name, argument != null);
				if (method != null)
				{
					found = true;
					IEnumerator routine = Invoke(mb, method, argument) as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(mb, routine, name);
					}
				}
			}
			return found;
		}

		// ---- objects ----

		internal static IEnumerable<GameObject> LiveObjects() { return s_objects.ToArray(); }

		private static bool IsLive(Component c) { return (object)c.m_gameObject != null && !c.m_gameObject.m_isAsset && !c.m_destroyed; }

		internal static void Register(GameObject go)
		{
			if (!go.m_isAsset)
			{
				s_objects.Add(go);
				go.m_scene = SceneManager.s_active;
			}
		}

		internal static void Attach(Component c, GameObject go)
		{
			c.m_gameObject = go;
			go.m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_isAsset)
			{
				s_behaviours.Add(mb);
			}
		}

		// 生成 (コンストラクタより前に gameObject を設定する)
		private static Component NewComponent(GameObject go, Type type)
		{
			Component c = (Component)FormatterServices.GetUninitializedObject(type);
			Attach(c, go);
			ConstructorInfo ctor = type.GetConstructor(AllInstance, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				try
				{
					ctor.Invoke(c, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type, Action<Component> fill = null)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || go.m_destroyed)
			{
				Debug.LogError("AddComponent: can't add " + type + " to " + go.name);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform))
				{
					return EnsureRectTransform(go);
				}
				return go.m_transform;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && !t.IsAbstract && go.GetComponent(t) == null)
					{
						AddComponent(go, t);
					}
				}
			}
			Component c = NewComponent(go, type);
			if (fill != null)
			{
				fill(c);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && IsLive(mb) && go.activeInHierarchy)
			{
				AwakeAndEnable(mb);
			}
			return c;
		}

		// UI の部品は RectTransform を要る: Transform を置き換える
		internal static RectTransform EnsureRectTransform(GameObject go)
		{
			Transform old = go.m_transform;
			RectTransform rt = old as RectTransform;
			if ((object)rt != null)
			{
				return rt;
			}
			rt = new RectTransform();
			rt.m_gameObject = go;
			rt.m_localPosition = old.m_localPosition;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			rt.m_parent = old.m_parent;
			if ((object)old.m_parent != null)
			{
				List<Transform> siblings = old.m_parent.m_children;
				siblings[siblings.IndexOf(old)] = rt;
			}
			foreach (Transform child in old.m_children)
			{
				child.m_parent = rt;
				rt.m_children.Add(child);
			}
			go.m_components[go.m_components.IndexOf(old)] = rt;
			go.m_transform = rt;
			old.m_destroyed = true;
			return rt;
		}

		// 捨てたオブジェクト (木の全て) は破棄済み: null と等しくなる。メッセージは送らない
		internal static void Drop(Object obj)
		{
			Component c = obj as Component;
			GameObject go = (object)c != null ? c.m_gameObject : obj as GameObject;
			obj.m_destroyed = true;
			if ((object)go == null)
			{
				return;
			}
			go.m_destroyed = true;
			foreach (Component component in go.m_components)
			{
				component.m_destroyed = true;
			}
			foreach (Transform child in go.m_transform.m_children)
			{
				Drop(child.m_gameObject);
			}
		}

		// ---- activation ----

		private static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				CallMessage(mb, "Awake", null);
				if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy)
				{
					return;
				}
			}
			if (mb.m_enabled && !mb.m_enableCalled)
			{
				mb.m_enableCalled = true;
				CallMessage(mb, "OnEnable", null);
			}
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (mb.m_enableCalled)
			{
				mb.m_enableCalled = false;
				CallMessage(mb, "OnDisable", null);
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.m_isAsset || go.m_destroyed || go.activeInHierarchy == wasActive)
			{
				return;
			}
			if (wasActive)
			{
				Deactivate(go);
			}
			else
			{
				Activate(go);
			}
		}

		private static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed)
				{
					AwakeAndEnable(mb);
				}
				if (!go.activeInHierarchy)
				{
					return;
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (child.m_gameObject.m_activeSelf)
				{
					Activate(child.m_gameObject);
				}
			}
		}

		// 非アクティブになると OnDisable が呼ばれ、コルーチンは止まる
		private static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					StopCoroutines(mb, co => true);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (child.m_gameObject.m_activeSelf)
				{
					Deactivate(child.m_gameObject);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !IsLive(mb) || !mb.m_gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_enabled)
			{
				AwakeAndEnable(mb);
			}
			else
			{
				Disable(mb);
			}
		}

		// ---- hierarchy ----

		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if ((object)t.m_parent == (object)parent)
			{
				return;
			}
			// Unity のように、自分の子の下には置かない (何も言わずにそのまま)
			for (Transform p = parent; (object)p != null; p = p.m_parent)
			{
				if ((object)p == (object)t)
				{
					return;
				}
			}
			GameObject go = t.m_gameObject;
			bool was = go.activeInHierarchy;
			Vector3 position = t.position;
			Quaternion rotation = t.rotation;
			SceneData scene = t.root.m_gameObject.m_scene;
			if ((object)t.m_parent != null)
			{
				t.m_parent.m_children.Remove(t);
			}
			t.m_parent = parent;
			if ((object)parent != null)
			{
				parent.m_children.Add(t);
			}
			else
			{
				go.m_scene = scene;
			}
			// Only world position and rotation are restored here. Unity also changes localScale so
			// that the world scale stays the same.
			if (worldPositionStays)
			{
				t.position = position;
				t.rotation = rotation;
			}
			ActiveChanged(go, was);
		}

		internal static int RootIndex(Transform t)
		{
			SceneData scene = t.m_gameObject.m_scene;
			// Root order here is the order in which objects entered s_objects, so a transform
			// moved to the root by SetParent keeps its old place. In Unity, a transform that
			// becomes a root goes last among the scene's roots.
			return s_objects.Where(go => (object)go.m_transform.m_parent == null && go.m_scene == scene).ToList().IndexOf(t.m_gameObject);
		}

		// "a/b" は親が a の b、"/a/b" はルート a の子 b
		internal static bool MatchesPath(Transform t, string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if ((object)t == null || t.name != parts[i])
				{
					return false;
				}
				t = t.m_parent;
			}
			return !path.StartsWith("/") || (object)t == null;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = (object)c != null ? c.m_gameObject : target as GameObject;
			if ((object)go == null)
			{
				return;
			}
			if ((object)go.m_transform.m_parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_scene = SceneManager.s_dontDestroy;
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null)
			{
				if (go.activeInHierarchy && !go.m_isAsset)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				if ((object)go.m_transform.m_parent != null)
				{
					go.m_transform.m_parent.m_children.Remove(go.m_transform);
				}
			}
			else if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if ((object)c != null)
			{
				DestroyComponent(c);
				c.m_gameObject.m_components.Remove(c);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				StopCoroutines(mb, co => true);
				if (mb.m_awoken)
				{
					CallMessage(mb, "OnDestroy", null);
				}
				s_behaviours.Remove(mb);
			}
			c.m_destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				DestroyComponent(c);
			}
			go.m_destroyed = true;
			s_objects.Remove(go);
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				DestroyTree(child.m_gameObject);
			}
		}

		// ---- coroutines ----

		internal static void Schedule(AsyncOperation op) { s_operations.Add(op); }

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!IsLive(mb) || !mb.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = mb;
			co.m_root = routine;
			co.m_methodName = methodName;
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_owner == (object)mb && match(co))
				{
					co.m_done = true;
					s_coroutines.Remove(co);
				}
			}
		}

		// 次に待つものが出るまで進める
		private static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				if (co.m_stack.Count == 0)
				{
					Finish(co);
					return;
				}
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_done)
				{
					// stopped in its own last step (its object deactivated itself as the routine ended): it has ended, and what waits on it goes on
					if (!moved && co.m_stack.Count == 1)
					{
						Finish(co);
					}
					return;
				}
				if (!moved)
				{
					co.m_stack.Pop();
					continue;
				}
				object y = top.Current;
				co.m_wait = y;
				co.m_yieldFrame = Time.frameCount;
				WaitForSeconds seconds = y as WaitForSeconds;
				CustomYieldInstruction custom = y as CustomYieldInstruction;
				Coroutine other = y as Coroutine;
				if (seconds != null)
				{
					co.m_resumeTime = Time.time + seconds.m_Seconds;
				}
				else if (custom != null)
				{
					if (!KeepWaiting(co, custom))
					{
						continue;
					}
				}
				else if (y is IEnumerator)
				{
					co.m_stack.Push((IEnumerator)y);
					continue;
				}
				else if (other != null)
				{
					if (other.m_done)
					{
						continue;
					}
					other.m_waiters.Add(co);
				}
				return;
			}
		}

		// a wait's condition that throws is logged and ends that coroutine only, as in Unity (it has ended: Step goes no further)
		private static bool KeepWaiting(Coroutine co, CustomYieldInstruction wait)
		{
			try
			{
				return wait.keepWaiting;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(co);
				return false;
			}
		}

		private static void Finish(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine waiter in co.m_waiters.ToArray())
			{
				Step(waiter);
			}
			co.m_waiters.Clear();
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				object w = co.m_wait;
				if (co.m_done || (w is WaitForEndOfFrame) != endOfFrame || w is Coroutine)
				{
					continue;
				}
				bool ready;
				if (endOfFrame)
				{
					ready = true;
				}
				else if (co.m_yieldFrame >= Time.frameCount)
				{
					ready = false;
				}
				else if (w is WaitForSeconds)
				{
					ready = Time.time >= co.m_resumeTime;
				}
				else if (w is CustomYieldInstruction)
				{
					ready = !KeepWaiting(co, (CustomYieldInstruction)w);
				}
				else if (w is AsyncOperation)
				{
					ready = ((AsyncOperation)w).isDone;
				}
				else
				{
					ready = true;
				}
				if (ready)
				{
					Step(co);
				}
			}
		}

		// ---- game types ----

		private static readonly Dictionary<string, Type> s_gameTypes = new Dictionary<string, Type>();

		// ゲームの MonoBehaviour を名前 (または名前空間付きの名前) で探す (無ければ null)
		internal static Type FindGameBehaviour(string name)
		{
			return FindGameType(name, typeof(MonoBehaviour));
		}

		// ゲームの kind の (抽象でない) 型を名前 (または名前空間付きの名前) で探す (無ければ null)
		internal static Type FindGameType(string name, Type kind)
		{
			Type found;
			if (name == null)
			{
				return null;
			}
			if (!s_gameTypes.TryGetValue(kind.Name + ":" + name, out found))
			{
				Type[] types = new Type[0];
				if (GameAssembly != null)
				{
					try
					{
						types = GameAssembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types.Where(t => t != null).ToArray();
					}
				}
				found = types.FirstOrDefault(t => (t.Name == name || t.FullName == name) && kind.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
				s_gameTypes[kind.Name + ":" + name] = found;
			}
			return found;
		}

		// ---- serialized fields (Unity's rules) ----

		private static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static bool IsSerializedField(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = t.GetGenericArguments()[0];
				return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (IsEngineType(t) && t.IsValueType)
				|| (!t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));
		}

		// コンポーネント等のフィールド (エンジンの型は全て、ゲームの型はシリアライズされるものだけ)
		internal static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
				{
					if (IsEngineType(t) ? !f.IsStatic && !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerializedField(f))
					{
						yield return f;
					}
				}
			}
		}

		internal static object NewInstance(Type type)
		{
			object obj = FormatterServices.GetUninitializedObject(type);
			ConstructorInfo ctor = type.GetConstructor(AllInstance, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				ctor.Invoke(obj, null);
			}
			return obj;
		}

		// ---- clones ----

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Pose pose, SceneData scene = null)
		{
			if ((object)original == null || original.m_destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject source = (object)comp != null ? comp.m_gameObject : original as GameObject;
			if ((object)source == null)
			{
				Object copy = (Object)NewInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			bool building = s_buildingAsset;
			s_buildingAsset = true;
			GameObject root;
			try
			{
				// UI (RectTransform) の下に置くプレースホルダのプレハブは UI のプレハブ
				root = CloneTree(source, map, source.m_isAsset && parent is RectTransform);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
				{
					if (pair.Key is Component)
					{
						CopyFields(pair.Key, pair.Value, map, 0);
					}
				}
			}
			finally
			{
				s_buildingAsset = building;
			}
			root.name = scene != null ? scene.name : source.name + "(Clone)";
			Transform rt = root.m_transform;
			if ((object)parent != null)
			{
				rt.m_parent = parent;
				parent.m_children.Add(rt);
				// Only the source's world position and rotation are carried over here. Unity's
				// Instantiate with worldPositionStays also keeps the world scale.
				if (worldPositionStays)
				{
					rt.position = source.m_transform.position;
					rt.rotation = source.m_transform.rotation;
				}
			}
			if (pose != null)
			{
				rt.position = pose.position;
				rt.rotation = pose.rotation;
			}
			if ((object)parent == null || !parent.m_gameObject.m_isAsset)
			{
				MakeLive(root, scene ?? SceneManager.s_active);
			}
			return (object)comp != null ? (Object)map[comp] : root;
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, bool rect)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_activeSelf = source.m_activeSelf;
			go.m_blank = source.m_blank;
			go.m_scripted = source.m_scripted;
			map[source] = go;
			Transform st = source.m_transform;
			Transform t = st is RectTransform || rect ? EnsureRectTransform(go) : go.m_transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			CopyFields(st, t, map, 0);
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform) && !c.m_destroyed)
				{
					Component copy = NewComponent(go, c.GetType());
					Behaviour b = c as Behaviour;
					if (b != null)
					{
						((Behaviour)copy).m_enabled = b.m_enabled;
					}
					map[c] = copy;
				}
			}
			foreach (Transform child in st.m_children)
			{
				Transform ct = CloneTree(child.m_gameObject, map, rect).m_transform;
				ct.m_parent = t;
				t.m_children.Add(ct);
			}
			return go;
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in CopiedFields(source.GetType()))
			{
				f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
			}
		}

		// 値の複製: 複製元の木の中を指す参照は複製先を指すようにする
		private static object CloneValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (value is Delegate || depth > 10)
			{
				return null;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					if (!(item is Delegate))
					{
						list.Add(CloneValue(item, map, depth + 1));
					}
				}
				return list;
			}
			if (type.IsValueType && !IsEngineType(type) && !type.IsDefined(typeof(SerializableAttribute), false))
			{
				return value;
			}
			object target = type.IsValueType ? value : NewInstance(type);
			CopyFields(value, target, map, depth + 1);
			return target;
		}

		// アセットをシーンに置く: 登録して、アクティブなら Awake/OnEnable を呼ぶ
		private static void MakeLive(GameObject root, SceneData scene)
		{
			MarkLive(root);
			if ((object)root.m_transform.m_parent == null)
			{
				root.m_scene = scene;
			}
			if (root.activeInHierarchy)
			{
				Activate(root);
			}
		}

		private static void MarkLive(GameObject go)
		{
			go.m_isAsset = false;
			s_objects.Add(go);
			foreach (Component c in go.m_components)
			{
				if (c is MonoBehaviour)
				{
					s_behaviours.Add((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.m_transform.m_children)
			{
				MarkLive(child.m_gameObject);
			}
		}

		// ---- placeholders ----

		// 名前のゲームの MonoBehaviour を持つ (無ければ空の) プレハブを作り、シリアライズされるフィールドを埋める
		internal static GameObject Placeholder(string name, Type component)
		{
			bool building = s_buildingAsset;
			s_buildingAsset = true;
			try
			{
				GameObject go = new GameObject(name);
				if (component != null)
				{
					if (UsesUI(component))
					{
						EnsureRectTransform(go);
					}
					AddComponent(go, component);
					AddDefaultImage(go, component.IsDefined(typeof(UI.DefaultImageAttribute), true));
				}
				FillObject(go, new List<Component>());
				go.m_blank = true;
				return go;
			}
			finally
			{
				s_buildingAsset = building;
			}
		}

		private static void FillObject(GameObject go, List<Component> chain)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is Transform))
				{
					chain.Add(c);
					FillFields(c, go, chain, new List<Type>());
					chain.RemoveAt(chain.Count - 1);
				}
			}
		}

		// Unity がシーンやプレハブを読むときのように空の値で埋める。型が巡回するときは上の同じ型のものを指す
		private static void FillFields(object target, GameObject owner, List<Component> chain, List<Type> classes)
		{
			if (target is Component && classes.Count == 0)
			{
				// インスペクタで決まる値 (Inspector/<型>.json) を先に読む。空きは下で埋める
				ApplyInspector((Component)target, owner, chain);
			}
			foreach (FieldInfo f in CopiedFields(target.GetType()))
			{
				if (IsAssetType(f.FieldType) && f.GetValue(target) == null && (IsSerializedField(f) || IsEngineType(target.GetType())))
				{
					// 絵などのアセットは無い: フィールド (プロパティ) の名の空のアセット
					f.SetValue(target, Resources.Blank(f.FieldType, AssetName(f)));
					continue;
				}
				Array assets = f.GetValue(target) as Array;
				if (assets != null && assets.Length == 0 && IsAssetType(f.FieldType.GetElementType()) && IsEngineType(target.GetType()))
				{
					// エンジンの部品のアセットの配列 (Renderer.sharedMaterials) は空のアセット 1 つ
					assets = Array.CreateInstance(f.FieldType.GetElementType(), 1);
					assets.SetValue(Resources.Blank(f.FieldType.GetElementType(), AssetName(f)), 0);
					f.SetValue(target, assets);
					continue;
				}
				object present = f.GetValue(target);
				if ((present is Array || (present is IList && f.FieldType.IsGenericType)) && IsSerializedField(f))
				{
					// 大きさの決まった配列やリスト (宣言の new GameObject[4]、インスペクタの値) の空きは、プレハブが指す物: 空の子 (クラスは空のインスタンス)
					FillSlots((IList)present, f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0], f.Name, owner, chain, classes);
					continue;
				}
				if (present != null && IsSerializedField(f) && !f.FieldType.IsValueType && IsFilledClass(present.GetType()) && !classes.Contains(present.GetType()))
				{
					// 宣言で作られた [Serializable] のクラスも、Unity が読むときのように中身が埋まる
					classes.Add(present.GetType());
					FillFields(present, owner, chain, classes);
					classes.Remove(present.GetType());
					continue;
				}
				if (f.FieldType.IsValueType || present != null || !IsSerializedField(f))
				{
					continue;
				}
				Type t = f.FieldType;
				object value = null;
				if (t == typeof(string))
				{
					value = "";
				}
				else if (t.IsArray)
				{
					value = Array.CreateInstance(t.GetElementType(), 0);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					value = Activator.CreateInstance(t);
				}
				else if (t == typeof(GameObject))
				{
					value = NewChild(owner, f.Name, null);
				}
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				{
					value = chain.LastOrDefault(c => t.IsInstanceOfType(c)) ?? FillChild(owner, f.Name, t, chain, f.IsDefined(typeof(UI.DefaultImageAttribute), false));
				}
				else if (!typeof(Object).IsAssignableFrom(t) && !classes.Contains(t))
				{
					value = NewInstance(t);
					classes.Add(t);
					FillFields(value, owner, chain, classes);
					classes.Remove(t);
				}
				f.SetValue(target, value);
			}
		}

		private static void FillSlots(IList slots, Type t, string name, GameObject owner, List<Component> chain, List<Type> classes)
		{
			for (int i = 0; i < slots.Count; i++)
			{
				object present = slots[i];
				if (present != null)
				{
					if (IsFilledClass(present.GetType()) && !classes.Contains(present.GetType()))
					{
						// 値の読まれたクラスの要素も、空きが埋まる
						classes.Add(present.GetType());
						FillFields(present, owner, chain, classes);
						classes.Remove(present.GetType());
					}
					continue;
				}
				if (t == typeof(GameObject))
				{
					slots[i] = NewChild(owner, name + i, null);
				}
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				{
					slots[i] = FillChild(owner, name + i, t, chain, false);
				}
				else if (IsAssetType(t))
				{
					slots[i] = Resources.Blank(t, name + i);
				}
				else if (IsFilledClass(t) && !classes.Contains(t))
				{
					object value = NewInstance(t);
					classes.Add(t);
					FillFields(value, owner, chain, classes);
					classes.Remove(t);
					slots[i] = value;
				}
			}
		}

		// 埋める中身のあるクラス (ゲームの [Serializable] のクラス。文字列、配列、リスト、Unity のオブジェクトでないもの)
		private static bool IsFilledClass(Type t)
		{
			return !t.IsValueType && t != typeof(string) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				&& !typeof(Object).IsAssignableFrom(t) && !IsEngineType(t) && IsSerializableType(t);
		}

		// 絵、音、マテリアルなど、エンジンのアセットの型 (GameObject、コンポーネント、ScriptableObject、テキスト、バンドル、描画先でないもの)
		private static bool IsAssetType(Type t)
		{
			return t != null && typeof(Object).IsAssignableFrom(t) && IsEngineType(t) && !t.IsAbstract && t != typeof(Object) && t != typeof(GameObject)
				&& !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(TextAsset) && t != typeof(AssetBundle) && !typeof(RenderTexture).IsAssignableFrom(t);
		}

		// フィールドの名 (自動プロパティはプロパティの名)
		private static string AssetName(FieldInfo f)
		{
			return f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
		}

		// UI の下の子、または UI に置かれるコンポーネントを持つ子は RectTransform を持つ
		private static GameObject NewChild(GameObject owner, string name, Type component)
		{
			GameObject child = new GameObject(name);
			child.m_blank = true;
			if (owner.m_transform is RectTransform || (component != null && UsesUI(component)))
			{
				EnsureRectTransform(child);
			}
			child.m_transform.m_parent = owner.m_transform;
			owner.m_transform.m_children.Add(child.m_transform);
			return child;
		}

		// 埋め草に探された、無い子 (Transform.Find): プレハブの中身の空の子。プレハブ (アセット) の子はアセット
		internal static GameObject GrowChild(GameObject owner, string name)
		{
			bool building = s_buildingAsset;
			s_buildingAsset = owner.m_isAsset;
			try
			{
				return NewChild(owner, name, null);
			}
			finally
			{
				s_buildingAsset = building;
			}
		}

		// 空の子に求められたコンポーネントを、プレハブの埋め草と同じように埋めて持たせる
		// Unity のように、埋めてから Awake を呼ぶ
		internal static Component Grow(GameObject go, Type type)
		{
			// a UI component's object is a UI object (RectTransform), as the prefab's would be
			if (UsesUI(type))
			{
				EnsureRectTransform(go);
			}
			return AddComponent(go, type, c => FillFields(c, go, new List<Component> { c }, new List<Type>()));
		}

		// プレハブの名の付いたスクリプトの別のモードの版 (MatchBeforeBaseObj のプレハブに TMMatchBeforeBaseObj): 同じ画面の
		// 別のプレハブのスクリプトなので、このプレハブには無い
		internal static bool IsVariantOfScript(GameObject go, Type type)
		{
			string name = go.name.EndsWith("(Clone)") ? go.name.Substring(0, go.name.Length - 7) : go.name;
			return typeof(MonoBehaviour).IsAssignableFrom(type) && type.Name != name && (type.Name.EndsWith(name) || name.EndsWith(type.Name))
				&& go.m_components.Any(c => c.GetType().Name == name);
		}

		private static Component FillChild(GameObject owner, string name, Type type, List<Component> chain, bool image)
		{
			GameObject child = NewChild(owner, name, type);
			// Unity のように、埋めてから Awake を呼ぶ (育つ途中の子も)
			return AddComponent(child, type, c =>
			{
				AddDefaultImage(child, image || type.IsDefined(typeof(UI.DefaultImageAttribute), true));
				FillObject(child, chain);
			});
		}

		// Unity の既定の UI 部品のように Image を持たせる (UI.DefaultImageAttribute)
		private static void AddDefaultImage(GameObject go, bool image)
		{
			if (image && go.GetComponent(typeof(UI.Graphic)) == null)
			{
				AddComponent(go, typeof(UI.Image));
			}
		}

		private static readonly Dictionary<Type, bool> s_usesUI = new Dictionary<Type, bool>();

		// Unity の UI プレハブのように RectTransform に置かれるもの: UI の部品 (UIBehaviour、RectTransform、Canvas、CanvasGroup)、
		// ポインタのイベントを受けるもの (レイキャストは UI にしか無い)、またはシリアライズされるフィールドに (入れ子でも) それらを持つコンポーネント
		private static bool UsesUI(Type component)
		{
			bool uses;
			if (!s_usesUI.TryGetValue(component, out uses))
			{
				uses = UsesUI(component, new List<Type>());
				s_usesUI[component] = uses;
			}
			return uses;
		}

		private static bool UsesUI(Type type, List<Type> seen)
		{
			if (type.IsArray)
			{
				type = type.GetElementType();
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				type = type.GetGenericArguments()[0];
			}
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || typeof(EventSystems.IEventSystemHandler).IsAssignableFrom(type) || type == typeof(RectTransform) || type == typeof(Canvas) || type == typeof(CanvasGroup))
			{
				return true;
			}
			if (IsEngineType(type) || type.IsValueType || type == typeof(string) || (typeof(Object).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type)) || seen.Contains(type))
			{
				return false;
			}
			seen.Add(type);
			return CopiedFields(type).Any(f => UsesUI(f.FieldType, seen));
		}

		internal static void BuildSceneRoot(SceneData scene)
		{
			Clone(Placeholder(scene.name, FindGameBehaviour(scene.name + "Controller")), null, false, null, scene);
		}
	}
}
