/*
 * Holds the formation popup images and objects. Its init stores the main base object in
 * FormationDataManager, so card and deck scripts can reach it; they rely on init having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
public class FormationMainPopupObj : MonoBehaviour
{
	public Image _imgPopUpPlanSetting;
	public Image _imgPopUpSortFilter;
	public Image _imgPopUpTeamSkill;
	public Image _imgPopUpChangeConfirm;
	public Image _imgPopUpNormal;

	public GameObject _objPopUpPlanSetting;
	public GameObject _objPopUpTeamSkill;
	public GameObject _objPopUpChangeConfirm;

	// Use this for initialization
	void Start ()
	{
		
	}

	public void init( FormationMainBaseObj objMain)
	{
		FormationDataManager._objFormationMainBaseObj = objMain;
	}

	public void setSaveButton()
	{
		// Forwards to the main object registered by init.
		FormationDataManager._objFormationMainBaseObj.checkSaveButton ();
	}
}
