/*
 * Drives the friend-battle home scene: it marks its TransitionLeader as loading, resets invite and
 * callback state, sets the background, and loads the home panel prefab under the root, then runs
 * its Init. Input stays off from just after the panel is created until the first explanation,
 * started when the scene finishes appearing, is done. While that explanation is showing, and while
 * the footer is active but not interactable, the back key only plays an error sound; otherwise it
 * asks the scene manager to go back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Diagnostics.CodeAnalysis;
using AssetBundles;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class FBHomeController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage
{
	/// <summary>
	/// Found on the instantiated prefab; null if the prefab lacks the component.
	/// </summary>
	FBHomeBaseObj _FBHome;
	[SerializeField]
	GameObject _root;

	TransitionLeader _leader;

	/// <summary>
	/// True from the end of the appear transition until the first explanation has finished.
	/// </summary>
	bool _bBusyFirst = false;

	//他からの呼び出し時に使わないかもしれない＝自身から呼ばれたら。特定のクラスから呼ばれたら。
	bool Ws.ISceneInfo.BackKey.Enable() { return true; }

	void Awake()
	{
		_leader = this.GetComponent<TransitionLeader>();
	}

	IEnumerator Start()
	{
		// IsLoading is true until the panel is built and its bundle unloaded, then cleared at the
		// end of Start.
		_leader.IsLoading = true;

		SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);
		//Status初期化
		FBDataManager.ResetInviteCode();
		FBDataManager.ResetCallbackScene();

		//背景画像切り替え
		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);

		//まだ応援者か判定してないよ
		FBDataManager.SupporterState = CSDEF.USER.SUPPORTER_STATE.NONE;

		// Loads the home panel prefab asynchronously; the null check skips loading completely when
		// no request is returned.
		var asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_HOME, typeof(GameObject));
		if (asyncObj != null)
		{
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null)
			{
				//alpha値を透明に初期化
				if (!prefab.GetComponent<CanvasGroup>()) prefab.AddComponent<CanvasGroup>();
				// Alpha is cleared on the prefab so the clone stays hidden until its Init ends.
				prefab.GetComponent<CanvasGroup>().alpha = 0;

				GameObject go = Instantiate(prefab, _root.transform, false);

				//ローディングを走らせる前に早すぎるときにタップされたら思いので、先にinteractableフラグをOFF
				_leader.SetInteractable(false);

				_FBHome = go.GetComponent<FBHomeBaseObj>();
				if (_FBHome != null)
				{
					yield return StartCoroutine(_FBHome.Init());
				}
				//alpha値をを100に切り替え
				go.GetComponent<CanvasGroup>().alpha = 1;
			}

			// Unloaded once the panel is created.
			AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
		}

		_leader.IsLoading = false;
	}

	void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
	}

	void OnAppearSceneEnd()
	{
		// Set before the explanation starts, so a back key press in that window is rejected.
		_bBusyFirst = true;
		//解説
		StartCoroutine(firstExplainProc());
	}


	void OnDisappearSceneStart()
	{

	}
	void OnDisappearSceneEnd()
	{

	}

	public void OnBackKeyRecieved()
	{

		//フッダーが動的オブジェクト（遷移中）は何もしない。
		if (SingletonMonoBehaviour<MenuManager>.Instance.IsFooterActive() && !SingletonMonoBehaviour<MenuManager>.Instance.IsInteractable())
		{
			//ブザー
			USnd.AudioManager.Play(SoundManager.SE_NG);
			return;
		}

		if (_bBusyFirst)
		{
			//ブザー
			USnd.AudioManager.Play(SoundManager.SE_NG);
			return;
		}

		//フッダが静的オブジェクト（遷移中でない）
		//戻れなくなるのは許されないので、Requestに戻る指定をかけない
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
	}

	IEnumerator firstExplainProc()
	{

		// Waits for the explanation screen with id 4; it then re-enables input and clears the busy
		// flag, in that order.
		yield return FirstExplainManager.ShowExplain(4);

		_leader.SetInteractable(true);
		_bBusyFirst = false;
	}

}
