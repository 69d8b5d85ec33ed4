/*
 * Picks and shows the tournament background and the trophy object that goes with it. SetBg chooses
 * an asset name from the background type, the server state and the user's finalist flag. It loads
 * that asset from the base bundle, gives the new instance to BgManager and unloads the bundle.
 * Then it either loads the trophy as a child of this manager or destroys it. Each frame, Update
 * destroys the trophy once the current scene is not in the listed scenes.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

namespace Ws
{
	public class TMBgManager : SingletonMonoBehaviour<TMBgManager>
	{
		#region public メンバ

		/// <summary>
		/// 集計画面で表示する背景の種類
		/// </summary>
		public enum TYPE_BACKGROUND
		{
			NONE,
			TOP,
			REWARD,
			MATCH,
		}
		#endregion

		#region private メンバ

		// AssetBundleのパス
		public static readonly string BUNDLE_PATH_TM_BASE = "ws/menu/match/tm/menu_match_tm";
		public static readonly string BUNDLE_PATH_TM_SUB = "ws/menu/match/tm/menu_match_tm_sub";
		public static readonly string ASSET_TM_BACKGROUND_QUALIFIERS = "TMBackgroundQualifiersObj";
		public static readonly string ASSET_TM_BACKGROUND_FINALS_REACHED = "TMBackgroundFinalsReachedObj";
		public static readonly string ASSET_TM_BACKGROUND_FINALS_DEFEATED = "TMBackgroundFinalsDefeatedObj";
		public static readonly string ASSET_TM_BACKGROUND_REWARD = "TMBackgroundRewardObj";
		public static readonly string ASSET_TM_BACKGROUND_MATCH_BEFORE = "TMBackgroundMatchBeforeObj";
		public static readonly string ASSET_TM_BACKGROUND_TROPHY = "TMBackgroundTrophyObj";

		/// <summary>
		/// Scenes where the trophy may remain; each is compared with GetNowScene by exact string.
		/// </summary>
		List<string> _listSceneTrophyExist = new List<string>() {
			"TMTop", "TMEntry", "TMMatchResult", "TMDaysResult", "MatchGetExp"
		};
		private bool _isExistTrophy = false;
		private GameObject _trophy = null;

		#endregion

		#region public メソッド

		private void Awake()
		{
			if (!SetupUniqueComponent()) return;
		}

		private void Update() {
			CheckExistTrophy();
		}

		/// <summary>
		/// 集計画面の背景を表示する
		/// </summary>
		public IEnumerator SetBg(TMDataManager.STATE state, TYPE_BACKGROUND type = TYPE_BACKGROUND.TOP)
		{
			// With TYPE_BACKGROUND.NONE no case matches, so the qualifiers background is loaded
			// with no trophy.
			var nameAsset = ASSET_TM_BACKGROUND_QUALIFIERS;
			var isExistTrophy = false;

			switch (type)
			{
			case TYPE_BACKGROUND.TOP:
				switch (state) {
				case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
				case TMDataManager.STATE.FINALS_PERIOD:
				case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
				case TMDataManager.STATE.FINALS_COLLECTING:
				case TMDataManager.STATE.FINALS_END:
					// In the finals states only a finalist gets the reached background and the
					// trophy. A non-finalist, or a null work, gets the defeated background and the
					// trophy is removed.
					if (TMDataManager.work != null && TMDataManager.work.User.IsFinalist) {
						nameAsset = ASSET_TM_BACKGROUND_FINALS_REACHED;
						isExistTrophy = true;
					} else {
						nameAsset = ASSET_TM_BACKGROUND_FINALS_DEFEATED;
					}
					break;

				// Every other state, including the qualifier states, shows the qualifiers
				// background with the trophy.
				default:
					nameAsset = ASSET_TM_BACKGROUND_QUALIFIERS;
					isExistTrophy = true;
					break;
				}
				break;

			case TYPE_BACKGROUND.REWARD:
				nameAsset = ASSET_TM_BACKGROUND_REWARD;
				break;

			case TYPE_BACKGROUND.MATCH:
				nameAsset = ASSET_TM_BACKGROUND_MATCH_BEFORE;
				break;
			}

			AssetBundleLoadAssetOperation asyncBg = AsBundleManager.LoadAssetAsync(BUNDLE_PATH_TM_BASE, nameAsset, typeof(GameObject));
			yield return asyncBg;
			var prefab = asyncBg.GetAsset<GameObject>();
			// A null prefab leaves the current background untouched, but the bundle is still
			// unloaded.
			if(prefab != null){
                GameObject instance = Instantiate(prefab);
                SingletonMonoBehaviour<BgManager>.Instance.SetBg(instance, true);
			}
			AsBundleManager.UnloadAssetBundle(BUNDLE_PATH_TM_BASE);

			if (isExistTrophy) {
				yield return SetBgTrophy();
			}
			else {
				DestroyTrophy();
			}
		}
		#endregion

		#region private メソッド

		IEnumerator SetBgTrophy() 
		{
			// Loads only when no trophy exists, so repeated SetBg calls keep a single trophy
			// parented to this manager.
			if (_trophy == null) {
				AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(BUNDLE_PATH_TM_BASE, ASSET_TM_BACKGROUND_TROPHY, typeof(GameObject));
				if (asyncObj != null) {
					yield return asyncObj;
					var prefab = asyncObj.GetAsset<GameObject>();
					if(prefab != null){	
						_trophy = Instantiate(prefab, gameObject.transform, false);
						_isExistTrophy = true;
					}
					AsBundleManager.UnloadAssetBundle(BUNDLE_PATH_TM_BASE);
				}
			}
		}

        void CheckExistTrophy() {
            // DestroyTrophy clears the flag, so this scene check stops until SetBgTrophy creates a
            // new trophy.
            if (_isExistTrophy) {
                var activeScene = SingletonMonoBehaviour<SceneManager>.Instance.GetNowScene();
                var isExist = _listSceneTrophyExist.Contains(activeScene);
                if (!isExist) {
                    DestroyTrophy();
                }
            }
        }

        public void DestroyTrophy() {
            _isExistTrophy = false;
            if (_trophy != null) {
                // Immediate destruction makes the null check in SetBgTrophy see the trophy as gone
                // in the same frame.
                DestroyImmediate(_trophy);
            }
        }

		#endregion
	}
}
