using UnityEngine;
using System.Collections;
using Ws;
using Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList;

/// <summary>
/// Replay dialog: the tournament's top-EP replays and latest replays, one row each. A row's play
/// button leaves its replay id in TMDataManager.cacheWatch and closes the dialog, and the caller
/// plays it; the close button leaves 0 there, so nothing is played.
/// </summary>
public class TMDialogWatchObj : TMDialogBaseObj
{
	public TMDialogWatchElementObj element;
	public GameObject contentTop;
	public GameObject contentLatest;

	private bool _isClickButton = false;

	public override IEnumerator OpenPostProcess()
	{
		// Fetched when missing or expired, as the top screen's replay panel does; a picked replay
		// id keeps the cache.
		if (TMDataManager.cacheWatch == null
			|| (TMDataManager.cacheWatch.replayId == 0uL && (Ws.WTTime.GetNowJST() - TMDataManager.cacheWatch.lastUpdate).TotalSeconds >= Ws.WorkData.Work.Mode.Tm.RankAndReplayListCacheSec))
		{
			yield return TMApiManager.GetInstance().GetReplaySummaryList(delegate (GetReplaySummaryListWork res)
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

		SetList(TMDataManager.cacheWatch.listTop, contentTop);
		SetList(TMDataManager.cacheWatch.listLatest, contentLatest);

		yield return base.OpenPostProcess();
	}

	private void SetList(Ws.WorkData.WorkNodeDic<ReplaySummaryWork> list, GameObject content)
	{
		foreach (ReplaySummaryWork replay in list)
		{
			ulong replayId = replay.MatchReplayId;
			// The row template is saved hidden in the prefab; each row is a shown copy of it.
			GameObject obj = Instantiate(element.gameObject, content.transform, false);
			obj.SetActive(true);
			StartCoroutine(obj.GetComponent<TMDialogWatchElementObj>().Init(replay, () => OnClickButtonPlay(replayId)));
		}
	}

	private void OnClickButtonPlay(ulong replayId)
	{
		if (!_isClickButton)
		{
			_isClickButton = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			TMDataManager.cacheWatch.replayId = replayId;
			StartCoroutine(Close(true));
		}
	}

	public void OnClickClose()
	{
		if (!_isClickButton)
		{
			_isClickButton = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			TMDataManager.cacheWatch.replayId = 0;
			StartCoroutine(Close(true));
		}
	}

	protected override void OnBackKey()
	{
		OnClickClose();
	}
}
