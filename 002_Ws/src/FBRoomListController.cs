/*
 * Builds the room-list screen. Start raises the loading flag, plays menu BGM, shows the basic
 * background, and loads the room-list prefab from the BUNDLE_PATH_FB bundle. It instantiates the
 * prefab hidden under _root and waits for its Init. This scene's transition leader is passed to
 * Init so the list can toggle the same loading flag during its searches. The list is then revealed
 * and the bundle unloaded. On appearing, the header is shown and the footer hidden.
 */
using System.Collections;
using Ws;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TransitionLeader))]
public class FBRoomListController : MonoBehaviour, ISceneInfo.BackKey {
	private FBRoomListBaseObj _FBRoomList = null;

	[SerializeField]
	private GameObject _root = null;
	private TransitionLeader _leader = null;

	/** バックキー */
	bool ISceneInfo.BackKey.Enable() { return true; }

	private void Awake() {
		_leader = GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// [スタート処理]
	/// </summary>
	private IEnumerator Start() {

		// Set before any loading starts; the list's first search clears it as it finishes, and
		// Start clears it again after Init returns.
		_leader.IsLoading = true;

		// サウンドの再生
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

		// 背景の読み込み＆表示
		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true);

		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_ROOM_LIST, typeof(GameObject));
		if (asyncObj != null) {
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null) {
				if (prefab.GetComponent<CanvasGroup>() == false) {
					prefab.AddComponent<CanvasGroup>();
				}
				// Making the prefab transparent before Instantiate keeps the copy hidden until
				// Init has finished; alpha is set back to 1 afterwards.
				prefab.GetComponent<CanvasGroup>().alpha = 0.0f;
				GameObject emObject = Instantiate(prefab, _root.transform, false);
				// プレハブ内でRootとする
				this._FBRoomList = emObject.GetComponent<FBRoomListBaseObj>();
				if (this._FBRoomList != null) {
					yield return StartCoroutine(this._FBRoomList.Init(this._leader));
				}
				emObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			}
			// アンロード
			AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
		}
		_leader.IsLoading = false;
	}

	/// <summary>
	/// シーンが完全に表示される直前
	/// </summary>
	private void OnAppearSceneStart() {
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
	}

	/// <summary>
	/// シーンが完全に表示されたら呼ばれる
	/// </summary>
	private void OnAppearSceneEnd() {
	}
	/// <summary>
	/// シーンが隠れる直前
	/// </summary>
	private void OnDisappearSceneStart() {
	}

	private void OnDisappearSceneEnd() {
	}
}
