/*
 * Shows the qualifiers ranking by day, with one toggle tab per day. OpenPreProcess finds the last
 * qualifier day in the schedule, labels, enables or hides the tabs, and clears old rows;
 * OpenPostProcess then loads day 1 while _isSetUp is true. A tab change stops the load it started
 * before and begins UpdateList for the chosen day. UpdateList refreshes that day's entry in the
 * shared cacheRankQualifiers when it is missing or stale, builds a row per user and fills the
 * separate border row.
 */
using System.Collections;
using System.Collections.Generic;
using Ws.WorkData.Result.Mode.Tm.GetRanking;
using UnityEngine;
using UnityEngine.UI;
using USnd;
using Ws;
using Work = Ws.WorkData.Work;

public class TMDialogRankQualifiersObj : TMDialogBaseObj
{
	public ButtonToggle buttonToggle;

	public GameObject content;

	public GameObject element;

	public TMDialogRankQualifiersElementObj elementBorder;

	public GameObject objNonData;

	public GameObject objCollecting;

	/// <summary>
	/// The load started by the latest tab change; the next change stops it before it starts
	/// another.
	/// </summary>
	private Coroutine _corUpdateList;

	/// <summary>
	/// True from OpenPreProcess until the opening load returns; while it is set, tab changes play
	/// no sound, and the opening load drops its result if a tab other than the first is active.
	/// </summary>
	private bool _isSetUp = false;

	private int _lastQualifierDay = 0;

	private List<GameObject> _listElement = new List<GameObject>();

	public override IEnumerator Init()
	{
		yield return StartCoroutine(base.Init());

		element.GetComponent<CanvasGroup>().alpha = 0.0f;
		element.SetActive(false);
	}

	public override void OpenPreProcess()
	{
		_isSetUp = true;

		// Ends as the day of the last QUALIFIERS entry in enumeration order, or 0 when there is
		// none.
		int day = 0;
		foreach (KeyValuePair<uint, Dictionary<uint, TMDataManager.Schedule>> dayDic in TMDataManager.schedule)
		{
			foreach (KeyValuePair<uint, TMDataManager.Schedule> data in dayDic.Value)
			{
				if (data.Value.mode == TMDataManager.MODE.QUALIFIERS)
				{
					day = (int)data.Value.day;
				}
			}
		}

		_lastQualifierDay = day;

		// Tab j shows day j while j is below the last qualifier day, and the final tab always
		// shows that last day; for example, with 5 tabs and day 3, tabs 1 and 2 show days 1 and 2,
		// tabs 3 and 4 are hidden, and tab 5 shows day 3.
		for (int j = 1; j <= this.buttonToggle.datas.Length; j++)
		{
			if (j < day || j == this.buttonToggle.datas.Length)
			{
				var showDay = j < day ? j : day;

				Text[] textArray = this.buttonToggle.datas[j - 1].buttonSwitch.transform.GetComponentsInChildren<Text>(true);
				if (textArray.Length > 0)
				{
					for (int i = 0; i < textArray.Length; i++)
					{
						textArray[i].text = string.Format(TextResources.GetText("TXT_TM__00256"), showDay);
					}
				}

				ButtonAction[] buttonActionArray = this.buttonToggle.datas[j - 1].buttonSwitch.transform.GetComponentsInChildren<ButtonAction>(true);
				if (buttonActionArray.Length > 0)
				{
					for (int i = 0; i < buttonActionArray.Length; i++)
					{
						// A tab is disabled when its day is later than the displayed current day,
						// unless the finals have ended; for example, with display day 2, the tab
						// for day 3 is disabled.
						if (TMDataManager.GetDispDay(TMDataManager.GetStateServer()) < (uint)showDay && TMDataManager.GetStateServer() != TMDataManager.STATE.FINALS_END)
						{
							buttonActionArray[i].SetEnableRepeat(false);
						}
						else
						{
							buttonActionArray[i].SetEnableRepeat(true);
						}
					}
				}
			}
			else
			{
				this.buttonToggle.datas[j - 1].buttonSwitch.transform.gameObject.SetActive(false);
			}
		}


		if (_listElement.Count > 0)
		{
			foreach (GameObject go in _listElement)
			{
				DestroyImmediate(go);
			}
			_listElement.Clear();
		}

		this.buttonToggle.ChangeButton(0);
		this.elementBorder.Reset();

		objNonData.SetActive(false);
		objCollecting.SetActive(false);

		base.OpenPreProcess();
	}

	public override IEnumerator OpenPostProcess()
	{
		yield return base.OpenPostProcess();

		// Day 1 is loaded directly, which matches tab index 0.
		yield return this.UpdateList(1);

		_isSetUp = false;
	}

