/*
 * Drives the store purchase scene. At startup it marks the TransitionLeader as loading and sets
 * the basic background. It then reuses a PBStorePurchaseBaseObj already under _root, or else loads
 * its prefab from the bundle at PATH and instantiates it under _root. After that it calls Setup
 * and clears the loading flag. Back-key presses go to the base object unless it reports busy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using USnd;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class PBStorePurchaseController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	private const string PATH = "ws/menu/store/ws_menu_store";

	[SerializeField] private GameObject _root;

	private TransitionLeader _leader;

	private PBStorePurchaseBaseObj _base;

	bool ISceneInfo.BackKey.Enable() { return true; }

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start()
	{
		{
			_leader.IsLoading = true;

			BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic);

			PBStorePurchaseBaseObj testBase = _root.transform.GetComponentInChildren<PBStorePurchaseBaseObj>();

			// A base already placed under _root skips the bundle load. Either way _base must be
			// set before Setup and before any back-key press, because both dereference it.
			if (testBase != null)
			{
				_base = testBase.GetComponent<PBStorePurchaseBaseObj>();
			}
			else
			{
				var asyncBase = AsBundleManager.LoadAssetAsync(PATH, typeof(PBStorePurchaseBaseObj).ToString(), typeof(GameObject));
				yield return asyncBase;
				var prefab = asyncBase.GetAsset<GameObject>();

				AsBundleManager.UnloadAssetBundle(PATH);

				GameObject goBase = Instantiate(prefab, _root.transform, false);

				_base = goBase.GetComponentInChildren<PBStorePurchaseBaseObj>();
			}

			_base.Setup();

			_leader.IsLoading = false;
		}
	}

	private void OnAppearSceneStart()
	{
		MenuManager.Instance.SetHeaderActive(true);
		MenuManager.Instance.SetFooterActive(true);
	}

	private void OnAppearSceneEnd()
	{
	}

	private void OnDisappearSceneStart()
	{
	}

	private void OnDisappearSceneEnd()
	{
	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
		// While the base is busy, the back key only plays the NG sound and does not forward the
		// press.
		if (_base.IsBusy)
		{
			AudioManager.Play(SoundManager.SE_NG);
			return;
		}

		_base.OnClickBackButton();
	}
}
