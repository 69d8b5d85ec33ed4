/*
 * A dialog that lists the finals rank rewards. Init makes sure the title, element and explanation
 * templates have a CanvasGroup and hides them. OpenPreProcess clears the old content and
 * re-activates the templates so clones start active. OpenPostProcess clones a title, an
 * explanation and one element per reward entry into content. It waits for all their coroutines and
 * then hides the templates. OK and the back key both play a sound and close the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TMDialogRewardListObj : TMDialogBaseObj
{
	public GameObject elementTitle;
	public GameObject elementElement;
	public GameObject elementExplain;
	public GameObject content;


	public TMDialogRewardListObj()
	{
	}

	public override IEnumerator Init()
	{
		yield return base.Init();
		// Later steps and the element and title Init coroutines set CanvasGroup alpha, so each
		// template must carry one before it is cloned.
		if ( this.elementTitle.GetComponent<CanvasGroup>() == null )
		{
			this.elementTitle.AddComponent<CanvasGroup>();
		}
		if ( this.elementElement.GetComponent<CanvasGroup>() == null )
		{
			this.elementElement.AddComponent<CanvasGroup>();
		}
		if ( this.elementExplain.GetComponent<CanvasGroup>() == null )
		{
			this.elementExplain.AddComponent<CanvasGroup>();
		}

		this.elementTitle.GetComponent<CanvasGroup>().alpha = 0.0f;
		this.elementElement.GetComponent<CanvasGroup>().alpha = 0.0f;
		this.elementExplain.GetComponent<CanvasGroup>().alpha = 0.0f;
	}

	public override void OpenPreProcess()
	{
		base.OpenPreProcess();

		// Walks backwards because DestroyImmediate removes a child at once, which would shift the
		// indices of the children after it.
		for ( int i = this.content.transform.childCount - 1; i >= 0; i-- )
		{
			DestroyImmediate( this.content.transform.GetChild( i ).gameObject );
		}
		// Clones copy the template's active state and alpha, so templates are made active but
		// invisible. Each clone's own Init or code raises its alpha later.
		this.elementTitle.GetComponent<CanvasGroup>().alpha = 0.0f;
		this.elementElement.GetComponent<CanvasGroup>().alpha = 0.0f;
		this.elementExplain.GetComponent<CanvasGroup>().alpha = 0.0f;

		this.elementTitle.SetActive( true );
		this.elementElement.SetActive( true );
		this.elementExplain.SetActive( true );
	}

	public override IEnumerator OpenPostProcess()
	{
		yield return base.OpenPostProcess();

		List<Coroutine> coroutineList = new List<Coroutine>();
		GameObject go = null;
		List<TMDataManager.RewardInfo> rewardInfoList = null;
		TMDialogRewardListTitleObj title = null;
		TMDialogRewardListElementObj element = null;

		go = GameObject.Instantiate( this.elementTitle, this.content.transform, false );
		title = go.GetComponent<TMDialogRewardListTitleObj>();
		title.Set( TMDialogRewardListTitleObj.TYPE.FINALS_RANK );
		coroutineList.Add( this.StartCoroutine( title.Init() ) );

		// The explanation has no Init of its own, so its clone is made visible here straight away.
		go = GameObject.Instantiate( this.elementExplain, this.content.transform, false );
		go.GetComponent<CanvasGroup>().alpha = 1.0f;

		rewardInfoList = TMDataManager.GetRewardFinalsRank();
		if ( rewardInfoList.Count > 0 )
		{
			foreach ( TMDataManager.RewardInfo rewardInfo in rewardInfoList )
			{
				go = GameObject.Instantiate( this.elementElement, this.content.transform, false );
				element = go.GetComponent<TMDialogRewardListElementObj>();
				element.Set( rewardInfo );
				// Every element's Init runs on this dialog at the same time; the loop below waits
				// until all of them have finished.
				coroutineList.Add( this.StartCoroutine( element.Init() ) );
			}
		}
		foreach ( Coroutine coroutine in coroutineList )
		{
			yield return coroutine;
		}

		// The templates are hidden only after all clones have been created and filled.
		this.elementTitle.SetActive( false );
		this.elementElement.SetActive( false );
		this.elementExplain.SetActive( false );
	}

	public void OnClickOK()
	{
		USnd.AudioManager.Play( Ws.SoundManager.SE_OK, -1 );
		this.StartCoroutine( this.Close( true ) );
	}

	protected override void OnBackKey()
	{
		this.OnClickOK();
	}
}
