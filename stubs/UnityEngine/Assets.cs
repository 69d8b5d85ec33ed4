// Stand-in for the Unity engine (UnityEngine.dll): assets. Resources, AssetBundle, TextAsset, ScriptableObject.
//
// The assets root is the folder named by the environment variable WS_ASSETS, else the first "002_Ws/Assets" found walking up
// from the current directory (then from the program's folder). Resources.Load("a/b") reads <root>/Resources/a/b.<any extension>;
// an asset bundle "x/y" is the folder <root>/x/y, its assets the files in it (found by file name without extension).
// What a file becomes: a TextAsset (text and bytes of the file), or a ScriptableObject of the asked type filled from the
// file's JSON by JsonUtility's rules (a ".asset" file asked for as any Object is of the class its JSON names in "m_Script", as
// in Unity's .asset files). An asset without a file is a placeholder: a GameObject asked for by the name of a
// MonoBehaviour of the game (e.g. "TitleBaseObj") is a prefab holding that component, its serialized fields filled as Unity
// would deserialize them (EngineLoop.Placeholder); anything else is a blank object of the asked type named after the asset.
// Async loads finish in the next frame. Loading the same asset again gives the same object until it is unloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];

		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineLoop.CallMessage(so, "Awake", null);
			EngineLoop.CallMessage(so, "OnEnable", null);
			return so;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;

		public Object asset { get { return m_asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object[] m_assets = new Object[0];

		public Object asset { get { return m_assets.Length > 0 ? m_assets[0] : null; } }
		public Object[] allAssets { get { return m_assets; } }
	}

	public static class Resources
	{
		private static string s_root;
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static string AssetsRoot
		{
			get
			{
				if (s_root == null)
				{
					s_root = Environment.GetEnvironmentVariable("WS_ASSETS") ?? FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppDomain.CurrentDomain.BaseDirectory) ?? "Assets";
					s_root = Path.GetFullPath(s_root);
				}
				return s_root;
			}
		}

		private static string FindUp(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(Path.Combine(d.FullName, "002_Ws"), "Assets");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return null;
		}

		internal static void ClearCache()
		{
			foreach (Object asset in s_cache.Values)
			{
				EngineLoop.Drop(asset);
			}
			s_cache.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AssetsRoot, "Resources");
			return LoadAsset(FindFile(dir, path), path, systemTypeInstance);
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest();
			request.m_finish = () => request.m_asset = Load(path, type);
			EngineLoop.Schedule(request);
			return request;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in s_cache.Where(p => p.Value == (object)assetToUnload).ToArray())
			{
				s_cache.Remove(pair.Key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.Schedule(op);
			return op;
		}

		public static Object GetBuiltinResource(Type type, string path) { return LoadAsset(null, path, type); }

		// シーンのオブジェクトと読み込んだアセットの全て (非アクティブなものも)
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				found.AddRange(go.m_components.Prepend<Object>(go).Where(type.IsInstanceOfType));
			}
			found.AddRange(s_cache.Values.Where(o => o && type.IsInstanceOfType(o)));
			Array result = Array.CreateInstance(type, found.Count);
			Array.Copy(found.ToArray(), result, found.Count);
			return (Object[])result;
		}

		// dir の下の name そのもの、または name.拡張子 のファイル
		internal static string FindFile(string dir, string name)
		{
			string full = Path.Combine(dir, name);
			if (File.Exists(full))
			{
				return full;
			}
			string parent = Path.GetDirectoryName(full);
			if (!Directory.Exists(parent))
			{
				return null;
			}
			string stem = Path.GetFileName(full);
			return Directory.GetFiles(parent).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
		}

		internal static Object LoadAsset(string file, string name, Type type)
		{
			string key = (file ?? name) + "|" + type.FullName;
			Object asset;
			if (!s_cache.TryGetValue(key, out asset) || !asset)
			{
				asset = CreateAsset(file, file != null ? Path.GetFileNameWithoutExtension(file) : name.Substring(name.LastIndexOfAny(new[] { '/', '\\' }) + 1), type);
				if (asset)
				{
					s_cache[key] = asset;
				}
			}
			return asset;
		}

		private static Object CreateAsset(string file, string name, Type type)
		{
			if (file != null && (type == typeof(Object) || type == typeof(ScriptableObject)))
			{
				type = ScriptOf(file) ?? type;
			}
			if (file != null && (type == typeof(TextAsset) || type == typeof(Object)))
			{
				TextAsset text = new TextAsset();
				text.m_bytes = File.ReadAllBytes(file);
				text.name = name;
				return text;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				ScriptableObject so = ScriptableObject.CreateInstance(type);
				so.name = name;
				if (file != null)
				{
					JsonUtility.FromJsonOverwrite(File.ReadAllText(file, Encoding.UTF8), so);
				}
				return so;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = EngineLoop.Placeholder(name, EngineLoop.FindGameBehaviour(name));
				if (!typeof(Component).IsAssignableFrom(type))
				{
					return prefab;
				}
				return prefab.GetComponent(type) ?? (type.IsAbstract ? null : prefab.AddComponent(type));
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			return Blank(type, name);
		}

		// 空のアセット (マテリアルはシェーダを持つ)
		internal static Object Blank(Type type, string name)
		{
			Object blank = (Object)FormatterServices.GetUninitializedObject(type);
			System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				ctor.Invoke(blank, null);
			}
			blank.name = name;
			Material material = blank as Material;
			if (material != null)
			{
				material.shader = Shader.Find(name);
			}
			return blank;
		}

		// Unity の .asset ファイルのように、JSON の "m_Script" がスクリプト (ScriptableObject のクラス名) を言うファイル
		private static Type ScriptOf(string file)
		{
			if (!file.EndsWith(".asset", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			string text = File.ReadAllText(file, Encoding.UTF8);
			object json = text.TrimStart().StartsWith("{") ? JsonUtility.Parse(text) : null;
			Dictionary<string, object> fields = json as Dictionary<string, object>;
			object script;
			return fields != null && fields.TryGetValue("m_Script", out script) ? EngineLoop.FindGameType(script as string, typeof(ScriptableObject)) : null;
		}
	}

	public class AssetBundle : Object
	{
		private string m_dir;

		// パス (または URL) の後ろの部分で、資産の下にあるフォルダを探す
		internal static AssetBundle Open(string pathOrUrl)
		{
			string path = pathOrUrl;
			int scheme = path.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				int slash = path.IndexOf('/', scheme + 3);
				path = slash < 0 ? "" : path.Substring(slash + 1);
			}
			string[] parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
			string dir = Path.IsPathRooted(path) && Directory.Exists(path) ? path : null;
			for (int i = 0; dir == null && i < parts.Length; i++)
			{
				string candidate = Path.Combine(Resources.AssetsRoot, string.Join("/", parts, i, parts.Length - i));
				if (Directory.Exists(candidate))
				{
					dir = candidate;
				}
			}
			AssetBundle bundle = new AssetBundle();
			bundle.m_dir = dir;
			bundle.name = parts.Length > 0 ? parts[parts.Length - 1] : "";
			return bundle;
		}

		public static AssetBundle LoadFromFile(string path) { return Open(path); }

		private string[] Files
		{
			get
			{
				return m_dir == null ? new string[0] : Directory.GetFiles(m_dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
			}
		}

		public string[] GetAllAssetNames()
		{
			return Files.Select(f => f.Substring(m_dir.Length + 1).Replace('\\', '/').ToLowerInvariant()).ToArray();
		}

		private string FindAsset(string name)
		{
			string stem = name.Substring(name.LastIndexOf('/') + 1);
			return Files.FirstOrDefault(f => string.Equals(f.Substring(m_dir.Length + 1).Replace('\\', '/'), name, StringComparison.OrdinalIgnoreCase))
				?? Files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), stem, StringComparison.OrdinalIgnoreCase));
		}

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			return Resources.LoadAsset(FindAsset(name), m_dir == null ? name : Path.Combine(m_dir, name), type);
		}

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request.m_finish = () => request.m_assets = new[] { LoadAsset(name, type) };
			EngineLoop.Schedule(request);
			return request;
		}

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

		public Object[] LoadAllAssets(Type type)
		{
			return Files.Select(f => Resources.LoadAsset(f, f, type)).Where(o => o).ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_destroyed = true;
		}
	}
}
