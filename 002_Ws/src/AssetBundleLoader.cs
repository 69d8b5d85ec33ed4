/// <summary>
/// AssetBundle読み込み
/// </summary>
public class AssetBundleLoader
{
	public UnityEngine.Object obj;

	public System.Collections.IEnumerator DownloadAssetBundle<T>(string asset, string url, int version)
		where T : UnityEngine.Object
	{
		obj = null;

		while (!UnityEngine.Caching.ready)
			yield return null;

		// The version number selects the cached copy; a different value triggers a new download.
		using (var www = UnityEngine.WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;

			// Download errors are thrown, so the calling coroutine is aborted.
			if (!string.IsNullOrEmpty(www.error))
				throw new UnityEngine.UnityException("WWW download: " + www.error);

			var assetBundle = www.assetBundle;
			obj = assetBundle.LoadAsset(asset, typeof(T));
			// Unload(false) frees the bundle but keeps the loaded asset in obj.
			assetBundle.Unload(false);
		}
	}
}
