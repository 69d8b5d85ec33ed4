// Stand-in for the Unity engine (UnityEngine.dll): the device and its settings (screen, system info, input,
// quality and render settings, cache, profiler, social platform, Android bridge) as a desktop player without
// a touch screen or a social platform shows them, its Java bridge that of a device with nothing to share to.
using System;
using UnityEngine.Rendering;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>A portrait phone screen of 1080 x 1920 pixels.</summary>
	public sealed class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

		/// <summary>Main memory in megabytes, from the machine's /proc/meminfo where there is one.</summary>
		public static int systemMemorySize
		{
			get
			{
				try
				{
					foreach (var line in System.IO.File.ReadAllLines("/proc/meminfo"))
					{
						if (line.StartsWith("MemTotal:"))
							return (int)(long.Parse(line.Substring(9).Trim().Split(' ')[0]) / 1024);
					}
				}
				catch (System.IO.IOException)
				{
				}
				return 0;
			}
		}

		// No graphics device.
		public static int graphicsMemorySize { get { return 0; } }

		// Nothing is drawn: only the uncompressed format is taken.
		public static bool SupportsTextureFormat(TextureFormat format)
		{
			return format == TextureFormat.ARGB32;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRate { get { return Vector3.zero; } }
	}

	/// <summary>
	/// The mouse as the host program moves it: EventSystem.SimulateClick, given between frames, presses and releases
	/// button 0 for the next frame, so GetMouseButtonDown(0) and GetMouseButtonUp(0) are true during that frame;
	/// EventSystem.SimulateDrag presses it for the frame after the press, moves it, and releases it for the frame after the
	/// release. No keys, no touches.
	/// </summary>
	public sealed class Input
	{
		private static readonly Gyroscope s_Gyro = new Gyroscope();
		private static int s_DownFrame = -1;
		private static int s_UpFrame = -1;
		private static Vector3 s_Position = Vector3.zero;

		public static Vector3 mousePosition { get { return s_Position; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Gyroscope gyro { get { return s_Gyro; } }

		internal static void Click()
		{
			s_DownFrame = s_UpFrame = Time.frameCount + 1;
		}

		internal static void Press(Vector2 position)
		{
			s_Position = position;
			s_DownFrame = Time.frameCount + 1;
		}

		internal static void Move(Vector2 position)
		{
			s_Position = position;
		}

		internal static void Release()
		{
			s_UpFrame = Time.frameCount + 1;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_DownFrame == Time.frameCount; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && s_UpFrame == Time.frameCount; }

		public static bool GetKeyUp(KeyCode key) { return false; }
	}

	public enum ShadowQuality { Disable, HardOnly, All }

	public enum ShadowResolution { Low, Medium, High, VeryHigh }

	public enum ShadowProjection { CloseFit, StableFit }

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public sealed class QualitySettings
	{
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static float shadowDistance { get; set; } = 40f;
		public static int shadowCascades { get; set; } = 1;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int vSyncCount { get; set; } = 1;
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public sealed class RenderSettings
	{
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientLight { get; set; }
		public static AmbientMode ambientMode { get; set; }
		public static SphericalHarmonicsL2 ambientProbe { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Cubemap customReflection { get; set; }
		public static DefaultReflectionMode defaultReflectionMode { get; set; }
		public static int defaultReflectionResolution { get; set; } = 128;
		public static float flareFadeSpeed { get; set; } = 3f;
		public static float flareStrength { get; set; } = 1f;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogEndDistance { get; set; } = 300f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float haloStrength { get; set; } = 0.5f;
		public static int reflectionBounces { get; set; } = 1;
		public static float reflectionIntensity { get; set; } = 1f;
		public static Material skybox { get; set; }
	}

	/// <summary>The download cache of asset bundles: WWW.LoadFromCacheOrDownload (Networking.cs) keeps no copy, so it stays empty.</summary>
	public sealed class Caching
	{
		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, int version) { return false; }

		public static bool CleanCache() { return true; }
	}

	public sealed class Social
	{
		private sealed class LocalUser : ILocalUser
		{
			public string userName { get { return "Uninitialized"; } }
			public string id { get { return "0"; } }
			public bool authenticated { get { return false; } }
			public Texture2D image { get { return null; } }
			public UserState state { get { return UserState.Offline; } }

			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		/// <summary>The platform in use; no social platform is set up unless the game sets one.</summary>
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		// The platform of a device signed in to nothing: the user is not authenticated and reports fail.
		private sealed class LocalPlatform : ISocialPlatform
		{
			private readonly LocalUser m_User = new LocalUser();

			public ILocalUser localUser { get { return m_User; } }
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
			public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
			public void ShowAchievementsUI() { }
			public void ShowLeaderboardUI() { }
		}
	}

	/// <summary>
	/// The Java bridge as on a device with nothing to share to: objects are made and hold nothing; a call, static call or
	/// field that gives a Java object gives a blank object, any other its type's default value (null for a string); calls
	/// that act (starting an activity such as the share chooser) do nothing.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
		public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }
		public T GetStatic<T>(string fieldName) { return Blank<T>(); }
		public void Set<T>(string fieldName, T val) { }

		public void Dispose() { }

		private static T Blank<T>()
		{
			if (typeof(T) == typeof(AndroidJavaClass))
				return (T)(object)new AndroidJavaClass("java.lang.Object");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

	public enum DefaultReflectionMode { Skybox, Custom }

	public struct SphericalHarmonicsL2 { }
}

namespace UnityEngine.Profiling
{
	/// <summary>Memory figures of the running process.</summary>
	public sealed class Profiler
	{
		public static uint GetMonoUsedSize() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetMonoHeapSize() { return (uint)System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64; }
		public static uint GetTotalAllocatedMemory() { return (uint)System.Diagnostics.Process.GetCurrentProcess().WorkingSet64; }
		public static uint GetTotalReservedMemory() { return (uint)System.Diagnostics.Process.GetCurrentProcess().VirtualMemorySize64; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
		UserState state { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}
