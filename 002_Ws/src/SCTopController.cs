/*
 * Controls the stamp deck scene. Start loads the edit screen prefab into _root, waits for its
 * Init, and only then registers a static hook so footer navigation first asks the edit screen
 * about unsaved changes. Interaction stays off until the first-time explanation, started when the
 * scene finishes appearing, is done. Back key presses are refused with an error sound while busy
 * and otherwise forwarded to the edit screen; the hook is cleared when this object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// SCTopController.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class SCTopController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage
{
	private SCTopBaseObj _SCTop;

	[SerializeField]
	private GameObject _root;

	private TransitionLeader _leader;
	private bool _bBusyFirst = false;
	bool Ws.ISceneInfo.BackKey.Enable()
	{
		// 戻るキーを受け付ける
		return (true);
	}

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	IEnumerator Start()
	{
		// Loading and non-interactive until the screen is built; interaction is turned on only in
		// firstExplainProc.
		_leader.IsLoading = true;
		_leader.SetInteractable(false);

		// 背景
		SingletonMonoBehaviour<Ws.BgManager>.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic);
		Ws.SoundManager.PlayBgm(Ws.SoundManager.BGM_TYPE.MainMenu);

		AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(SCDataManager.BUNDLE_PATH_SC_BASE, SCDataManager.ASSET_SC_TOP, typeof(GameObject));
		if (asyncObj != null)
		{
			yield return asyncObj;

			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null)
			{
				if (!prefab.GetComponent<CanvasGroup>())
				{
					prefab.AddComponent<CanvasGroup>();
				}
				// The prefab is made transparent before instancing so the screen stays hidden
				// while Init runs.
				prefab.GetComponent<CanvasGroup>().alpha = 0f;

				GameObject go = Instantiate(prefab, _root.transform, false) as GameObject;
				_SCTop = go.GetComponent<SCTopBaseObj>();
				if (_SCTop != null)
				{
					yield return StartCoroutine(_SCTop.Init());
				}

				go.GetComponent<CanvasGroup>().alpha = 1f;
			}

			Ws.AsBundleManager.UnloadAssetBundle(SCDataManager.BUNDLE_PATH_SC_BASE);
		}

		// Scene changes from the footer now go through the edit screen's confirmation; the
		// callback's bool tells whether to go on.
		TransitionLeader.callbackExecBeforeChangeScene = delegate(string sceneName, Action<bool> callback)
		{
			_SCTop.OnClickButtonFooter(sceneName, callback);
		};

		_leader.IsLoading = false;
	}

	/// <summary>
	/// シーン表示開始コールバック.
	/// </summary>
	private void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(true);
	}
	/// <summary>
	/// シーン表示完了コールバック.
	/// </summary>
	private void OnAppearSceneEnd()
	{
		// Blocks the back key while the explanation is showing.
		_bBusyFirst = true;
		StartCoroutine(firstExplainProc());
	}
	/// <summary>
	/// Shows the first explanation.
	/// </summary>
	private IEnumerator firstExplainProc()
	{
		yield return Ws.FirstExplainManager.ShowExplain((uint)Ws.FirstExplainManager.Screens.TOP_STAMPDECK);

		_leader.SetInteractable(true);
		_bBusyFirst = false;
	}
	/// <summary>
	/// シーン破棄開始コールバック.
	/// </summary>
	private void OnDisappearSceneStart()
	{
		_SCTop.Dispose();
	}
	/// <summary>
	/// シーン破棄完了コールバック.
	/// </summary>
	private void OnDisappearSceneEnd()
	{
	}

	/// <summary>
	/// オブジェクト破棄通知.
	/// </summary>
	private void OnDestroy()
	{
		// Cleared so the static hook no longer calls into this destroyed screen.
		TransitionLeader.callbackExecBeforeChangeScene = null;
	}

	/// <summary>
	/// Raises the back key recieved event.
	/// </summary>
	public void OnBackKeyRecieved()
	{
		// Rejected while the footer is shown but the menu is not accepting input.
		if (SingletonMonoBehaviour<Ws.MenuManager>.Instance.IsFooterActive() && !SingletonMonoBehaviour<Ws.MenuManager>.Instance.IsInteractable())
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG, -1f);
			return;
		}

		if (_bBusyFirst)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG, -1f);
			return;
		}
		// _SCTop is null when the prefab failed to load; the key is then ignored.
		if (_SCTop != null)
		{
			((Ws.IBackKeyMessage)_SCTop).OnBackKeyRecieved();
		}
	}
}
