/*
 * Chooses which of two summary panels to show and fills its text from the server-side tournament
 * state and the user's entry data. Init runs one update to completion before starting the looping
 * update inherited from TMObj, so the panels are already set when Init returns. Each update reads
 * the state, picks at most one panel and one text id, then applies both visibility flags.
 */
using System.Collections;
using UnityEngine;
using Ws;

public class TMTopBodySummaryObj : TMObj, System.IDisposable
{
    public GameObject	summary;
	public GameObject	summary2;
	public UnityEngine.UI.Text	textSummary;
	public UnityEngine.UI.Text	textSummary2;

	/// <summary>
	/// Read from TMDataManager.GetStateServer at the start of every UpdateObj and used only within
	/// that call.
	/// </summary>
	private TMDataManager.STATE														_state;
	
	TextInfo.List																				_TextInfoList;
	/// <summary>
	/// Lazily built table of the six text ids this panel can show, created on first read and then
	/// kept. The setter discards any value, so the table cannot be replaced.
	/// </summary>
	private TextInfo.List																_textInfoList
	{
		get
		{
			if (_TextInfoList == null) { _TextInfoList = new TextInfo.List()
			{
				dic = new System.Collections.Generic.Dictionary<string, TextInfo.Replace>(){
					{ "TXT_TM__00190", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00190",
						text = null,
					} },
					{ "TXT_TM__00108", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00108",
						text = null,
					} },
					{ "TXT_TM__00289", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00289",
						text = null,
					} },
					{ "TXT_TM__00231", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00231",
						text = null,
					} },
					{ "TXT_TM__00288", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00288",
						text = null,
					} },
					{ "TXT_TM__00297", new Ws.TextInfo.Replace() {
						id = "TXT_TM__00297",
						text = null,
					} },
				}
			}; }
			return _TextInfoList;
		}
		set { }
	}

	//-------------------------------------------------------------------------
	// 初期化.
	public IEnumerator Init()
	{
		// Awaits the first update, then starts the repeating update without waiting on it.
		yield return StartCoroutine(UpdateObj());
		StartCoroutine(UpdateObjLoop());
	}

	//-------------------------------------------------------------------------
	// 各種オブジェクトの更新

	public override IEnumerator UpdateObj()
	{
		_state = TMDataManager.GetStateServer();

		// Both flags start false, so any state not handled below, or handled with a bare break,
		// hides both panels.
		bool isActiveSummary = false;
		bool isActiveSummary2 = false;

		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_BEFORE:			// 予選募集期間(たいかいじょうまでの長〜い道のり中).
			case TMDataManager.STATE.QUALIFIERS_PERIOD:			// 予選会開催期間.
			case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:			// 予選会開催期間(試合の合間).
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:			// 予選会開催日前日の12時以降.
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:			// 予選会開催日の0時〜12時直前.
				// Shown only to an entered finalist whose qualifying day is set and earlier than
				// the displayed day. For example, QualifiedFinalsDay 2 with GetDispDay returning 3
				// passes, while a QualifiedFinalsDay of 0 fails the first bound.
				if (TMDataManager.work.User.Entered && TMDataManager.work.User.IsFinalist && (0 < TMDataManager.work.User.QualifiedFinalsDay) && (TMDataManager.work.User.QualifiedFinalsDay < TMDataManager.GetDispDay(_state)))
				{
					isActiveSummary = true;
					textSummary.text = _textInfoList.dic["TXT_TM__00190"].str;
				}
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:			// 決勝予選開催日前日の12時以降.
				isActiveSummary = true;
				if (TMDataManager.work.User.IsFinalist)
				{
					textSummary.text = _textInfoList.dic["TXT_TM__00288"].str;
				}else
				{
					// A non-finalist with entry data stored locally for any qualifier day gets
					// TXT_TM__00231, otherwise TXT_TM__00289. An empty day list gives
					// TXT_TM__00289.
					bool isWaiting = false;
					foreach (var day in TMDataManager.GetListDayQualifiers())
					{
						if (TMDataManager.IsEnterDayMatchLocalData(day))
						{
							isWaiting = true;
							break;
						}
					}
					if (isWaiting)
					{
						textSummary.text = _textInfoList.dic["TXT_TM__00231"].str;
					}else
					{
						textSummary.text = _textInfoList.dic["TXT_TM__00289"].str;
					}
				}
				break;
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:			// 決勝予選開催日の0時〜17時.
				break;
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:		// 予選会→たいかいじょう.
			case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:		// 予選会→決勝.
				isActiveSummary = true;
				// Same finalist test as in the qualifier states, but it compares against work.Day
				// rather than the displayed day; failing it shows TXT_TM__00108.
				if (TMDataManager.work.User.Entered && TMDataManager.work.User.IsFinalist && (0 < TMDataManager.work.User.QualifiedFinalsDay) && (TMDataManager.work.User.QualifiedFinalsDay < TMDataManager.work.Day))
				{
					textSummary.text = _textInfoList.dic["TXT_TM__00190"].str;
				}else
				{
					textSummary.text = _textInfoList.dic["TXT_TM__00108"].str;
				}
				break;
			case TMDataManager.STATE.FINALS_COLLECTING:			// 決勝募集期間.
				// Entered finalists see this text on the first panel; everyone else sees the same
				// text on the second.
				if (TMDataManager.work.User.Entered && TMDataManager.work.User.IsFinalist)
				{
					isActiveSummary = true;
					textSummary.text = _textInfoList.dic["TXT_TM__00108"].str;
				}else
				{
					isActiveSummary2 = true;
					textSummary2.text = _textInfoList.dic["TXT_TM__00108"].str;
				}
				break;
			case TMDataManager.STATE.FINALS_PERIOD:					// 決勝トーナメント開催期間.
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:					// 決勝トーナメント開催期間(試合の合間).
				break;
			case TMDataManager.STATE.FINALS_END:					// 決勝トーナメント終了.
				// After the finals, only non-finalists get a panel.
				if (!TMDataManager.work.User.IsFinalist)
				{
					isActiveSummary2 = true;
					textSummary2.text = _textInfoList.dic["TXT_TM__00297"].str;
				}
				break;
		}

		// Applied once at the end, so each panel is switched exactly once per update.
		TMDataManager.SetActive(ref summary, isActiveSummary);
		TMDataManager.SetActive(ref summary2, isActiveSummary2);

		yield return null;
	}

	//-------------------------------------------------------------------------
	// かいほう.
	public new void Dispose()
	{
	}
}
