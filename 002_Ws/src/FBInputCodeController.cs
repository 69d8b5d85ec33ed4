/*
 * Drives the room-code entry scene. Start holds the TransitionLeader in its loading state, sets
 * the background, and loads the code-input prefab from the friend-battle bundle. It builds the
 * prefab hidden under the root, waits for the panel's Init, then shows it and unloads the bundle.
 * On appear it shows the header and hides the footer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Diagnostics.CodeAnalysis;
using AssetBundles;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class FBInputCodeController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
	/// <summary>
	/// Found on the instantiated prefab; it stays null if the prefab lacks the component.
	/// </summary>
	FBInputCodeBaseObj _FBInputCode;
	[SerializeField]
	GameObject _root;

	TransitionLeader _leader;
	//他からの呼び出し時に使わないかもしれない＝自身から呼ばれたら。特定のクラスから呼ばれたら。
	bool Ws.ISceneInfo.BackKey.Enable() { return true; }

	void Awake ()
	{
		_leader = this.GetComponent<TransitionLeader>();
	}

	IEnumerator Start()
	{
		// Cleared only at the end of Start, after the panel is built or the load is skipped.
		_leader.IsLoading = true;

		//背景画像切り替え
		SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);


		var asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_CODE_INPUT, typeof(GameObject));
		if (asyncObj != null)
		{
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();

			if (prefab != null)
			{
				//alpha値を透明に初期化
				if (!prefab.GetComponent<CanvasGroup>()) prefab.AddComponent<CanvasGroup>();
				// Set on the prefab so the clone is invisible until its Init has run.
				prefab.GetComponent<CanvasGroup>().alpha = 0;

				GameObject go = Instantiate(prefab, _root.transform, false);

				_FBInputCode = go.GetComponent<FBInputCodeBaseObj>();
				if (_FBInputCode != null)
				{
					yield return StartCoroutine(_FBInputCode.Init());
				}

				//alpha値をを100に切り替え
				go.GetComponent<CanvasGroup>().alpha = 1;
			}

			// The bundle is unloaded after instantiation, whether or not a prefab was found.
			AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
		}

		_leader.IsLoading = false;
	}

	void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		// No footer on this screen, unlike the home scene.
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
	}

	void OnAppearSceneEnd()
	{
		
	}


	void OnDisappearSceneStart()
	{
		
	}
	void OnDisappearSceneEnd()
	{

	}
}
