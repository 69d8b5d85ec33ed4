/*
 * Controls the team skill scene and turns the back key off. Start marks the attached
 * TransitionLeader as loading and waits one frame only when _root is assigned. It then clears the
 * flag. The appear and disappear hooks do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;


[RequireComponent(typeof(TransitionLeader))]
public class FormationTeamSkillController : MonoBehaviour, ISceneInfo.BackKey {
	[SerializeField]
	private GameObject _root;

	private TransitionLeader _leader;

	bool ISceneInfo.BackKey.Enable ()
	{
		// 戻るボタン使えません
		return false;
	}

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start () 
	{
		_leader.IsLoading = true;

		if (_root != null) 
		{
			// Without _root, the loading flag is set and cleared in the same frame.
			yield return null;
		}

		_leader.IsLoading = false;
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
