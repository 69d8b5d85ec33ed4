/*
 * Scene controller for the tap-effect test. Start marks the transition leader as loading, sets the
 * background, finds the SceneTest00BaseObj under _root, starts its setup and clears the loading
 * flag. On appear it hides the header and footer menus. The back key is accepted, and it is
 * forwarded to the base object's back button only when the base isn't busy.
 */
using System.Collections;
using UnityEngine;
using Ws;

/** 戻るを受け付けるアニメーションイベント呼び出し */
[RequireComponent(typeof(TransitionLeader))]
public class SceneTest00Controller : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	//=====================================
	// EDITABLE AREA
	//=====================================
	[SerializeField]
	private GameObject		_root;

	//=====================================
	// INTERNAL WORK
	//=====================================
	private TransitionLeader	_leader;
	private SceneTest00BaseObj	_base;	//管理対象

	//=====================================
	// INTERFACE METHOD
	//=====================================

	/** バックキー受付設定 */
	bool ISceneInfo.BackKey.Enable() { return true; }


	//=====================================
	// PUBLIC METHOD
	//=====================================

	//=====================================
	// INTERNAL METHOD
	//=====================================
	private void Awake()
	{
		// Cached in Awake so Start can use it; RequireComponent keeps a TransitionLeader on this
		// object.
		_leader			= GetComponent< TransitionLeader>();
	}

	/** 初期化(1Frame遅らせる) */
	private IEnumerator Start()
	{
		_leader.IsLoading = true;
		SingletonMonoBehaviour< BgManager>.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic2, true, true);

		SceneTest00BaseObj baseObj = _root.transform.GetComponentInChildren<SceneTest00BaseObj>();
		if( baseObj != null)
		{
			_base = baseObj;
		}
		
		// Setup only starts a coroutine, so IsLoading clears while spawning continues; the base's
		// IsBusy covers that span.
		_base.Setup();

		_leader.IsLoading = false;

		yield break;
	}

	/* 表示開始 */
	private void OnAppearSceneStart()
	{
		MenuManager menuMgr = SingletonMonoBehaviour<MenuManager>.Instance;
		menuMgr.SetHeaderActive(false);
		menuMgr.SetFooterActive(false);
	}
	/* 表示完了 */
	private void OnAppearSceneEnd()
	{
	}

	/* 非表示開始 */
	private void OnDisappearSceneStart()
	{
	}
	/* 非表示完了 */
	private void OnDisappearSceneEnd()
	{
	}


	//-------------------------
	// Interface Method
	//-------------------------

	/** バックキー押下 */
	void IBackKeyMessage.OnBackKeyRecieved()
	{
		if( _base.IsBusy)
			return;

		_base.OnClickBackButton();
	}
}
