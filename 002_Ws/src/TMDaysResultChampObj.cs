/*
 * Builds and plays the tournament champion reveal. Init returns early and hides the panel unless
 * TMDataManager.NeedsDispChamp allows it. Otherwise it refetches the ranking for the first final
 * day into cacheRankFinal, keeps up to ten users as RankUser records, and works out the player's
 * EP. It then clones one row per user through SetElement, fills the news panel with the first
 * user, and hides everything. PlayAnimation must run after Init: it fades in the backdrop and
 * title, slides the rows in from the bottom up, and shows the news. It then waits for a tap and
 * for OnClickButtonOK, and finally records the display with SaveDispChamp(true).
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData.Result.Mode.Tm.GetRanking;

public class TMDaysResultChampObj : TMObj , IDisposable
{
	public CanvasGroup canvasGroup;
	public CanvasGroup canvasGroupTitle;
	public GameObject element;
	public GameObject content;
	public Image imageBlack;
	public Image imageWhite;
	public GameObject objNews;
	public TweenManager tweenManagerNews;
	public GameObject objTapScreen;
	public GameObject objButtonOK;
	public TMDaysResultChampNewsObj news;
	public Text textEP;

	/// <summary>
	/// Set only by OnClickButtonOK; the last wait in PlayAnimation ends once it is true.
	/// </summary>
	bool _isClickButtonOK;
	bool _isPreOpen;
	/// <summary>
	/// Clones made by SetElement, in the same order as _listRankUser, so index 0 is the champion
	/// row.
	/// </summary>
	private List<GameObject> _listElement = new List<GameObject>();

	/// <summary>
	/// One ranking row; every entry gets the same date from GetDateQualifiersFirst.
	/// </summary>
	private class RankUser
	{
		public uint rank = 0;
		public string teamName = string.Empty;
		public uint emblemId = 0;
		public uint ep = 0;
		public uint countryId = 0;
		public DateTime date = DateTime.MinValue;
	}
	private List<RankUser> _listRankUser = new List<RankUser> ();

	public IEnumerator Init()
	{
		yield return null;

		// Stays "---" unless the player is a finalist whose last daily result is for the first
		// final day.
		string teamEP = "---";

		// データチェック.
		if( TMDataManager.NeedsDispChamp() ==false )
		{
			// 非表示とする.
			gameObject.SetActive(false);
			// Nothing is fetched in this case; PlayAnimation repeats the same check and exits.
			yield break;
		}

		// 優勝結果再取得.
		yield return TMApiManager.GetInstance().GetRanking(TMDataManager.GetListDayFinal()[0] ,(res)=>{
			// The callback replaces the cache with a deep copy of the ranking users and stamps it
			// with the current JST time.
			TMDataManager.cacheRankFinal = new TMDataManager.CacheRanking();
			TMDataManager.cacheRankFinal.users = res.RankingUsers.DeepCopy();
			TMDataManager.cacheRankFinal.lastUpdate = Ws.WTTime.GetNowJST();
		});

		// チャンプユーザ取得
		if( TMDataManager.cacheRankFinal.users.Count > 0 )
		{
			int cnt = 0;
			// Users are taken in cache order and cnt stops the loop at ten, so a ranking of 25
			// keeps only the first 10.
			foreach( RankingUserWork ru in TMDataManager.cacheRankFinal.users)
			{
				_listRankUser.Add(new RankUser(){teamName=ru.User.TeamName,rank=ru.TmRank,emblemId=ru.User.EmblemId,ep=ru.TotalEpHiScore,countryId=ru.User.CountryId,date=TMDataManager.GetDateQualifiersFirst()});
				cnt++;
				if( cnt >= 10 )
				{
					break;
				}
			}
		}

		// プレイヤー成績取得（オートはなし）
		if(TMDataManager.work.LastDailyResult.Exists() == true &&
			TMDataManager.work.User.IsFinalist)
		{
			if( TMDataManager.work.LastDailyResult.Day == TMDataManager.GetListDayFinal()[0] )
			{
				// The EP text is the sum of the day's EpHiScores values; scores of 120, 95 and 80
				// give "295".
				teamEP = TMDataManager.work.LastDailyResult.EpHiScores.Sum(ep=>ep.Value).ToString();
			}
		}

		// プレオープンフラグ
		_isPreOpen = TMDataManager.work.IsPreOpen;

		// 非表示のみ行っておく.
		canvasGroup.alpha = 0;
		// The template is activated at alpha 0 so the clones start active but invisible; it is
		// deactivated again at the end of Init.
		element.GetComponent<CanvasGroup>().alpha = 0;
		element.SetActive(true);
		canvasGroupTitle.alpha = 0;

		this.textEP.text = teamEP;

		// With no users, no rows or news are built, and PlayAnimation skips straight to saving the
		// display flag.
		if( _listRankUser.Count > 0 )
		{
			yield return SetElement();

			yield return news.Init(_listRankUser[0].teamName,_listRankUser[0].countryId, _listRankUser[0].date,_isPreOpen);
		}

		objTapScreen.SetActive(false);
		objButtonOK.SetActive(false);
		// The whole panel starts hidden; PlayAnimation activates it again.
		gameObject.SetActive(false);
		element.SetActive(false);
	}

	IEnumerator SetElement()
	{
		// ランク登録
		if(_listRankUser.Count>0)
		{
			_parallelProcessList.Clear ();

			for( int i=0; i<_listRankUser.Count; i++ )
			{
				GameObject obj = Instantiate(element, content.transform, false);
				_listElement.Add(obj);

				// Each row starts its own coroutine and all of them run together. Only the first
				// row (i == 0) passes isUnknown true, which keeps its values hidden until
				// PlayAnimation calls SetActiveValues.
				_parallelProcessList.Add(StartCoroutine(obj.GetComponent<TMDialogRankFinalElementObj>().Init(0,_listRankUser[i].teamName,_listRankUser[i].emblemId,_listRankUser[i].rank,_listRankUser[i].ep ,null , (i == 0 ? true : false))));

			}

		}
		yield return ParallelPrecess ();

		// 一旦、すべて非表示.
		if(_listElement.Count>0)
		{
			// All rows are reset to alpha 0 so that PlayAnimation can fade each one in on its own
			// schedule.
			foreach(GameObject p in _listElement)
			{
				p.GetComponent<CanvasGroup>().alpha = 0.0f;
			}
		}
	}

	public IEnumerator PlayAnimation()
	{
		if( TMDataManager.NeedsDispChamp() == false )
		{
			yield break;
		}

		if(_listRankUser.Count>0)
		{
			this.gameObject.SetActive(true);

			this.canvasGroup.alpha = 1;

			_parallelProcessList.Clear ();
			// Both fades start together, and all coroutines collected in _parallelProcessList
			// finish before the row slides begin.
			_parallelProcessList.Add(StartCoroutine(SimpleAnimation.AlphaFade( SimpleAnimation.EaseType.linear , this.imageBlack  ,0.5f, 0f, 0.5f,0.0f)));
			_parallelProcessList.Add(StartCoroutine(SimpleAnimation.AlphaFade( SimpleAnimation.EaseType.linear , this.canvasGroupTitle  ,0.5f, 0f, 1f,0.0f)));
			yield return ParallelPrecess ();
			SimpleAnimation.StopSEAll ();
			_parallelProcessList.Clear ();
			int cnt = 1;
			float timeSlideIn = 0.5f;
			// Rows are scheduled from last to first. Each one slides to x = 0 and fades in from
			// timeSlideIn*cnt, then moves down (Count-cnt) row heights from timeSlideIn*(cnt+1).
			// With 10 rows, row 9 (cnt 1) slides at 0.5 s and drops 9 heights over 4.5 s, and row
			// 8 (cnt 2) drops 8 heights over 4 s. As a result, every drop ends together at 5.5 s.
			for( int i=_listElement.Count-1; i>=0; i-- )
			{
				GameObject obj = _listElement[i];
				RectTransform rt = obj.GetComponent<RectTransform>();
				
				_parallelProcessList.Add(StartCoroutine(SimpleAnimation.Move( SimpleAnimation.EaseType.linear , rt , timeSlideIn , new Vector3(rt.localPosition.x,rt.localPosition.y,rt.localPosition.z) , new Vector3(0,rt.localPosition.y , rt.localPosition.z), timeSlideIn*cnt, false, new Dictionary<SimpleAnimation.SE_TIMING, string[]>{ { SimpleAnimation.SE_TIMING.END, new string[]{ Ws.SoundManager.SE_RTG_TYPING01 } } }  )));
				
				_parallelProcessList.Add(StartCoroutine(SimpleAnimation.AlphaFade( SimpleAnimation.EaseType.linear , obj.GetComponent<CanvasGroup>()  ,timeSlideIn, 0f, 1f,timeSlideIn*cnt)));
				_parallelProcessList.Add(StartCoroutine(SimpleAnimation.Move( SimpleAnimation.EaseType.linear , rt , timeSlideIn * (_listElement.Count-cnt) , new Vector3(0,rt.localPosition.y , rt.localPosition.z) , new Vector3(0,rt.localPosition.y - rt.sizeDelta.y * (_listElement.Count-cnt) , rt.localPosition.z), timeSlideIn*(cnt+1), false )));
				
				// The white flash is attached once, on the row where cnt equals Count-1 (index 1).
				// It starts at timeSlideIn*Count + 0.7, which is 5.7 s for 10 rows, just after the
				// drops end.
				if( cnt == _listElement.Count-1)
				{
 					_parallelProcessList.Add(StartCoroutine(SimpleAnimation.AlphaFade( SimpleAnimation.EaseType.linear , this.imageWhite , timeSlideIn, 0f, 1f,timeSlideIn*(cnt+1)+0.7f , false , new Dictionary<SimpleAnimation.SE_TIMING, string[]>{ { SimpleAnimation.SE_TIMING.START, new string[]{ Ws.SoundManager.SE_RTG_RANK_FLASH01 , Ws.SoundManager.SE_RM_WHOOSH01 } } } ) ));
				}
				cnt++;
			}
			yield return ParallelPrecess ();
			SimpleAnimation.StopSEAll ();
			
			tweenManagerNews.Run (true);
			USnd.AudioManager.Play (SoundManager.SE_TM_PAPER02, -1f);
			USnd.AudioManager.Play (SoundManager.SE_GC_ITEM_GET1, -1f);

			// Waits for the news tween to finish, then for another 3 seconds, before offering the
			// tap prompt.
			yield return new WaitWhile (() => {
				return tweenManagerNews.bMoving == true;
			});

			yield return new WaitForSeconds(3f);

			objTapScreen.SetActive(true);

			// Reveals the champion row values that were hidden in SetElement.
			_listElement[0].GetComponent<TMDialogRankFinalElementObj>().SetActiveValues();
			yield return new WaitWhile(() => !(Input.GetMouseButtonDown (0)));

			USnd.AudioManager.Play (SoundManager.SE_OK, -1f);
			yield return SimpleAnimation.AlphaFade( SimpleAnimation.EaseType.linear , objNews.GetComponent<CanvasGroup>()  ,0.2f, 1f, 0f,0.0f);
			SimpleAnimation.StopSEAll ();
			objNews.SetActive(false);

			objButtonOK.SetActive(true);

			yield return new WaitWhile(() => _isClickButtonOK==false);

		}

		// Recorded even when there were no users, so the reveal is treated as shown.
		TMDataManager.SaveDispChamp(true);
		this.gameObject.SetActive(false);
	}
	
	public void  OnClickButtonOK()
	{
		_isClickButtonOK = true;
		USnd.AudioManager.Play (SoundManager.SE_OK, -1f);
	}

	#region IDisposable implementation
	
	public void Dispose ()
	{
		
	}
	
	#endregion
}
