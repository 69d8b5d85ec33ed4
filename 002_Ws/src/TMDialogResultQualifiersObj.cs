/*
 * Builds the qualifiers result dialog with one row per day from GetListDayQualifiers, recreated at
 * each opening. OpenPreProcess destroys the previous rows, and OpenPostProcess clones the template
 * for each day. Each day's EP and rank come from its fixed result, from the user's live data if it
 * is the current day, or are zero otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData.Common;
using USnd;

public class TMDialogResultQualifiersObj : TMDialogBaseObj
{
	public GameObject content;
	public GameObject element;

	private List<GameObject> _listElement = new List<GameObject>();

	public override IEnumerator Init()
	{
		yield return StartCoroutine(base.Init());

		element.GetComponent<CanvasGroup>().alpha = 0.0f;
		element.SetActive(false);
	}

	public override void OpenPreProcess()
	{
		if (_listElement.Count > 0)
		{
			foreach (GameObject go in _listElement)
			{
				DestroyImmediate(go);
			}
			_listElement.Clear();
		}

		base.OpenPreProcess();
	}

	public override IEnumerator OpenPostProcess()
	{
		element.GetComponent<CanvasGroup>().alpha = 0.0f;
		element.SetActive(true);

		var listDay = TMDataManager.GetListDayQualifiers();
		var statusState = TMDataManager.GetStateServer();

		foreach (uint day in listDay)
		{
			GameObject go = Instantiate(element, this.content.transform.transform, false);
			var tweenManagerLight = go.GetComponent<TMDialogResultQualifiersElementObj>();

			// A fixed result is used for any day other than the current day; it is marked as
			// finalist when its day is the one the user qualified for the finals on.
			if (TMDataManager.work.FixedDailyResults.ContainsKey(day) &&
				day != TMDataManager.work.Day)
			{
				tweenManagerLight.Init(day, (uint)TMDataManager.work.FixedDailyResults[day].EpHiScores.Sum(ep => ep.Value),
									   TMDataManager.work.FixedDailyResults[day].Rank,
									   (day == TMDataManager.work.User.QualifiedFinalsDay ? true : false));
			}
			else if (day == TMDataManager.work.Day)
			{
				// On the current day, while any collecting state is active, rank 0 and no finalist
				// mark are passed, so the rank shows as dashes.
				if (statusState == TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS ||
					statusState == TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS ||
					statusState == TMDataManager.STATE.FINALS_COLLECTING)
				{
					tweenManagerLight.Init(day, (uint)TMDataManager.work.User.EpHiScores.Sum(ep => ep.Value), 0, false);
				}
				else
				{
					tweenManagerLight.Init(day, (uint)TMDataManager.work.User.EpHiScores.Sum(ep => ep.Value),
										   TMDataManager.work.User.Rank,
										   (day == TMDataManager.work.User.QualifiedFinalsDay ? true : false));
				}
			}
			else
			{
				// Days without data get 0 EP and rank 0; the row itself decides whether a 0 EP
				// shows as a number or as dashes.
				tweenManagerLight.Init(day, 0, 0, false);
			}

			_listElement.Add(go);
		}

		// The rows were cloned transparent from the template and are revealed together.
		foreach (GameObject go in _listElement)
		{
			go.GetComponent<CanvasGroup>().alpha = 1.0f;
		}

		element.SetActive(false);

		yield return base.OpenPostProcess();
	}

	public void OnClickOK()
	{
		AudioManager.Play(SoundManager.SE_OK);

		StartCoroutine(Close(true));
	}

	protected override void OnBackKey()
	{
		OnClickOK();
	}
}
