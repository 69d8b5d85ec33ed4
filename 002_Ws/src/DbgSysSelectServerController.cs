/*
 * Debug scene that chooses which API server the game talks to. Each server button passes a fixed
 * URL to changeServerUrl. That method stores the URL under the "api" key, logs it and requests the
 * "Initial" scene with the Reset action, so the game starts up again. The back button returns to
 * "SceneSelecter" instead, and leaves the stored URL unchanged. Start shows the loading state for
 * at most one frame, and the back key is disabled.
 */
using static CSDEF;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Ws;
using Ws.Net;

[RequireComponent(typeof(TransitionLeader))]
public class DbgSysSelectServerController : MonoBehaviour, ISceneInfo.BackKey
{
	[SerializeField]private GameObject _root;

	TransitionLeader _leader;

	//==============================================================================
	// ISceneInfo.BackKey
	//==============================================================================
	bool ISceneInfo.BackKey.Enable() { return false; }

	//==============================================================================
	/*
	 * Behaviour Check
	 */
	//==============================================================================
	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();   
	}

	//==============================================================================
	IEnumerator Start()
	{
		_leader.IsLoading = true;
		// _root is only tested for null, to decide whether one frame passes before loading ends.
		if( _root != null )
		{
			yield return null;
		}

		_leader.IsLoading = false;
	}

	//==============================================================================
	/*
	 * Transition
	 */
	//==============================================================================
	void OnAppearSceneStart() {}
	void OnAppearSceneEnd() {}
	void OnDisappearSceneStart() {}
	void OnDisappearSceneEnd() {}

	//==============================================================================
	/*
	 * OnClick
	 */
	//==============================================================================
	public void OnBackButtonClick()
	{
		SceneManager.Instance.RequestScene( SceneManager.Action.Reset, "SceneSelecter" );
	}

	//----------------------------------------------------------------------
	void changeServerUrl( string apiServerUrl )
	{
		// Only the "api" key is passed to ServerUrl.Set; a run whose setting names the server (AppSettings.WebApiUrl) goes there.
		string settingUrl = ConfigManager.App().WebApiUrl;
		// A non-empty app setting overrides the argument, so while it is set every server button
		// leads to the same URL. Only an empty or null setting lets the button's own URL through.
		apiServerUrl = string.IsNullOrEmpty( settingUrl ) ? apiServerUrl : settingUrl;
		// The URL is stored before the scene reset below is requested.
		ServerUrl.Set( new System.Collections.Generic.Dictionary<string, object>() { { "api", apiServerUrl } } );
		Log.Info( "Server URL Changed to " + apiServerUrl );

		// 初期化が必要
		SceneManager.Instance.RequestScene( SceneManager.Action.Reset, "Initial" );
	}

	//----------------------------------------------------------------------
	public void OnDevMainClick() { changeServerUrl( "https://dev2.game-api.example/main/api" ); } 
	/// <summary>
	/// The handlers differ only in the fixed URL they pass.
	/// </summary>
	public void OnChkMainClick() { changeServerUrl( "https://chk1.game-api.example/main/api" ); }
	public void OnChkIds1Click() { changeServerUrl( "https://ids1.game-api.example/main/api" ); }
	public void OnChkIds2Click() { changeServerUrl( "https://ids2.game-api.example/main/api" ); }
	public void OnChkIds3Click() { changeServerUrl( "https://ids3.game-api.example/main/api" ); }
	public void OnChkIds4Click() { changeServerUrl( "https://ids4.game-api.example/main/api" ); }
}
