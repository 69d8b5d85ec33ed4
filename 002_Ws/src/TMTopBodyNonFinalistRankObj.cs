/*
 * Rank panel for non-finalists. It fills a fixed set of row elements from
 * TMDataManager.cacheRankFinal, fetching the ranking from the server when that cache is missing or
 * stale. A "more" button opens the full finals-ranking dialog. Init must run before any click,
 * because it sets _leader.
 */
using System.Collections;
using UnityEngine;

public class TMTopBodyNonFinalistRankObj : TMObj, System.IDisposable
{
	public TMTopBodyNonFinalistRankElementObj[] elements = null;
	public GameObject elementNon = null;
	public ButtonAction buttonActionMore = null;

	private TransitionLeader _leader;
	private bool _isClickButton = false;

	public IEnumerator Init()
	{
		_leader = gameObject.GetComponentInParent<TransitionLeader>();

		// The cache is refreshed when it is absent or when its age in seconds reaches
		// RankAndReplayListCacheSec. The request uses the first entry of GetListDayFinal.
		if (TMDataManager.cacheRankFinal == null
			|| (TMDataManager.cacheRankFinal != null && (Ws.WTTime.GetNowJST() - TMDataManager.cacheRankFinal.lastUpdate).TotalSeconds >= Ws.WorkData.Work.Mode.Tm.RankAndReplayListCacheSec ))
		{
			yield return TMApiManager.GetInstance().GetRanking(TMDataManager.GetListDayFinal()[0], delegate (Ws.WorkData.Result.Mode.Tm.GetRanking.GetRankingWork res)
			{
				TMDataManager.cacheRankFinal = new TMDataManager.CacheRanking()
				{
					users = res.RankingUsers,
					lastUpdate = Ws.WTTime.GetNowJST()
				};
			});
		}

		if (TMDataManager.cacheRankFinal.users.Count > 0)
		{
			int index = 0;
			foreach (Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork rankingUser in TMDataManager.cacheRankFinal.users)
			{
				// Users beyond the number of row elements are not shown.
				if (elements.Length <= index)
				{
					break;
				}

				elements[index].Init(rankingUser.User.TeamName, rankingUser.User.EmblemId, rankingUser.TmRank, rankingUser.TotalEpHiScore);

				index++;
			}

			// For example, with 3 elements and 2 users, elements[2] is hidden.
			if (index < elements.Length)
			{
				for (int i = index; i < elements.Length; i++)
				{
					elements[i].transform.gameObject.SetActive(false);
				}
			}

			elementNon.SetActive(false);
			buttonActionMore.SetEnableRepeat(true);
		}
		else
		{
			// With no users, every row is hidden, the empty-state object is shown and the more
			// button is disabled.
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i].transform.gameObject.SetActive(false);
			}
			elementNon.SetActive(true);
			buttonActionMore.SetEnableRepeat(false);
		}
	}

	public void OnClickButtonMore()
	{
		// _isClickButton and the leader's disabled input block repeat taps until DispRankFinal
		// sees the dialog finish loading and then close.
		if (!_isClickButton)
		{
			_isClickButton = true;
			_leader.SetInteractable(false);
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			StartCoroutine(DispRankFinal());
		}
	}

	private IEnumerator DispRankFinal()
	{
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialogTMRankFinal(true);
		yield return new WaitWhile(() => { return (SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsLoading() == true); });
		yield return new WaitWhile(() => { return (SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogRankFinal) == true); });
		_isClickButton = false;
		_leader.SetInteractable(true);
	}

	public void Dispose()
	{
	}
}
