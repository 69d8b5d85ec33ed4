// Stand-in for the Unity engine (UnityEngine.dll): Application.
// persistentDataPath: the folder named by the environment variable WS_DATA, else ./run-data (full path, made on first use);
// temporaryCachePath: its "cache" subfolder; dataPath: the assets root (see Resources in Assets.cs).
// The player stands for an Android device (the shipped bundle table, MasterBundleVer, and the device plug-in stand-ins
// are Android's), with the network reachable and the system language Japanese.
// logMessageReceived is called for the main thread's logs only, as Unity's is (the main thread: the one that last reset the
// engine, EngineLoop.Reset); a log from another thread (the match engine's) does not reach it.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static System.Threading.Thread MainThread = System.Threading.Thread.CurrentThread;

		public static string persistentDataPath
		{
			get
			{
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("WS_DATA") ?? "run-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath { get { return Resources.AssetsRoot; } }
		public static string version { get { return "1.0.0"; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isQuitting { get; private set; }

		// URL を開く端末は無いので、ログに出すだけ
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }

		// ホストが見て実行を終える
		public static void Quit() { isQuitting = true; }

		internal static void OnLog(string condition, Exception exception, LogType type)
		{
			if (logMessageReceived != null && System.Threading.Thread.CurrentThread == MainThread)
			{
				logMessageReceived(condition, exception != null ? exception.StackTrace : Environment.StackTrace, type);
			}
		}
	}
}
