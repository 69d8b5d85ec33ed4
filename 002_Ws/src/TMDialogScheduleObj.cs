/*
 * A scrollable schedule dialog. Each time it opens, it destroys the day elements it made the last
 * time and resets the scroll. It then builds one element per day of TMDataManager.schedule, one
 * frame at a time. Finally it scrolls so that the day to display is at the top, while the viewport
 * stays hidden until the layout is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Ws;

public class TMDialogScheduleObj : TMDialogBaseObj
{
	public GameObject objContent;
	public GameObject objViewPort;
	public GameObject objElement;
	
	/// <summary>
	/// Tracks the clones this dialog made, so the next open can destroy exactly those and leave the
	/// template alone.
	/// </summary>
	List<GameObject> _listElement = new List<GameObject>();

	public TMDialogScheduleObj() {
	}

	public override IEnumerator Init()
	{
		yield return base.Init();

		this.objElement.GetComponent<CanvasGroup>().alpha = 0.0f;
	}

	public override void OpenPreProcess()
	{
		if ( this._listElement.Count > 0 )
		{
			foreach ( GameObject ListElement in this._listElement )
			{
				GameObject.DestroyImmediate( ListElement );
			}
			this._listElement.Clear();
		}

		this.objContent.GetComponent<RectTransform>().anchoredPosition = 
			new Vector2( 0.0f, 0.0f );
		
		base.OpenPreProcess();
	}

	public override IEnumerator OpenPostProcess()
	{
		this.objContent.GetComponent<RectTransform>().anchoredPosition = 
			new Vector2( this.objContent.GetComponent<RectTransform>().anchoredPosition.x, 0.0f );
	
		this.objViewPort.GetComponent<CanvasGroup>().alpha = 0.0f;
		// The template is active while it is cloned so the clones start active, and it is switched
		// off again after the loop.
		this.objElement.SetActive( true );

		foreach( KeyValuePair<uint, Dictionary<uint, TMDataManager.Schedule>> scheduleDay in TMDataManager.schedule )
		{
			// Each clone is filled while it sits under the viewport and is then moved into the
			// content, which arranges the clones into a vertical layout.
			GameObject go = GameObject.Instantiate( this.objElement, this.objViewPort.transform, false );
			TMDialogScheduleElementObj element = go.GetComponent<TMDialogScheduleElementObj>();
			element.Init( scheduleDay.Value );

			go.transform.SetParent( this.objContent.transform );
			this._listElement.Add( go );

			// Yields once per day, so the rows are spread over several frames instead of all being
			// built in one frame.
			yield return null;
		}
		yield return null;

		TMDataManager.STATE state = TMDataManager.GetStateServer();
		// After the finals, the first final day is used instead of GetDispDay's day; that list
		// must have at least one entry.
		uint day = TMDataManager.GetDispDay( state );
		if ( state == TMDataManager.STATE.FINALS_END )
		{
			day = TMDataManager.GetListDayFinal()[0];
		}

		float anchoredPosY = 0.0f;
		// Adds the height plus the layout spacing of each day before the target, so the target row
		// ends up at the top. With day 3, rows 200 high and spacing 10, the offset is 2 × 210 =
		// 420. If day is 0, day - 1 wraps to uint.MaxValue and every row's height is added.
		for ( uint i = 0 ; i < this._listElement.Count ; i++ )
		{
			if ( i < day - 1 )
			{
				anchoredPosY += this._listElement[(int)i].GetComponent<RectTransform>().sizeDelta.y;
				anchoredPosY += this.objContent.GetComponent<VerticalLayoutGroup>().spacing;
			}
			else
			{
				break;
			}
		}

		this.objContent.GetComponent<RectTransform>().anchoredPosition = 
			new Vector2( 0.0f, anchoredPosY );

		this.objElement.SetActive( false );
		this.objViewPort.GetComponent<CanvasGroup>().alpha = 1.0f;

		// The base OpenPostProcess runs last, after the content is built and scrolled.
		yield return base.OpenPostProcess();
	}

	public void OnClickOK()
	{
		USnd.AudioManager.Play( SoundManager.SE_OK, -1 );
		this.StartCoroutine( this.Close( true ) );
	}

	protected override void OnBackKey()
	{
		this.OnClickOK();
	}
}
