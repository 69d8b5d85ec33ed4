/*
 * Runs the three versus-mode result panels (coin reward, rank/AP result, support) in a fixed
 * order. init hides the reward popup and makes each panel's CanvasGroup fully transparent. It then
 * runs each panel's init in turn and deactivates all three panels at the end. playAnimation must
 * run after init, because it uses the panel components that init cached. It shows one panel at a
 * time, waits for that panel's animation, hides it, and then moves on; after the last panel it
 * requests the VsModeTop scene.
 */
using UnityEngine;
using System.Collections;
using Ws;
using System;
using Ws.WorkData;
using Ws.Net;
using Ws.Net.User;



public class VsModeResultBaseObj : MonoBehaviour {
	public GameObject _objectGetCoin;
	public GameObject _objectApResult;
	public GameObject _objectSupport;
	public GameObject _objectRewardPopup;

	private VsModeResultGetCoin		_objVsModeResultGetCoin;
	private VsModeResultApResult	_objVsModeResultApResult;
	private VsModeResultSupport		_objVsModeResultSupport;

	void Start() {
	}

	void Update() {
	}

	/// <summary>
	/// The popup is handed to the AP result panel's init. Its GameObject is also kept here so the
	/// controller can read its alpha and active state when the back key is pressed.
	/// </summary>
	public IEnumerator init(VsModeResultRewardInfo vsModeResultPopupObj) {
		_objectRewardPopup = vsModeResultPopupObj.gameObject;
		_objectRewardPopup.SetActive(false);

		// ストアコイン獲得情報
		_objectGetCoin.GetComponent<CanvasGroup>().alpha = 0.0f;
		_objVsModeResultGetCoin = _objectGetCoin.GetComponent<VsModeResultGetCoin>();
		yield return StartCoroutine(_objVsModeResultGetCoin.init());

		// ランク・AP獲得情報
		_objectApResult.GetComponent<CanvasGroup>().alpha = 0.0f;
		_objVsModeResultApResult = _objectApResult.GetComponent<VsModeResultApResult>();
		yield return StartCoroutine(_objVsModeResultApResult.init(vsModeResultPopupObj));

		// サポート情報
		_objectSupport.GetComponent<CanvasGroup>().alpha = 0.0f;
		_objVsModeResultSupport = _objectSupport.GetComponent<VsModeResultSupport>();
		yield return StartCoroutine(_objVsModeResultSupport.init());

		// Panels are deactivated only after every init has finished. A panel's init starts
		// coroutines on its own object, and those would stop if the object went inactive.
		_objectGetCoin.SetActive(false);
		_objectApResult.SetActive(false);
		_objectSupport.SetActive(false);
	}

	public IEnumerator playAnimation() {
		// ストアコイン獲得情報
		_objectGetCoin.SetActive(true);
		// Each panel is active only while its own playAnimation runs, because that coroutine
		// starts waits and coroutines on the panel itself.
		yield return StartCoroutine(_objVsModeResultGetCoin.playAnimation());
		_objectGetCoin.SetActive(false);

		// ランク・AP獲得情報
		_objectApResult.SetActive(true);
		yield return StartCoroutine(_objVsModeResultApResult.playAnimation());
		_objectApResult.SetActive(false);

		// サポート情報
		_objectSupport.SetActive(true);
		yield return StartCoroutine(_objVsModeResultSupport.playAnimation());
		_objectSupport.SetActive(false);

		// Requested only after the support panel's coroutine returns, so the scene change waits
		// for every panel in turn.
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "VsModeTop");
	}
}
