/*
 * Builds the league selection screen, or jumps straight to the CRHome scene when a stage is
 * already in progress. Start picks the current stage work, using the event variant when
 * CRDataManager.EventFlag is set. It then loads stage emblem sprites, a campaign bar prefab, the
 * base and popup prefabs, a reward popup and an LWF animation, and hands them to
 * CRSelectLeagueBaseObj through init and then loopItem. TransitionLeader.IsLoading stays true
 * while this runs. Input stays off until the first-explain coroutine, started once the scene has
 * appeared, completes. The back key closes whichever popup is open before it leaves the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ws;
using USnd;
using AssetBundles;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake takes the TransitionLeader with GetComponent, so this attribute guarantees that component
/// is present.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class CRSelectLeagueController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	[SerializeField]
	private GameObject _root;
	public  GameObject _rootPopup;
	
	//親
	private TransitionLeader	_leader;
	/// <summary>
	/// These are set only in Start, and only when the matching prefab loads and carries the
	/// component.
	/// </summary>
	private CRSelectLeagueBaseObj _CRSelectLeagueBase;
	private CRSelectLeaguePopupObj _CRSelectLeaguePopup;
	private CRHomePopupObj _CRHomePopup;
	
	private readonly string CR_SELECT_LEAGUE_PREFAB_ASSET	= "CRSelectLeagueBaseObj";
	private readonly string CR_SELECT_LEAGUE_POPUP_PREFAB_ASSET	= "CRSelectLeaguePopupObj";

	/// <summary>
	/// {0:D4} pads the stage id to four digits, so stage 12 gives "Rtgl_bg_icon_stage_0012_etc".
	/// </summary>
	private readonly string CR_STAGE_EMBLEM_ASSET			= "Rtgl_bg_icon_stage_{0:D4}_etc";

	/// <summary>
	/// Set when Start redirects to CRHome, so that OnAppearSceneEnd does not start the first
	/// explanation.
	/// </summary>
	private bool _skipScene;

	/// <summary>
	/// While true, the back key only plays the NG sound; firstExplainProc clears it.
	/// </summary>
	private bool _bBusyFirst;


	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	void Awake()
	{
		_leader		= GetComponent<TransitionLeader> ();
	}

	IEnumerator Start()
	{
		_leader.IsLoading = true;

        Ws.WorkData.Mode.RoadToGlory.CurrentStageWork currentStageData = WorkData.Work.Mode.RoadToGlory.CurrentStage;

        // Event mode reads the event stage slot instead of the normal one.
        if (CRDataManager.EventFlag)
        {
            currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
        }

        _skipScene = false;
		//現状進行中のデータがあったらスキップ
		if (currentStageData.Exists() && currentStageData.StageId != 0)
		{
			//CRHome直行
			_leader.IsLoading = false;
			_skipScene = true;
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Ahead, "CRHome");

			yield break;
		}
		else
		{
			var objRtg = WorkData.Work.Mode.RoadToGlory;
			
			//星マーク画像
			var spriteStegeEmb = new Dictionary<uint,Sprite>();
			// One sprite load per stage, keyed by StageId, so a repeated id keeps the last sprite
			// loaded; stages whose load operation is null get no entry.
			foreach(var sw in objRtg.Stages)
			{
				string targetAsset = string.Format(CR_STAGE_EMBLEM_ASSET,sw.StageId);
				AssetBundleLoadAssetOperation asyncEmbStage = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, targetAsset, typeof(Sprite));
				if (asyncEmbStage != null)
				{
					yield return StartCoroutine (asyncEmbStage);
					Sprite spImgEmb = asyncEmbStage.GetAssetSprite();
					
					spriteStegeEmb[sw.StageId] = spImgEmb;

					AsBundleManager.UnloadAssetBundle (CRDataManager.CR_MAIN_BUNDLE);
				}
			}

			var campaignBundlePath = "ws/menu/menu_common";
			var campaignAssetPath = "CommonCampaignBar";
			AssetBundleLoadAssetOperation asyncCampaignObj = AsBundleManager.LoadAssetAsync(campaignBundlePath,campaignAssetPath,typeof(GameObject));
			// Stays null if the bundle or asset is missing, and is passed to init as it is.
			GameObject prefabCampaign = null;
			if(asyncCampaignObj!=null)
			{
				yield return StartCoroutine(asyncCampaignObj);
				GameObject prefab = asyncCampaignObj.GetAsset<GameObject>();
				if(prefab != null) {
					prefabCampaign = prefab;
				}
				
				AsBundleManager.UnloadAssetBundle(campaignBundlePath);
			}
			
			//Base
			AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_SELECT_LEAGUE_PREFAB_ASSET, typeof(GameObject));
			AssetBundleLoadAssetOperation asyncPopupObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_SELECT_LEAGUE_POPUP_PREFAB_ASSET, typeof(GameObject));
			// Both loads are requested before either is awaited; if either request is null,
			// nothing is built and Start just clears the loading flag.
			if (asyncObj != null && asyncPopupObj != null) {
				yield return StartCoroutine (asyncObj);
				yield return StartCoroutine (asyncPopupObj);
				
				GameObject prefab = asyncObj.GetAsset<GameObject>();
				GameObject prefabPopup = asyncPopupObj.GetAsset<GameObject>();
				if (prefab != null && prefabPopup != null ) {
					GameObject go = UnityEngine.Object.Instantiate(prefab, _root.transform, false) as GameObject;
					// Interaction stays off until firstExplainProc turns it back on after the
					// scene appears.
					_leader.SetInteractable (false);
					_CRSelectLeagueBase = go.GetComponent<CRSelectLeagueBaseObj>();
					
					GameObject goPopup = UnityEngine.Object.Instantiate(prefabPopup, _rootPopup.transform, false) as GameObject;
					_CRSelectLeaguePopup = goPopup.GetComponent<CRSelectLeaguePopupObj>();
					
					if(_CRSelectLeagueBase != null)
					{
						//報酬ウィンドウ
						AssetBundleLoadAssetOperation asyncRewardPopupObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CRHomeController.CR_HOME_POPUP_PREFAB_ASSET, typeof(GameObject));
						if(asyncRewardPopupObj != null) {
							yield return StartCoroutine(asyncRewardPopupObj);
							GameObject prefabRewardPopup = asyncRewardPopupObj.GetAsset<GameObject>();
							if(prefabRewardPopup != null) {
								// The reward popup instance is parented under the popup object's
								// reward container, which is the object the back key checks.
								GameObject goRewardPopup = UnityEngine.Object.Instantiate(prefabRewardPopup, _CRSelectLeaguePopup._objPopupReward.transform, false);
								_CRHomePopup = goRewardPopup.GetComponent<CRHomePopupObj>();
							}
							
							AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
						}
						
						//LWF
						WSCCommon wscCom = new WSCCommon();
						
						// The animation must finish loading before loopItem, which receives this
						// WSCCommon.
						yield return StartCoroutine(wscCom.loadAnimeLwf(CRDataManager.CR_MAIN_BUNDLE, CRDataManager.CR_MAIN_OPEN_LWF_FILE, CRDataManager.CR_MAIN_OPEN_LWF_INFO));
						
						//初期化＋リスト作成
						_CRSelectLeagueBase.init(_CRSelectLeaguePopup,_CRHomePopup,prefabCampaign);
						_CRSelectLeagueBase.loopItem(wscCom,spriteStegeEmb);
					}
				}
				
				// The two unload calls pair with the two main bundle load requests for the base
				// and popup prefabs.
				AsBundleManager.UnloadAssetBundle (CRDataManager.CR_MAIN_BUNDLE);
				AsBundleManager.UnloadAssetBundle (CRDataManager.CR_MAIN_BUNDLE);
			}
		}
		
		// Every path reaches this except the CRHome redirect, which cleared the flag before
		// leaving.
		_leader.IsLoading = false;
	}

	//戻るボタンキーメッセージ
	public void OnBackKeyRecieved()
	{
		// Back key priority: busy, then no popup open (leave the scene), then the reward popup,
		// then the leave-reward window over the start-stage popup.
		if(_bBusyFirst){
			AudioManager.Play(SoundManager.SE_NG);
			return;
		}
		
		// If none of the three popups is active, the back key leaves the scene through the base
		// object.
		if(_CRSelectLeaguePopup._imgPopUpNormal.gameObject.activeInHierarchy ||
		   _CRSelectLeaguePopup._objPopupReward.activeInHierarchy ||
		   _CRSelectLeaguePopup._imgPopUpStartStage.gameObject.activeInHierarchy){
		}
		else{
			_CRSelectLeagueBase.onClickBackScene();
			return;
		}

		if(_CRSelectLeaguePopup._objPopupReward.activeInHierarchy){
			AudioManager.Play(SoundManager.SE_OK);
			_CRSelectLeaguePopup._objPopupReward.SetActive(false);
			return;
		}

		// The start-stage popup reacts only while its leave-reward window is open; an open normal
		// popup alone gets no action here.
		if( _CRSelectLeaguePopup._imgPopUpStartStage.gameObject.activeInHierarchy &&
			_CRSelectLeaguePopup._objPopupRewardLeave.activeInHierarchy
		){
			_CRSelectLeaguePopup.onClickLeaveReward();
			return;
		}	
	}
	void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive (true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive (true);

		SingletonMonoBehaviour<Ws.BgManager>.Instance.SetBg (Ws.BgManager.BUNDLE_BG_ID.Basic);
	}
	
	void OnAppearSceneEnd()
	{
		if(!_skipScene){
			_bBusyFirst = true;
			StartCoroutine(firstExplainProc());
		}
	}

	void OnDisappearSceneStart()
	{
	}
	
	void OnDisappearSceneEnd()
	{
	}

	private IEnumerator firstExplainProc()
	{
		// Interaction and the back key are re-enabled only after the explanation coroutine
		// completes.
		yield return FirstExplainManager.ShowExplain(2u);
		_leader.SetInteractable(true);
		_bBusyFirst = false;
	}
}
