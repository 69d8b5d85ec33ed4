/*
 * Loads MasterDataDic assets by table name and gathers them into MasterDataContainers. Names
 * beginning with PreMaster come from Resources, with a fallback to a language subfolder, and all
 * other names come from asset bundles. A replay revision above zero selects a revisioned bundle.
 * Several tables load in parallel through InnerUtil, each callback stores its result under the
 * table name, and the container is built only after all loads finish; a table whose asset is null
 * is left out.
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
		private static class LoaderUtil
		{
			private static readonly string _preMasterPrefix = "PreMaster";

			private static readonly string _preMasterDataPath = "PreMasterData/";

			private static readonly string _testDataPath = "Temp/MasterData/";

			private static readonly string _masterLoadMastersName = "MasterLoadMasters";

			private static readonly string _assetBundlePath = "ws/masterdata/{0}";

			private static readonly string _assetBundleForReplayPath = "ws/masterdata_for_replay/{0}_rev{1}";

			public static IEnumerator LoadByList(MonoBehaviour mb, List<string> msNames, Action<MasterDataContainer> callback)
			{
				Dictionary<string, MasterDataDic> dic = new Dictionary<string, MasterDataDic>();
				// The query only describes the loads; they begin when StartCoroutinesAndWait
				// enumerates it.
				IEnumerable<IEnumerator> routines = from msName in msNames
				select Load(msName, delegate(MasterDataDic container)
				{
					dic[msName] = container;
				});
				yield return InnerUtil.StartCoroutinesAndWait(mb, routines);
				callback(new MasterDataContainer(dic));
			}

			public static IEnumerator LoadByMasterLoadMasters(MonoBehaviour mb, Action<MasterDataContainer> callback)
			{
				// This list must load, because Load skips its callback on null and msLoadMasters
				// would then stay null.
				MasterDataDic msLoadMasters = null;
				yield return Load(_masterLoadMastersName, delegate(MasterDataDic c)
				{
					msLoadMasters = c;
				});
				// Table names come from the "name" column of every row of MasterLoadMasters.
				List<string> msNames = (from id in msLoadMasters.GetKeys()
				select msLoadMasters.Get(id, "name")).ToList();
				yield return LoadByList(mb, msNames, delegate(MasterDataContainer c)
				{
					callback(c);
				});
			}

			public static IEnumerator LoadByMasterRevList(MonoBehaviour mb, Dictionary<string, int> msRevs, Action<MasterDataContainer> callback)
			{
				Dictionary<string, MasterDataDic> dic = new Dictionary<string, MasterDataDic>();
				IEnumerable<IEnumerator> routines = from msName in msRevs.Keys
				select Load(msName, msRevs[msName], delegate(MasterDataDic container)
				{
					dic[msName] = container;
				});
				yield return InnerUtil.StartCoroutinesAndWait(mb, routines);
				callback(new MasterDataContainer(dic));
			}

			private static IEnumerator Load(string msName, Action<MasterDataDic> callback)
			{
				yield return Load(msName, 0, callback);
			}

			private static IEnumerator Load(string msName, int rev, Action<MasterDataDic> callback)
			{
				MasterDataDic obj = null;
				// PreMaster names ignore rev and always load from Resources.
				if (msName.StartsWith(_preMasterPrefix))
				{
					yield return LoadAsyncFromResources(_preMasterDataPath, msName, delegate(MasterDataDic asset)
					{
						obj = asset;
					});
				}
				else
				{
					// Table "Item" at rev 3 gives bundle "ws/masterdata_for_replay/item_rev3" with
					// asset "Item_rev3"; rev 0 gives "ws/masterdata/item" with asset "Item".
					string bundleName = ((rev <= 0) ? string.Format(_assetBundlePath, msName.ToLower()) : string.Format(_assetBundleForReplayPath, msName.ToLower(), rev));
					string assetName = ((rev <= 0) ? msName : (msName + "_rev" + rev));
					yield return InnerUtil.LoadAssetAsync<MasterDataDic>(bundleName, assetName, delegate(MasterDataDic asset)
					{
						obj = asset;
					});
				}
				if (obj != null)
				{
					callback(obj);
				}
			}

			private static IEnumerator LoadAsyncFromResources(string dataDirPath, string msName, Action<MasterDataDic> callback)
			{
				ResourceRequest assetRequest = Resources.LoadAsync<MasterDataDic>(dataDirPath + msName);
				yield return assetRequest;
				// Not found at the top level, so the path is retried under the lowercased language
				// name, e.g. PreMasterData/<language>/PreMasterString. The callback gets null if
				// both attempts fail.
				if (assetRequest.asset == null)
				{
					assetRequest = Resources.LoadAsync<MasterDataDic>(dataDirPath + LocalSaveData.LoadLanguage().ToString().ToLower() + "/" + msName);
					yield return assetRequest;
				}
				callback(assetRequest.asset as MasterDataDic);
			}
		}
	}
}
