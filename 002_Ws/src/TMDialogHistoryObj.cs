/*
 * Tournament history dialog. On opening, TMDialogHistoryObj fetches the user history only when
 * cacheHistory is null, destroys any old rows, and then starts UpdateObj without waiting for it.
 * UpdateObj clones one TMDialogHistoryElementObj per history entry, skipping tournaments that the
 * current work data still lists in a state other than FINALS_RESULT_CONFIRMATION. It also shows
 * the best EP score, plus a message when no rows remain. Each row shows the month and year title,
 * best rank, EP, a qualifiers or finals marker, and a trophy for finalists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;
using Ws.TextureLoader;

public class TMDialogHistoryElementObj : MonoBehaviour
{
	public Text textBestRank;
	public Text textBestEPHighScore;
	public Text textDate;
	public Image trophy;
	public GameObject qualifiers;
	public GameObject finals;
	public Text textTitle;

	/// <summary>
	/// The row stays at alpha 0 while it is filled, including the wait for the trophy, and becomes
	/// visible at the end.
	/// </summary>
	public IEnumerator Init(uint TmId,uint TmNo,bool isFinalist,uint bestRank,uint bestTotalEPHighScore,DateTime start,DateTime end)
	{
		gameObject.GetComponent<CanvasGroup>().alpha = 0;

		// Maps month numbers 1 to 12 to localized names; a start month of 3 gives the text for key
		// 3 followed by the year.
		System.Collections.Generic.Dictionary<int,string> _dicMonthStr = new System.Collections.Generic.Dictionary<int, string>(){
			{1,Ws.TextResources.GetText("TXT_CM__00073")},
			{2,Ws.TextResources.GetText("TXT_CM__00074")},
			{3,Ws.TextResources.GetText("TXT_CM__00075")},
			{4,Ws.TextResources.GetText("TXT_CM__00076")},
			{5,Ws.TextResources.GetText("TXT_CM__00077")},
			{6,Ws.TextResources.GetText("TXT_CM__00078")},
			{7,Ws.TextResources.GetText("TXT_CM__00079")},
			{8,Ws.TextResources.GetText("TXT_CM__00080")},
			{9,Ws.TextResources.GetText("TXT_CM__00081")},
			{10,Ws.TextResources.GetText("TXT_CM__00082")},
			{11,Ws.TextResources.GetText("TXT_CM__00083")},
			{12,Ws.TextResources.GetText("TXT_CM__00084")},
		};

		textTitle.text = _dicMonthStr[start.Month] + " " + start.Year.ToString();
		yield return StartCoroutine(SetTrophy(TmId, TmNo, bestRank, isFinalist));

		textDate.GetComponent<Text>().text = string.Empty;
		// A rank of 0 means no rank and is shown as "---".
		textBestRank.GetComponent<Text>().text = bestRank>0?bestRank.ToString():"---";
		textBestEPHighScore.GetComponent<Text>().text = bestTotalEPHighScore.ToString();
		if( isFinalist == true )
		{
			TMDataManager.SetActive( ref qualifiers , false );
			TMDataManager.SetActive( ref finals , true );
		}
		else
		{
			TMDataManager.SetActive( ref qualifiers , true );
			TMDataManager.SetActive( ref finals , false );
		}

		gameObject.GetComponent<CanvasGroup>().alpha = 1;
	}

	IEnumerator SetTrophy(uint TmId,uint TmNo,uint rank,bool isFinalist)
	{
		// Only finalists get a trophy, chosen by tournament and rank; for other players the trophy
		// image is hidden.
		if(isFinalist == true)
		{
			Sprite loadTexture = null;
			bool isLoadEnd = false;
			TrophyIconAgent.ExecSprite((tex) => {
				loadTexture = tex;
				isLoadEnd = true;
			}, TmId, TmNo, TMDataManager.GetTrophyIconTypeItem(TmId,TmNo,rank),
			                           TrophyIconAgent.TYPE_IMAGE.PHOTO);
			yield return new WaitWhile (() => {
				return (isLoadEnd == false);
			});
			trophy.sprite = loadTexture;
		}
		else
		{
			trophy.transform.gameObject.SetActive(false);
		}

	}
}

public class TMDialogHistoryObj : TMDialogBaseObj
{
	public GameObject element;
	public GameObject content;
	public GameObject objNonDataMessage;
	public Text textEPBestScore;

	private List<GameObject> _elementList = new List<GameObject>();

	public override IEnumerator Init()
	{
		// The template is active at alpha 0 only while base.Init runs.
		element.GetComponent<CanvasGroup> ().alpha = 0;
		element.SetActive (true);
		yield return StartCoroutine (base.Init ());
		objNonDataMessage.SetActive (false);

		element.SetActive (false);
	}

	public override void OpenPreProcess()
	{
		// The template is made active before opening so it can be cloned; UpdateObj deactivates it
		// again once it has rows to build.
		element.SetActive (true);
		textEPBestScore.text = string.Empty;
	}

	public override IEnumerator OpenPostProcess()
	{
		// The history is fetched only once. Afterwards, the result is deep-copied out of the
		// shared work data along with the best score of all.
		if(TMDataManager.cacheHistory == null)
		{
			yield return TMApiManager.GetInstance ().GetUserHistory ();
			yield return null;
			TMDataManager.cacheHistory = new TMDataManager.CacheHistory();
			TMDataManager.cacheHistory.histories = Ws.WorkData.Work.Result.Mode.Tm.GetUserHistory.UserHistories.DeepCopy();
			TMDataManager.cacheHistory.scoreBest = Ws.WorkData.Work.Result.Mode.Tm.GetUserHistory.BestEpHiScoreOfAll;
		}

		// Old rows must be gone before new ones are added; UpdateObj itself runs without being
		// waited on.
		yield return StartCoroutine(ClearObj());

		StartCoroutine(UpdateObj());
	}

	public void OnClickOK()
	{
		USnd.AudioManager.Play (SoundManager.SE_OK , -1f);
		// Close is started and the rows are hidden straight away instead of after closing.
		StartCoroutine (Close (true));
		// すべて非表示にしておく.
		if(_elementList.Count>0)
		{
			foreach(GameObject p in _elementList)
			{
				p.GetComponent<CanvasGroup>().alpha = 0.0f;
			}
		}
	}

	protected override void OnBackKey()
	{
		OnClickOK();
	}

	IEnumerator ClearObj()
	{
		if(_elementList.Count>0)
		{
			foreach(GameObject p in _elementList)
			{
				DestroyImmediate(p);
			}
			_elementList.Clear();

			// DestroyImmediate removes the rows at once; the wait then lasts until content reports
			// no children at all.
			yield return new WaitWhile( () => content.transform.childCount > 0 );
		}
	}

	IEnumerator UpdateObj()
	{
		if(TMDataManager.cacheHistory.histories.Count > 0)
		{
			// ret becomes false for an entry whose TmId and TmNo match a current taikai that has
			// not reached FINALS_RESULT_CONFIRMATION. For example, a tournament still in its
			// finals stays out of the history.
			bool ret = true;
			foreach(Ws.WorkData.Result.Mode.Tm.GetUserHistory.UserHistoryWork h in TMDataManager.cacheHistory.histories)
			{
				ret = true;
				if( Ws.WorkData.Work.Mode.Tm.Exists() == true )
				{
					if( Ws.WorkData.Work.Mode.Tm.Taikais.Count>0 )
					{
						foreach( Ws.WorkData.Mode.Tm.TaikaiWork t in Ws.WorkData.Work.Mode.Tm.Taikais )
						{
							if( t.TmId == h.TmId && t.TmNo == h.TmNo && t.TmState != CSDEF.TM.TM_STATE.FINALS_RESULT_CONFIRMATION )
							{
								ret = false;
								break;
							}
						}
					}
				}
				if(ret==false) continue;

				// インスタンス生成
				GameObject obj = Instantiate (element, content.transform, false) as GameObject;
				// Each row Init runs at the same time as the loop and is not waited on.
				StartCoroutine(obj.GetComponent<TMDialogHistoryElementObj>().Init(h.TmId, h.TmNo, h.IsFinalist, h.BestRank, h.BestTotalEpHiScore, h.QualifiersStartDt, h.FinalsEndDt));
				_elementList.Add(obj);
			}
			element.SetActive (false);
		}

		textEPBestScore.text = TMDataManager.cacheHistory.scoreBest.ToString();

		// The no-data message also appears when every entry has been filtered out.
		if( _elementList.Count > 0 )
		{
			objNonDataMessage.SetActive (false);
		}
		else
		{
			objNonDataMessage.SetActive (true);
		}

		yield return 0;
	}
}
