/*
 * Fills one row of a qualifiers ranking. Init writes the name, rank and EP, runs the highlight
 * tween for the current user's row and finishes once the emblem sprite has loaded. Reset puts back
 * placeholder text and stops a moving highlight, so the same row, such as the border row, can be
 * reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.TextureLoader;
using Work = Ws.WorkData.Work;

public class TMDialogRankQualifiersElementObj : MonoBehaviour
{
	public Text textName;

	public Text textRank;

	public Text textEP;

	public Image imageEmblem;

	public TweenManager tweenManagerLight;

	/// <summary>
	/// Kept so that OnDestroy can stop an emblem load that is still running.
	/// </summary>
	private Coroutine _corSetEmblem;

	public IEnumerator Init(ulong userId, string name, uint emblemId, uint rank, uint ep)
	{
		this.textName.text = name;
		this.textRank.text = rank.ToString();
		this.textEP.text = ep.ToString();

		if (userId == Work.User.UserId)
		{
			this.tweenManagerLight.Run();
		}

		_corSetEmblem = StartCoroutine(SetEmblem(emblemId));
		yield return _corSetEmblem;
	}

	private IEnumerator SetEmblem(uint emblemId)
	{
		imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;

		Sprite loadTexture = null;
		bool isLoadEnd = false;

		EmblemAgent.ExecSprite((tex) =>
		{
			loadTexture = tex;
			isLoadEnd = true;
		}, emblemId);

		// EmblemAgent answers through a callback, and the flag turns that into a wait; if no
		// sprite comes back, the emblem stays transparent.
		yield return new WaitWhile(() => !isLoadEnd);

		if (loadTexture != null)
		{
			imageEmblem.sprite = loadTexture;
			imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
		}
	}

	public void Reset()
	{
		imageEmblem.transform.gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
		textName.text = "---";
		textRank.text = "---";
		textEP.text = "0";

		if (tweenManagerLight.bMoving == true)
		{
			tweenManagerLight.Run();
			tweenManagerLight.Stop();
		}
	}

	private void OnDestroy()
	{
		if (_corSetEmblem != null)
		{
			StopCoroutine(_corSetEmblem);
		}
	}
}
