/*
 * Runs the plan setting popup: two sliders hold the CHANGE and ACTIVE match plan values of the
 * deck in FormationDataManager._nowSelectDeckId. init stores the parent popup image and loads the
 * stored values. OK writes the slider values back and closes the popup. Cancel reloads the values
 * for Work.User.CurrentDeckId and closes it. Clear resets both sliders to 5 without saving.
 * onSetPrevValue and onChangeSelect together play a switch sound once per value change.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;
using USnd;
public class FormationPlanSettingBaseObj : MonoBehaviour
{
	/// <summary>
	/// Set only by init; onClickOk and onClickCancel need it before they can close the popup.
	/// </summary>
	private Image _imgPopUpParent;

	public Slider _sldChangeSetting;
	public Slider _sldActiveSetting;

	public Text _txtTitle;

	public Text _txtLabelChangeSetting;
	public Text _txtLabelDefensive;
	public Text _txtLabelOffensive;

	public Text _txtLabelActiveSetting;
	public Text _txtLabelPassive;
	public Text _txtLabelActive;

	public Text _txtClear;
	public Text _txtOk;
	public Text _txtCancel;

	private float _prevValue = 0;

	// Use this for initialization
	void Start ()
	{
		
	}


	public void init(Image parent)
	{
		_imgPopUpParent = parent;
		initSlider ();
	}

	public void initSlider()
	{
		_sldChangeSetting.value = (float)FormationDataManager.getMatchPlan (FormationDataManager._nowSelectDeckId, FormationDataManager.PLAN.CHANGE);
		_sldActiveSetting.value = (float)FormationDataManager.getMatchPlan (FormationDataManager._nowSelectDeckId, FormationDataManager.PLAN.ACTIVE);
	}

	public void setDeck()
	{
		// Takes the values from the user's deck data, ChPlanAgg for CHANGE and ChPlanBtl for
		// ACTIVE, and stores them as the match plan too.
		DeckWork deck = Work.User.Decks[FormationDataManager._nowSelectDeckId] ;
		_sldChangeSetting.value = (float)deck.ChPlanAgg;
		_sldActiveSetting.value = (float)deck.ChPlanBtl;

		// The cast to int truncates any fractional slider value, so 4.7 would be stored as 4.
		FormationDataManager.setMatchPlan ((int)_sldChangeSetting.value, FormationDataManager._nowSelectDeckId , FormationDataManager.PLAN.CHANGE);
		FormationDataManager.setMatchPlan ((int)_sldActiveSetting.value, FormationDataManager._nowSelectDeckId , FormationDataManager.PLAN.ACTIVE);

	}

	public void onClickClear()
	{
		AudioManager.Play (SoundManager.SE_CANCEL, -1f);
		// Only the sliders change here; nothing is stored until OK is pressed.
		_sldChangeSetting.value = 5;
		_sldActiveSetting.value = 5;
	}


	public void onClickOk()
	{
		AudioManager.Play (SoundManager.SE_OK, -1f);
		FormationDataManager.setMatchPlan ((int)_sldChangeSetting.value, FormationDataManager._nowSelectDeckId , FormationDataManager.PLAN.CHANGE);
		FormationDataManager.setMatchPlan ((int)_sldActiveSetting.value, FormationDataManager._nowSelectDeckId , FormationDataManager.PLAN.ACTIVE);
		_imgPopUpParent.gameObject.SetActive (false);
	}
	public void onClickCancel()
	{
		AudioManager.Play (SoundManager.SE_CANCEL, -1f);
		_sldChangeSetting.value = (float)FormationDataManager.getMatchPlan (Work.User.CurrentDeckId, FormationDataManager.PLAN.CHANGE);
		_sldActiveSetting.value = (float)FormationDataManager.getMatchPlan (Work.User.CurrentDeckId, FormationDataManager.PLAN.ACTIVE);
		_imgPopUpParent.gameObject.SetActive (false);
	}

	public void onChangeSelect(Slider target)
	{
		// With _prevValue 5, a slider moving to 6 plays the sound once and records 6, and further
		// callbacks at 6 stay silent.
		if(_prevValue != target.value)
		{
			AudioManager.Play (SoundManager.SE_SWITCH, -1f);
			_prevValue = target.value;
		}
	}

	public void onSetPrevValue(Slider target)
	{
		// Primes the comparison so the first callback after this plays no sound unless the value
		// has moved.
		_prevValue = target.value;
	}
}
