/*
 * Builds the top body of the tournament screen: it starts the schedule, summary, rank and
 * non-finalist parts and a supporter window in parallel, then lets the player support the players
 * of a watched replay. Init fills the shared _parallelProcessList with these coroutines and waits
 * on ParallelPrecess, and Dispose tears the same parts down and destroys the window instance. The
 * supporter window is built only when GetSupportUserWorkList finds a candidate for the cached
 * watch's replayId. dispSupporterWindow opens it and then zeroes replayId so it is shown once. A
 * plate click runs supportRequestProc, which confirms, sends DoSupport and refreshes that plate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MessageDialog;
using static Ws.TextInfo;

public class TMTopBodyObj : TMObj, System.IDisposable, SupportWindowPopup.ISupportWindowNotify
{
	/// <summary>
	/// 日程部品
	/// </summary>
	public TMTopBodyScheduleObj schedule = null;

	/// <summary>
	/// 概要部品
	/// </summary>
	public TMTopBodySummaryObj summary = null;

	/// <summary>
	/// ランク部品
	/// </summary>
	public TMTopBodyRankObj rank = null;

	/// <summary>
	/// 非決勝進出者部品
	/// </summary>
	public TMTopBodyNonFinalistObj nonFinalist = null;

	/// <summary>
	/// サポーターウィンドウのゲームオブジェクト
	/// </summary>
	private GameObject _supporterWindowObj = null;

	/// <summary>
	///	サポーターウィンドウ本体
	/// </summary>
	private SupportWindowPopup _supporterWindow = null;

	/// <summary>
	/// 共通メッセージ用のテキスト情報リスト
	/// </summary>
	private List		_TextInfoList = null;
	/// <summary>
	/// Built on first read with the two text ids used for the window's button label and title; the
	/// setter discards any assigned value, so the list is only ever this lazily made instance.
	/// </summary>
	private List		_textInfoList { get { if(_TextInfoList == null) { _TextInfoList = new List() { dic = new Dictionary<string, Replace>() { { "TXT_SYS__OK"		, new Replace() { id = "TXT_SYS__OK"		, obj = null } },
																														 { "TXT_SL__00020"	, new Replace() { id = "TXT_SL__00020"	, obj = null } },
				                                                                                                                 } }; } return _TextInfoList; } set {} }

	/// <summary>
	/// 決定ボタンを押下したフラグ
	/// </summary>
	private bool		_isClickButtonOK = false;


	/// <summary>
	///	コンストラクタ
	/// </summary>
	public TMTopBodyObj()
	{
	}


	/// <summary>
	/// 初期処理
	/// </summary>
	public IEnumerator Init()
	{
		// Cleared first so that only the coroutines added below are in the list when
		// ParallelPrecess is awaited.
		_parallelProcessList.Clear();

		_parallelProcessList.Add(StartCoroutine(schedule.Init()));

		_parallelProcessList.Add(StartCoroutine(summary.Init()));

		_parallelProcessList.Add(StartCoroutine(rank.Init()));

		_parallelProcessList.Add(StartCoroutine(nonFinalist.Init()));

		// Runs alongside the part inits and may finish without creating any window, leaving
		// _supporterWindow null.
		_parallelProcessList.Add(StartCoroutine(SetSupporterWindow()));

		yield return ParallelPrecess();
	}


	/// <summary>
	/// NGUIの明示的な開放処理
	/// </summary>
	public void Dispose()
	{
		// The four parts are disposed without null checks, so all of them must be assigned before
		// Dispose is called.
		schedule.Dispose();
		summary.Dispose();
		rank.Dispose();
		nonFinalist.Dispose();

		// The window instance exists only if SetSupporterWindow created it, hence the null check;
		// DestroyImmediate removes it at once rather than at frame end.
		if (_supporterWindowObj != null) GameObject.DestroyImmediate(_supporterWindowObj);
	}

	/// <summary>
	/// サポーターウィンドウ初期化
	/// </summary>
	private IEnumerator SetSupporterWindow()
	{
		//サポーターユーザーデータ配列が一つ以上あればボタンを有効化
		if (GetSupportUserWorkList().Count > 0 && TMDataManager.cacheWatch != null && TMDataManager.cacheWatch.replayId > 0)
		{
			//共通インスタンスが作られているなら
			var	asyncObj = Ws.AsBundleManager.LoadAssetAsync( TMDataManager.BUNDLE_PATH_MENU_COMMON, TMDataManager.ASSET_MENU_COMMON_SUPPORT_WINDOW, typeof(GameObject) );
			// A null load handle skips the whole setup, and later calls to dispSupporterWindow
			// then do nothing.
			if( asyncObj != null )
			{
				yield return StartCoroutine(asyncObj);


				// The prefab is instantiated under the Overlap canvas with worldPositionStays
				// false, so it keeps its local layout inside that canvas.
				var prefab = asyncObj.GetAsset<GameObject>();
				if( prefab != null )
				{
					//プレハブからインスタンスを作成
					_supporterWindowObj = GameObject.Instantiate(prefab, SingletonMonoBehaviour<Ws.CanvasManager>.Instance.GetCanvas(Ws.CanvasManager.CANVAS_ID.Overlap).transform ,false) as GameObject;

					//ゲームオブジェクトを有効化
					_supporterWindowObj.SetActive(true);

					//ウィンドウにスクリプトのポインタをセット
					_supporterWindow = _supporterWindowObj.GetComponent<SupportWindowPopup>();
				}

				// The bundle is unloaded after the load attempt whether or not a prefab came back.
				Ws.AsBundleManager.UnloadAssetBundle( TMDataManager.BUNDLE_PATH_MENU_COMMON );
			}
		}

	}

	/// <summary>
	/// サポーターウィンドウの表示
	/// </summary>
	public void dispSupporterWindow()
	{
		//ウィンドウが作られているなら
		if (_supporterWindow != null)
		{
			//サポーターユーザーデータ配列が一つ以上あればウィンドウを開く
			List<Ws.WorkData.Common.OtherUserWork> SupportUserWorkList = GetSupportUserWorkList();
			// The candidate list is rebuilt at open time, so supports registered since Init are
			// already left out.
			if (_supporterWindow != null && SupportUserWorkList.Count > 0)
			{
				SupportWindowPopup.DataParam param = new SupportWindowPopup.DataParam()
				{
					plateMode				= SupportWindowPopup.PlateMode.NonSupporter,			//サポートするボタンを有効にする
					plateButtonMode			= SupportWindowPopup.ButtonMode.Support,				//プレート上のボタンモード
					windowButtonLabel		= _textInfoList.dic[ "TXT_SYS__OK" ].str,				//ウィンドウ下部のボタンのラベル
					windowSize				= SupportWindowPopup.WindowSize.Small,					//ウィンドウのサイズ
					windowTitleLabel		= _textInfoList.dic[ "TXT_SL__00020" ].str,				//ウィンドウのタイトル文字列
					otherUsersList			= SupportUserWorkList,									//セットするユーザーデータ
				};
				// This object is passed for both GameObject arguments; the window's button events
				// come back through the ISupportWindowNotify methods below.
				_supporterWindow.Open(this.gameObject, this.gameObject, param, true);

			}
			// Zeroing replayId makes GetSupportUserWorkList return an empty list afterwards, so
			// later calls do not open the window again, even when this call found no candidates.
			if(TMDataManager.cacheWatch != null)TMDataManager.cacheWatch.replayId = 0;	//一度開いたら非表示
		}
	}

	/// <summary>
	/// Returns false when no window was built, otherwise the window's own open state.
	/// </summary>
	public bool IsDispSupporterWindow()
	{
		if (_supporterWindow != null)
		{
			return _supporterWindow.IsOpened;
		}
		return false;
	}

	//---------------------------------------------
	//サポーターウィンドウコールバック
	//---------------------------------------------
	void SupportWindowPopup.ISupportWindowNotify.OnWindowButtonClickedNotify()
	{
		// The flag is not cleared again in this class, so only the first OK click plays the sound
		// and closes and hides the window; later clicks do nothing.
		if(_isClickButtonOK == false)
		{
			_isClickButtonOK = true;

			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			_supporterWindow.Close();
			_supporterWindowObj.SetActive(false);
		}
	}

	void SupportWindowPopup.ISupportWindowNotify.OnPlateButtonClickedNotify(ulong userId)
	{
		Debug.Log(string.Format("指定ユーザー[{0}]に対するサポートボタンが押下された",userId));
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

		// The request runs as a coroutine so the confirm dialog and network wait do not block the
		// click handler.
		StartCoroutine( supportRequestProc( userId ) );
	}
	/// <summary>
	/// Set while a support request is in progress; a second plate click during that time ends its
	/// coroutine at once.
	/// </summary>
	private bool isRequestBusy;
	private IEnumerator supportRequestProc(ulong userId)
	{
		if( isRequestBusy ) yield break;
		isRequestBusy = true;

		// Starts at -1 so the WaitWhile below blocks until the confirm dialog's callback stores a
		// real button id.
		int ButtonID = -1;
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowSupportConfirm(_supporterWindow.getUserDataParam(userId), true, (int Id) =>
		{
			ButtonID = Id;
		});

		yield return new WaitWhile( () => ButtonID < 0 );
		// Only id 1 sends the request; any other id skips to clearing the busy flag.
		if (ButtonID == 1)
		{
			// はい
			Ws.Net.CommandResult resSupport = null;
			Ws.Net.WebApiManager.Request<Ws.Net.User.DoSupport>(
				new Ws.Net.User.DoSupport()
				{
					UserId = userId,
				}, (Ws.Net.CommandResult	res) =>		{ resSupport = res;	} );

			// Waits until the request callback hands back a result object; the completion dialog
			// follows without reading its fields.
			yield return new WaitWhile( () => resSupport == null );
			resSupport = null;

			Option option = new Option(Option.Default){isTournament = true};
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
				Ws.TextResources.GetText( "TXT_SL__00043" ) ,									// テキスト：「サポーター登録が完了しました\n耐久戦をプレイするとタイムブーストが発生します。」
				Ws.DialogManager.TemplateType.OkOnly ,											// OKのみのダイアログ
				Ws.TextResources.GetText( "TXT_SL__00042" ) ,									// タイトル：「サポーター登録」
				null,																			// OKボタンの挙動は固定の為、引数としては指定できない
				0,																				// OKボタンのラベル指定は使用していない為、指定に意味なし
				300 ,																			// 本文の高さ、起動後に変えることはないと思いますので値は暫定で入っています。
				Ws.DialogManager.SizeType.Default,												// デフォルトサイズのダイアログ
				null,                                                                           // デフォルトの挙動を使う時はnullを指定する
				null ,      																	// YESとNO要素を消す引数。このダイアログはOKしかないので使わない。
				option
			);

			// Waits until the dialog manager reports no active dialog, then updates the plate of
			// the supported user.
			yield return new WaitWhile( () => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() );

			//ウィンドウボタンのアップデート
			_supporterWindow.RefleshPlate(userId);
		}
		isRequestBusy = false;
	}

	/// <summary>
	/// Finds the replay summary whose MatchReplayId equals cacheWatch.replayId by scanning listTop,
	/// then listLatest, then topUser. Each later match overwrites an earlier one, so topUser takes
	/// precedence. For the home side and then the away side, the user is added when they are not
	/// the local player and are not already supported. A user counts as supported when listed in
	/// SupportUserIds or in Users with state SUPPORT or BOTH. For example, if home is the local
	/// player and away is unsupported, the result holds only the away user. With replayId 0 the
	/// list is empty.
	/// </summary>
	private List<Ws.WorkData.Common.OtherUserWork> GetSupportUserWorkList()
	{
		List<Ws.WorkData.Common.OtherUserWork> reslist = new List<Ws.WorkData.Common.OtherUserWork>();
		if (TMDataManager.cacheWatch != null && TMDataManager.cacheWatch.replayId > 0)
		{
			//指定ユーザーを探す
			Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork targetUser = null;
			foreach (var user in TMDataManager.cacheWatch.listTop)
			{
				if (user.MatchReplayId == TMDataManager.cacheWatch.replayId) targetUser = user;
			}
			foreach (var user in TMDataManager.cacheWatch.listLatest)
			{
				if (user.MatchReplayId == TMDataManager.cacheWatch.replayId) targetUser = user;
			}
			if (TMDataManager.cacheWatch.replayId == TMDataManager.cacheWatch.topUser.MatchReplayId) targetUser = TMDataManager.cacheWatch.topUser;

			if (targetUser != null)
			{
				//対象者が未サポート者ならリスト出力
				bool isSupported = false;
				//ホームチーム
				if (targetUser.HomeUser.User.UserId != Ws.WorkData.Work.User.UserId)
				{
					// Reset for this side so a result from the other side cannot carry over.
					isSupported = false;
					if (Ws.WorkData.Work.Mode.Supporter.SupportUserIds.Count > 0)
					{
						foreach (var supportUser in Ws.WorkData.Work.Mode.Supporter.SupportUserIds)
						{
							if (supportUser.Value == targetUser.HomeUser.User.UserId)
							{
								isSupported = true;
								break;
							}
						}
					}
					if (Ws.WorkData.Work.Mode.Supporter.Users.Count > 0)
					{
						foreach (var supportUser in Ws.WorkData.Work.Mode.Supporter.Users)
						{
							if (supportUser.UserId == targetUser.HomeUser.User.UserId)
							{
								if (supportUser.SupporterState == CSDEF.USER.SUPPORTER_STATE.SUPPORT ||
								    supportUser.SupporterState == CSDEF.USER.SUPPORTER_STATE.BOTH)
								{
									isSupported = true;
									break;
								}
							}
						}
					}
					if (isSupported == false) reslist.Add(targetUser.HomeUser.User);
				}
				//アウェイチーム
				if (targetUser.AwayUser.User.UserId != Ws.WorkData.Work.User.UserId)
				{
					isSupported = false;
					if (Ws.WorkData.Work.Mode.Supporter.SupportUserIds.Count > 0)
					{
						foreach (var supportUser in Ws.WorkData.Work.Mode.Supporter.SupportUserIds)
						{
							if (supportUser.Value == targetUser.AwayUser.User.UserId)
							{
								isSupported = true;
								break;
							}
						}
					}
					if (Ws.WorkData.Work.Mode.Supporter.Users.Count > 0)
					{
						foreach (var supportUser in Ws.WorkData.Work.Mode.Supporter.Users)
						{
							if (supportUser.UserId == targetUser.AwayUser.User.UserId)
							{
								if (supportUser.SupporterState == CSDEF.USER.SUPPORTER_STATE.SUPPORT ||
								    supportUser.SupporterState == CSDEF.USER.SUPPORTER_STATE.BOTH)
								{
									isSupported = true;
									break;
								}
							}
						}
					}
					if (isSupported == false) reslist.Add(targetUser.AwayUser.User);
				}
			}
		}
		return reslist;
	}
}
