// Stand-in for Unity's AssetBundleManager sample (namespace AssetBundles), as the game extends it:
// bundles and assets are loaded through the engine stand-in's AssetBundle (its asset rules); the
// manifest and download steps complete at once, with nothing to download.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
	/// <summary>Version list of the bundles on the CDN (a ScriptableObject in a bundle).</summary>
	public class BundleVer : ScriptableObject
	{
	}

	/// <summary>Told when load requests are added, finished and cleared.</summary>
	public interface ILoadRequestHandler
	{
		void OnAdd();
		void OnRemove();
		void OnClear();
	}

	public static class Utility
	{
		public static string GetPlatformName()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : Application.platform.ToString();
		}
	}

	/// <summary>Loads one bundle; a failure is reported through AssetBundleManager.errorProc, which answers retry or abort.</summary>
	public class DownloadWWW
	{
		public enum ErrorAction
		{
			NONE,
			RETRY,
			ABORT,
		}

		internal static void Load(string bundleName, Action<AssetBundle> onDone)
		{
			AssetBundle bundle = AssetBundleManager.GetLoadedBundle(bundleName);
			if (bundle != null)
			{
				onDone(bundle);
				return;
			}
			AssetBundleManager.Log("info", "Loading bundle: " + bundleName);
			bundle = AssetBundle.LoadFromFile(bundleName);
			if (bundle != null)
			{
				AssetBundleManager.AddLoadedBundle(bundleName, bundle);
				onDone(bundle);
			}
			else if (AssetBundleManager.errorProc != null)
			{
				AssetBundleManager.errorProc(bundleName, action =>
				{
					if (action == ErrorAction.RETRY)
					{
						Load(bundleName, onDone);
					}
					else
					{
						onDone(null);
					}
				});
			}
			else
			{
				AssetBundleManager.Log("error", "Bundle not found: " + bundleName);
				onDone(null);
			}
		}
	}

	/// <summary>An operation a coroutine can yield on; it ends when IsDone() is true.</summary>
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current { get { return null; } }

		public bool MoveNext() { return !IsDone(); }

		public void Reset() { }

		public abstract bool IsDone();
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : UnityEngine.Object;
	}

	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		private UnityEngine.Object m_Asset;
		private bool m_Done;

		public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
		{
			DownloadWWW.Load(bundleName, bundle =>
			{
				m_Asset = bundle != null ? bundle.LoadAsset(assetName, type) : null;
				m_Done = true;
			});
		}

		protected AssetBundleLoadAssetOperationFull(UnityEngine.Object asset)
		{
			m_Asset = asset;
			m_Done = true;
		}

		public override bool IsDone() { return m_Done; }

		public override T GetAsset<T>() { return m_Asset as T; }
	}

	/// <summary>The manifest is the version list given to Initialize; it is there at once.</summary>
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation(BundleVer manifest) : base(manifest) { }
	}

	public class AssetBundleManager : MonoBehaviour
	{
		private static readonly Dictionary<string, AssetBundle> s_LoadedBundles = new Dictionary<string, AssetBundle>();

		public static Action<string, string> logProc;
		public static Action<string, Action<DownloadWWW.ErrorAction>> errorProc;

		public static string BaseDownloadingURL { get; set; }

		public static string[] ActiveVariants { get; set; }

		/// <summary>Every bundle is at hand, so nothing needs downloading.</summary>
		public static bool NeedDownload { get { return false; } }

		internal static void Log(string type, string text)
		{
			if (logProc != null)
			{
				logProc(type, "[AssetBundleManager] " + text);
			}
		}

		internal static AssetBundle GetLoadedBundle(string bundleName)
		{
			AssetBundle bundle;
			s_LoadedBundles.TryGetValue(bundleName, out bundle);
			return bundle;
		}

		internal static void AddLoadedBundle(string bundleName, AssetBundle bundle)
		{
			s_LoadedBundles[bundleName] = bundle;
		}

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			BaseDownloadingURL = absolutePath + Utility.GetPlatformName() + "/";
		}

		public static AssetBundleLoadManifestOperation Initialize(BundleVer bundleVer)
		{
			var go = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
			DontDestroyOnLoad(go);
			return new AssetBundleLoadManifestOperation(bundleVer);
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			Log("info", "Loading " + assetName + " from " + assetBundleName + " bundle");
			return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			AssetBundle bundle = GetLoadedBundle(assetBundleName);
			if (bundle != null)
			{
				bundle.Unload(false);
				s_LoadedBundles.Remove(assetBundleName);
			}
		}

		public static bool ContainsLoadedAssetBundle(string assetBundleName)
		{
			return s_LoadedBundles.ContainsKey(assetBundleName);
		}

		/// <summary>A bundle is known when it is loaded or can be loaded now.</summary>
		public static bool ContainsAssetBundle(string assetBundleName)
		{
			if (ContainsLoadedAssetBundle(assetBundleName))
			{
				return true;
			}
			AssetBundle bundle = AssetBundle.LoadFromFile(assetBundleName);
			if (bundle == null)
			{
				return false;
			}
			bundle.Unload(false);
			return true;
		}

		/// <summary>Without a downloaded manifest no bundle has a hash: the zero hash, as Unity gives for an unknown bundle.</summary>
		public static Hash128 GetHash(string assetBundleName)
		{
			return default(Hash128);
		}
	}
}
