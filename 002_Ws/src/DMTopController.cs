/*
 * Scene controller for the data-linkage screen. Start uses a DMTopBaseObj already under _root if
 * there is one; otherwise it loads the prefab from an asset bundle and instantiates it under
 * _root. It then calls Setup. IsLoading stays true throughout, and menu interaction is off from
 * scene appearance until disappearance.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TransitionLeader))]
public class DMTopController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
	//================================================================
	// Constants

	private const string BUNDLE_PATH
		= "ws/menu/menu_datalinkage/ws_menu_datalinkage";

	private const string BASE_ASSET = "DMTopBaseObj";

	//================================================================
	// SerializeField

	[SerializeField]
	private GameObject _root	= null;

	//================================================================
	// Property

	private TransitionLeader	_leader	= null;
	private DMTopBaseObj		_base	= null;

	//================================================================
	// Interface Methods (Ws.ISceneInfo.BackKey)

	bool Ws.ISceneInfo.BackKey.Enable()
	{
		// Turns off the scene-level back key; DMTopBaseObj implements its own back key handler.
		return false;
	}

	//================================================================
	// MonoBehaviour

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start()
	{
		_leader.IsLoading = true;

		Ws.BgManager.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic, false, true);

		// An instance already in the hierarchy skips the bundle load.
		var testBase = _root.transform.GetComponentInChildren<DMTopBaseObj>();
		if(testBase != null)
		{
			_base = testBase;
		}
		else
		{
			var asyncBase = Ws.AsBundleManager.LoadAssetAsync(BUNDLE_PATH, BASE_ASSET, typeof(GameObject));
			yield return asyncBase;
			var prefab = asyncBase.GetAsset<GameObject>();
			// The bundle is unloaded after the prefab is fetched and before Instantiate.
			Ws.AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);
			var goBase = Instantiate(prefab, _root.transform, false);
			_base = goBase.GetComponentInChildren<DMTopBaseObj>();
		}

		// Setup has to run here; until it is called, DMTopBaseObj stays hidden and its Update does
		// nothing.
		_base.Setup();
		_leader.IsLoading = false;
	}

	private void OnAppearSceneStart()
	{
		Ws.MenuManager.Instance.SetHeaderActive(true);
		Ws.MenuManager.Instance.SetFooterActive(true);
		// Header and footer are shown but take no input while this scene is active;
		// OnDisappearSceneEnd turns input back on.
		Ws.MenuManager.Instance.SetInteractable(false);
	}

	private void OnAppearSceneEnd()
	{
	}

	private void OnDisappearSceneStart()
	{
	}

	private void OnDisappearSceneEnd()
	{
		Ws.MenuManager.Instance.SetInteractable(true);
	}
}
