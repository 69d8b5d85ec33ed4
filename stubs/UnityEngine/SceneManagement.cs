// Stand-in for the Unity engine (UnityEngine.dll): scenes. No scene files exist: loading scene "X" gives a blank scene whose one
// root GameObject "X" holds the game's MonoBehaviour "XController" if the game assembly has one (with its serialized fields
// filled as for a placeholder prefab, see EngineLoop). Objects marked DontDestroyOnLoad survive a single-mode load.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	internal sealed class SceneData
	{
		public readonly string name;
		public readonly int handle;
		public bool isLoaded = true;
		private static int s_nextHandle;

		public SceneData(string name) { this.name = name; handle = ++s_nextHandle; }
	}

	public struct Scene
	{
		private readonly SceneData m_data;

		internal Scene(SceneData data) { m_data = data; }

		internal SceneData Data { get { return m_data; } }

		public string name { get { return m_data == null ? null : m_data.name; } }
		public bool isLoaded { get { return m_data != null && m_data.isLoaded; } }

		/// <summary>
		/// On a scene that is not loaded this stub returns an empty array, unlike Unity, which
		/// throws an ArgumentException.
		/// </summary>
		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if ((object)go.m_transform.m_parent == null && go.m_scene == m_data)
				{
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
		public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
		public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
		public override int GetHashCode() { return m_data == null ? 0 : m_data.handle; }
	}

	public static class SceneManager
	{
		internal static readonly List<SceneData> s_loaded = new List<SceneData>();
		internal static SceneData s_active;
		internal static SceneData s_dontDestroy;

		static SceneManager()
		{
			Reset("Main");
		}

		public static int sceneCount { get { return s_loaded.Count; } }

		public static Scene GetActiveScene() { return new Scene(s_active); }

		public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index]); }

		// Unity と同じく、読み込みは次のフレームの始めに行う
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_finish = () => Load(sceneName, mode);
			EngineLoop.Schedule(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_finish = () => Unload(scene.Data);
			EngineLoop.Schedule(op);
			return op;
		}

		private static void Unload(SceneData data)
		{
			if (data == null || !data.isLoaded)
			{
				return;
			}
			foreach (GameObject root in new Scene(data).GetRootGameObjects())
			{
				EngineLoop.DestroyNow(root);
			}
			// This stub also unloads the last loaded scene, leaving s_active null until the next
			// load, unlike Unity, which refuses to unload the only loaded scene.
			data.isLoaded = false;
			s_loaded.Remove(data);
			if (s_active == data)
			{
				s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
			}
		}

		private static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in s_loaded.ToArray())
				{
					Unload(old);
				}
			}
			SceneData data = new SceneData(sceneName);
			s_loaded.Add(data);
			if (mode == LoadSceneMode.Single || s_active == null)
			{
				s_active = data;
			}
			EngineLoop.BuildSceneRoot(data);
		}

		internal static void Reset(string firstScene)
		{
			s_loaded.Clear();
			s_dontDestroy = new SceneData("DontDestroyOnLoad");
			s_active = new SceneData(firstScene);
			s_loaded.Add(s_active);
		}
	}
}
