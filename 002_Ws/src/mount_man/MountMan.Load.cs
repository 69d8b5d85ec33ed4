/*
 * Counts mounts of asset bundles by path and unloads a bundle through Ws.AsBundleManager once its
 * last mount is released. Each public call wraps a coroutine in a LoadTask, and the coroutine sets
 * the task's result. The mount step raises the count. The unmount step lowers it and is called by
 * a returned MountPoint or at the end of an asset load. Init or the first mount creates the
 * dictionary; Quit unloads whatever is still counted and drops it.
 */
using System.Collections.Generic;
using UnityEngine;
using waitable_task;

namespace mount_man {
	/// <summary>
	/// アセットバンドルのマウント (参照数つきの読み込み) と、その中のアセットの読み込み.
	/// マウントした数だけアンマウントされたバンドルを解放する. Quit で残りをすべて解放する
	/// </summary>
	internal static class MountMan {
		/// <summary>
		/// Holds the mount count per bundle path, where a present path always has a count of at
		/// least 1; it is null before Init and after Quit.
		/// </summary>
		private static Dictionary<string, int> g_mounted;

		/// <summary>結果を持つ読み込みタスク</summary>
		private sealed class LoadTask<T> : Task<T> {
			public LoadTask() : base(null) {
			}

			public void SetResult(T result) {
				Result = result;
			}

			public LoadTask<T> Run(IEnumerator<object> func) {
				m_func = func;
				Start();
				return this;
			}
		}

		public static void Init() {
			if (g_mounted == null) {
				g_mounted = new Dictionary<string, int>();
			}
		}

		public static void Quit() {
			if (g_mounted == null) {
				return;
			}
			// Each bundle is unloaded once whatever its count, and nulling the field afterwards
			// turns later unmounts into no-ops.
			foreach (string bundle in g_mounted.Keys) {
				Ws.AsBundleManager.UnloadAssetBundle(bundle);
			}
			g_mounted = null;
		}

		private static void mount(string assetBundlePath) {
			Init();
			int count;
			// A path not yet mounted leaves count at 0, so the first mount stores 1.
			g_mounted.TryGetValue(assetBundlePath, out count);
			g_mounted[assetBundlePath] = count + 1;
		}

		private static void unmount(string assetBundlePath) {
			int count;
			// Unmounting after Quit, or a path never mounted, does nothing.
			if (g_mounted == null || !g_mounted.TryGetValue(assetBundlePath, out count)) {
				return;
			}
			// For example, two mounts store 2; the first unmount stores 1, and the second removes
			// the entry and unloads the bundle.
			if (count > 1) {
				g_mounted[assetBundlePath] = count - 1;
				return;
			}
			g_mounted.Remove(assetBundlePath);
			Ws.AsBundleManager.UnloadAssetBundle(assetBundlePath);
		}

		public static MountPoint MountAsync(string assetBundlePath, Priority priority) {
			var task = new LoadTask<bool>();
			// The MountPoint receives the unmount as its release action, so releasing it balances
			// this mount.
			return new MountPoint(task.Run(mountAsync(assetBundlePath, task)), () => unmount(assetBundlePath));
		}

		/// <summary>依存するバンドルのマウント (使う側のバンドルより先に読む)</summary>
		public static MountPoint MountDependencyAsync(string assetBundlePath, Priority priority) {
			return MountAsync(assetBundlePath, priority);
		}

		private static IEnumerator<object> mountAsync(string assetBundlePath, LoadTask<bool> task) {
			mount(assetBundlePath);
			task.SetResult(true);
			yield break;
		}

		/// <summary>
		/// バンドルのアセットを読む. prefetchOnly なら読むだけでアセットは返さない. 読めなければ結果は null
		/// </summary>
		public static Task<Object> MountAndLoadAssetAsync(string assetBundlePath, string assetPath, Priority priority, bool prefetchOnly = false) {
			var task = new LoadTask<Object>();
			return task.Run(loadAsync(assetBundlePath, assetPath, prefetchOnly, task));
		}

		private static IEnumerator<object> loadAsync(string assetBundlePath, string assetPath, bool prefetchOnly, LoadTask<Object> task) {
			mount(assetBundlePath);
			AssetBundles.AssetBundleLoadAssetOperation operation = Ws.AsBundleManager.LoadAssetAsync(assetBundlePath, assetPath, typeof(Object));
			// When no operation is returned, SetResult is never called, but the bundle is still
			// unmounted.
			if (operation != null) {
				while (!operation.IsDone()) {
					yield return null;
				}
				task.SetResult(prefetchOnly ? null : operation.GetAsset<Object>());
			}
			unmount(assetBundlePath);
		}

		/// <summary>
		/// バンドルの T のアセットをすべて読む. バンドルの中身の一覧は読み込み側 (AsBundleManager) に無いので、結果は空の配列
		/// </summary>
		public static Task<Object[]> MountAndLoadAllAssetsAsync<T>(string assetBundlePath, Priority priority) where T : Object {
			var task = new LoadTask<Object[]>();
			return task.Run(loadAllAsync<T>(assetBundlePath, task));
		}

		private static IEnumerator<object> loadAllAsync<T>(string assetBundlePath, LoadTask<Object[]> task) where T : Object {
			mount(assetBundlePath);
			task.SetResult(new T[0]);
			yield break;
		}
	}
}
