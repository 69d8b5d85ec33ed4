/*
 * Controls the versus-mode result scene. Start marks the TransitionLeader as loading and plays the
 * main menu BGM. It then loads the base and popup prefabs from the versus-mode bundle,
 * instantiates them under their roots, and waits for the base object's init before clearing the
 * loading flag. When the appear transition ends, the panel sequence starts. The back key either
 * closes the reward popup or acts as the AP panel's OK button.
 */
using Ws;
using Ws.WorkData;
using Ws.Net;
using System.Collections;
using UnityEngine;
using Ws.Net.User;
using UnityEngine.EventSystems;


[RequireComponent(typeof(TransitionLeader))]
public class VsModeResultController : 	MonoBehaviour, 
										ISceneInfo.BackKey, 
										IBackKeyMessage {
	[SerializeField]
	private GameObject  _root		  = null;
	[SerializeField]
	private GameObject	_rootPopup	  = null;
	private TransitionLeader _leader = null;
	private VsModeResultBaseObj	_VsModeResultBaseObj = null;
	private VsModeResultRewardInfo _VsModeResultPopupObj = null;
	private readonly string VS_MODE_RESULT_PREFAB_ASSET			= "VsModeResultBaseObj";
	private readonly string VS_MODE_RESULT_POPUP_PREFAB_ASSET	= "VsModeResultPopupObj";
	
	/// <summary>戻ること・戻ら無ことが出来るかどうか、このメソッドが呼ばれてtrueを返すと、ユーザーからの戻る要求を受け付ける。</summary>
	bool ISceneInfo.BackKey.Enable() {
		return true;
	}
	
	/// <summary>
	/// Cached in Awake so that Start can set IsLoading on its first line.
	/// </summary>
	private void Awake() {
		_leader = GetComponent<TransitionLeader>();
	}
	
	private IEnumerator Start() {
		// IsLoading stays true across every yield below. It is cleared at the end even when a load
		// returns nothing or a component is missing.
		_leader.IsLoading = true;
		
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(VsModeDataManager.VS_MODE_MAIN_BUNDLE, VS_MODE_RESULT_PREFAB_ASSET, typeof(GameObject));
		AssetBundles.AssetBundleLoadAssetOperation asyncPopupObj = AsBundleManager.LoadAssetAsync(VsModeDataManager.VS_MODE_MAIN_BUNDLE, VS_MODE_RESULT_POPUP_PREFAB_ASSET, typeof(GameObject));
		// Both operations must exist; if either is null, nothing is instantiated and no unload
		// runs.
		if (asyncObj != null && asyncPopupObj != null) {
			// Both requests were issued before either wait, and they are awaited one after the
			// other.
			yield return StartCoroutine(asyncObj);
			yield return StartCoroutine(asyncPopupObj);
			GameObject prefab		= asyncObj.GetAsset<GameObject>();
			GameObject prefabPopup	= asyncPopupObj.GetAsset<GameObject>();
			if (prefab != null && prefabPopup != null) {
				GameObject go = (GameObject)Instantiate(prefab, _root.transform, false);
				_VsModeResultBaseObj = go.GetComponent<VsModeResultBaseObj>();

				GameObject goPopup = (GameObject)Instantiate(prefabPopup, _rootPopup.transform, false);
				_VsModeResultPopupObj = goPopup.GetComponent<VsModeResultRewardInfo>();
				
				// init runs only when both instances carry their expected components; otherwise
				// they stay in the scene uninitialised.
				if (_VsModeResultBaseObj != null && _VsModeResultPopupObj != null) {
					yield return StartCoroutine(_VsModeResultBaseObj.init(_VsModeResultPopupObj));
				}
			}
			
			// ダウンロードしたファイルのキャッシュを削除
			AsBundleManager.UnloadAssetBundle(VsModeDataManager.VS_MODE_MAIN_BUNDLE);

			// ダウンロードしたファイルのキャッシュを削除
			AsBundleManager.UnloadAssetBundle(VsModeDataManager.VS_MODE_MAIN_BUNDLE);
		}

		_leader.IsLoading = false;
	}
	
	/// <summary>
	/// The popup counts as open only when it is fully opaque and active in the hierarchy. If it is
	/// not open, the key presses the AP panel's OK while that panel's footer is shown, and does
	/// nothing otherwise.
	/// </summary>
	public void OnBackKeyRecieved() {
		if (_VsModeResultBaseObj._objectRewardPopup.GetComponent<CanvasGroup>().alpha == 1.0f &&
			_VsModeResultBaseObj._objectRewardPopup.activeInHierarchy) {
			_VsModeResultPopupObj.OnClickOk();
		}
		else if (_VsModeResultBaseObj._objectApResult.GetComponent<VsModeResultApResult>()._objFooter.activeInHierarchy) {
			_VsModeResultBaseObj._objectApResult.GetComponent<VsModeResultApResult>().OnClickButtonOK();
		}
	}

	/// <summary>
	/// Shows the header, hides the footer and sets the basic background as the scene begins to
	/// appear.
	/// </summary>
	private void OnAppearSceneStart() {
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
		BgManager bgMgr = SingletonMonoBehaviour<BgManager>.Instance;
		bgMgr.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);
	}
	
	private void OnAppearSceneEnd() {
		// The panel sequence starts only after the appear transition has ended.
		StartCoroutine(_VsModeResultBaseObj.playAnimation());
	}
	
	private void OnDisappearSceneStart() {
	}

	private void OnDisappearSceneEnd() {
	}
}
