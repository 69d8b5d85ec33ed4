/*
 * Fills one schedule period row with the period label, the local start and end times, and a
 * status. The row whose day and period match the server's current period is lit and its light
 * tween runs. Any other row stays unlit, and it is masked with a status text when that period is
 * already over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ws;

public class TMDialogScheduleElementPeriodObj : MonoBehaviour
{
	public Text textPeriod;
	public Text textDate;
	public Text textStatus;
	public GameObject objLight;
	public TweenManager tweenManagerLight;
	public GameObject objMask;

	public TMDialogScheduleElementPeriodObj() {
	}

	public void Init( TMDataManager.Schedule schedule )
	{
		Dictionary<TMDataManager.RECENT, TMDataManager.Schedule> recent = TMDataManager.GetScheduleRecentServer();

		this.textPeriod.text = string.Format( TextResources.GetText( "TXT_TM__00245" ), schedule.period );

		DateTime start = WTTime.TransLocal( schedule.start );
		// The end time is converted to local time and then passed through WTTime.CorrectDateEnd
		// before it is shown.
		DateTime end = WTTime.CorrectDateEnd( WTTime.TransLocal( schedule.end ) );
		// Pads every field to two digits: a start at 5 March 9:00 shows as "03/05 09:00".
		this.textDate.text = string.Format( "{0:d2}/{1:d2} {2:d2}:{3:d2} - {4:d2}/{5:d2} {6:d2}:{7:d2}",
				start.Month, start.Day, start.Hour, start.Minute,
				end.Month, end.Day, end.Hour, end.Minute );

		// The recent dictionary must contain a NOW key, or its indexer throws. A null NOW entry
		// means no row is highlighted.
		if ( recent[TMDataManager.RECENT.NOW] != null &&
			recent[TMDataManager.RECENT.NOW].day == schedule.day &&
			recent[TMDataManager.RECENT.NOW].period == schedule.period )
		{
			this.objLight.SetActive( true );
			// The tween is started only when it is idle and stopped only when it is moving, so
			// repeated Init calls never restart it.
			if ( this.tweenManagerLight.bMoving == false )
			{
				this.tweenManagerLight.Run( true );
			}
			this.objMask.SetActive( false );
			this.textStatus.text = Ws.TextResources.GetText( "TXT_TM__00244" );
		}
		else
		{
			this.objLight.SetActive( false );

			if ( this.tweenManagerLight.bMoving == true )
			{
				this.tweenManagerLight.Stop();
			}
			TMDataManager.STATE state = TMDataManager.GetStateServer();

			// A row is masked when the finals are over, when its day is earlier, or when its
			// period is earlier on the same day. With work.Day 2 and Period 3, day 1 and day 2
			// period 1 are masked, but day 2 period 4 is not. A Period of 0 masks every row of the
			// current day.
			if ( state == TMDataManager.STATE.FINALS_END ||
				schedule.day < TMDataManager.work.Day ||
				( schedule.day == TMDataManager.work.Day &&
				 	schedule.period < TMDataManager.work.Period ) ||
				( schedule.day == TMDataManager.work.Day &&
				 	TMDataManager.work.Period == 0 ) )
			{
				this.objMask.SetActive( true );
				this.textStatus.text = TextResources.GetText( "TXT_TM__00074" );
			}
			else
			{
				this.objMask.SetActive( false );
				this.textStatus.text = string.Empty;
			}
		}
	}
}
