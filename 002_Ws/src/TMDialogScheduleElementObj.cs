/*
 * Builds one day of the schedule dialog. Its title and mode marker come from the entry under key
 * 1, and it adds one period row for each entry in the day's dictionary. The period template is
 * switched on while it is cloned and off afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TMDialogScheduleElementObj : MonoBehaviour
{
	public Text textTitle;
	public GameObject objPeriod;
	public GameObject objQualifiers;
	public GameObject objFinal;
	public CanvasGroup canvasGroup;

	public TMDialogScheduleElementObj() {
	}

	public void Init( Dictionary<uint, TMDataManager.Schedule> schedule )
	{
		this.canvasGroup.alpha = 0.0f;

		this.objPeriod.SetActive( true );

		// Needs an entry under key 1, or the dictionary indexer throws. A qualifiers day puts its
		// day number into the text from TXT_TM__00193, a finals day uses the fixed text
		// TXT_TM__00182, and any other mode blanks the title and hides both markers.
		switch ( schedule[ 1 ].mode )
		{
			case TMDataManager.MODE.QUALIFIERS:
				this.textTitle.text = string.Format( Ws.TextResources.GetText( "TXT_TM__00193" ), schedule[ 1 ].day );
				this.objQualifiers.SetActive( true );
				this.objFinal.SetActive( false );
				break;
			case TMDataManager.MODE.FINALS:
				this.textTitle.text = Ws.TextResources.GetText( "TXT_TM__00182" );
				this.objQualifiers.SetActive( false );
				this.objFinal.SetActive( true );
				break;
			default:
				this.textTitle.text = string.Empty;
				this.objQualifiers.SetActive( false );
				this.objFinal.SetActive( false );
				break;
		}

		// Rows are added in the dictionary's enumeration order, and each clone's Init fills in
		// that period's dates and status.
		foreach ( KeyValuePair<uint, TMDataManager.Schedule> data in schedule )
		{
			GameObject obj = GameObject.Instantiate( this.objPeriod, this.gameObject.transform, false );
			TMDialogScheduleElementPeriodObj scheduleElement = obj.GetComponent<TMDialogScheduleElementPeriodObj>();
			scheduleElement.Init( data.Value );
		}

		this.objPeriod.SetActive( false );
		this.canvasGroup.alpha = 1.0f;
	}
}
