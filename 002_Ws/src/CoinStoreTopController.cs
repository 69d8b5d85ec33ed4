/*
 * Scene controller for the coin store top. Start keeps the transition leader in its loading state
 * while it sets the background and finds the screen body. It reuses a CoinStoreTopBaseObj already
 * under _root, or else loads the prefab from an asset bundle and instantiates it there, then calls
 * Setup. Scene-appear events show the header and footer and pass appear-end to the body. The back
 * key plays an error sound while the body is busy and otherwise triggers the body's back button.
 */
using System.Collections;
using USnd;
using UnityEngine;
using Ws;

/// <summary>
/// UI コインストアトップ コントローラー
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class CoinStoreTopController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	private const string ASSET_BASE	= "CoinStoreTopBaseObj";
	[SerializeField]
	private GameObject				_root;
	private TransitionLeader		_leader;
	private CoinStoreTopBaseObj		_base;
	

	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start()
	{
		// The loading flag stays on until _base exists and Setup has run.
		_leader.IsLoading = true;

		BgManager.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic, false, true);
		
		var testBase = _root.transform.GetComponentInChildren<CoinStoreTopBaseObj>();
		if( testBase != null)
		{
			_base = testBase.GetComponent<CoinStoreTopBaseObj>();
		}else{
			var asyncBase = AsBundleManager.LoadAssetAsync( "ws/menu/store/ws_menu_store", ASSET_BASE, typeof( GameObject));
			yield return asyncBase;
			var prefab = asyncBase.GetAsset<GameObject>();
			AsBundleManager.UnloadAssetBundle( "ws/menu/store/ws_menu_store");
			
			// Passing false keeps the prefab's local layout under _root.
			var goBase = Instantiate<GameObject>( prefab, _root.transform, false);
			
			_base = goBase.GetComponentInChildren<CoinStoreTopBaseObj>();
		}

		_base.Setup();

		_leader.IsLoading = false;
	}
	
	private void OnAppearSceneStart()
	{
		// ヘッダーとフッターの表示
		MenuManager.Instance.SetHeaderActive( true);
		MenuManager.Instance.SetFooterActive( true);
	}

	private void OnAppearSceneEnd()
	{
		_base.OnAppearSceneEnd();
	}

	private void OnDisappearSceneStart()
	{
	}

	private void OnDisappearSceneEnd()
	{
	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
		if( _base.IsBusy)
		{
			AudioManager.Play(SoundManager.SE_NG );
		}else{
			_base.OnClickBackButton();
		}
	}
}
