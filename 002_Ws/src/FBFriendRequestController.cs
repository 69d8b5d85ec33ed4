/*
 * Scene controller for the support request screen. Start keeps the TransitionLeader in its loading
 * state while it loads the screen prefab from the friend-match bundle. It instantiates the prefab
 * under _root with a zero-alpha CanvasGroup, waits for the instance's Init, and only then makes it
 * visible. When the appear transition starts, the header and footer are hidden. When it ends, the
 * support window opens. Back key messages are passed on to the loaded screen object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

[RequireComponent(typeof(TransitionLeader))]
public class FBFriendRequestController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage
{
	/// <summary>
	/// The back key is always enabled for this scene.
	/// </summary>
	bool Ws.ISceneInfo.BackKey.Enable() { return true; }

	private FBFriendRequestBaseObj _FBFriendRequest;
	[SerializeField]
	private GameObject _root = default;
	private TransitionLeader _leader;

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start()
	{
		_leader.IsLoading = true;

		Ws.SoundManager.PlayBgm(Ws.SoundManager.BGM_TYPE.MainMenu);

		var asyncObj = Ws.AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_FRIEND_REQUEST, typeof(GameObject));
		if (asyncObj != null)
		{
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null)
			{
				if (!prefab.GetComponent<CanvasGroup>())
				{
					prefab.AddComponent<CanvasGroup>();
				}
				// The alpha is set on the loaded prefab before instantiation, so the clone starts
				// out invisible.
				prefab.GetComponent<CanvasGroup>().alpha = 0f;

				GameObject obj = UnityEngine.Object.Instantiate<GameObject>(prefab, _root.transform, false);

				_FBFriendRequest = obj.GetComponent<FBFriendRequestBaseObj>();
				if (_FBFriendRequest != null)
				{
					yield return StartCoroutine(_FBFriendRequest.Init());
				}

				// Made visible only after Init has finished loading the support window.
				obj.GetComponent<CanvasGroup>().alpha = 1f;
			}

			Ws.AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
		}

		// Cleared even when loading failed, so the transition does not stay in its loading state.
		_leader.IsLoading = false;
	}


	#region TransitionLeader, TransitionFollower
    private void OnAppearSceneStart()
    {
        //ヘッダー・フッター非表示
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(false);
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(false);
    }

	private void OnAppearSceneEnd()
	{
		//サポーター表示
		if (_FBFriendRequest != null)
		{
			// Opened only once the appear transition has ended.
			_FBFriendRequest.dispSupporterWindow(_root);
		}
	}
	private void OnDisappearSceneStart()
	{
	}
	private void OnDisappearSceneEnd()
	{
	}
    #endregion

	//
	//--- Ws.IBackKeyMessage ---
	//
	public void OnBackKeyRecieved()
	{
		// If loading failed, the reference is null and the back key does nothing.
		if (_FBFriendRequest != null)
		{
			((Ws.IBackKeyMessage)_FBFriendRequest).OnBackKeyRecieved();
		}
	}
}
