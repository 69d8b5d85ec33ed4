/*
 * Hosts the download screen. Start reuses an OptionDownloadingBaseObj already placed under _root,
 * or loads its prefab from an asset bundle and instantiates it there, then calls Setup. The
 * TransitionLeader's IsLoading stays true for the whole of this loading. When the scene has
 * finished disappearing, the option home screen is sent a message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class OptionDownloadingController : MonoBehaviour, ISceneInfo.BackKey
{

	//-----------------------------------------------
	// 定数
	//-----------------------------------------------
	readonly string BUNDLE_PATH = "ws/menu/option/option_main";
	readonly string ASSET_BASE = "OptionDownloadingBaseObj";

	//-----------------------------------------------
	// 編集フィールド
	//-----------------------------------------------
	[SerializeField] private GameObject _root = null;
	
	//-----------------------------------------------
	// 内部フィールド
	//-----------------------------------------------
	private TransitionLeader _leader;
	private OptionDownloadingBaseObj _base;

	//--------------------------------
	// ISceneInfo.BackKey
	//--------------------------------
	bool ISceneInfo.BackKey.Enable()
	{
		// Reports the scene-level back key as disabled.
		return false;
	}
	
	//===============================================
	// Unity Event
	//===============================================
	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	IEnumerator Start()
	{
		_leader.IsLoading = true;

		var testBase = _root.transform.GetComponentInChildren<OptionDownloadingBaseObj>();
		if (testBase != null)
		{
			_base = testBase;
		}
		else
		{
			var asyncBase = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, ASSET_BASE, typeof(GameObject));
			yield return asyncBase;
			var prefab = asyncBase.GetAsset<GameObject>();
			// The bundle is unloaded as soon as the prefab reference is obtained, before the
			// prefab is instantiated.
			AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);

			// The instance is parented under _root, and its local transform is kept because of the
			// false argument.
			var goBase = Instantiate<GameObject>(prefab, _root.transform, false);
			_base = goBase.GetComponentInChildren<OptionDownloadingBaseObj>();
		}

		_base.Setup();

		_leader.IsLoading = false;

		yield break;
	}

	void OnAppearSceneStart()
	{

	}
	
	void OnAppearSceneEnd()
	{

	}
	
	void OnDisappearSceneStart()
	{

	}
	
	void OnDisappearSceneEnd()
	{
		var button = GameObject.Find("OptionHomeController").GetComponentInChildren<OptionHomeBaseObj>();
		// DontRequireReceiver avoids an error if no component on that object handles the message.
		button.SendMessage("SetDownloadSceneActiveInfo", SendMessageOptions.DontRequireReceiver);
	}

}
