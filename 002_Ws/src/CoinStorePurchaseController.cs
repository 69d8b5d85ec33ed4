/*
 * Scene controller for the purchase screen. Start holds the transition leader in loading state
 * while it sets the background, records when the store was viewed, and reuses a
 * CoinStorePurchaseBaseObj under _root or else loads one from an asset bundle and instantiates it.
 * It then calls Setup on that object. Appear callbacks show the header and footer and pass the
 * appear end on to the base object. The back key goes to the base object's back handler, except
 * that it is refused while the base object is busy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Ws;

/// <summary>
/// コインストア：購入コントローラー.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class CoinStorePurchaseController : MonoBehaviour
	,ISceneInfo.BackKey
	,IBackKeyMessage
{
	private const string ASSET_BASE = "CoinStorePurchaseBaseObj";

	private TransitionLeader leader;

	[SerializeField]
	private GameObject _root;

	private CoinStorePurchaseBaseObj _base;

	////////////////////////////////////////////////////////////////////////////
	/// [IFInterface].
	bool ISceneInfo.BackKey.Enable(){ return true; }
	////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////////////////////////////////////////////
	/// [Callback].

	private void Awake ()
	{
		this.leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start ()
	{
		// Stays true until Setup has been called on the base object, so the scene transition waits
		// for it.
		this.leader.IsLoading = true;

		// リワードページ.
		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, false, true);

		// ストアページ時間更新.
		CoinStoreCommon.SetStoreDispDateTime(CoinStoreCommon.ActiveStoreId);

		// コイン購入画面.
		CoinStorePurchaseBaseObj testBase = this._root.transform.GetComponentInChildren<CoinStorePurchaseBaseObj>();
		if( testBase != null ){
			this._base = testBase.GetComponent<CoinStorePurchaseBaseObj>();
		} else {
			var asyncBase = AsBundleManager.LoadAssetAsync("ws/menu/store/ws_menu_store", ASSET_BASE, typeof(GameObject));
			yield return asyncBase;
			GameObject prefab = asyncBase.GetAsset<GameObject>();
			// The bundle is unloaded once the prefab has been read, and the prefab is instantiated
			// after that.
			AsBundleManager.UnloadAssetBundle("ws/menu/store/ws_menu_store");

			GameObject goBase = GameObject.Instantiate<GameObject>(prefab, this._root.transform, false);
			this._base = goBase.GetComponentInChildren<CoinStorePurchaseBaseObj>();
		}
		// Runs on both paths, so a reused instance is also refreshed for the active store.
		this._base.Setup();

		this.leader.IsLoading = false;
	}

	private void OnAppearSceneStart ()
	{
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive (true);
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive (true);
	}

	private void OnAppearSceneEnd ()
	{
		this._base.OnAppearSceneEnd();
	}

	private void OnDisappearSceneStart ()
	{
	}

	private void OnDisappearSceneEnd ()
	{
	}
	////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////////////////////////////////////////////
	/// [System].
	void IBackKeyMessage.OnBackKeyRecieved()
	{
		// ビジー状態は無視します（ただし、SEは再生）.
		if( this._base.IsBusy ){
			// Refused back presses still play a sound, so the key gets audible feedback.
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
			return;
		}
		this._base.OnClickBackButton();
	}
	////////////////////////////////////////////////////////////////////////////
}
