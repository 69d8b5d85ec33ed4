/*
 * Drives the footer of the tournament top screen: the match button, the win-streak readout, a note
 * for non-finalists, and the back and menu buttons. Init runs the first state-based update
 * alongside the async load of the menu dialog, waits for both, then starts the inherited update
 * loop. Each update reads the server state and reapplies the button label, visibility, repeat
 * setting and streak. Three click flags keep each button from acting twice. The menu flag is
 * cleared when the dialog closes, while the match and back flags stay set after their scene
 * request.
 */
using System.Collections;
using UnityEngine;
using Ws;

public class TMTopFooterObj : TMObj, System.IDisposable
{
    public UnityEngine.GameObject	winConsecutive;			// 連勝数表示.
	public UnityEngine.GameObject	buttonMatch;			// たいかいじょうボタン.
	public UnityEngine.GameObject	objNonFinalist;			// 決勝進出者以外向けの表示.

	public ButtonAction				buttonActionMatch;		// たいかいじょうボタンのアクション.
	public ButtonAction				buttonActionMenu;		// メニューボタンのアクション.

	public UnityEngine.GameObject	TXT_TM__00180;
	public UnityEngine.GameObject	TXT_TM__00182;
	public UnityEngine.UI.Text		textFooter;

	private TMDataManager.STATE															_state;
	/// <summary>
	/// Stays null if the dialog asset fails to load; in that case the menu button only re-enables
	/// itself.
	/// </summary>
	private TMDialogMenuObj																_dialogMenu = null;
	
