/*
 * Runs a matching wait dialog that loads an animation into earthObj during Init. It keeps the
 * cancel button disabled until three seconds have passed after opening. Update adds frame time to
 * _timer once OpenPostProcess has finished and enables the button when the limit is passed. The
 * back key follows the same three-second rule and cancels only once per opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogMatchingObj : TMDialogBaseObj
{
	public GameObject earthObj = null;
	public ButtonAction buttonActionCancel = null;
	public GameObject TXT_TM__00032 = null;
	public GameObject TXT_TM__00107 = null;
	public GameObject TXT_TM__00020 = null;
	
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
						{ "TXT_TM__00032", new TextInfo.Replace(){	id = "TXT_TM__00032", obj = TXT_TM__00032} },
						{ "TXT_TM__00107", new TextInfo.Replace(){	id = "TXT_TM__00107", obj = TXT_TM__00107} },
						{ "TXT_TM__00020", new TextInfo.Replace(){	id = "TXT_TM__00020", obj = TXT_TM__00020} },
					}
				};
			}
			return _TextInfoList;
		}
	}
	private TextInfo.List _TextInfoList;
	
	/// <summary>
	/// Seconds the cancel button and back key stay disabled after opening.
	/// </summary>
	private const float TIME_DISABLE_CANCEL = 3.0f;

	public override IEnumerator Init()
	{
		_textInfoList.Set();

		bool isLoadEarth = false;
		// Init blocks until the animation load callback fires, so the dialog is not initialized
		// before the animation exists.
		LWFLoader.CreateLWF(earthObj.GetComponent<RectTransform>(), MatchDataManager.BUNDLE_PATH_NB, "Match_ani_tour_matching_lwf", "Match_ani_tour_matching_info", 0, null, (int id, LWFObject obj) => { isLoadEarth = true; });
		yield return new WaitWhile(() => !isLoadEarth);

		buttonActionCancel.SetEnableRepeat(false);
		_timer = 0.0f;
		_isUpdateTimer = false;

		yield return StartCoroutine(base.Init());
	}

	public override void OpenPreProcess()
	{
		// Disabled again on every opening, because an earlier opening may have enabled it.
		buttonActionCancel.SetEnableRepeat(false);
		_timer = 0.0f;
		_isClick = false;
		base.OpenPreProcess();
	}
	public override IEnumerator OpenPostProcess()
	{
		yield return base.OpenPostProcess();
		// Counting starts only after the base open processing completes, so the open animation
		// time is not counted.
		_isUpdateTimer = true;
	}

	public void OnClickCancel()
	{
		if (!_isClick)
		{
			_isClick = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
			StartCoroutine(Close(true));
		}
	}

	/// <summary>
	/// Set false only in Init. On later openings it is still true, so counting resumes as soon as
	/// OpenPreProcess resets _timer.
	/// </summary>
	private bool _isUpdateTimer;
	private float _timer;

	//OK터치 체크
	private bool _isClick;

	//毎フレーム更新
	private void Update()
	{
		// The limit check stops accumulation once it is passed, so the enable call happens in a
		// single frame. For example, a step from 2.99 to 3.006 enables the button.
		if (_isUpdateTimer && _timer < TIME_DISABLE_CANCEL)
		{
			_timer += Time.deltaTime;
			if (TIME_DISABLE_CANCEL < _timer)
			{
				buttonActionCancel.SetEnableRepeat(true);
			}
		}
	}
		
	//バックキーを押した時
	protected override void OnBackKey()
	{
		// Uses the same strict comparison as Update, so the back key and the button become usable
		// in the same frame.
		if (!_isClick && TIME_DISABLE_CANCEL < _timer)
		{
			OnClickCancel();
		}
	}
}
