/*
 * Drives the store top scene. While the TransitionLeader is loading, it sets the basic background
 * and reuses a PBStoreTopBaseObj under _root, or else loads its prefab from PATH and instantiates
 * it there. It then calls Setup and clears the loading flag. On appearing, it shows the header and
 * footer and re-enables MenuManager interaction, which the base object's setBusy can switch off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using USnd;
using Ws;

/// <summary>
/// PBストアTOP画面
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class PBStoreTopController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	private const string PATH = "ws/menu/store/ws_menu_store";

	[SerializeField] private GameObject _root;

	private TransitionLeader _leader;

	private PBStoreTopBaseObj _base;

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

			PBStoreTopBaseObj testBase = _root.transform.GetComponentInChildren<PBStoreTopBaseObj>();

			if (testBase != null)
			{
				_base = testBase.GetComponent<PBStoreTopBaseObj>();
			}
			else
			{
				var asyncBase = AsBundleManager.LoadAssetAsync(PATH, typeof(PBStoreTopBaseObj).ToString(), typeof(GameObject));
				yield return asyncBase;
				var prefab = asyncBase.GetAsset<GameObject>();

				GameObject goBase = Instantiate(prefab, _root.transform, false);

				_base = goBase.GetComponentInChildren<PBStoreTopBaseObj>();

				// The bundle is released only after the prefab has been instantiated and its
				// component found.
				AsBundleManager.UnloadAssetBundle(PATH);
			}

			_base.Setup();

			_leader.IsLoading = false;
		}
	}

	private void OnAppearSceneStart()
	{
		MenuManager.Instance.SetHeaderActive(true);
		MenuManager.Instance.SetFooterActive(true);
		// Restores input in case a busy flow in the base object left MenuManager non-interactive.
		MenuManager.Instance.SetInteractable(true);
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
		// A busy base means a flow or a back transition is running, so the back key only plays the
		// NG sound.
		if (_base.IsBusy)
		{
			AudioManager.Play(SoundManager.SE_NG);
			return;
		}

		_base.OnClickBackButton();
	}
}