	TextInfo.List																				_TextInfoList;
	/// <summary>
	/// Lazily built table mapping text ids to the UI objects they are written to. Three ids share
	/// TXT_TM__00180, so whichever one is chosen becomes that object's text, and TXT_TM__00188 goes
	/// to TXT_TM__00182. The GameObject fields are read on first access, so they must be assigned
	/// before the first update. The setter discards values.
	/// </summary>
	private TextInfo.List																_textInfoList
	{
		get
		{
			if (_TextInfoList == null) { _TextInfoList = new TextInfo.List()
			{
				dic = new System.Collections.Generic.Dictionary<string, TextInfo.Replace>(){
					{ "TXT_TM__00186", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00186",
						obj = TXT_TM__00180,
					} },
					{ "TXT_TM__00187", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00187",
						obj = TXT_TM__00180,
					} },
					{ "TXT_TM__00188", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00188",
						obj = TXT_TM__00182,
					} },
					{ "TXT_TM__00075", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00075",
						obj = TXT_TM__00180,
					} },
				}
			}; }
			return _TextInfoList;
		}
		set { }
	}
	
	private bool																		_isClickButtonMain = false;
	private bool																		_isClickButtonBack = false;
	private bool																		_isClickButtonMenu = false;

	//-------------------------------------------------------------------------
	// 初期化.
	public IEnumerator Init()
	{
		_parallelProcessList.Clear();
		// The update and the dialog load run in parallel; the loop starts only after both finish.
		_parallelProcessList.Add(StartCoroutine(UpdateObj()));
		_parallelProcessList.Add(StartCoroutine(SetDialogMenu()));
		yield return StartCoroutine(ParallelPrecess());

		StartCoroutine(UpdateObjLoop());
	}

	public override IEnumerator UpdateObj()
	{
		_state = TMDataManager.GetStateServer();

		SetButtonMain();
		SetWinConsecutive();

		yield return null;
	}

	public IEnumerator SetDialogMenu()
	{
		// A null operation skips the whole block and leaves no menu dialog.
		AssetBundles.AssetBundleLoadAssetOperation async = Ws.AsBundleManager.LoadAssetAsync(
			TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_DIALOG_MENU, typeof(GameObject));
		if (async != null)
		{
			yield return async;
			GameObject prefab = async.GetAsset<GameObject>();
			if (prefab != null)
			{
				// The CanvasGroup is added to and faded on the loaded prefab, so the new instance
				// starts invisible while its Init runs and is shown at alpha 1 afterwards.
				if (!prefab.GetComponent<CanvasGroup>())
				{
					prefab.AddComponent<CanvasGroup>();
				}
				prefab.GetComponent<CanvasGroup>().alpha = 0.0f;
				GameObject go = Object.Instantiate(prefab, transform, false);
				_dialogMenu = go.GetComponent<TMDialogMenuObj>();
				if (_dialogMenu != null)
				{
					yield return StartCoroutine(_dialogMenu.Init());
				}
				go.GetComponent<CanvasGroup>().alpha = 1.0f;
			}
			// The bundle is unloaded once loading ends, whether or not a prefab was found.
			Ws.AsBundleManager.UnloadAssetBundle(TMDataManager.BUNDLE_PATH_TM_BASE);
		}
	}

	//-------------------------------------------------------------------------
	// 各種オブジェクトの更新

	private void SetButtonMain()
	{
		bool isActive = false;
		bool isRepeated = false;
		bool isNonFinalist = false;
		// A fresh list per call holds only the entry to apply. States not listed below leave it
		// empty, and Set still runs.
		TextInfo.List textInfoList = new TextInfo.List();

		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:					// 予選募集期間(たいかいじょうまでの長〜い道のり中).
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:					// 予選会開催期間(試合の合間).
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:		// 予選会→たいかいじょう.
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:			// 予選会開催日前日の12時以降.
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:			// 予選会開催日の0時〜12時直前.
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:		// 予選会→決勝.
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:			// 決勝予選開催日前日の12時以降.
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:			// 決勝予選開催日の0時〜17時.
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:					// 決勝トーナメント開催期間(試合の合間).
			case TMDataManager.STATE.FINALS_END:					// 決勝トーナメント終了.
				// Most states label the button with TXT_TM__00075; only the qualifier period, the
				// finals period and finals collecting use the go-to texts.
				textInfoList.dic.Add("TXT_TM__00075",	_textInfoList.dic["TXT_TM__00075"]);	// プログラム詳細.
				break;
			case TMDataManager.STATE.QUALIFIERS_PERIOD:					// 予選会開催期間.
				textInfoList.dic.Add("TXT_TM__00186",	_textInfoList.dic["TXT_TM__00186"]);	// たいかいじょうへ行ってみようっと.
				break;
			case TMDataManager.STATE.FINALS_PERIOD:					// 決勝トーナメント開催期間.
				textInfoList.dic.Add("TXT_TM__00187",	_textInfoList.dic["TXT_TM__00187"]);	// 決勝トーナメントへ行ってみようっと.
				break;
			case TMDataManager.STATE.FINALS_COLLECTING:					// 決勝募集期間.
				textInfoList.dic.Add("TXT_TM__00187",	_textInfoList.dic["TXT_TM__00187"]);	// 決勝トーナメントへ行ってみようっと.
				break;
		}
		
		textInfoList.Set();

		// The second pass decides whether the match button shows and whether it repeats. Repeat is
		// on only in QUALIFIERS_PERIOD and, for finalists, in FINALS_PERIOD.
		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:					// 予選募集期間(たいかいじょうまでの長〜い道のり中).
				isActive = true;
				isRepeated = false;
				break;
			case TMDataManager.STATE.QUALIFIERS_PERIOD:					// 予選会開催期間.
				isActive = true;
				isRepeated = true;
				break;
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:					// 予選会開催期間(試合の合間).
				isActive = true;
				isRepeated = false;
				break;
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:		// 予選会→たいかいじょう.
				isActive = false;
				isRepeated = false;
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:			// 予選会開催日前日の12時以降.
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:			// 予選会開催日の0時〜12時直前.
				isActive = true;
				isRepeated = false;
				break;
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:		// 予選会→決勝.
				isActive = false;
				isRepeated = false;
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:			// 決勝予選開催日前日の12時以降.
				// In QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT, for example, a non-finalist gets a
				// hidden button plus the non-finalist note, while a finalist gets the button and
				// no note.
				isActive = (TMDataManager.work.User.IsFinalist ? true : false);
				isRepeated = false;
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:			// 決勝予選開催日の0時〜17時.
				isActive = (TMDataManager.work.User.IsFinalist ? true : false);
				isRepeated = false;
				if (!TMDataManager.work.User.IsFinalist)		// 決勝進出者じゃない場合.
				{
					// 予選が完全に終了するまで、決勝進出者以外にはテキストで補足.
					isNonFinalist = true;
					textFooter.text = GetTextFooterNonFinalist();
				}
				break;
			case TMDataManager.STATE.FINALS_PERIOD:					// 決勝トーナメント開催期間.
				isActive = (TMDataManager.work.User.IsFinalist ? true : false);
				isRepeated = (TMDataManager.work.User.IsFinalist ? true : false);
				if (!TMDataManager.work.User.IsFinalist)		// 決勝進出者じゃない場合.
				{
					isNonFinalist = true;
					textFooter.text = GetTextFooterNonFinalist();
				}
				break;
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:					// 決勝トーナメント開催期間(試合の合間).
				isActive = (TMDataManager.work.User.IsFinalist ? true : false);
				isRepeated = false;
				if (!TMDataManager.work.User.IsFinalist)		// 決勝進出者じゃない場合.
				{
					isNonFinalist = true;
					textFooter.text = GetTextFooterNonFinalist();
				}
				break;
			case TMDataManager.STATE.FINALS_COLLECTING:					// 決勝募集期間.
			case TMDataManager.STATE.FINALS_END:							// 決勝トーナメント終了.
				isActive = false;
				isRepeated = false;
				break;
		}

		// objNonFinalist stays hidden unless one of the three non-finalist branches set the flag,
		// so the note clears once the state moves on.
		TMDataManager.SetActive(ref buttonMatch, isActive);
		buttonActionMatch.SetEnableRepeat(isRepeated);
		
		TMDataManager.SetActive(ref objNonFinalist, isNonFinalist);

	}

	private void SetWinConsecutive()
	{
		bool isActive = false;

		// The streak is shown only during the qualifier and finals periods and their intervals.
		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_PERIOD:					// 予選会開催期間.
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:					// 予選会開催期間(試合の合間).
			case TMDataManager.STATE.FINALS_PERIOD:					// 決勝トーナメント開催期間.
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:					// 決勝トーナメント開催期間(試合の合間).
				isActive = true;
				break;
		}

		if (isActive)
		{
			TextInfo.List textInfoList = new TextInfo.List();
			// Arguments are set on the cached entry, then that same entry goes into a one-item
			// list so Set writes only the streak text.
			_textInfoList.SetArgs("TXT_TM__00188",
				new object[]{
					TMDataManager.work.User.WinningStreak,
				});
			textInfoList.dic.Add("TXT_TM__00188",	_textInfoList.dic["TXT_TM__00188"]);	// 連勝[232FFF]{0}連勝[-]中.
			textInfoList.Set();
		}

		TMDataManager.SetActive(ref winConsecutive, isActive);
	}
	
	//-------------------------------------------------------------------------
	// たいかいじょうボタンくりっく.
	public void OnClickButtonMain()
	{
		// CanMatch must allow a match. The flag then stays set, so further clicks are ignored
		// while the scene request is pending.
		if (!_isClickButtonMain && TMDataManager.CanMatch())
		{
			USnd.AudioManager.Play( Ws.SoundManager.SE_SELECT );
			_isClickButtonMain = true;
			
			// Repeat is turned off along with the click guard before the scene request.
			buttonActionMatch.SetEnableRepeat(false);

			MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.TOURNAMENT, 0, 0, 0, false);
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "MatchBefore", null);
		}
	}

	//-------------------------------------------------------------------------
	// もどるボタンくりっく.
	public void OnClickButtonBack()
	{
		// Back has its own guard, independent of the match guard, and it is never cleared here.
		if (!_isClickButtonBack)
		{
			_isClickButtonBack = true;
			USnd.AudioManager.Play( Ws.SoundManager.SE_CANCEL );
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back, null, null);
		}
	}
    
	//-------------------------------------------------------------------------
	// メニューボタンくりっく.
	public void OnClickButtonMenu()
	{
		if (!_isClickButtonMenu)
		{
			_isClickButtonMenu = true;

			buttonActionMenu.SetEnableRepeat(false);

			// ShowDialogMenu restores the guard and the repeat setting once the dialog has closed.
			StartCoroutine(ShowDialogMenu());
		}
	}

	private IEnumerator ShowDialogMenu()
	{
		if (_dialogMenu != null)
		{
			StartCoroutine(_dialogMenu.Open(true, true));
			// Waits first for the opening process to end and then for the dialog to close, so the
			// menu button stays locked for the dialog's whole lifetime.
			yield return new WaitWhile(() => { return _dialogMenu.isOpenProcess == true; });
			yield return new WaitWhile(() => { return _dialogMenu.isOpen == true; });
		}

		// Also reached when no dialog was loaded, in which case the button is released at once.
		_isClickButtonMenu = false;
		buttonActionMenu.SetEnableRepeat(true);
		yield break;
	}
	
	//-------------------------------------------------------------------------
	// かいほう.
	public new void Dispose()
	{
		// Only the dialog is released; the button objects are left alone.
		if (_dialogMenu != null)
		{
			_dialogMenu.Dispose();
		}
	}

	private string GetTextFooterNonFinalist()
	{
		string strRet = string.Empty;
		
		bool isWaitingResultQualifiers = false;
		// Same check the summary panel uses: any qualifier day with local entry data means results
		// are pending and gives TXT_TM__00231; otherwise, including an empty list, TXT_TM__00289.
		foreach (var day in TMDataManager.GetListDayQualifiers())
		{
			if (TMDataManager.IsEnterDayMatchLocalData(day))
			{
				isWaitingResultQualifiers = true;
				break;
			}
		}
		
		if (isWaitingResultQualifiers)
		{
			strRet = Ws.TextResources.GetText("TXT_TM__00231");
		}else
		{
			strRet = Ws.TextResources.GetText("TXT_TM__00289");
		}
		return strRet;
	}
}
