/*
 * A scene controller that marks its TransitionLeader as loading while the select view switches to
 * its button list. The back key is turned off for this scene, and the four appear and disappear
 * handlers are empty.
 */
using UnityEngine;
using System.Collections;
using static CSDEF;
using Ws;
using Ws.WorkData;


using Native = System.IntPtr;
using UnityEngine.UI;

[RequireComponent(typeof(TransitionLeader))]
public class VellarexController : MonoBehaviour, ISceneInfo.BackKey{

	[SerializeField]
	private GameObject _root;

	private TransitionLeader _leader;

	public VellarexSelectBaseObj selectBase;

	bool ISceneInfo.BackKey.Enable()
	{
		return false;
	}

	// Use this for initialization
	void Awake () {
		_leader = GetComponent<TransitionLeader>();
	}

	IEnumerator Start () {
		// IsLoading stays true until ChangeMode has finished.
		_leader.IsLoading = true;
		yield return selectBase.ChangeMode (VellarexSelectButtonListBaseObj.MODE.SELECT_BUTTON);
		_leader.IsLoading = false;
	}

	private void OnAppearSceneStart ()
	{
	}

	private void OnAppearSceneEnd ()
	{
	}

	private void OnDisappearSceneStart ()
	{
	}

	private void OnDisappearSceneEnd ()
	{
	}
}
