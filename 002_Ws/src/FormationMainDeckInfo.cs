/*
 * Holds the references for one deck panel, with the seven sub-card slots collected into an array,
 * and handles renaming the deck. A tap on the name focuses the input field and remembers the
 * current name. Each change strips UTF-16 surrogate characters. When editing ends with a non-blank
 * name that differs from the remembered one, a SetDeckName web request is sent for OwnDeckId, and
 * the input field and label are updated once it completes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;
using Ws.Net;
using Ws.Net.User;
public class FormationMainDeckInfo : MonoBehaviour
{
	public GameObject _objSubCard1;
	public GameObject _objSubCard2;
	public GameObject _objSubCard3;
	public GameObject _objSubCard4;
	public GameObject _objSubCard5;
	public GameObject _objSubCard6;
	public GameObject _objSubCard7;

	public GameObject _objMainCardTop;
	public GameObject _objSubCardTop;
	public GameObject _objMainCardSelectTop;
	public GameObject _objSubCardSelectTop;
	public GameObject _objMainCardEditTop;
	public GameObject _objSubCardEditTop;

	public GameObject _objDeckSelect;
	public GameObject _objDeckEdit;
	public GameObject _objEditDeckName;
	public InputField _ipDeckName;
	public Text _txtDeckName;
	public FormationRadarChartBaseObj _FormationRadarChartBaseObj;

	public Text _txtFormationName;

	public GameObject[] _objSubCards;

	public uint  OwnDeckId{ get; set; }

	private string _strPrevDeckName = string.Empty;

	void Awake()
	{
		// The array keeps slot order 1 to 7; slots not assigned in the inspector are null entries.
		_objSubCards = new GameObject[]{ _objSubCard1 , _objSubCard2 , _objSubCard3 , _objSubCard4 , _objSubCard5 , _objSubCard6 , _objSubCard7 }; 
	}

	public void OnClickFocusDeckName()
	{
		// The shared _bRunButton flag blocks repeated taps; resetTapButtons on the main object
		// clears it again.
		if (FormationDataManager._objFormationMainBaseObj._bRunButton)
		{
			return;
		}
		FormationDataManager._objFormationMainBaseObj._bRunButton = true;
		// Saved so OnEndEditDeckName can skip the request when the name did not change.
		_strPrevDeckName = _ipDeckName.text;
		EventSystem.current.SetSelectedGameObject (_ipDeckName.gameObject);
		StartCoroutine (FormationDataManager._objFormationMainBaseObj.resetTapButtons ());
	}

	public void OnValueChangeDeckName(string input)
	{
		// Removes every surrogate code unit, which drops characters outside the Basic Multilingual
		// Plane; for example "A😀B" becomes "AB".
		input = new string(input.Where(n => (char.IsSurrogate(n) == false)).ToArray());
		_ipDeckName.text = input;
	}

	public void OnEndEditDeckName(string input)
	{
		input = new string(input.Where(n => (char.IsSurrogate(n) == false)).ToArray());
		_ipDeckName.text = input;
		// Blank names and unchanged names are not sent, so the previous name stays on the server.
		if( ! WSCCommon.IsNullOrWhiteSpace(input) && _strPrevDeckName != input)
		{
			StartCoroutine( saveDeckName(input) );
		}
	}

	/// <summary>
	/// A save started while another is still in flight is dropped, not queued.
	/// </summary>
	bool bRunSaveDeckName = false;

	public IEnumerator saveDeckName(string input)
	{
		if(bRunSaveDeckName) yield break;
		bRunSaveDeckName = true;

		yield return WebApiManager.Request<SetDeckName> (new SetDeckName () {
			DeckId = this.OwnDeckId,
			DeckName = input
		} , true,true);

		// The label is updated only after the request yields back.
		_ipDeckName.text = input;
		_txtDeckName.text = input;

		bRunSaveDeckName = false;

		yield break;
	}


}
