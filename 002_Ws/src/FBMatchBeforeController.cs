/*
 * Scene controller for the pre-match room. Start keeps the leader in its loading state while it
 * sets music and background, decides host or guest, fetches the room data once, prepares the start
 * info, and then loads and initialises the matching panel prefab under _root. The panel's
 * OnBackKeyRecieved is registered as the static TransitionLeader.callbackExecBeforeChangeScene, so
 * a scene change first asks the panel to leave the room; OnDestroy clears that static again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws.ISceneInfo;

/// <summary>
/// フリー対戦コントローラ
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class FBMatchBeforeController : MonoBehaviour, BackKey
{
	/// <summary>
	/// Only the panel for the local side is created; the other stays null.
	/// </summary>
	private		FBMatchBeforeHostBaseObj	_FBMatchBeforeHost;
	private		FBMatchBeforeGuestBaseObj	_FBMatchBeforeGuest;
	private		FBDataManager.SIDE			_side;
	/// <summary>
	/// Parent under which the panel prefab is instantiated.
	/// </summary>
	[SerializeField] GameObject _root;
	private		TransitionLeader			_leader;

	/// <summary>
	/// バックキーの利用
	/// </summary>
	bool BackKey.Enable()
	{
		// Back-key handling is always on; the panel's OnBackKeyRecieved decides whether leaving
		// proceeds.
		return true;
	}

	/// <summary>
	/// アウェイク
	/// </summary>
	private	void	Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// Start
	/// </summary>
	IEnumerator	Start()
	{
		// Stays true until the panel has finished loading at the end of Start.
		_leader.IsLoading = true;

		// 音楽再生
		Ws.SoundManager.PlayBgm(Ws.SoundManager.BGM_TYPE.MainMenu);

		SingletonMonoBehaviour<Ws.BgManager>.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.MatchBefore);

		if (Ws.WorkData.Work.Mode.Fm.Room.HostUserId == Ws.WorkData.Work.User.UserId) {
			_side = FBDataManager.SIDE.HOST;
		} else {
			_side = FBDataManager.SIDE.GUEST;
		}

		if( !MatchDataManager.CheckMatchType(CSDEF.MATCH.TYPE.FRIEND) ) {
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Reset, "MainHome");
		}

		// 再接続用APIのリセット
		FBApiManager.Reset();

		// ルームデータを一度取得しておく
		yield return FBApiManager.GetInstance().GetRoomData( Ws.WorkData.Work.Mode.Fm.Room.InviteCode, MatchDataManager.startInfo.GetDefaultDeckId(), CSDEF.UNIFORM.SIDE.HOME, false, false);

		// マッチインゲームワークの初期化
		MatchDataManager.startInfo.SetMatchInGameWork();
		// Both start-info preparations run after GetRoomData has completed.
		MatchDataManager.startInfo.SetInfoForMatchBefore();

		GameObject go = null;

		switch (_side) {
		case FBDataManager.SIDE.HOST:
			AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_MATCH_BEFORE_HOST, typeof(GameObject));
			if (asyncObj != null) {
				yield return StartCoroutine(asyncObj);

				GameObject prefab = asyncObj.GetAsset<GameObject>();
				if (prefab != null) {
					// The alpha is set on the prefab asset itself, so the instance starts
					// invisible while Init runs and is shown only afterwards.
					if( !prefab.GetComponent<CanvasGroup>() ) {
						prefab.AddComponent<CanvasGroup>();
					}
					prefab.GetComponent<CanvasGroup>().alpha = 0f;

					go = (GameObject)GameObject.Instantiate(prefab, _root.transform, false);

					_FBMatchBeforeHost = go.GetComponent<FBMatchBeforeHostBaseObj>();

					if (_FBMatchBeforeHost != null)
					{
						yield return StartCoroutine(_FBMatchBeforeHost.Init());
						// Registered only after Init has finished.
						TransitionLeader.callbackExecBeforeChangeScene = (string sceneName, System.Action<bool> callback) => { _FBMatchBeforeHost.OnBackKeyRecieved(sceneName, callback); };
					}

					go.GetComponent<CanvasGroup>().alpha = 1f;
				}

				// The bundle is unloaded even when the prefab or its component is missing.
				Ws.AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
			}
			break;
		case FBDataManager.SIDE.GUEST:
			asyncObj = Ws.AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_MATCH_BEFORE_GUEST, typeof(GameObject));
			if (asyncObj != null) {
				yield return StartCoroutine(asyncObj);

				GameObject prefab = asyncObj.GetAsset<GameObject>();
				if (prefab != null) {
					if( !prefab.GetComponent<CanvasGroup>() ) {
						prefab.AddComponent<CanvasGroup>();
					}
					prefab.GetComponent<CanvasGroup>().alpha = 0f;

					go = (GameObject)GameObject.Instantiate(prefab, _root.transform, false);

					_FBMatchBeforeGuest = go.GetComponent<FBMatchBeforeGuestBaseObj>();

					if (_FBMatchBeforeGuest != null)
					{
						yield return StartCoroutine(_FBMatchBeforeGuest.Init());
						TransitionLeader.callbackExecBeforeChangeScene = (string sceneName, System.Action<bool> callback) => { _FBMatchBeforeGuest.OnBackKeyRecieved(sceneName, callback); };
					}

					go.GetComponent<CanvasGroup>().alpha = 1f;
				}

				Ws.AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
			}
			break;
		default:
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Reset, "MainHome");
			break;
		}

		_leader.IsLoading = false;
	}

	/// <summary>
	/// シーン出現時に呼ばれます。
	/// </summary>
	private void OnAppearSceneStart()
	{
		// Header and footer are hidden while this scene is shown.
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(false);
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(false);
	}

	/// <summary>
	/// シーンが出現した直後に呼ばれます。
	/// </summary>
	private void OnAppearSceneEnd()
	{
	}

	/// <summary>
	/// シーン破棄時に呼ばれます。
	/// </summary>
	private void OnDisappearSceneStart()
	{
		// Only the panel that was created is destroyed.
		if (_FBMatchBeforeHost != null)
		{
			_FBMatchBeforeHost.DestroyObj();
		}

		if (_FBMatchBeforeGuest != null)
		{
			_FBMatchBeforeGuest.DestroyObj();
		}
	}

	/// <summary>
	/// シーン破棄の遷移が終わったタイミングで呼ばれます。
	/// </summary>
	private void OnDisappearSceneEnd()
	{
	}

	/// <summary>
	/// オブジェクトの破棄
	/// </summary>
	private void OnDestroy()
	{
		// Clears the static callback so that a later scene change no longer calls into this
		// scene's panel.
		TransitionLeader.callbackExecBeforeChangeScene = null;
	}
}
