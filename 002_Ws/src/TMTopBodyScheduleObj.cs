/*
 * Shows the tournament schedule panel: the day number, a phase marker for qualifiers, finals or
 * end, a period status line, one slot per period of the current day, and a countdown. UpdateObj
 * reads the server state, calls GetNewInfo when it differs from the state seen at the end of the
 * previous pass, then refreshes those four parts from that single state. Init prepares the text
 * table, runs one UpdateObj and then starts UpdateObjLoop. A schedule button opens the schedule
 * dialog behind its own click guard.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static Ws.TextInfo;

public class TMTopBodyScheduleObj : TMObj, System.IDisposable
{
	public GameObject restTimeObj;
	public GameObject objStateQualifiers;
	public GameObject objStateFinal;
	public GameObject objStateEnd;

	public Text textDayValue;
	public Text textPeriodStatus;

	/// <summary>
	/// Period slots indexed by period number minus one; the default empty array shows no periods.
	/// </summary>
	public TMTopBodyScheduleElementObj [] elements = new TMTopBodyScheduleElementObj [0];

	/// <summary>
	/// Built lazily on first read with six text ids; the setter discards assignments, so the same
	/// table is always returned.
	/// </summary>
	private List _TextInfoList;
	private List _textInfoList
	{
		get
		{
			if (_TextInfoList == null)
			{
				_TextInfoList = new Ws.TextInfo.List
				{
					dic = new System.Collections.Generic.Dictionary<string, Ws.TextInfo.Replace>
					{
						{ "TXT_TM__00183", new Ws.TextInfo.Replace {id = "TXT_TM__00183"}},
						{ "TXT_TM__00298", new Ws.TextInfo.Replace {id = "TXT_TM__00298"}},
						{ "TXT_TM__00287", new Ws.TextInfo.Replace {id = "TXT_TM__00287"}},
						{ "TXT_TM__00108", new Ws.TextInfo.Replace {id = "TXT_TM__00108"}},
						{ "TXT_TM__00218", new Ws.TextInfo.Replace {id = "TXT_TM__00218"}},
						{ "TXT_TM__00219", new Ws.TextInfo.Replace {id = "TXT_TM__00219"}},
					}
				};
			}
			return _TextInfoList;
		}
		set
		{
		}
	}

	TMDataManager.STATE _state;
	/// <summary>
	/// State at the end of the previous UpdateObj; it starts at the enum's default value, so the
	/// first pass fetches new info unless the server state equals that default.
	/// </summary>
	TMDataManager.STATE _statePrev;

	RestTime _restTime;

	public IEnumerator Init()
	{
		// Must come before the first UpdateObj, since SetTextPeriod reads .str from this table.
		_textInfoList.Set ();
		
		yield return StartCoroutine (UpdateObj ());

		StartCoroutine(UpdateObjLoop ());
	}
	
	public override IEnumerator UpdateObj ()
	{
		_state = TMDataManager.GetStateServer ();
		if (IsScheduleChange ())
		{
			//スケジュールが更新された
			yield return TMApiManager.GetInstance().GetNewInfo();
		}

		SetTextDays ();
		
		SetTextPeriod ();
		
		SetPeriodList ();

		SetRestTime ();

		// Read again rather than copied from _state, so a state change that happens during
		// GetNewInfo counts as already seen on the next pass.
		_statePrev = TMDataManager.GetStateServer ();
	}

	bool IsScheduleChange ()
	{
		bool result = false;
		if (_state != _statePrev)
		{
			result = true;
		}
		return result;
	}

	void SetTextDays ()
	{
		uint dispDay = TMDataManager.GetDispDay (_state);
		// A display day of 0 is shown as "-".
		textDayValue.text = 0 < dispDay ? dispDay.ToString () : "-";

		// At most one of the three phase objects ends up active; states not listed hide all three.
		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:
			case TMDataManager.STATE.QUALIFIERS_PERIOD:
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				TMDataManager.SetActive (ref objStateQualifiers, true);
				TMDataManager.SetActive (ref objStateFinal, false);
				TMDataManager.SetActive (ref objStateEnd, false);
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
			case TMDataManager.STATE.FINALS_PERIOD:
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
			case TMDataManager.STATE.FINALS_COLLECTING:
				TMDataManager.SetActive (ref objStateQualifiers, false);
				TMDataManager.SetActive (ref objStateFinal, true);
				TMDataManager.SetActive (ref objStateEnd, false);
				break;
			case TMDataManager.STATE.FINALS_END:
				TMDataManager.SetActive (ref objStateQualifiers, false);
				TMDataManager.SetActive (ref objStateFinal, false);
				TMDataManager.SetActive (ref objStateEnd, true);
				break;
			default:
				TMDataManager.SetActive (ref objStateQualifiers, false);
				TMDataManager.SetActive (ref objStateFinal, false);
				TMDataManager.SetActive (ref objStateEnd, false);
				break;
		}
	}

	void SetTextPeriod ()
	{
		uint dispDay = TMDataManager.GetDispDay (_state);

		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
				// The placeholder takes the current period number, or the display day for the eve
				// states; the text id depends on whether a period is running, between periods or
				// collecting.
				textPeriodStatus.text = string.Format (_textInfoList.dic ["TXT_TM__00298"].str, TMDataManager.work.Period);
				break;
			case TMDataManager.STATE.QUALIFIERS_PERIOD:
			case TMDataManager.STATE.FINALS_PERIOD:
				textPeriodStatus.text = string.Format (_textInfoList.dic ["TXT_TM__00183"].str, TMDataManager.work.Period);
				break;
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
			case TMDataManager.STATE.FINALS_COLLECTING:
				textPeriodStatus.text = _textInfoList.dic ["TXT_TM__00108"].str;
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
				textPeriodStatus.text = string.Format (_textInfoList.dic ["TXT_TM__00287"].str, dispDay);
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				textPeriodStatus.text = string.Format (_textInfoList.dic ["TXT_TM__00218"].str, dispDay);
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
				textPeriodStatus.text = string.Format (_textInfoList.dic ["TXT_TM__00298"].str, TMDataManager.work.Period);
				break;
			case TMDataManager.STATE.FINALS_END:
				textPeriodStatus.text = _textInfoList.dic ["TXT_TM__00219"].str;
				break;
			default:
				textPeriodStatus.text = string.Empty;
				break;
		}
	}

	void SetPeriodList ()
	{
		uint dispDay = TMDataManager.work.Day;
		System.Collections.Generic.Dictionary <uint, TMDataManager.Schedule> scheduleDay = new System.Collections.Generic.Dictionary<uint, TMDataManager.Schedule> ();

		// Uses the schedule whose key equals work.Day; with no match the empty dictionary leaves
		// every slot hidden.
		foreach (var daySchedule in TMDataManager.schedule)
		{
			if (daySchedule.Key == dispDay)
			{
				scheduleDay = daySchedule.Value;
			}
		}

		for (int i=0; i<elements.Length; i++)
		{
			// All slots are hidden first, so periods absent from the day stay hidden.
			elements[i].Set (false, false);
		}

		bool isCurrent = false;
		foreach (var schedule in scheduleDay)
		{
			isCurrent = false;
			if (_state == TMDataManager.STATE.QUALIFIERS_PERIOD
			    || _state == TMDataManager.STATE.FINALS_PERIOD)
			{
				if (schedule.Key == TMDataManager.work.Period)
				{
					isCurrent = true;
				}
			}
			// Period K fills elements[K-1] and keys above elements.Length are dropped. E.g. 3
			// slots, periods 1 to 4, FINALS_PERIOD with Period 2: slot 1 gets (true, true), slots
			// 0 and 2 get (true, false), period 4 is ignored.
			if (schedule.Key <= elements.Length)
			{
				elements[schedule.Key - 1].Set (true, isCurrent);
			}
		}

		//UpdateObj - List
		for (int i=0; i<elements.Length; i++)
		{
			elements[i].UpdateObj ();
		}
	}

	public void SetRestTime ()
	{
		// MinValue means no target; states not listed in the switch keep it.
		System.DateTime dispDt = new System.DateTime ();
		dispDt = System.DateTime.MinValue;

		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
				dispDt = TMDataManager.work.PeriodStartDt;
				break;
			case TMDataManager.STATE.QUALIFIERS_PERIOD:
			case TMDataManager.STATE.FINALS_PERIOD:
				dispDt = TMDataManager.work.PeriodEndDt;
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				dispDt = TMDataManager.GetDateDayStart (TMDataManager.work.Day);
				break;
		}

		// With no target the object stays visible and shows "---" instead of a countdown.
		if (dispDt == System.DateTime.MinValue)
		{
			TMDataManager.SetActive (ref restTimeObj, true);
			restTimeObj.GetComponentInChildren<Text>().text = "---";
		}
		else
		{
			TMDataManager.SetActive (ref restTimeObj, true);

			// The RestTime component is fetched and started once; later passes only move its end
			// time when the target changes, e.g. from PeriodStartDt to PeriodEndDt as a period
			// begins.
			if (_restTime == null)
			{
				_restTime = restTimeObj.GetComponent<RestTime> ();

				_restTime.SetDateEnd (dispDt);
				_restTime.StartTimer ();
			}

			if (_restTime.GetDateEnd () != dispDt)
			{
				_restTime.ChangeDateEnd (dispDt, true);
			}
		}
	}

	#region EVENT

	/// <summary>
	/// Guard used only by this class's schedule button; no button is disabled while it is set.
	/// </summary>
	bool _isClickButtonSchedule;

	public void OnClickButtonSchedule()
	{
		if (_isClickButtonSchedule == false)
		{
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);
			_isClickButtonSchedule = true;

			StartCoroutine (DispSchedule ());
		}
	}

	IEnumerator DispSchedule ()
	{
		Ws.DialogManager.Instance.ShowDialogTMSchedule (true);
		// The guard is released once the schedule dialog is no longer active.
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogSchedule));

		_isClickButtonSchedule = false;
	}

	#endregion

	/// <summary>
	/// Nothing is released here.
	/// </summary>
	public void Dispose()
	{
	}
}
