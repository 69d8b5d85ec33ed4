/*
 * Coroutine helpers used by LoaderUtil. StartCoroutinesAndWait runs several routines at once and
 * resumes after every one has ended, counting completions through a wrapper routine.
 * LoadAssetAsync loads one bundle asset, unloads the bundle and passes the asset to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using UnityEngine;

namespace Ws
{
	public sealed partial class MasterDataManager : MonoBehaviour
	{
		private static class InnerUtil
		{
			public static IEnumerator StartCoroutinesAndWait(MonoBehaviour mb, IEnumerable<IEnumerator> routines)
			{
				int finishedCnt = 0;
				// ToList starts every routine at once. With no routines the count is zero, so the
				// wait is met straight away.
				List<Coroutine> cos = routines.Select((IEnumerator e) => mb.StartCoroutine(startCoroutineCb(mb, e, delegate
				{
					finishedCnt++;
				}))).ToList();
				yield return new WaitUntil(() => finishedCnt >= cos.Count);
			}

			public static IEnumerator LoadAssetAsync<T>(string bundleName, string assetName, Action<T> callback) where T : UnityEngine.Object
			{
				AssetBundleLoadAssetOperation request = AsBundleManager.LoadAssetAsync(bundleName, assetName, typeof(T));
				yield return request;
				T rtn = request.GetAsset<T>();
				AsBundleManager.UnloadAssetBundle(bundleName);
				callback(rtn);
			}

			private static IEnumerator startCoroutineCb(MonoBehaviour mb, IEnumerator routine, Action onFinished)
			{
				Coroutine co = mb.StartCoroutine(routine);
				yield return co;
				onFinished();
			}
		}
	}
}
