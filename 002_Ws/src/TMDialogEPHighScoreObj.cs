/*
 * Fills a dialog of episode high scores. It shows up to three score slots and their total, with
 * the source chosen by the tournament server state. It also shows the best-score record, the next
 * reward threshold with its icon, and a button that moves to the reward scene. OpenPreProcess
 * fills the scores and hides the reward and border panels with alpha 0. OpenPostProcess then loads
 * and reveals the reward panel, except when the tournament is in pre-open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogEPHighScoreObj : TMDialogBaseObj
{
	public GameObject TXT_1st = null;
	public GameObject TXT_2nd = null;
	public GameObject TXT_3rd = null;
	public GameObject TXT_Total = null;
	public GameObject TXT_TM__00132 = null;
	public GameObject TXT_TM__00121 = null;
	public GameObject TXT_TM__01121 = null;
	public GameObject TXT_TM__00017 = null;
	public GameObject TXT_TM__00167 = null;
	public GameObject TXT_TM__00168 = null;
	public GameObject TXT_TM__00091 = null;
	public GameObject TXT_TM__00169 = null;
	public GameObject TXT_TM__00063 = null;
	public GameObject TXT_RECORD = null;
	public GameObject TXT_NEXT_REWARD_EP = null;
	public GameObject TXT_NEXT_REWARD_NUM = null;
	public GameObject TXT_BORDER_USER_NAME = null;
	public GameObject TXT_BORDER_USER_EP = null;
	public GameObject iconRewardObj = null;
	public GameObject iconBorderUserEmblemObj = null;
	public GameObject recordObj = null;
	public GameObject rewardObj = null;
	public GameObject borderObj = null;
	public GameObject rewardButtonObj = null;

	/// <summary>
	/// Keys are lookup names and id is the text that is fetched, so the TXT_TM__00132 entry
	/// displays text TXT_TM__00221. The TXT_TM__00121 entry writes one text into two objects.
	/// </summary>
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
						{ "TXT_TM__00132", new TextInfo.Replace(){id = "TXT_TM__00221", obj = TXT_TM__00132} },
						{ "TXT_TM__00121", new TextInfo.Replace(){id = "TXT_TM__00121", objList = new GameObject[]{ TXT_TM__00121, TXT_TM__01121 }} },
						{ "TXT_TM__00017", new TextInfo.Replace(){id = "TXT_TM__00017", obj = TXT_TM__00017 } },
						{ "TXT_TM__00167", new TextInfo.Replace(){id = "TXT_TM__00167", obj = TXT_TM__00167} },
						{ "TXT_TM__00168", new TextInfo.Replace(){id = "TXT_TM__00168", obj = TXT_TM__00168} },
						{ "TXT_TM__00091", new TextInfo.Replace(){id = "TXT_TM__00091", obj = TXT_TM__00091} },
						{ "TXT_TM__00169", new TextInfo.Replace(){id = "TXT_TM__00169", obj = TXT_TM__00169} },
						{ "TXT_TM__00063", new TextInfo.Replace(){id = "TXT_TM__00063", obj = TXT_TM__00063} },
					}
				};
			}
			return _TextInfoList;
		}
	}
	private TextInfo.List _TextInfoList;

	private bool _isClickButtonReward = false;

	public override IEnumerator Init()
	{
		// Texts are applied before base initialization runs.
		_textInfoList.Set();
		yield return StartCoroutine(base.Init());
	}

	public void UpdateScore()
	{
		// i counts entries so that only the first three, in enumeration order, reach the slots.
		// Every entry is added to totalScore. For example, entries 10, 20, 30 and 40 show 10, 20
		// and 30 with a total of 100.
		int i = 1;
		uint totalScore = 0;
		// Slots start at 0, so any state or condition below that supplies no scores leaves zeros
		// and a total of 0.
		TXT_1st.GetComponent<Text>().text = (0).ToString();
		TXT_2nd.GetComponent<Text>().text = (0).ToString();
		TXT_3rd.GetComponent<Text>().text = (0).ToString();

		{
			// The record is the sum of all best episode high scores and does not depend on the
			// server state.
			uint bestEpHighScore = 0;
			foreach (var item in TMDataManager.work.User.BestEpHiScores)
			{
				bestEpHighScore += item.Value;
			}
			TXT_RECORD.GetComponent<Text>().text = bestEpHighScore.ToString();
		}
		

		switch (TMDataManager.GetStateServer())
		{
			// Before qualifiers begin, nothing is filled and the zeros remain.
			case TMDataManager.STATE.QUALIFIERS_BEFORE:			//予選プレ進行中
				break;
			case TMDataManager.STATE.QUALIFIERS_PERIOD:         //予選進行中
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:	//Distribution+ -> Dariy+
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:   	//Collecting -> Dariy+ -> Distribution+
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT: //Dariy+ -> Distribution+
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:       //Collecting -> Distribution- -> Finalistecting
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:	//Dariy+ -> Distribution- -> Finalistecting
				{
					foreach (var item in TMDataManager.work.User.EpHiScores)
					{
						switch (i)
						{
							case 1:
								TXT_1st.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 2:
								TXT_2nd.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 3:
								TXT_3rd.GetComponent<Text>().text = item.Value.ToString();
								break;
						}
						totalScore += item.Value;
						++i;
					}
				}
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:	//Dariy- -> Distribution+
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:	//Dariy- -> Distribution- -> Finalistecting
				// The previous day's result is used only if it exists and belongs to the day just
				// before the current one. For example, with Day 5 it needs LastDailyResult.Day 4,
				// otherwise the slots stay at 0.
				if (TMDataManager.work.LastDailyResult.Exists() && TMDataManager.work.LastDailyResult.Day == TMDataManager.work.Day - 1)
				{
					foreach (var item in TMDataManager.work.LastDailyResult.EpHiScores)
					{
						switch (i)
						{
							case 1:
								TXT_1st.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 2:
								TXT_2nd.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 3:
								TXT_3rd.GetComponent<Text>().text = item.Value.ToString();
								break;
						}
						totalScore += item.Value;
						++i;
					}
				}
				break;
			case TMDataManager.STATE.FINALS_PERIOD:             //決勝ステルス
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:	//Distribution- -> Dariy-
			case 	TMDataManager.STATE.FINALS_COLLECTING:				//Finalistecting -> Dariy-
				// During finals, current scores are shown only to finalists. Other users see
				// zeros.
				if (TMDataManager.work.User.IsFinalist)
				{
					foreach (var item in TMDataManager.work.User.EpHiScores)
					{
						switch (i)
						{
							case 1:
								TXT_1st.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 2:
								TXT_2nd.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 3:
								TXT_3rd.GetComponent<Text>().text = item.Value.ToString();
								break;
						}
						totalScore += item.Value;
						++i;
					}
				}
				break;
			case TMDataManager.STATE.FINALS_END:                //決勝終了
				// After the finals, the last daily result is shown only if its day equals the
				// schedule length, that is, the final scheduled day.
				if (TMDataManager.work.LastDailyResult.Exists() && TMDataManager.work.LastDailyResult.Day == TMDataManager.schedule.Count)
				{
					foreach (var item in TMDataManager.work.LastDailyResult.EpHiScores)
					{
						switch (i)
						{
							case 1:
								TXT_1st.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 2:
								TXT_2nd.GetComponent<Text>().text = item.Value.ToString();
								break;
							case 3:
								TXT_3rd.GetComponent<Text>().text = item.Value.ToString();
								break;
						}
						totalScore += item.Value;
						++i;
					}
				}
				break;
		}

		TXT_Total.GetComponent<Text>().text = totalScore.ToString();
	}

	public override void OpenPreProcess()
	{
		UpdateScore();
		// Alpha 0 keeps both panels invisible until OpenPostProcess or UpdateBorderUser fills them
		// and sets alpha back to 1.
		rewardObj.GetComponent<CanvasGroup>().alpha = 0.0f;
		borderObj.GetComponent<CanvasGroup>().alpha = 0.0f;

		if (TMDataManager.work.IsPreOpen)
		{
			rewardObj.SetActive(false);
			recordObj.SetActive(false);
		}
		else
		{
			// The reward panel is activated only when a next reward tier exists. Its contents are
			// filled later in UpdateEpHighScoreReward.
			rewardObj.SetActive(GetNextReward() != null);
			recordObj.SetActive(true);
		}
		borderObj.SetActive(false);

		base.OpenPreProcess();

		// Reset after base processing so that each opening allows one reward button press.
		_isClickButtonReward = false;
	}
	public override IEnumerator OpenPostProcess()
	{
		if (!TMDataManager.work.IsPreOpen)
		{
			yield return UpdateEpHighScoreReward();
		}
		yield return base.OpenPostProcess();
	}

	/// <summary>
	/// Recomputes the record, then fills the next tier's threshold and the count of its first item.
	/// It waits for the icon coroutine's callback before making the panel visible with alpha 1.
	/// </summary>
	private IEnumerator UpdateEpHighScoreReward()
	{
		rewardObj.GetComponent<CanvasGroup>().alpha = 0.0f;

		//生存中のEpisodeHighScoreの合計を算出
		uint bestEpHighScore = 0;
		foreach (var item in TMDataManager.work.User.BestEpHiScores)
		{
			bestEpHighScore += item.Value;
		}
		TXT_RECORD.GetComponent<Text>().text = bestEpHighScore.ToString();

		TMDataManager.RewardInfo reward = GetNextReward();
		if (reward != null)
		{
			TXT_NEXT_REWARD_EP.GetComponent<Text>().text = reward.rangeStart.ToString();
			// Only the first item of the tier is displayed.
			TXT_NEXT_REWARD_NUM.GetComponent<Text>().text = "x" + reward.list[0].num.ToString();
			WSCCommon wscCommon = new WSCCommon();
			Sprite sprite = null;
			yield return StartCoroutine(wscCommon.GetRewardIcon(this.gameObject, reward.list[0].category1, reward.list[0].category2, reward.list[0].category3, (Sprite tex) => { sprite = tex; } ));
			iconRewardObj.GetComponent<Image>().sprite = sprite;

			rewardObj.GetComponent<CanvasGroup>().alpha = 1.0f;
			rewardObj.SetActive(true);
		}
		else
		{
			rewardObj.SetActive(false);
		}
	}
	/// <summary>
	/// Returns the first tier in list order whose rangeStart is greater than the summed best
	/// scores. For example, with starts 100, 300 and 600 and a sum of 250, it returns the 300 tier.
	/// With a sum of 600 or more, index stays at Count and the result is null. An empty list also
	/// gives null.
	/// </summary>
	private TMDataManager.RewardInfo GetNextReward()
	{
		TMDataManager.RewardInfo rewardInfo = null;
		var list = TMDataManager.GetRewardEPHighScore();

		//生存中のEpisodeHighScoreの合計を算出
		uint bestEpHighScore = 0;
		foreach (var item in TMDataManager.work.User.BestEpHiScores)
		{
			bestEpHighScore += item.Value;
		}

		if (list.Count > 0)
		{
			int index = list.Count;
			for (int i = 0; i < list.Count; ++i)
			{
				if (bestEpHighScore < list[i].rangeStart)
				{
					index = i;
					break;
				}
			}

			if (index < list.Count)
			{
				rewardInfo = list[index];
			}
		}
		return rewardInfo;
	}

	/// <summary>
	/// Shows the finalist border user's name, score and emblem when that data exists, otherwise it
	/// deactivates the panel. The emblem load reports through a callback that also sets isLoadEnd,
	/// and the coroutine waits for it.
	/// </summary>
	private IEnumerator UpdateBorderUser()
	{
		borderObj.GetComponent<CanvasGroup>().alpha = 0.0f;
		if (TMDataManager.work.FinalistBorder.Exists())
		{
			TXT_BORDER_USER_NAME.GetComponent<Text>().text = TMDataManager.work.FinalistBorder.UserTeamName;
			TXT_BORDER_USER_EP.GetComponent<Text>().text = TMDataManager.work.FinalistBorder.EpHiScore.ToString();

			Sprite sprite = null;
			bool isLoadEnd = false;
			Ws.TextureLoader.EmblemAgent.ExecSprite((Sprite tex) =>
			{
				sprite = tex;
				isLoadEnd = true;
			},
				TMDataManager.work.FinalistBorder.EmblemId);
			yield return new WaitWhile(() => { return !isLoadEnd; });
			iconBorderUserEmblemObj.GetComponent<Image>().sprite = sprite;
			borderObj.GetComponent<CanvasGroup>().alpha = 1.0f;
			borderObj.SetActive(true);
		}
		else
		{
			borderObj.SetActive(false);
		}
	}

	public void OnClickOK()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		StartCoroutine(Close(true));
	}
	public void OnClickReward()
	{
		// The flag blocks repeat taps until the next OpenPreProcess. Pre-open blocks navigation
		// entirely. Before the scene request, the button's repeat is disabled and the reward page
		// is set to EP.
		if (!_isClickButtonReward && !TMDataManager.work.IsPreOpen)
		{
			_isClickButtonReward = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			rewardButtonObj.GetComponent<ButtonAction>().SetEnableRepeat(false);
			TMDataManager.pageReward = TMDataManager.PAGE_REWARD.EP;
			Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "TMReward");
		}
	}

	/// <summary>
	/// The back key behaves exactly like OK.
	/// </summary>
	protected override void OnBackKey()
	{
		OnClickOK();
	}
}
