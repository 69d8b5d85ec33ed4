// Stand-in for the Unity engine (UnityEngine.dll): cameras, canvases, renderers, materials, meshes, textures
// and sprites. They keep their values and draw nothing; Camera converts between screen and world points and
// Texture2D keeps its pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }

	public enum TextureWrapMode { Repeat, Clamp }

	public enum TextureFormat { ARGB32 = 5, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public struct LayerMask
	{
		// The built-in layers and the user layers the project's layer settings hold ("Sub1".."Sub5", see MainHomeBaseObj).
		private static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Sub1", "Sub2", "Sub3", "Sub4", "Sub5" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(s_Layers, layerName);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var cam in FindObjectsOfType<Camera>())
				{
					if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		private float pixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }
		private float pixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }
		private float m_Aspect;

		/// <summary>Width over height of the view, unless set.</summary>
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : pixelWidth / pixelHeight; }
			set { m_Aspect = value; }
		}

		// Half the view's height at distance z in front of the camera.
		private float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x0 = (targetTexture != null ? targetTexture.width : Screen.width) * rect.x;
			float y0 = (targetTexture != null ? targetTexture.height : Screen.height) * rect.y;
			float h = HalfHeight(position.z);
			var local = new Vector3(((position.x - x0) / pixelWidth * 2f - 1f) * h * aspect, ((position.y - y0) / pixelHeight * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float x0 = (targetTexture != null ? targetTexture.width : Screen.width) * rect.x;
			float y0 = (targetTexture != null ? targetTexture.height : Screen.height) * rect.y;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(x0 + (local.x / (h * aspect) + 1f) * 0.5f * pixelWidth, y0 + (local.y / h + 1f) * 0.5f * pixelHeight, local.z);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public sealed class CanvasRenderer : Component
	{
		private float m_Alpha = 1f;

		public void SetAlpha(float alpha) { m_Alpha = alpha; }

		public float GetAlpha() { return m_Alpha; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class TrailRenderer : Renderer
	{
		// No trail is recorded (nothing moves on screen), so there is nothing to clear.
		public void Clear() { }
	}

	public sealed class Shader : Object
	{
		/// <summary>No shaders are compiled into the stand-in: a shader asked for by name is a blank one of that name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Shader shader;

		// A blank material asset (see Assets.cs).
		internal Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Texture GetTexture(string name)
		{
			Texture tex;
			return m_Textures.TryGetValue(name, out tex) ? tex : null;
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (var kv in mat.m_Textures)
				m_Textures[kv.Key] = kv.Value;
			foreach (var kv in mat.m_Colors)
				m_Colors[kv.Key] = kv.Value;
			foreach (var kv in mat.m_Floats)
				m_Floats[kv.Key] = kv.Value;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		// The indices are kept; their topology only matters to drawing, and nothing is drawn.
		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			triangles = indices;
		}
	}

	public sealed class MaterialPropertyBlock { }

	public static class Graphics
	{
		// Nothing is drawn.
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) { }
	}

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;

		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		private Color[] m_Pixels;

		public int mipmapCount { get; private set; } = 1;
		public TextureFormat format { get; private set; }

		// A blank texture asset (see Assets.cs).
		internal Texture2D() : this(0, 0, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			// A full chain halves the larger side down to one pixel.
			for (int side = Math.Max(width, height); mipChain && side > 1; side /= 2)
				mipmapCount++;
			m_Pixels = new Color[width * height];
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = new Color(0.804f, 0.804f, 0.804f, 0.804f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				m_Pixels[y * width + x] = color;
		}

		// Pixels are kept on the CPU side only; there is no GPU copy to upload to.
		public void Apply() { }

		/// <summary>The pixels as a PNG file (8-bit RGBA, bottom row of the texture last as in Unity).</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = m_Pixels[y * width + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					raw.WriteByte(c.a);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new MemoryStream();
			WriteBE(ihdr, (uint)width);
			WriteBE(ihdr, (uint)height);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			WriteChunk(png, "IHDR", ihdr.ToArray());
			WriteChunk(png, "IDAT", Zlib(raw.ToArray()));
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte[] Zlib(byte[] data)
		{
			var ms = new MemoryStream();
			ms.WriteByte(0x78);
			ms.WriteByte(0x9C);
			using (var deflate = new DeflateStream(ms, CompressionMode.Compress, true))
				deflate.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (byte d in data)
			{
				a = (a + d) % 65521;
				b = (b + a) % 65521;
			}
			WriteBE(ms, (b << 16) | a);
			return ms.ToArray();
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			WriteBE(s, (uint)data.Length);
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
				body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			WriteBE(s, Crc32.Compute(body, 0, body.Length));
		}

		private static void WriteBE(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}
	}

	public sealed class Cubemap : Texture { }

	public class RenderTexture : Texture
	{
		public int depth;

		// A blank render texture asset (see Assets.cs).
		internal RenderTexture() { }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		// A blank sprite asset (see Assets.cs) still has a texture, as every sprite in Unity does.
		private Sprite()
		{
			texture = new Texture2D();
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public sealed class Light : Behaviour
	{
		public int cullingMask = -1;
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
