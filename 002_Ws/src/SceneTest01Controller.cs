/*
 * Scene controller for the icon test. Start sets the loading flag, sets the background, locates
 * the SceneTest01BaseObj under _root, starts its setup and clears the flag. The back key is always
 * accepted; while the base is busy it plays an NG sound instead of going back.
 */
using UnityEngine;
using Ws;

public class SceneTest01Controller : MonoBehaviour, IBackKeyMessage, ISceneInfo.BackKey
{
	[SerializeField]
	private GameObject		_root;
	
	private TransitionLeader	_leader;
	private SceneTest01BaseObj	_base;
	private bool				_isBusy;

	bool ISceneInfo.BackKey.Enable() { return true; }

	private void Awake()
	{
		_leader			= GetComponent< TransitionLeader>();
	}

	/** 初期化 */
	private void Start()
	{
		_leader.IsLoading = true;
		SingletonMonoBehaviour< BgManager>.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic2, false, true);

		SceneTest01BaseObj baseObj = _root.transform.GetComponentInChildren<SceneTest01BaseObj>();
		if( baseObj != null)
		{
			_base = baseObj.GetComponent<SceneTest01BaseObj>();
		}

		_base.Setup();

		_leader.IsLoading = false;
	}

	//-------------------------
	// Interface Method
	//-------------------------

	/** バックキー押下 */
	void IBackKeyMessage.OnBackKeyRecieved()
	{
		if( _base.IsBusy)
		{
			USnd.AudioManager.Play( SoundManager.SE_NG);
			return;
		}

		_base.OnBackKeyClicked();
	}
}
