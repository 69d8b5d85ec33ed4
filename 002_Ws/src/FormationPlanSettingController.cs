/*
 * Provides a minimal scene controller for plan settings. The back key is reported as disabled.
 * Start marks the scene as loading and waits one frame when _root is assigned, then clears the
 * flag. The scene transition hooks are empty.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent( typeof ( TransitionLeader ) )]
public class FormationPlanSettingController : MonoBehaviour , Ws.ISceneInfo.BackKey
{

	[SerializeField]
	private GameObject _root = null;

	private TransitionLeader _leader = null;


	bool Ws.ISceneInfo.BackKey.Enable()
	{
		// Returning false reports the back key as disabled for this scene.
		return false;
	}
    
	// Use this for initialization
	void Awake ()
	{
		_leader = GetComponent< TransitionLeader > ();
	}

	private IEnumerator Start()
	{
		this._leader.IsLoading = true;
		if ( this._root != null )
		{
			// Without a root assigned, loading clears in the same frame it was set.
			yield return null;
		}
		this._leader.IsLoading = false;
	}

	private void OnAppearSceneStart()
	{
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
}
