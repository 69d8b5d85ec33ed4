/*
 * Owns the loaded master data and decides which container Data exposes. LoadPre loads the three
 * PreMaster tables and Load loads every table listed in MasterLoadMasters; each runs at most once
 * and merges its results into _defaultContainer, with newer tables replacing those of the same
 * name. SwitchToReplayMode builds a separate container, the default one overlaid with revisioned
 * tables, and Data returns it until SwitchToDefaultMode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace Ws
{
	public sealed partial class MasterDataManager : MonoBehaviour
	{
		/// <summary>
		/// Also feeds the key derivation in MasterDataDic.GetKey.
		/// </summary>
		public static readonly int key = 1843729010;

		private static readonly string[] _preLoadMasterDatas = new string[3]
		{
			"PreMasterErrorDialog",
			"PreMasterString",
			"PreMasterBundleVer"
		};

		private MasterDataContainer _defaultContainer;

		private MasterDataContainer _replayContainer;

		private bool _replayMode;

		private bool _preLoaded;

		private bool _defaultLoaded;

		/// <summary>
		/// SwitchToReplayMode sets the mode before its load completes, so Data is null until that
		/// coroutine ends.
		/// </summary>
		public MasterDataContainer Data => _replayMode ? _replayContainer : _defaultContainer;

		public IEnumerator LoadPre()
		{
			Stopwatch sw = Stopwatch.StartNew();
			if (!_preLoaded)
			{
				// The flag is set before the first yield, so a second call made during loading
				// returns at once without waiting.
				_preLoaded = true;
				yield return LoaderUtil.LoadByList(this, _preLoadMasterDatas.ToList(), delegate(MasterDataContainer c)
				{
					_defaultContainer = new MasterDataContainer(_defaultContainer, c);
				});
				sw.Stop();
				UnityEngine.Debug.LogFormat("MasterData Load() Time : {0}", sw.Elapsed);
			}
		}

		public IEnumerator Load()
		{
			Stopwatch sw = Stopwatch.StartNew();
			if (!_defaultLoaded)
			{
				_defaultLoaded = true;
				yield return LoaderUtil.LoadByMasterLoadMasters(this, delegate(MasterDataContainer c)
				{
					_defaultContainer = new MasterDataContainer(_defaultContainer, c);
				});
				yield return null;
				sw.Stop();
				UnityEngine.Debug.LogFormat("MasterData Load() Time : {0}", sw.Elapsed);
			}
		}

		public IEnumerator SwitchToReplayMode(Dictionary<string, int> msRevs)
		{
			Stopwatch sw = Stopwatch.StartNew();
			if (!_replayMode)
			{
				_replayMode = true;
				yield return LoaderUtil.LoadByMasterRevList(this, msRevs, delegate(MasterDataContainer c)
				{
					// With no default data loaded yet, the replay container holds only the
					// revisioned tables.
					_replayContainer = new MasterDataContainer(_defaultContainer, c);
				});
				yield return null;
				sw.Stop();
				UnityEngine.Debug.LogFormat("MasterData SwitchToReplayMode() Time : {0}", sw.Elapsed);
			}
		}

		public void SwitchToDefaultMode()
		{
			_replayMode = false;
			_replayContainer = null;
		}
	}
}
