/*
 * Controls the user info scene. Start marks the TransitionLeader as loading, sets the basic
 * background, loads the base prefab from its bundle and unloads the bundle. It then instantiates
 * the prefab under _root and waits for Setup before clearing the loading flag. The back key is
 * always enabled. It plays the NG sound while the base is busy and otherwise goes back through the
 * base.
 */
using System.Collections;
using UnityEngine;
using Ws;

/// <summary>
/// ユーザー情報画面コントローラ
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class UserInfoMainController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	public static readonly string USERINFO_MAIN_BUNDLE = "ws/menu/userinfo/ws_menu_userinfo";
	private const string ASSET_BASE = "UserInfoMainBaseObj";

	[SerializeField]
	private GameObject			_root;
	private TransitionLeader	_leader;
	private UserInfoMainBaseObj	_base;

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
		_leader.IsLoading = true;

		BgManager.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic );

		var asyncBase = AsBundleManager.LoadAssetAsync( USERINFO_MAIN_BUNDLE, ASSET_BASE, typeof( GameObject ) );
		yield return asyncBase;
		var prefab = asyncBase.GetAsset<GameObject>();
		// The bundle is unloaded once the prefab asset has been taken, before the instance is made
		// from that asset.
		AsBundleManager.UnloadAssetBundle( USERINFO_MAIN_BUNDLE );

		_base = Instantiate<GameObject>( prefab, _root.transform, false ).GetComponent<UserInfoMainBaseObj>();
		yield return StartCoroutine( _base.Setup() );

		_leader.IsLoading = false;
	}

	private void OnAppearSceneStart()
	{
		MenuManager.Instance.SetHeaderActive( true );
		MenuManager.Instance.SetFooterActive( true );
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
		// Busy covers the stats load in Setup and any pending change request.
		if( _base.IsBusy )
		{
			USnd.AudioManager.Play( SoundManager.SE_NG );
		}else{
			_base.OnClickBack();
		}
	}
}
