/*
 * Builds the home screen of this mode. Start runs while the TransitionLeader reports loading. It
 * first loads the stage emblem, team emblems and the campaign bar. It then instantiates the home,
 * popup and ranking prefabs from the main bundle and initializes them with those sprites. Once the
 * scene has appeared, interaction stays disabled and the back key is refused until the first-time
 * explanation finishes. After that, the back key closes whichever popup is open or leaves the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System.Collections.Generic;
using System.Collections;


/// <summary>
/// Awake fetches this component with GetComponent, so the attribute makes sure it exists.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class CRHomeController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage, UnityEngine.EventSystems.IEventSystemHandler {
	[SerializeField]
	private GameObject _root;
	public GameObject _rootPopup;
	private TransitionLeader _leader;
	public static readonly string CR_HOME_POPUP_PREFAB_ASSET = "CRHomePopupObj";
	private readonly string CR_HOME_PREFAB_ASSET = "CRHomeBaseObj";
	private readonly string CR_COMMON_RANKING_PREFAB_ASSET = "CRRankingBaseObj";
	/// <summary>
	/// The D4 format pads the stage id to four digits; stage 12 gives
	/// "Rtgl_bg_panel_stage_0012_etc".
	/// </summary>
	private readonly string CR_STAGE_EMBLEM_ASSET = "Rtgl_bg_panel_stage_{0:D4}_etc";

	private CRHomeBaseObj _CRHomeBase;
	private CRHomePopupObj _CRHomePopup;
	private CRRankingBaseObj _CRRankingBase;
	
	/// <summary>
	/// Set when the scene has finished appearing and cleared when the explanation coroutine ends;
	/// while it is true the back key only plays the NG sound.
	/// </summary>
	private bool _bBusyFirst;

	bool ISceneInfo.BackKey.Enable() {
		return true;
	}

	#region Mono

	private void Awake() {
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start() {
		_leader.IsLoading = true;
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);
		// When the event flag is set, the event stage replaces the normal stage as the source of
		// emblem and team data.
		var currentStageData = WorkData.Work.Mode.RoadToGlory.CurrentStage;
		if (CRDataManager.EventFlag) {
			currentStageData = WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		string targetAsset = string.Format(CR_STAGE_EMBLEM_ASSET, currentStageData.StageId);
		var asyncEmbStage =
			AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, targetAsset, typeof(Sprite));
		Sprite stageEmblem = null;
		// A null request skips loading, and a null stage emblem is then passed to the home init.
		if (asyncEmbStage != null) {
			yield return StartCoroutine(asyncEmbStage);
			var prefab = asyncEmbStage.GetAssetSprite();
			stageEmblem = prefab;
			AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
		}
		
		var wscCom = new WSCCommon();
		// If the emblem coroutine never calls back, the empty dictionary is what the home and
		// ranking lists receive.
		Dictionary<uint, Sprite> spriteTeamEmb = new Dictionary<uint, Sprite>();
		yield return StartCoroutine(wscCom.getEmblemSprites(this.gameObject, currentStageData.Teams, (r) => {
			spriteTeamEmb = r;
		}));
		
		var asyncCampaignObj = AsBundleManager.LoadAssetAsync("ws/menu/menu_common", "CommonCampaignBar", typeof(GameObject));
		GameObject prefabCampaign = null;
		if(asyncCampaignObj != null) {
			yield return StartCoroutine(asyncCampaignObj);
			GameObject prefab = asyncCampaignObj.GetAsset<GameObject>();
			if (prefab != null) {
				prefabCampaign = prefab;
			}
			AsBundleManager.UnloadAssetBundle("ws/menu/menu_common");
		}
		
		var asyncObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_HOME_PREFAB_ASSET, typeof(GameObject));
		var asyncPopupObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_HOME_POPUP_PREFAB_ASSET, typeof(GameObject));
		var rankingObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_COMMON_RANKING_PREFAB_ASSET, typeof(GameObject));
		// All three requests must exist; otherwise nothing is instantiated, but loading is still
		// cleared at the end.
		if (asyncObj != null && asyncPopupObj != null && rankingObj != null) {
			yield return StartCoroutine(asyncObj);
			yield return StartCoroutine(asyncPopupObj);
			yield return StartCoroutine(rankingObj);
			var prefab = asyncObj.GetAsset<GameObject>();
			var prefabPopup = asyncPopupObj.GetAsset<GameObject>();
			if (prefab != null && prefabPopup != null) {
				var go = Instantiate(prefab, _root.transform, false);
				// Interaction stays off from here until firstExplainProc finishes.
				_leader.SetInteractable(false);
				_CRHomeBase = go.GetComponent<CRHomeBaseObj>();

				var goPopup = Instantiate(prefabPopup, _rootPopup.transform, false);
				_CRHomePopup = goPopup.GetComponent<CRHomePopupObj>();
				
				if (_CRHomePopup != null) {
					var ranking = rankingObj.GetAsset<GameObject>();
					if (ranking != null) {
						// The ranking view is parented under the popup's ranking image, which init
						// also receives.
						var temp = Instantiate(ranking, _CRHomePopup._imgPopUpRanking.transform, false);
						_CRRankingBase = temp.GetComponent<CRRankingBaseObj>();
						_CRRankingBase.init(_CRHomePopup._imgPopUpRanking);
						_CRRankingBase.loopItemRanking(spriteTeamEmb);
					}
					AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
				}
				
				if (_CRHomeBase != null) {
					// The open animation is awaited so that it is ready before the home object is
					// initialized.
					yield return StartCoroutine(wscCom.loadAnimeLwf(CRDataManager.CR_MAIN_BUNDLE, CRDataManager.CR_MAIN_OPEN_LWF_FILE2, CRDataManager.CR_MAIN_OPEN_LWF_INFO2));
					_CRHomeBase.init(_CRHomePopup ,stageEmblem, spriteTeamEmb, prefabCampaign);
					_CRHomeBase.loopItem(spriteTeamEmb, wscCom);
				}
			}
			AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
			AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
		}
		
		// Reached on every path, including failed loads, so the leader never stays in the loading
		// state.
		_leader.IsLoading = false;
	}

	#endregion Mono
	
	/// <summary>
	/// Reads _CRHomePopup's panels, so it relies on Start having created the popup. The checks run
	/// in a fixed order. With no popup open it goes back a scene. Otherwise the reward, EP gacha
	/// and ranking popups are closed in that priority. When only the normal popup is open, nothing
	/// happens.
	/// </summary>
	public void OnBackKeyRecieved() {
		if (_bBusyFirst) {
			USnd.AudioManager.Play(SoundManager.SE_NG);
			return;
		}
		
		if (!_CRHomePopup._imgPopUpNormal.gameObject.activeInHierarchy &&
			 !_CRHomePopup._imgPopUpRewardWp.gameObject.activeInHierarchy &&
			 !_CRHomePopup._imgPopUpRanking.gameObject.activeInHierarchy &&
			 !_CRHomePopup._imgPopUpEpGacha.gameObject.activeInHierarchy
		) {
			_CRHomeBase.onClickBackScene();
		} else if(_CRHomePopup._imgPopUpRewardWp.gameObject.activeInHierarchy) {
			_CRHomePopup.onClickRewardWpOk();
		} else if(_CRHomePopup._imgPopUpEpGacha.gameObject.activeInHierarchy) {
			_CRHomePopup.onClickEpGachaOk();
		} else if(_CRHomePopup._imgPopUpRanking.gameObject.activeInHierarchy) {
			_CRRankingBase.onClickOk();
		}
	}
	
	#region Callback

	private void OnAppearSceneStart() {
		MenuManager.Instance.SetHeaderActive(true);
		MenuManager.Instance.SetFooterActive(true);
		BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);
	}

	/// <summary>
	/// Marks the screen busy before the explanation starts, so back-key presses in between are
	/// refused.
	/// </summary>
	private void OnAppearSceneEnd() {
		_bBusyFirst = true;
		StartCoroutine(firstExplainProc());
	}

	private void OnDisappearSceneStart() {
	}

	private void OnDisappearSceneEnd() {
	}

	#endregion Callback

	private IEnumerator firstExplainProc() {
		yield return FirstExplainManager.ShowExplain(2);
		// Interaction was disabled when the home prefab was instantiated and is restored only
		// here.
		_leader.SetInteractable(true);
		_bBusyFirst = false;
	}
	}
