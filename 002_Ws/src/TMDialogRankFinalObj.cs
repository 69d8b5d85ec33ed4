/*
 * Shows the finals ranking dialog: the user's total EP, then one row per ranked user, where each
 * row can open a support window for that user. OpenPreProcess fills in the total EP.
 * OpenPostProcess refreshes the shared TMDataManager.cacheRankFinal when it is missing or stale,
 * clears the old rows and starts UpdateObj to build new rows from that cache. _elementList keeps
 * the rows that were built, so they can be destroyed or hidden later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData.Result.Mode.Tm.GetRanking;
using Ws.TextureLoader;
using static CSDEF;
using USnd;
using Work = Ws.WorkData.Work;

public class TMDialogRankFinalObj : TMDialogBaseObj
{
	public GameObject element;
	public GameObject content;
	public Text textTotalEP;
	public GameObject objCollecting;
	public GameObject objNonData;

	/// <summary>
	/// Rows cloned from element for the current list; ClearObj destroys them and OnClickOK makes
	/// them transparent.
	/// </summary>
	private List<GameObject> _elementList = new List<GameObject>();

	public override IEnumerator Init()
	{
		// The template is active but invisible while the dialog sets up, and is made inactive
		// again at the end of Init.
		element.GetComponent<CanvasGroup>().alpha = 0.0f;
		element.SetActive(true);

		yield return StartCoroutine(SetDialogSupport());
		yield return StartCoroutine(base.Init());

		objCollecting.SetActive(false);
		objNonData.SetActive(false);

		element.SetActive(false);
	}

	public override void OpenPreProcess()
	{
		element.SetActive(true);

		if (TMDataManager.work.User.IsFinalist == true)
		{
			// Stays 0 for any server state not listed below, so a finalist in such a state sees 0
			// rather than dashes.
			long totalEP = 0;

			switch (TMDataManager.GetStateServer())
			{
				case TMDataManager.STATE.FINALS_PERIOD:
				case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
				case TMDataManager.STATE.FINALS_COLLECTING:
					// The total is the sum of each entry's Value; for example, high scores of 120,
					// 80 and 50 give 250.
					totalEP = TMDataManager.work.User.EpHiScores.Sum(ep => ep.Value);
					break;

				case TMDataManager.STATE.FINALS_END:
					// After the finals end, the total comes from the last daily result only when
					// that result exists and its Day equals the first entry of GetListDayFinal;
					// otherwise 0 is shown.
					if (TMDataManager.work.LastDailyResult.Exists() &&
						TMDataManager.work.User.IsFinalist &&
						TMDataManager.work.LastDailyResult.Day == TMDataManager.GetListDayFinal()[0])
					{
						totalEP = TMDataManager.work.LastDailyResult.EpHiScores.Sum(ep => ep.Value);
					}
					break;
			}

			textTotalEP.text = totalEP.ToString();
		}
		else
		{
			textTotalEP.text = "---";
		}
	}

	public override IEnumerator OpenPostProcess()
	{
		// A new fetch happens when no finals ranking is cached or the cache is at least
		// RankAndReplayListCacheSec seconds old in JST time; for example, with a 60-second limit,
		// a cache made 75 seconds ago is replaced.
		if (TMDataManager.cacheRankFinal == null ||
			(TMDataManager.cacheRankFinal != null && (WTTime.GetNowJST() - TMDataManager.cacheRankFinal.lastUpdate).TotalSeconds >= Work.Mode.Tm.RankAndReplayListCacheSec))
		{
			// The cache is only written inside this callback, which replaces the whole object with
			// the returned users and the fetch time.
			yield return TMApiManager.GetInstance().GetRanking(TMDataManager.GetListDayFinal()[0], (GetRankingWork res) => {
				TMDataManager.cacheRankFinal = new TMDataManager.CacheRanking();
				TMDataManager.cacheRankFinal.users = res.RankingUsers;
				TMDataManager.cacheRankFinal.lastUpdate = WTTime.GetNowJST();
			});
		}

		// The old rows must be gone before new ones are cloned; UpdateObj is not awaited, so this
		// coroutine can end before the rows finish their setup.
		yield return StartCoroutine(ClearObj());
		StartCoroutine(UpdateObj());
	}

	public void OnClickOK()
	{
		AudioManager.Play(SoundManager.SE_OK);

		StartCoroutine(Close(true));

		// The close starts first; the rows stay in _elementList, transparent, until the next
		// ClearObj destroys them.
		if (_elementList.Count > 0)
		{
			foreach (GameObject go in _elementList)
			{
				go.GetComponent<CanvasGroup>().alpha = 0.0f;
			}
		}
	}

	protected override void OnBackKey()
	{
		OnClickOK();
	}

	private IEnumerator ClearObj()
	{
		if (_elementList.Count > 0)
		{
			foreach (GameObject go in _elementList)
			{
				DestroyImmediate(go);
			}
			_elementList.Clear();

			// Waits until content reports no children before any new row is cloned.
			yield return new WaitWhile(() => content.transform.childCount > 0);
		}
	}

	private IEnumerator UpdateObj()
	{
		objCollecting.SetActive(false);
		objNonData.SetActive(false);

		// During any collecting state, only the collecting notice is shown and the cache is not
		// read.
		switch (TMDataManager.GetStateServer())
		{
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
			case TMDataManager.STATE.FINALS_COLLECTING:		// ファイナリスト集計開始からリザルトダイアログを開けるようになるまで
			{
				objCollecting.SetActive(true);
			}
			break;

			default:
			{
				if (TMDataManager.cacheRankFinal.users.Count > 0)
				{
					foreach (RankingUserWork user in TMDataManager.cacheRankFinal.users)
					{
						// The clone starts active because OpenPreProcess activated the template,
						// and Instantiate copies the active state.
						GameObject go = Instantiate(element, content.transform, false);

						// Besides the user's data, each row gets a callback that opens the support
						// window for that user and passes on the row's own completion action.
						StartCoroutine(go.GetComponent<TMDialogRankFinalElementObj>().Init(user.User.UserId, user.User.TeamName, user.User.EmblemId, user.TmRank, user.TotalEpHiScore,
																							(System.Action callback) => {
					 			StartCoroutine(OpenSupportWindow(user.User.UserId, callback));
					 		},
					 		false));

						_elementList.Add(go);
					}
				}
				else
				{
					objNonData.SetActive(true);
				}

				element.SetActive(false);
			}
			break;
		}
		yield return 0;
	}

	/// <summary>
	/// Runs the checks in order: no ranked users, the user's own id, a listed SupportUserIds entry,
	/// then a Users entry in SUPPORT or BOTH state. Each failed check clears canSupport; the first
	/// one that fires shows an OK-only notice and waits while the dialog manager is active.
	/// callback runs on every path, including when the supporter window never opens.
	/// </summary>
	public IEnumerator OpenSupportWindow(ulong userId, System.Action callback)
	{
		List<Ws.WorkData.Common.OtherUserWork> otherUserWorkList = new List<Ws.WorkData.Common.OtherUserWork>();
		bool canSupport = true;

		// サポート候補が存在しない
		if (TMDataManager.cacheRankFinal.users.Count <= 0)
		{
			canSupport = false;
		}

		// A copy of the default options marked as a tournament, shared by every notice below.
		MessageDialog.Option ctOption = new MessageDialog.Option(MessageDialog.Option.Default);
		ctOption.isTournament = true;

		// 自分自身
		if (userId == Work.User.UserId)
		{
			canSupport = false;
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
				TextResources.GetText("TXT_TM__00149"),
				DialogManager.TemplateType.OkOnly,
				TextResources.GetText("TXT_SL__00020"),
				null, 0, 0,
				DialogManager.SizeType.Default, 
				null,
				null, ctOption,
				null,
				null
			);

			yield return new WaitWhile(()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
		}

		if (canSupport)
		{
			// サポート済みか
			if (Work.Mode.Supporter.SupportUserIds.Count > 0)
			{
				foreach (Ws.WorkData.Common.UlongValueWork support in Work.Mode.Supporter.SupportUserIds)
				{
					if (support.Value == userId)
					{
						canSupport = false;

						SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
							TextResources.GetText("TXT_TM__00150"),
							DialogManager.TemplateType.OkOnly,
							TextResources.GetText("TXT_SL__00020"),
							null, 0, 0,
							DialogManager.SizeType.Default, 
							null,
							null, ctOption,
							null,
							null
						);

						yield return new WaitWhile(()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
						break;
					}
				}
			}
		}

		if (canSupport)
		{
			// サポート済みか
			if (Work.Mode.Supporter.Users.Count > 0)
			{
				foreach (Ws.WorkData.Common.OtherUserWork support in Work.Mode.Supporter.Users)
				{
					if (support.UserId == userId)
					{
						// A matching entry in Users blocks support only when its state is SUPPORT
						// or BOTH; any other state lets the flow continue.
						if (support.SupporterState == USER.SUPPORTER_STATE.SUPPORT ||
							support.SupporterState == USER.SUPPORTER_STATE.BOTH)
						{
							canSupport = false;

							SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
								TextResources.GetText("TXT_TM__00150"),
								DialogManager.TemplateType.OkOnly,
								TextResources.GetText("TXT_SL__00020"),
								null, 0, 0,
								DialogManager.SizeType.Default, 
								null,
								null, ctOption,
								null,
								null
							);

							yield return new WaitWhile(()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
							break;
						}
					}
				}
			}
		}

		if (canSupport)
		{
			// リストから対象データを取得
			foreach (RankingUserWork user in TMDataManager.cacheRankFinal.users)
			{
				if (user.User.UserId == userId)
				{
					otherUserWorkList.Add(user.User);
					break;
				}
			}

			// If the id is not in the cached ranking, no window opens, but callback still runs.
			if (otherUserWorkList.Count > 0)
			{
				dispSupporterWindow(otherUserWorkList);
				// The wait lasts until the supporter window is no longer active in the hierarchy.
				yield return new WaitWhile(()=> { return _supporterWindowObj.activeInHierarchy == true; });
			}
		}

		callback();
	}
}
