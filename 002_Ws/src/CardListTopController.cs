/*
 * Drives the card list top menu scene through its transition steps. Start runs as a coroutine that
 * flags the TransitionLeader as loading, sets the background, reuses or loads a CardListTopBaseObj
 * under _root, then sets that object up and starts the spinner. The scene hook methods named in
 * the summaries turn the menu header and footer on, stop the spinner once appearing ends, and keep
 * the leader busy until the base object's disappear coroutine finishes. Back key presses are
 * passed on to the base object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class CardListTopController : MonoBehaviour, ISceneInfo.BackKey, Ws.IBackKeyMessage {

	const string ASSET_BASE = "CardListTopBaseObj";
	const string ASSET_BUNDLE_PATH = "ws/menu/card/ws_menu_card";

	[SerializeField]
	private GameObject _root;

	TransitionLeader _leader;
	CardListTopBaseObj _base;

	/// <summary>
	/// Back-key handling is always reported as enabled for this scene.
	/// </summary>
	bool ISceneInfo.BackKey.Enable() { return true; }

	private void Awake() {
		_leader = GetComponent<TransitionLeader>();
	}



	/// <summary>親オブジェクトのシーンがロードされたあと初期化する</summary>
	private IEnumerator Start() {

		// Held true for the whole setup and cleared only after the base object is ready.
		_leader.IsLoading = true;


		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true);
		SingletonMonoBehaviour<BgManager>.Instance.SetColor(Color.grey);

		// BaseObjを一旦探し、無ければ生成
		var testBase = _root.transform.GetComponentInChildren<CardListTopBaseObj>();
		// An instance already under _root is reused, so the asset bundle is loaded only when none
		// exists.
		if(testBase != null) {
			_base = testBase;
		} else {

			// 表示するコンポーネント、アセットをロードする
			var asyncBase = AsBundleManager.LoadAssetAsync(
					ASSET_BUNDLE_PATH,
					ASSET_BASE,
					typeof( GameObject ) );
			yield return asyncBase;

			var prefab = asyncBase.GetAsset<GameObject>();
			var goBase = Instantiate( prefab, _root.transform, false );
			_base = goBase.GetComponentInChildren<CardListTopBaseObj>();
			// The bundle is unloaded as soon as the prefab has been instantiated.
			AsBundleManager.UnloadAssetBundle( ASSET_BUNDLE_PATH );

		}

		_base.Setup();
		_base.SetExternalLock(true);

		// Stopped again in OnAppearSceneEnd.
		SingletonMonoBehaviour<SpinnerManager>.Instance.StartSpinner();

		_leader.IsLoading = false;

	}

	/// <summary>「Scene.AppearStart」で参照するメソッド</summary>
	private void OnAppearSceneStart() {
		// メニューマネージャ有効化
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateFooterMarker();

		// Menu interaction is blocked while the base is in external card select mode, and
		// OnDisappearSceneEnd turns it back on.
		if (_base.IsExternalCardSelect) {
			SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(false);
		}
	}

	/// <summary>「Scene.AppearEnd」で参照するメソッド</summary>
	private void OnAppearSceneEnd() {
		_base.OnAppearSceneEnd();

		SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
	}

	/// <summary>「Scene.DisappearStart」で参照するメソッド</summary>
	private void OnDisappearSceneStart() {
		// Busy stays set until disappearProc has waited for the base object's own disappear
		// coroutine.
		_leader.SetBusy(true);

		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, false, true);
		SingletonMonoBehaviour<BgManager>.Instance.SetColor(Color.white);

		StartCoroutine( disappearProc() );
	}
	private IEnumerator disappearProc() {
		yield return _base.OnDisappearProc();

		_leader.SetBusy(false);
	}

	/// <summary>「Scene.DisappearEnd」で参照するメソッド</summary>
	private void OnDisappearSceneEnd() {
		SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
	}

	public void OnBackKeyRecieved() {
		// _base is null until Start has found or loaded it, so a back key press that comes earlier
		// is dropped.
		if (_base != null) {
			((Ws.IBackKeyMessage)_base).OnBackKeyRecieved();
		}
	}

}
