/*
 * Shows the player's rank or finalist badge, the qualifying ribbon, total EP and a rank update
 * button on the tournament top, each chosen by the server state. Init resolves the text list, then
 * loads the EP high-score dialog while UpdateObj fills the display, and afterwards starts
 * UpdateObjLoop. UpdateObj reads the state into _state once, and every Set method branches on that
 * cached value. UpdateRank refetches data through TMApiManager and reapplies only the rank and
 * ribbon with the same _state. Two click flags keep the update and EP detail handlers from running
 * twice at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Ws.TextInfo;

public class TMTopBodyRankObj : TMObj, System.IDisposable
{
	/// <summary>
	/// ランク表示欄タイトル
	/// </summary>
	public GameObject		objRankTitle		= null;
	/// <summary>
	/// 本戦出場部品
	/// </summary>
	public GameObject		objRibbon			= null;
	/// <summary>
	/// 本戦出場部品テキスト
	/// </summary>
	public Text				textRibbon			= null;
	/// <summary>
	/// ランク部品
	/// </summary>
	public GameObject		objRank				= null;
	/// <summary>
	/// 出場中決勝進出者部品
	/// </summary>
	public GameObject		objFinalist			= null;
	/// <summary>
	/// EP部品
	/// </summary>
	public GameObject		objEP				= null;
	/// <summary>
	/// ランクテキスト
	/// </summary>
	public Text				textRank			= null;
	/// <summary>
	/// EPテキスト
	/// </summary>
	public Text				textEPValue			= null;
	/// <summary>
	/// ランク更新ボタン
	/// </summary>
	public GameObject		objButtonUpdate		= null;

	/// <summary>
	/// 獲得EPハイスコアの表示ダイアログ
	/// </summary>
	private TMDialogEPHighScoreObj	_dialogEPHighScore		= null;
	private GameObject				_dialogEPHighScoreObj	= null;
	/// <summary>
	/// 耐久戦サーバー状態格納用
	/// </summary>
	private TMDataManager.STATE _state;

	/// <summary>
	/// 共通メッセージ用のテキスト情報リスト
	/// </summary>
	private List		_TextInfoList = null;
	/// <summary>
	/// Lazily built list of the ribbon texts: the border-rank format, the finalist text and the
	/// finals-end text; the setter ignores assignments.
	/// </summary>
	private List		_textInfoList { get { if(_TextInfoList == null) { _TextInfoList = new List() { dic = new Dictionary<string, Replace>() { { "TXT_TM__00189"	, new Replace() { id = "TXT_TM__00189"	, text = null } },
																														 { "TXT_TM__00290"	, new Replace() { id = "TXT_TM__00290"	, text = null } },
																														 { "TXT_TM__00114"	, new Replace() { id = "TXT_TM__00114"	, text = null } },
				                                                                                                                 } }; } return _TextInfoList; } set {} }

	/// <summary>
	/// 更新ボタンが押されたかどうか
	/// </summary>
	private bool							_isClickButtonUpdateRank		= false;

	/// <summary>
	/// EPハイスコア内容ダイアログボタンを押されたかどうか
	/// </summary>
	private bool							_isClickButtonEPDetail			= false;

	public IEnumerator Init()
	{
		// Set has to run before UpdateObj, because SetRibbon reads the resolved .str values.
		_textInfoList.Set();

		_parallelProcessList.Clear();

		_parallelProcessList.Add(StartCoroutine( SetDialogEPHighScore()));

		_parallelProcessList.Add(StartCoroutine(UpdateObj()));

		yield return StartCoroutine(ParallelPrecess());

		// Started without waiting, so Init finishes right after the first display is filled.
		StartCoroutine(UpdateObjLoop());
	}


	/// <summary>
	/// EPハイスコア情報ポップアップ初期化
	/// </summary>
	private IEnumerator SetDialogEPHighScore()
	{
		var	asyncObj = Ws.AsBundleManager.LoadAssetAsync( TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_DIALOG_EP_HIGH_SCORE, typeof(GameObject) );
		if( asyncObj != null )
		{
			yield return asyncObj;


			var prefab = asyncObj.GetAsset<GameObject>();
			if( prefab != null )
			{
				// フェードイン防止の為、一瞬だけ非表示
				if (!prefab.GetComponent<CanvasGroup>())
					prefab.AddComponent<CanvasGroup>();
				// Alpha is set on the prefab itself before instantiating, so the copy starts
				// invisible while its Init runs; only the instance is restored to 1, and the
				// prefab keeps alpha 0.
				prefab.GetComponent<CanvasGroup>().alpha = 0;

				_dialogEPHighScoreObj = GameObject.Instantiate(prefab, transform, false) as GameObject;
				_dialogEPHighScore = _dialogEPHighScoreObj.GetComponent<TMDialogEPHighScoreObj>();
				if (_dialogEPHighScore != null)
				{
					yield return StartCoroutine(_dialogEPHighScore.Init());
				}
				//再び表示
				_dialogEPHighScoreObj.GetComponent<CanvasGroup>().alpha = 1.0f;
			}

			// Unloads the bundle once the dialog has been created, or after a failed prefab load.
			Ws.AsBundleManager.UnloadAssetBundle( TMDataManager.BUNDLE_PATH_TM_BASE );
		}
	}
	/// <summary>
	/// UpdateObj
	/// </summary>
	/// <returns>IEnumerator</returns>
	public override IEnumerator UpdateObj()
	{
		// The state is read only here; UpdateRank reuses this cached value.
		_state = TMDataManager.GetStateServer();
		SetRibbon();
		SetRank();
		SetUpdateButton();
		SetTotalEP();

		yield return 0;
	}

	/// <summary>
	/// 本戦リボンをセット
	/// </summary>
	private void SetRibbon()
	{
		// Qualifier-phase states show the border-rank ribbon only to entered non-finalists.
		// Finals-current states show the finalist text only to finalists. Collecting and
		// finals-eve states hide it, and FINALS_END shows it regardless of entry; any unlisted
		// state leaves it hidden.
		bool isDisp = false;
		switch(_state)
		{
		case TMDataManager.STATE.QUALIFIERS_BEFORE:
		case TMDataManager.STATE.QUALIFIERS_PERIOD:
		case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			if (TMDataManager.work.User.Entered && TMDataManager.work.User.IsFinalist == false)
			{
				isDisp = true;
				// The format gets the border rank for the current day from
				// TMDataManager.GetBorderRank.
				textRibbon.text = string.Format(_textInfoList.dic[ "TXT_TM__00189" ].str, TMDataManager.GetBorderRank(TMDataManager.work.Day));
			}
			break;

		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
		case TMDataManager.STATE.FINALS_PERIOD:
		case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
			if (TMDataManager.work.User.IsFinalist)
			{
				isDisp = true;
				textRibbon.text = _textInfoList.dic[ "TXT_TM__00290" ].str;
			}
			break;

		case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
		case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
		case TMDataManager.STATE.FINALS_COLLECTING:
			break;

		case TMDataManager.STATE.FINALS_END:
			isDisp = true;
			textRibbon.text = _textInfoList.dic[ "TXT_TM__00114" ].str;
			break;
		}

		TMDataManager.SetActive(ref objRibbon, isDisp);
	}

	/// <summary>
	/// ランクをセット
	/// </summary>
	private void SetRank()
	{
		// Chooses the finalist badge, rank panel and title flags plus the rank number; every state
		// not listed leaves all three hidden.
		bool isFinalist = false;
		bool isRank = false;
		bool isRankTitle = false;
		uint rank = 0;
		switch(_state)
		{
		case TMDataManager.STATE.QUALIFIERS_BEFORE:
		case TMDataManager.STATE.QUALIFIERS_PERIOD:
		case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			// A finalist who qualified on an earlier day than the displayed day gets the badge.
			// For example, with QualifiedFinalsDay 2 and display day 3 the badge shows, while on
			// day 2 the rank panel shows "---".
			if (TMDataManager.work.User.Entered &&
			    TMDataManager.work.User.IsFinalist &&
			    TMDataManager.work.User.QualifiedFinalsDay > 0 &&
			    TMDataManager.work.User.QualifiedFinalsDay < TMDataManager.GetDispDay(_state))
			{
				isFinalist = true;
			}
			else
			{
				isRank = true;
				isRankTitle = true;
				// The live rank is shown only when positive and the player is not a finalist;
				// otherwise rank stays 0 and becomes "---".
				if (TMDataManager.work.User.Rank > 0 &&	TMDataManager.work.User.IsFinalist == false)
				{
					rank = TMDataManager.work.User.Rank;
				}
			}
			break;

		case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
		case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
			if (TMDataManager.work.User.Entered &&
			    TMDataManager.work.User.IsFinalist &&
			    TMDataManager.work.User.QualifiedFinalsDay > 0 &&
			    TMDataManager.work.User.QualifiedFinalsDay < TMDataManager.work.Day)
			{
				isFinalist = true;
			}
			else
			{
				// During collecting, non-badge players see the panel with rank 0, which shows
				// "---".
				isRankTitle = true;
				isRank = true;
			}
			break;

		// Finalists see the rank panel while finals results are collected, but with "---".
		case TMDataManager.STATE.FINALS_COLLECTING:
			if (TMDataManager.work.User.Entered &&
			    TMDataManager.work.User.IsFinalist)
			{
				isRankTitle = true;
				isRank = true;
			}
			break;

		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
			if (TMDataManager.work.User.Entered && TMDataManager.work.LastDailyResult.Exists())
			{
				// On an eve state, if the last daily result is for the displayed day, its rank is
				// shown unless the player is a finalist who qualified on another day. Without a
				// matching result, finalists get the badge and others "---"; players not entered,
				// or with no result, also see "---".
				if (TMDataManager.work.LastDailyResult.Day == TMDataManager.GetDispDay(_state))
				{
					if (TMDataManager.work.User.IsFinalist &&
						TMDataManager.work.LastDailyResult.Day != TMDataManager.work.User.QualifiedFinalsDay)
					{
						isFinalist = true;
					}
					else
					{
						rank = TMDataManager.work.LastDailyResult.Rank;
						isRankTitle = true;
						isRank = true;
					}
				}
				else
				{
					if (TMDataManager.work.User.IsFinalist)
					{
						isFinalist = true;
					}
					else
					{
						isRankTitle = true;
						isRank = true;
					}
				}
			}else{
				isRank = true;
				isRankTitle = true;
			}
			break;

		case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
		case TMDataManager.STATE.FINALS_PERIOD:
		case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
			if (TMDataManager.work.User.Entered && TMDataManager.work.User.IsFinalist)
			{
				isRank = true;
				isRankTitle = true;
				if (TMDataManager.work.User.Rank > 0) rank = TMDataManager.work.User.Rank;
			}
			break;

		case TMDataManager.STATE.FINALS_END:
			if (TMDataManager.work.User.Entered && TMDataManager.work.User.IsFinalist)
			{
				isRankTitle = true;
				isRank = true;
				// After the finals the rank comes from the last daily result and stays "---" when
				// none exists.
				if (TMDataManager.work.LastDailyResult.Exists() && TMDataManager.work.LastDailyResult.Rank > 0) rank = TMDataManager.work.LastDailyResult.Rank;
			}
			break;
		}

		TMDataManager.SetActive(ref objFinalist, isFinalist);
		TMDataManager.SetActive(ref objRank, isRank);
		TMDataManager.SetActive(ref objRankTitle, isRankTitle);
		var str = string.Empty;
		if (rank > 0)
		{
			str = rank.ToString();
		}
		else
		{
			// Rank 0 means no rank to show, so a placeholder is displayed.
			str = "---";
		}
		textRank.text = str;
		// The same scale from the text length is applied to x and y, keeping the current z.
		objRank.GetComponent<RectTransform> ().localScale = new Vector3 (this.GetRankScale (str), this.GetRankScale (str), objRank.GetComponent<RectTransform> ().localScale.z);
	}
		
	/// <summary>
	/// Walks dicRankScaleTop in enumeration order, keeping the value of each key not above the text
	/// length and stopping at the first larger key, so the keys are expected to be ascending. For
	/// "---" (length 3), the value of the largest key up to 3 is used; if no key is that small, 1
	/// is returned.
	/// </summary>
	private float GetRankScale(string text)
	{
		float result = 1f;
		int textCnt = text.Length;
		foreach (var d in TMDataManager.dicRankScaleTop) 
		{
			if (d.Key <= textCnt) 
			{
				result = d.Value; 
			} 
			else 
			{
				break;
			}
		}
		return result;
	}
		

	/// <summary>
	/// 総獲得EPをセット
	/// </summary>
	private void SetTotalEP()
	{
		// Totals EP for the states where the panel shows; before qualifiers, or when the player
		// has not entered, the panel is hidden.
		long ep = 0;
		bool isEP = false;
		if (TMDataManager.work.User.Entered)
		{
			switch(_state)
			{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:
				break;

			case TMDataManager.STATE.QUALIFIERS_PERIOD:
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
				// Each high-score value is widened to long before summing, so the total is
				// computed in long.
				ep = TMDataManager.work.User.EpHiScores.Sum((ep2) => (long)ep2.Value);
				isEP = true;
				break;

			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				isEP = true;
				// On eve states the panel shows, but the total comes only from a last daily result
				// for the displayed day, otherwise 0.
				if (TMDataManager.work.LastDailyResult.Exists() && TMDataManager.work.LastDailyResult.Day == TMDataManager.GetDispDay(_state))
				{
					ep = TMDataManager.work.LastDailyResult.EpHiScores.Sum((ep2) => (long)ep2.Value);
				}
				break;

			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
			case TMDataManager.STATE.FINALS_PERIOD:
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
			case TMDataManager.STATE.FINALS_COLLECTING:
				if(TMDataManager.work.User.IsFinalist)
				{
					ep = TMDataManager.work.User.EpHiScores.Sum((ep2) => (long)ep2.Value);
					isEP = true;
				}
				break;

			case TMDataManager.STATE.FINALS_END:
				if(TMDataManager.work.User.IsFinalist)
				{
					isEP = true;
					// After the finals, only a last daily result for the final day (Day equal to
					// schedule.Count) supplies the total.
					if (TMDataManager.work.LastDailyResult.Exists() && TMDataManager.work.LastDailyResult.Day == TMDataManager.schedule.Count)
					{
						ep = TMDataManager.work.LastDailyResult.EpHiScores.Sum((ep2) => (long)ep2.Value);
					}
				}
				break;
			}
		}
		TMDataManager.SetActive(ref objEP, isEP);
		// The text is written even when the panel is hidden; an empty total shows "0".
		textEPValue.text = ep.ToString();
	}

	/// <summary>
	/// ランク更新ボタンを有効にする
	/// </summary>
	private void SetUpdateButton()
	{
		// The button appears only in QUALIFIERS_PERIOD for entered players not yet qualified
		// (QualifiedFinalsDay 0 or less), and in FINALS_PERIOD for entered finalists.
		bool	isButton = false;

		if (TMDataManager.work.User.Entered)
		{
			switch(_state)
			{
			case TMDataManager.STATE.QUALIFIERS_PERIOD:
				if(TMDataManager.work.User.QualifiedFinalsDay <= 0) isButton = true;
				break;

			case TMDataManager.STATE.FINALS_PERIOD:
				if(TMDataManager.work.User.IsFinalist) isButton = true;
				break;
			}
		}

		TMDataManager.SetActive(ref objButtonUpdate, isButton);
	}

	/// <summary>
	///	ランク更新ボタンを押した時のコールバック
	/// </summary>
	public void OnClickButtonUpdateRank()
	{
		// The flag stays set until UpdateRank finishes its cooldown, so clicks in between are
		// ignored.
		if(_isClickButtonUpdateRank == false)
		{
			_isClickButtonUpdateRank = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_SELECT);

			StartCoroutine(UpdateRank());
		}
	}


	/// <summary>
	///	ランク更新処理
	/// </summary>
	private IEnumerator UpdateRank()
	{
		// Repeat input on the button is turned off for the whole update and cooldown.
		objButtonUpdate.GetComponent<ButtonAction>().SetEnableRepeat(false);

		TransitionLeader transitionLeader = GetComponentInParent<TransitionLeader>();
		// The parent's loading state covers the fixed wait and the fetch.
		transitionLeader.IsLoading = true;

		// A fixed two-second wait comes before the data request.
		yield return new WaitForSeconds(2.0f);

		yield return TMApiManager.GetInstance().GetNewInfo();
		// Only rank and ribbon are reapplied, using _state from the last UpdateObj; EP and the
		// button are not refreshed here.
		SetRank();
		SetRibbon();

		transitionLeader.IsLoading = false;

		// Cooldown of RankAndReplayListCacheSec seconds; with 60, the next update is accepted no
		// sooner than about 62 seconds plus the fetch time after the click.
		yield return new WaitForSeconds(Ws.WorkData.Work.Mode.Tm.RankAndReplayListCacheSec);

		_isClickButtonUpdateRank = false;
		objButtonUpdate.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	/// <summary>
	///	EPハイスコア詳細ボタンを押した時のコールバック
	/// </summary>
	public void OnClickButtonEPDetail()
	{
		StartCoroutine(EPDetail());
	}

	/// <summary>
	///	EP詳細処理
	/// </summary>
	public IEnumerator EPDetail()
	{
		// The guard keeps a second click from opening the dialog again while it is shown.
		if(_isClickButtonEPDetail == false)
		{
			_isClickButtonEPDetail = true;

			// Scores are refreshed before opening so the dialog shows current data.
			_dialogEPHighScore.UpdateScore();
			yield return StartCoroutine(_dialogEPHighScore.Open(/*isTween*/true , /*isFaded*/true));
            // Waits until the dialog object is no longer active in the hierarchy, which is when
            // the dialog has closed.
            yield return new WaitWhile(() =>
            {
                bool active = true;
                return _dialogEPHighScoreObj.activeInHierarchy == active;
            });

            _isClickButtonEPDetail = false;
		}
	}

	/// <summary>
	/// NGUIの明示的な開放処理
	/// </summary>
	public void Dispose()
	{
		// Releases the EP high-score dialog created in SetDialogEPHighScore.
		Debug.Log("Delete dialog EP high score");
		_dialogEPHighScore.Delete();
	}
}
