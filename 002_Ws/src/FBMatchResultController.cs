/*
 * Builds the match-result screen. Start raises the transition leader's IsLoading flag, shows the
 * basic background and menu BGM, loads the match-result prefab from the BUNDLE_PATH_FB bundle and
 * instantiates it hidden under _root. It then waits for the instance's Init coroutine before
 * revealing it, unloading the bundle and clearing the flag. Once the scene has fully appeared, the
 * result object's animation is started, and back-key presses are passed on to it.
 */
using System.Collections;
using Ws;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TransitionLeader))]
public class FBMatchResultController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage {
	private FBMatchResultBaseObj _FBMatchResult = null;

	[SerializeField]
	private GameObject _root = null;
	private TransitionLeader _leader = null;

	/** バックキー */
	bool ISceneInfo.BackKey.Enable() { return true; }

	private void Awake() {
		// Cached in Awake so Start can set IsLoading; RequireComponent makes sure the component is
		// on this object.
		_leader = GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Start() {
		_leader.IsLoading = true;

		// 背景の読み込み＆表示
		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true);

		// サウンドの再生
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

		// 本体部分生成
		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_MATCH_RESULT, typeof(GameObject));
		if (asyncObj != null) {
			// ローディング開始
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null) {
				// Unity's bool conversion treats a missing component as false, so a CanvasGroup is
				// added only when the prefab has none.
				if (prefab.GetComponent<CanvasGroup>() == false) {
					prefab.AddComponent<CanvasGroup>();
				}
				// Alpha is set to 0 on the prefab before Instantiate, so the copy starts invisible
				// until Init has finished.
				prefab.GetComponent<CanvasGroup>().alpha = 0.0f;
				GameObject emObject = Instantiate(prefab, _root.transform, false);
				// プレハブ内でRootとする
				this._FBMatchResult = emObject.GetComponent<FBMatchResultBaseObj>();
				if (this._FBMatchResult != null) {
					yield return StartCoroutine(this._FBMatchResult.Init());
				}
				emObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			}
			// アンロード
			AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
		}

		// Also reached when the load operation is null or the prefab is missing, so the loading
		// flag is cleared on those paths too.
		_leader.IsLoading = false;
	}

	/// <summary>
	/// シーンが完全に表示される直前
	/// </summary>
	private void OnAppearSceneStart() {
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
	}

	/// <summary>
	/// シーンが完全に表示されたら呼ばれる
	/// </summary>
	private void OnAppearSceneEnd() {
		// 表示
		if (this._FBMatchResult) {
			StartCoroutine(this._FBMatchResult.PlayAnimation());
		}
	}
	/// <summary>
	/// シーンが隠れる直前
	/// </summary>
	private void OnDisappearSceneStart() {
	}

	private void OnDisappearSceneEnd() {
	}

	/// <summary>
	/// ゲームの処理中にバックキー押された？
	/// </summary>
	public void OnBackKeyRecieved() {
		// 子クラスのバックキーを通知する
		if (this._FBMatchResult != null) {
			((IBackKeyMessage)this._FBMatchResult).OnBackKeyRecieved();
		}
	}
}