	public void OnClickButtonToggle()
	{
		if (_isSetUp == false)
		{
			AudioManager.Play(SoundManager.SE_SWITCH);
		}

		this.elementBorder.Reset();

		int index = this.buttonToggle.GetIndexActive();
		// The tab index is zero-based and days are one-based.
		// The final tab shows the last qualifier day, as labeled in OpenPreProcess.
		uint day = (uint)Mathf.Min(index + 1, _lastQualifierDay);

		if (_listElement.Count > 0)
		{
			foreach (GameObject go in _listElement)
			{
				DestroyImmediate(go);
			}
			_listElement.Clear();
		}

		// Only a load started by a tab change is stopped here; the opening load is not stored,
		// which is why UpdateList checks _isSetUp itself.
		if (_corUpdateList != null)
		{
			StopCoroutine(_corUpdateList);
		}

		objNonData.SetActive(false);
		objCollecting.SetActive(false);

		// No load is started while the dialog object is inactive, because Unity cannot start a
		// coroutine on an inactive object.
		if (gameObject.activeInHierarchy == true)
		{
			_corUpdateList = StartCoroutine(UpdateList(day));
		}
	}

	private IEnumerator UpdateList(uint day)
	{
		bool isCollectiong = false;

		switch (TMDataManager.GetStateServer())
		{
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
				isCollectiong = true;
				break;
		}

		// The collecting notice replaces the list only for the day in progress (work.Day) while
		// qualifiers are being collected; other days still load.
		if (isCollectiong &&
			day == TMDataManager.work.Day)
		{
			objCollecting.SetActive(true);
		}
		else
		{
			// The template is made active but transparent, so the clones start active and hidden
			// until they are all revealed at the end.
			element.GetComponent<CanvasGroup>().alpha = 0.0f;
			element.SetActive(true);

			this.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			objNonData.SetActive(false);

			yield return UpdateCache(day);

			// The opening's first load adds nothing once a tab change has started another load.
			if (_isSetUp && this.buttonToggle.GetIndexActive() != 0)
			{
				yield break;
			}

			// A day that is still not in the cache after UpdateCache shows the no-data notice.
			if (TMDataManager.cacheRankQualifiers.ContainsKey(day))
			{
				if (TMDataManager.cacheRankQualifiers[day].users != null && TMDataManager.cacheRankQualifiers[day].users.Count > 0)
				{
					int rank = 0;
					foreach (RankingUserWork user in TMDataManager.cacheRankQualifiers[day].users)
					{
						GameObject go = Instantiate(element, this.content.transform, false);
						TMDialogRankQualifiersElementObj comp = go.GetComponent<TMDialogRankQualifiersElementObj>();

						StartCoroutine(comp.Init(user.User.UserId, user.User.TeamName, user.User.EmblemId, user.TmRank, user.TotalEpHiScore));

						_listElement.Add(go);
						rank++;
					}
				}
				else
				{
					objNonData.SetActive(true);
				}

				// The border row is filled separately from the list; without a border user, it
				// goes back to its placeholders.
				if (TMDataManager.cacheRankQualifiers[day].userBorder != null)
				{
					StartCoroutine(elementBorder.Init(
						TMDataManager.cacheRankQualifiers[day].userBorder.User.UserId,
						TMDataManager.cacheRankQualifiers[day].userBorder.User.TeamName,
						TMDataManager.cacheRankQualifiers[day].userBorder.User.EmblemId,
						TMDataManager.cacheRankQualifiers[day].userBorder.TmRank,
						TMDataManager.cacheRankQualifiers[day].userBorder.TotalEpHiScore)
					);
				}
				else
				{
					elementBorder.Reset();
				}
			}
			else
			{
				objNonData.SetActive(true);
			}

			if (_listElement.Count > 0)
			{
				foreach (GameObject go in _listElement)
				{
					go.GetComponent<CanvasGroup>().alpha = 1.0f;
				}
			}

			element.SetActive(false);
		}
	}

	private IEnumerator UpdateCache(uint day)
	{
		// An entry is fetched when the day is missing or its entry is at least
		// RankAndReplayListCacheSec seconds old; the callback replaces that day's entry and stores
		// the border user only when it exists.
		if (TMDataManager.cacheRankQualifiers.ContainsKey(day) == false ||
			(TMDataManager.cacheRankQualifiers.ContainsKey(day) && (WTTime.GetNowJST() - TMDataManager.cacheRankQualifiers[day].lastUpdate).TotalSeconds >= Work.Mode.Tm.RankAndReplayListCacheSec))
		{
			yield return TMApiManager.GetInstance().GetRanking(day, (GetRankingWork res) => {
				TMDataManager.cacheRankQualifiers[day] = new TMDataManager.CacheRanking();
				TMDataManager.cacheRankQualifiers[day].users = res.RankingUsers;
				TMDataManager.cacheRankQualifiers[day].userBorder = res.BorderUser.Exists() ? res.BorderUser : null;
				TMDataManager.cacheRankQualifiers[day].lastUpdate = WTTime.GetNowJST();
			});
		}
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
