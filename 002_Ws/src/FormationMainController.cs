/*
 * Drives the formation main scene. Start loads the main and popup prefabs from
 * FORMATION_MAIN_BUNDLE, places them under _root and _rootPopup, and links them together through
 * their init calls. When the change-confirm popup is present, it also loads the radar chart prefab
 * for that popup. The scene stays non-interactable from instantiation until the first-time
 * explanation coroutine ends, or until OnAppearSceneEnd in a match with editing not allowed. The
 * back key closes the topmost open popup, or else the innermost selection mode.
 */
using System.Collections;
using Ws;
using AssetBundles;
using UnityEngine;
using USnd;

[RequireComponent( typeof ( TransitionLeader ) )]
public class FormationMainController : MonoBehaviour , Ws.ISceneInfo.BackKey
{

	[SerializeField]
	private GameObject _root = null;
	[SerializeField]
	private GameObject _rootPopup = null;
	private TransitionLeader _leader = null;
	private FormationMainBaseObj _FormationMainBase;
	private FormationMainPopupObj _FormationMainPopup;
	private FormationPlanSettingBaseObj _FormationPlanSetting;
	private FormationChangeConfirmBaseobj _FormationChangeConfirmBase;
	/// <summary>
	/// True while the first-time explanation is showing; the back key is refused during that time.
	/// </summary>
	private bool _bBusyFirst = false;


	private readonly string FORMATION_MAIN_PREFAB_ASSET = "FormationMainBaseObj";
	private readonly string FORMATION_MAIN_POPUP_PREFAB_ASSET = "FormationMainPopupObj";
	private readonly string FORMATION_RADAR_CHART_PREFAB_ASSET = "FormationRadarChartBaseObj";

	bool Ws.ISceneInfo.BackKey.Enable()
	{
		return true;
	}
    
	// Use this for initialization
	void Awake ()
	{
		_leader = GetComponent< TransitionLeader > ();
	}

	private IEnumerator Start()
	{
		// IsLoading stays true across every asset wait and is cleared at the end, even when a load
		// or an instantiation failed.
		this._leader.IsLoading = true;
		if (!MatchFormationManager.IsMatch ()) {
			SoundManager.PlayBgm (SoundManager.BGM_TYPE.EditMode);
		}
		AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync ( FormationDataManager.FORMATION_MAIN_BUNDLE , FORMATION_MAIN_PREFAB_ASSET , typeof( GameObject ) );
		AssetBundleLoadAssetOperation asyncPopupObj = AsBundleManager.LoadAssetAsync( FormationDataManager.FORMATION_MAIN_BUNDLE , FORMATION_MAIN_POPUP_PREFAB_ASSET , typeof( GameObject ) );

		// If either load operation could not be created, nothing is instantiated and the scene has
		// no main or popup object.
		if ( asyncObj != null && asyncPopupObj != null)
		{

            yield return StartCoroutine(asyncObj);
            yield return StartCoroutine(asyncPopupObj);

			GameObject prefab = asyncObj.GetAsset<GameObject>();
			GameObject prefabPopup = asyncPopupObj.GetAsset<GameObject>();

			if ( prefab != null && prefabPopup != null )
			{

                GameObject go = GameObject.Instantiate( prefab , _root.transform , false );

				// Input stays disabled from here until firstExplainProc ends or OnAppearSceneEnd
				// re-enables it.
				this._leader.SetInteractable(false);
				_FormationMainBase = go.GetComponent< FormationMainBaseObj >();

				GameObject goPopup = GameObject.Instantiate( prefabPopup, _rootPopup.transform , false );
				_FormationMainPopup = goPopup.GetComponent< FormationMainPopupObj >();

				if(_FormationMainBase != null && _FormationMainPopup != null)
				{
					// The two init calls cross-link the main and popup objects; the popup's init
					// stores the main object in FormationDataManager, which card and deck scripts
					// read later.
					_FormationMainBase.init (_FormationMainPopup);
					_FormationMainPopup.init (_FormationMainBase);
					_FormationPlanSetting = _FormationMainPopup._objPopUpPlanSetting.GetComponent<FormationPlanSettingBaseObj>();
					if(_FormationPlanSetting != null)
					{
						_FormationPlanSetting.init (_FormationMainPopup._imgPopUpPlanSetting);
					}
					// This runs after both init calls, so both objects are already linked.
					_FormationMainBase.setTeamSkillObject (_FormationMainPopup);
					_FormationChangeConfirmBase = _FormationMainPopup._objPopUpChangeConfirm.GetComponent<FormationChangeConfirmBaseobj>();
					if(_FormationChangeConfirmBase != null)
					{
						AssetBundleLoadAssetOperation asyncChartObj = AsBundleManager.LoadAssetAsync ( FormationDataManager.FORMATION_MAIN_BUNDLE , FORMATION_RADAR_CHART_PREFAB_ASSET , typeof( GameObject ) );
                        if (asyncChartObj != null)
                        {
                            yield return StartCoroutine(asyncChartObj);
                            GameObject prefabChart = asyncChartObj.GetAsset<GameObject>();
                            if (prefabChart != null) {
                                _FormationChangeConfirmBase.init (_FormationMainPopup._imgPopUpChangeConfirm, prefabChart);
                            }
                            // The chart load gets its own unload here; it is reached only when its
                            // load operation was created.
                            AsBundleManager.UnloadAssetBundle(FormationDataManager.FORMATION_MAIN_BUNDLE);
                        }
					}
				}
			}

			// These two unloads match the main and popup loads above and run whether or not
			// instantiation succeeded.
			AsBundleManager.UnloadAssetBundle( FormationDataManager.FORMATION_MAIN_BUNDLE );
			AsBundleManager.UnloadAssetBundle( FormationDataManager.FORMATION_MAIN_BUNDLE );
		}
        _leader.IsLoading = false;
	}

