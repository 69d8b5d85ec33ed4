// Stand-in for LWF's Unity component (LWFObject) and its renderer's texture cache
// (LWF.UnityRenderer.ResourceCache): loads the movie data and its textures through the given
// loaders, runs the movie every frame, and draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LWF.UnityRenderer
{
	public class TextureContext
	{
		public Material material;
	}

	public class CacheItem<T>
	{
		private readonly T m_entity;

		public CacheItem(T entity) { m_entity = entity; }

		public T Entity() { return m_entity; }
	}

	public class ResourceCache
	{
		private static readonly ResourceCache s_instance = new ResourceCache();

		/// <summary>Textures of loaded movies, keyed by "movie name//texture file name".</summary>
		public readonly Dictionary<string, CacheItem<TextureContext>> textureCache = new Dictionary<string, CacheItem<TextureContext>>();

		public static ResourceCache SharedInstance() { return s_instance; }
	}
}

public class LWFObject : MonoBehaviour
{
	public LWF.LWF lwf;

	private bool m_autoUpdate;
	private readonly List<Texture2D> m_textures = new List<Texture2D>();
	private Action<Texture2D> m_textureUnloader;
	private Action<LWFObject> m_destroyCallback;

	/// <summary>Draw through the UI vertex renderer: nothing is drawn here.</summary>
	public void UseUIVertexRenderer()
	{
	}

	/// <summary>Scale the movie to this height: nothing is drawn here.</summary>
	public void FitForHeight(int height)
	{
	}

	/// <summary>Loads the movie: its data by lwfDataLoader (else a TextAsset from Resources at path), its textures by textureLoader.</summary>
	public bool Load(string path, string texturePrefix = null, string fontPrefix = "", float zOffset = 0, float zRate = 1,
		int renderQueueOffset = 0, Camera camera = null, Camera inputCamera = null, bool autoUpdate = true, bool useAdditionalColor = false,
		Func<LWF.Data, bool> lwfDataCallback = null, Action<LWFObject> lwfLoadCallback = null, Action<LWFObject> lwfDestroyCallback = null,
		Func<string, byte[]> lwfDataLoader = null, Func<string, Texture2D> textureLoader = null, Action<Texture2D> textureUnloader = null,
		string shaderName = "LWF")
	{
		byte[] bytes = lwfDataLoader != null ? lwfDataLoader(path) : (Resources.Load(path, typeof(TextAsset)) as TextAsset)?.bytes;
		if (bytes == null)
		{
			return false;
		}
		var data = new LWF.Data(bytes);
		if (lwfDataCallback != null && !lwfDataCallback(data))
		{
			return false;
		}
		string dir = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/') + 1) : string.Empty;
		foreach (LWF.Data.TextureFile t in data.textures)
		{
			string texPath = (texturePrefix ?? dir) + t.filename;
			Texture2D tex = textureLoader != null ? textureLoader(texPath) : Resources.Load(texPath, typeof(Texture2D)) as Texture2D;
			m_textures.Add(tex);
			var context = new LWF.UnityRenderer.TextureContext { material = new Material(Shader.Find(shaderName)) { mainTexture = tex } };
			LWF.UnityRenderer.ResourceCache.SharedInstance().textureCache[path + "//" + t.filename] = new LWF.UnityRenderer.CacheItem<LWF.UnityRenderer.TextureContext>(context);
		}
		lwf = new LWF.LWF(data, path);
		m_autoUpdate = autoUpdate;
		m_textureUnloader = textureUnloader;
		m_destroyCallback = lwfDestroyCallback;
		if (lwfLoadCallback != null)
		{
			lwfLoadCallback(this);
		}
		return true;
	}

	public int AddEventHandler(string eventName, LWF.EventHandler handler)
	{
		return lwf.AddEventHandler(eventName, handler);
	}

	public void GotoAndPlayMovie(string instanceName, int frameNo, bool immortal = false) { lwf.GotoAndPlayMovie(instanceName, frameNo, immortal); }
	public void GotoAndPlayMovie(string instanceName, string label, bool immortal = false) { lwf.GotoAndPlayMovie(instanceName, label, immortal); }
	public void GotoAndStopMovie(string instanceName, int frameNo, bool immortal = false) { lwf.GotoAndStopMovie(instanceName, frameNo, immortal); }
	public void GotoAndStopMovie(string instanceName, string label, bool immortal = false) { lwf.GotoAndStopMovie(instanceName, label, immortal); }

	void Update()
	{
		if (lwf != null && m_autoUpdate)
		{
			lwf.Exec(Time.deltaTime);
		}
	}

	void OnDestroy()
	{
		if (lwf == null)
		{
			return;
		}
		if (m_destroyCallback != null)
		{
			m_destroyCallback(this);
		}
		var cache = LWF.UnityRenderer.ResourceCache.SharedInstance().textureCache;
		foreach (LWF.Data.TextureFile t in lwf.data.textures)
		{
			cache.Remove(lwf.name + "//" + t.filename);
		}
		if (m_textureUnloader != null)
		{
			m_textures.ForEach(m_textureUnloader);
		}
		lwf = null;
	}
}

/// <summary>A movie placed in a prefab: it loads the movie at path (from Resources) when it starts.</summary>
public class LWFPlayer : LWFObject
{
	public string path = string.Empty;

	void Start()
	{
		if (lwf == null)
		{
			Load(path);
		}
	}
}
