/*
 * Replay panel for non-finalists: it shows the top user's replay and opens the replay-list dialog.
 * A replay can be started in MatchScene from either the panel or the dialog path.
 * TMDataManager.cacheWatch is the shared state here: it holds the fetched lists and also the
 * chosen replayId that PlayReplay reads.
 */
using System.Collections;
using UnityEngine;

public class TMTopBodyNonFinalistWatchObj : TMObj, System.IDisposable
{
	public TMDialogWatchElementObj element = null;
	public GameObject elementNon = null;
	public ButtonAction buttonActionPlay = null;
	public ButtonAction buttonActionMore = null;

	private bool _isClickButton = false;
	private TransitionLeader _leader;

	public IEnumerator Init()
	{
		_leader = gameObject.GetComponentInParent<TransitionLeader>();

		// A refresh happens when there is no cache, or when the stored replayId is 0 and the cache
		// is at least RankAndReplayListCacheSec seconds old. A nonzero stored replayId keeps the
		// old cache. A fresh cache starts with replayId 0.
		if (TMDataManager.cacheWatch == null
			|| (TMDataManager.cacheWatch != null && TMDataManager.cacheWatch.replayId == 0uL && (Ws.WTTime.GetNowJST() - TMDataManager.cacheWatch.lastUpdate).TotalSeconds >= Ws.WorkData.Work.Mode.Tm.RankAndReplayListCacheSec ))
		{
			yield return TMApiManager.GetInstance().GetReplaySummaryList(delegate (Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.GetReplaySummaryListWork res)
			{
				TMDataManager.cacheWatch = new TMDataManager.CacheWatch()
				{
					listTop = res.BestEpReplaySummaryList,
					listLatest = res.NewReplaySummaryList,
					topUser = res.TopUserReplay,
					lastUpdate = Ws.WTTime.GetNowJST(),
					replayId = 0
				};
			});
		}

		// The top replay is shown only when it exists with a nonzero MatchReplayId. Otherwise the
		// empty-state object is shown and both buttons are disabled.
		if (TMDataManager.cacheWatch.topUser != null && TMDataManager.cacheWatch.topUser.MatchReplayId > 0uL)
		{
			yield return element.Init(TMDataManager.cacheWatch.topUser, delegate ()
			{
				OnClickButtonReplay(TMDataManager.cacheWatch.topUser.MatchReplayId);
			});
			elementNon.SetActive(false);
			buttonActionPlay.SetEnableRepeat(true);
			buttonActionMore.SetEnableRepeat(true);
		}
		else
		{
			elementNon.SetActive(true);
			element.transform.gameObject.SetActive(false);
			buttonActionPlay.SetEnableRepeat(false);
			buttonActionMore.SetEnableRepeat(false);
		}
	}

	public void OnClickButtonReplay(ulong replayId)
	{
		if (!_isClickButton)
		{
			_isClickButton = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_MATCH_START);
			_leader.SetInteractable(false);
			// Stored in the shared cache because PlayReplay reads the id from there.
			TMDataManager.cacheWatch.replayId = replayId;
			// Neither _isClickButton nor the leader's input is restored on this path, which ends
			// in a request for MatchScene.
			StartCoroutine(PlayReplay());
		}
	}

	private IEnumerator PlayReplay()
	{
		// Plays only when a nonzero id is stored: it awaits ReplayWatch, sets a tournament match
		// carrying that replay id and requests MatchScene.
		if (TMDataManager.cacheWatch.replayId > 0uL)
		{
			yield return TMApiManager.GetInstance().ReplayWatch(TMDataManager.cacheWatch.replayId);
			MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.TOURNAMENT, 0u, TMDataManager.cacheWatch.replayId, 0u);
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "MatchScene");
		}
	}

	public void OnClickButtonMore()
	{
		if (!_isClickButton)
		{
			_isClickButton = true;
			_leader.SetInteractable(false);
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			StartCoroutine(DispWatch());
		}
	}

	private IEnumerator DispWatch()
	{
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialogTMWatch(true);
		yield return new WaitWhile(() => { return (SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsLoading() == true); });
		yield return new WaitWhile(() => { return (SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogWatch) == true); });
		// After the dialog closes, a nonzero cacheWatch.replayId starts the replay. With 0,
		// nothing plays and input is restored.
		yield return PlayReplay();
		_isClickButton = false;
		_leader.SetInteractable(true);
	}

	public void Dispose()
	{
	}
}