	public void OnBackKeyRecieved()
	{
		// A press while either object is still in its first-time explanation only plays the error
		// sound.
		if (_bBusyFirst || _FormationMainBase._bBusyFirst) {
			AudioManager.Play (SoundManager.SE_NG, -1f);
			return;
		}
		// With no popup open, the back key closes the innermost active mode, checked in this
		// order: formation select, role select, reserve select, edit. If none is active, it leaves
		// the screen.
		if (!_FormationMainPopup._imgPopUpPlanSetting.gameObject.activeInHierarchy
			&& !_FormationMainPopup._imgPopUpSortFilter.gameObject.activeInHierarchy
			&& !_FormationMainPopup._imgPopUpTeamSkill.gameObject.activeInHierarchy
			&& !_FormationMainPopup._imgPopUpChangeConfirm.gameObject.activeInHierarchy
			&& !_FormationMainPopup._imgPopUpNormal.gameObject.activeInHierarchy) {

			if (_FormationMainBase._bFormationSelect) {
				_FormationMainBase.OnClickCloseSelectFormation ();
			} else if (_FormationMainBase._bRoleSelect) {
				_FormationMainBase.OnClickCloseRole ();
			} else if (_FormationMainBase._bReserveSelect) {
				_FormationMainBase.onClickCloseReserve ();
			} else if (_FormationMainBase._bEdit) {
				_FormationMainBase.OnClickCloseEdit ();
			} else {
				_FormationMainBase.onClickBack ();
			}
		} else if (_FormationMainPopup._imgPopUpChangeConfirm.gameObject.activeInHierarchy) {
			_FormationMainPopup._objPopUpChangeConfirm.GetComponent<FormationChangeConfirmBaseobj> ().onClickCancel ();
		} else if (_FormationMainPopup._imgPopUpTeamSkill.gameObject.activeInHierarchy) {
			// Only the first active team skill panel gets the OK, so one press closes one panel.
			FormationTeamSkillBaseObj[] objs =_FormationMainPopup._imgPopUpTeamSkill.GetComponentsInChildren<FormationTeamSkillBaseObj>();
			foreach(FormationTeamSkillBaseObj obj in objs)
			{
				if(obj.gameObject.activeInHierarchy)
				{
				    obj.onClickOk();
					break;
				}
			}
		} else if (_FormationMainPopup._imgPopUpPlanSetting.gameObject.activeInHierarchy) {
			_FormationMainPopup._imgPopUpPlanSetting.GetComponentInChildren<FormationPlanSettingBaseObj> ().onClickCancel();
		}
	}

	private void OnAppearSceneStart()
	{
		// Header and footer are hidden in match formation mode and shown otherwise.
		if (MatchFormationManager.IsMatch ()) {
			MenuManager.Instance.SetHeaderActive (false);
			MenuManager.Instance.SetFooterActive (false);
		} else {
			MenuManager.Instance.SetHeaderActive (true);
			MenuManager.Instance.SetFooterActive (true);
			MenuManager.Instance.UpdateFooterMarker ();
		}
		BgManager.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic, true, false );
		BgManager.Instance.SetColor(Color.grey);
	}

	private void OnAppearSceneEnd()
	{
		// In a match where editing is not allowed, the explanation is skipped and input is
		// re-enabled right away.
		if (MatchFormationManager.IsMatch ()) {
			if (MatchFormationManager.canEdit) {
				_bBusyFirst = true;
				StartCoroutine (firstExplainProc ());
			}else{
				_leader.SetInteractable (true);
			}
		} else {
			_bBusyFirst = true;
			StartCoroutine (firstExplainProc ());
		}
	}

	private void OnDisappearSceneStart()
	{
		BgManager.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic, false, true );
		BgManager.Instance.SetColor(Color.white);
		// Match formation state is reset on leaving, so a later visit outside a match takes the
		// non-match branches.
		MatchFormationManager.Init ();
	}

	private void OnDisappearSceneEnd()
	{
	}

	private IEnumerator firstExplainProc()
	{
		// Input and the back key stay locked until this explanation coroutine completes.
		yield return FirstExplainManager.ShowExplain (12);
		_leader.SetInteractable(true);
		_bBusyFirst = false;
	}

}
