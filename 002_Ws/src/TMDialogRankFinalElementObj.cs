/*
 * One row of a final ranking list. Init shows the rank (or localized text when the rank is 0), the
 * name and EP, and waits for the emblem sprite to load. It lights the row through
 * tweenManagerLight when userId is the current user, and can keep the values hidden until
 * SetActiveValues is called. OnClickButton passes a completion action to the callback given to
 * Init and blocks further clicks until that action is called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.TextureLoader;

public class TMDialogRankFinalElementObj : MonoBehaviour
{
	/// <summary>
	/// Receives a completion action; the button is only re-enabled once that action is invoked.
	/// </summary>
	System.Action<System.Action> _callback;

	public Text textName;
	public Text textRank;
	public Text textEP;
	public Image imageEmblem;
	public TweenManager tweenManagerLight;

	bool _isClick = false;

	public IEnumerator Init(ulong userId,string name,uint emblemId,uint rank,uint ep,System.Action<System.Action> callback , bool isUnknown = false)
	{
		gameObject.GetComponent<CanvasGroup>().alpha = 0;

		// A rank of 0 is shown as localized text instead of a number.
		textRank.text = rank>0?rank.ToString():Ws.TextResources.GetText("TXT_TM__00147");
		textName.text = name.ToString();
		textEP.text = ep.ToString();
		_callback = callback;
		yield return StartCoroutine(SetEmblem(emblemId));
		gameObject.GetComponent<CanvasGroup>().alpha = 1;

		if( tweenManagerLight != null && userId == Ws.WorkData.Work.User.UserId )
		{
			tweenManagerLight.Run (true);
		}

		// Each value object needs its own CanvasGroup; SetActiveValues sets all four back to alpha
		// 1.
		if(isUnknown == true)
		{
			textRank.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0;
			textName.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0;
			textEP.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0;
			imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0;
		}
	}

	public void SetActiveValues()
	{
		textRank.transform.gameObject.GetComponent<CanvasGroup>().alpha = 1;
		textName.transform.gameObject.GetComponent<CanvasGroup>().alpha = 1;
		textEP.transform.gameObject.GetComponent<CanvasGroup>().alpha = 1;
		imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 1;
	}

	public IEnumerator SetEmblem(uint emblemId)
	{
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		EmblemAgent.ExecSprite((tex) => {
			loadTexture = tex;
			isLoadEnd = true;
		}, emblemId,false);
		yield return new WaitWhile (() => {
			return (isLoadEnd == false);
		});
		imageEmblem.sprite = loadTexture;
	}

	public void OnClickButton()
	{
		// _isClick and turning off repeat in ButtonAction keep a second tap from running the
		// callback again while one is still pending.
		if( _isClick == false )
		{
			_isClick = true;
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat( false );
			USnd.AudioManager.Play (SoundManager.SE_OK , -1f);
			StartCoroutine(StartCallback());
		}
	}

	IEnumerator StartCallback()
	{
		bool flagEnd = false;
		// The callback may finish later; the coroutine polls flagEnd every frame and resets the
		// click state only after the callback has signalled.
		_callback(() => {
			flagEnd = true;
		});
		yield return new WaitWhile (() => {
			return flagEnd == false;
		});
		_isClick = false;
		gameObject.GetComponent<ButtonAction>().SetEnableRepeat (true);
	}
}
