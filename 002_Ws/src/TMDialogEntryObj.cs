/*
 * Shows an entry dialog with a yes/no notice choice. The localized labels are applied in Init, and
 * the choice is set to YES each time Init runs. Each option is drawn as a pair of On and Off
 * objects, and tapping an option's Off object selects it and swaps the visible pair. The OK button
 * and the back key close the dialog, and the current choice is exposed through GetNoticeState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogEntryObj : TMDialogBaseObj
{
	public GameObject buttonYesOn = null;
	public GameObject buttonYesOff = null;
	public GameObject buttonNoOn = null;
	public GameObject buttonNoOff = null;
	public GameObject TXT_TM__00019 = null;
	public GameObject TXT_TM__00031 = null;
	public GameObject TXT_TM__00017 = null;
	public GameObject TXT_TM__00071 = null;
	public GameObject TXT_TM__00106 = null;
	public GameObject TXT_TM__00026 = null;
	public GameObject TXT_TM__00024 = null;
	public GameObject TXT_TM__00126 = null;
	public GameObject TXT_TM__00124 = null;
	public GameObject TXT_TM__00010 = null;
	public GameObject TXT_TM__00009 = null;
	public GameObject TXT_TM__00137 = null;
	
	/// <summary>
	/// The TXT_TM__00026 and TXT_TM__00024 entries each write their text into two objects, the
	/// second being the 01xx-numbered field.
	/// </summary>
	private TextInfo.List _textInfoList
	{
		set { }
		get
		{
			if (_TextInfoList == null)
			{
				_TextInfoList = new TextInfo.List()
				{
					dic = new Dictionary<string, TextInfo.Replace>()
					{
						{ "TXT_TM__00019", new TextInfo.Replace(){	id = "TXT_TM__00019", obj = TXT_TM__00019} },
						{ "TXT_TM__00031", new TextInfo.Replace(){	id = "TXT_TM__00031", obj = TXT_TM__00031} },
						{ "TXT_TM__00017", new TextInfo.Replace(){	id = "TXT_TM__00017", obj = TXT_TM__00017} },
						{ "TXT_TM__00071", new TextInfo.Replace(){	id = "TXT_TM__00071", obj = TXT_TM__00071} },
						{ "TXT_TM__00106", new TextInfo.Replace(){	id = "TXT_TM__00106", obj = TXT_TM__00106} },
						{ "TXT_TM__00026", new TextInfo.Replace(){	id = "TXT_TM__00026", objList = new GameObject[]{ TXT_TM__00026, TXT_TM__00126 }} },
						{ "TXT_TM__00024", new TextInfo.Replace(){	id = "TXT_TM__00024", objList = new GameObject[]{ TXT_TM__00024, TXT_TM__00124 }} },
						{ "TXT_TM__00010", new TextInfo.Replace(){	id = "TXT_TM__00010", obj = TXT_TM__00010 } },
						{ "TXT_TM__00009", new TextInfo.Replace(){	id = "TXT_TM__00009", obj = TXT_TM__00009 } },
						{ "TXT_TM__00137", new TextInfo.Replace(){	id = "TXT_TM__00137", obj = TXT_TM__00137 } },
					}
				};
			}
			return _TextInfoList;
		}
	}
	private TextInfo.List _TextInfoList;

	public enum NOTICE_STATE
	{
		NONE,
		YES,
		NO,
	}
	/// <summary>
	/// Only YES or NO is assigned in this class. NONE is never set here.
	/// </summary>
	private NOTICE_STATE _state;

	public override IEnumerator Init()
	{
		_textInfoList.Set();

		_state = NOTICE_STATE.YES;
		// Called right after the default is set, so the buttons match YES before the base dialog
		// initializes.
		UpdateNoticeButton();

		yield return StartCoroutine(base.Init());
	}

	public void OnClickYesOffButton()
	{
		_state = NOTICE_STATE.YES;
		UpdateNoticeButton();
	}
	public void OnClickNoOffButton()
	{
		_state = NOTICE_STATE.NO;
		UpdateNoticeButton();
	}
	/// <summary>
	/// Exactly one On object and the opposite Off object are visible for YES or NO. With NONE, the
	/// current activation is left unchanged.
	/// </summary>
	private void UpdateNoticeButton()
	{
		switch (_state)
		{
			case NOTICE_STATE.YES:
				buttonYesOn.SetActive(true);
				buttonYesOff.SetActive(false);
				buttonNoOn.SetActive(false);
				buttonNoOff.SetActive(true);
				break;
			case NOTICE_STATE.NO:
				buttonYesOn.SetActive(false);
				buttonYesOff.SetActive(true);
				buttonNoOn.SetActive(true);
				buttonNoOff.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Closing does not change _state, so GetNoticeState still reports the last selection after the
	/// dialog closes.
	/// </summary>
	public void OnClickOK()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		StartCoroutine(Close(true));
	}

	public NOTICE_STATE GetNoticeState()
	{
		return _state;
	}
	
	protected override void OnBackKey()
	{
		OnClickOK();
	}
}
