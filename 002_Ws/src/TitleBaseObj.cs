/*
 * Runs the title screen. It shows the start button once the intro visual finishes. A start tap
 * then runs a chain of coroutines: an existing player is signed in, and a device without a player
 * goes through new-data, migration or recovery choices before moving to another scene. Setup must
 * be called first so the four popups are prepared and hidden. The popups open one at a time
 * through setPopup, and each selection coroutine waits for its popup to close, reads the popup's
 * result and starts the next step. IsBusy combines _isBusy, IsStarted and the popup mask, so the
 * button handlers ignore taps while any step runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws.WorkData;
using match;
using Ws.Net;
using model3d;
using System;
using System.Diagnostics;
using UnityEngine.Events;
using Ws;

/// <summary>
/// Implements the visual root's end notification so the start button appears only after the intro
/// animation has finished.
/// </summary>
public class TitleBaseObj : MonoBehaviour, TitleVisualRootObj.INotifyEnd
{
	//-------------------------------------------------------
	// SerializeField
	//-------------------------------------------------------

	[SerializeField]
	Button _webGarvetraButton;

	/// <summary>
	/// Active whenever setPopup has opened a popup. Its active state alone makes IsBusy true, so
	/// taps are ignored while any popup is up.
	/// </summary>
	[SerializeField]
	GameObject _popupMaskObj;

	/// <summary>
	/// Hidden in Start while an unfinished intro visual plays and shown again by onAnimationEnd.
	/// Its ButtonAction is disabled while IsStarted is true.
	/// </summary>
	[SerializeField]
	GameObject _startButtonRoot;

	[SerializeField]
	RectTransform _visualRoot;

	/// <summary>
	/// Full-screen touch layer that Start activates exactly when the start button root is inactive,
	/// so taps during the intro reach OnTouchScreenClicked.
	/// </summary>
	[SerializeField]
	GameObject _screenTouchObj;

	/// <summary>
	/// The four popups below are listed in setPopup in PopupType order. A new popup needs both an
	/// enum value and an array entry at the matching position.
	/// </summary>
	[SerializeField]
	TitleGameStartPopup _gameStartPopup;

	[SerializeField]
	TitleMigratePopup _migratePopup;

	[SerializeField]
	TitleTermsOfUsePopup _termsPopup;

	[SerializeField]
	TitleBulkDownloadPopup _bulkPopup;

	//-------------------------------------------------------
	// プロパティ
	//-------------------------------------------------------

	public bool IsBusy { get { return _isBusy || IsStarted || _popupMaskObj.activeSelf; } }

	/// <summary>
	/// ゲーム開始が開始された
	/// </summary>
	private bool IsStarted
	{
		get { return _isStarted; }
		set
		{
			_isStarted = value;
			// _startButtonAction is fetched in Start and may be null, so a set before Start, or
			// with no ButtonAction on the root, only updates the flag.
			if (_startButtonAction != null)
			{
				// Disables the start button's ButtonAction while a start flow runs and re-enables
				// it when IsStarted is cleared.
				_startButtonAction.enabled = !_isStarted;
			}
		}
	}

	//-------------------------------------------------------
	// Private定数
	//-------------------------------------------------------

	/// <summary>
	/// 動的に作成されるポップアップ種別
	/// </summary>
	private enum PopupType
	{
		/// <summary>
		/// Values double as indexes into the array built in setPopup. None is 0 and maps to a null
		/// slot, so setting it hides every popup.
		/// </summary>
		None,
		BulkDownload,
		GameStart,
		Migrate,
		Terms
	}

	/// <summary>
	/// 開始状態
	/// </summary>
	private enum StartState
	{
		/// <summary>
		/// 通常
		/// </summary>
		Normal,

		/// <summary>
		/// データ引継ぎ
		/// </summary>
		Migrate,

		/// <summary>
		/// データ復旧
		/// </summary>
		Recover,
	}

	//*******************************************************
	// 機能
	//*******************************************************

	//-------------------------------------------------------
	// プライベート
	//-------------------------------------------------------

	bool _isBusy = false;
	/// <summary>
	/// Set by the start tap and cleared only in gameStartSelectProc's default branch. Successful
	/// paths leave it true because they end in a scene request.
	/// </summary>
	bool _isStarted = false;

	/// <summary>
	/// Which popup setPopup last activated; None while no popup is open.
	/// </summary>
	PopupType _popupType = PopupType.None;

	/// <summary>
	/// Intro visual found under _visualRoot in Start. It is null when there is none, and then the
	/// start button stays as laid out from the beginning.
	/// </summary>
	TitleVisualRootObj _visualObj = null;
	/// <summary>
	/// Cached in Start from _startButtonRoot and toggled only through the IsStarted setter.
	/// </summary>
	ButtonAction _startButtonAction;

	//-------------------------------------------------------
	// Unity イベント
	//-------------------------------------------------------

	/*******************************************************/
	void Start()
	{
		_startButtonAction = _startButtonRoot.GetComponent<ButtonAction>();

		// ビジュアルがあれば再生しない
		_visualObj = _visualRoot.GetComponentInChildren<TitleVisualRootObj>();

		// Only an unfinished visual gets this object as its notify target. A finished or missing
		// one leaves the start button visible and the touch layer off.
		if (_visualObj != null && !_visualObj.IsEnd)
		{
			_visualObj.SetNotifytarget(gameObject);
			_startButtonRoot.SetActive(false);
		}

		// タッチスクリーンを表示
		_screenTouchObj.SetActive(!_startButtonRoot.activeSelf);

		// ID 文言の表示制御
		CSDEF.OPTION.LANGUAGE language = LocalSaveData.LoadLanguage();
		bool isJapan = (language == CSDEF.OPTION.LANGUAGE.JPN);
		// The button is shown only when the saved language is JPN and hidden for every other
		// language.
		_webGarvetraButton.gameObject.SetActive(isJapan);
	}

	//-------------------------------------------------------
	// 開放
	//-------------------------------------------------------

	/*******************************************************/
	public void Setup()
	{
		// Resets the login-time markers and prepares every popup. It must run before any start
		// flow, since the selection coroutines open popups that Setup initialises.
		initialize();
	}

	//-------------------------------------------------------
	// ボタンイベント
	//-------------------------------------------------------

	/*******************************************************/
	public void OnBackButtonClicked()
	{
		// Back presses are ignored during any start flow, open popup or pending quit dialog.
		if (IsBusy)
		{
			return;
		}

		// Cleared by appQuit after its dialog closes, unless the process is killed first.
		_isBusy = true;

		StartCoroutine(appQuit());
	}

	/*******************************************************/
	public void OnStartButtonClicked()
	{
		if (IsBusy)
		{
			return;
		}

		// Set before any coroutine starts, so a second tap is rejected by IsBusy until the flow
		// ends or the game-start popup is cancelled.
		IsStarted = true;

		// タップコールは再生前に行う
		USnd.AudioManager.Play(SoundManager.SE_GAME_START);

		string playerId = TitleCommon.PlayerId;

		// ローカルセーブにプレイヤー情報がない場合は新規か引き継きになる
		if (string.IsNullOrEmpty(playerId))
		{
			StartCoroutine(gameStartSelectProc());
		}
		else
		{
			// チュートリアル未完了
			if (LocalSaveData.LoadTutorialProgress() != CSDEF.TUTORIAL.PROGRESS.END)
			{
				// A saved player who has not reached tutorial END signs in and goes straight to
				// the tutorial scene. Push setup, time sync and suspend checks are skipped on this
				// path.
				StartCoroutine(gameStartTutorialProc());
			}
			else
			{
				// The Normal state shows no migrate or restore dialog and no bulk download prompt
				// inside gameStartProc.
				StartCoroutine(gameStartProc(StartState.Normal));
			}
		}
	}

	/*******************************************************/
	public void OnShowWebButtonClicked(string url)
	{
		if (IsBusy)
		{
			return;
		}

		// Plain URLs get the current player id appended as a pid parameter. URLs that
		// WebViewManager treats as scheme URIs open unchanged.
		if(!WebViewManager.IsSchemeUri(url))
		{
			url = WebViewManager.CreateUrl(url, new string[] { "pid=" + TitleCommon.PlayerId });
		}

		USnd.AudioManager.Play(SoundManager.SE_OK);

		Application.OpenURL(url);
	}

	//-------------------------------------------------------
	// プライベート
	//-------------------------------------------------------

	/*******************************************************/
	private void initialize()
	{
		// ログイン時刻取得用のリセット
		TitleCommon.LoginTime = DateTime.MaxValue;
		// LoginTime stays at MaxValue and IsSyncTimeFinished at false until gameStartProc has
		// synced with the server and sets both.
		TitleCommon.IsSyncTimeFinished = false;

		// ポップアップを初期化
		_bulkPopup.Setup();
		_gameStartPopup.Setup();
		_migratePopup.Setup();
		_termsPopup.Setup();

		// 作成ポップアップを閉じる
		setPopup(PopupType.None);
	}

	/*******************************************************/
	private void setPopup(PopupType type)
	{
		_popupType = type;

		// Slot order follows PopupType, so (int)_popupType picks the slot. For example, Migrate is
		// 3, so only _migratePopup is activated and the other three are deactivated.
		PopupBase[] popups = new PopupBase[]
		{
			null,
			_bulkPopup,
			_gameStartPopup,
			_migratePopup,
			_termsPopup,
		};

		for (int i = 0; i < popups.Length; i++)
		{
			PopupBase temp = popups[i];

			if (temp != null)
			{
				temp.gameObject.SetActive(i == (int)_popupType);
			}
		}

		// The mask is shown for any open popup and hidden for None. Hiding it lets IsBusy fall to
		// false once _isBusy and IsStarted are also clear.
		_popupMaskObj.SetActive(_popupType != PopupType.None);
	}

	/*******************************************************/
	private IEnumerator appQuit()
	{
		string msg = TextResources.GetText("TXT_TITLE__QUIT_MESSAGE");
		string title = TextResources.GetText("TXT_TITLE__QUIT_TITLE");
		// Stays -1 if the callback never runs, which takes the same path as a No answer.
		int btnId = -1;

		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
			msg,
			DialogManager.TemplateType.NoYes,
			title,
			(int id) => 
			{
				btnId = id;
			},
			999,
			0,
			DialogManager.SizeType.Small);

		// Waits until the dialog manager reports no active dialog, so btnId is read only after the
		// player has answered.
		yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

		// なぜかゲーム終了は「はい」のほうが1になる
		if (btnId == 1)
		{
			// Ends the process at once, so the line clearing _isBusy is never reached on this
			// path.
			Process.GetCurrentProcess().Kill();
		}

		_isBusy = false;
	}

	/*******************************************************/
	private IEnumerator gameStartTutorialProc()
	{
		// Signs in with the saved auth token. The request is yielded, so the tutorial scene is
		// requested only after it completes.
		Ws.Net.Account.SignIn signIn = new Ws.Net.Account.SignIn();
		signIn.token = Ws.UserSaveData.LoadAuthToken();
		signIn.Idfa = Ws.Util.GetAdId();
		signIn.LanguageText = (int)LocalSaveData.LoadLanguage();
		signIn.DeviceName = SystemInfo.deviceModel;
		yield return WebApiManager.Request(signIn, true, true);

		// チュートリアルを開始
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "TutorialMain");
	}
	void notifywPlayerIdUpdate()
	{
		// Sends OnUpdatePlayerId through the event system to the root object of this hierarchy.
		// Nothing is sent when the root has no IEventNotify handler.
		GameObject rootObj = Ws.Util.GetRootObject(gameObject);
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(rootObj))
		{
			ExecuteEvents.Execute<IEventNotify>(rootObj, null,
			(target, data) => target.OnUpdatePlayerId()
			);
		}
	}

	/*******************************************************/
	private IEnumerator gameStartProc(StartState state)
	{
		// 演出完了待ち
		yield return new WaitForSeconds(1.0f);

		// サインイン
		Ws.Net.Account.SignIn signIn = new Ws.Net.Account.SignIn();
		// Each request is yielded, so the calls run strictly in order: sign-in, push registration,
		// then GetMyInfo, whose response fills the Work data read below.
		signIn.token = Ws.UserSaveData.LoadAuthToken();
		signIn.Idfa = Ws.Util.GetAdId();
		signIn.LanguageText = (int)LocalSaveData.LoadLanguage();
		signIn.DeviceName = SystemInfo.deviceModel;
		yield return WebApiManager.Request(signIn, true, true);

		// プッシュ登録
		yield return setupPushnotification();

        // ユーザ情報取得
        yield return WebApiManager.Request(new Ws.Net.User.GetMyInfo(), true, true);

        // 仮のPlayerIdがある場合はプロフィール画面を更新する
        notifywPlayerIdUpdate();
		
		// 引き続き情報
		if (state != StartState.Normal)
		{
			// The team name comes from the GetMyInfo response just fetched and fills the
			// migrate-completed message. The restore message takes no arguments.
			string teamName = Work.User.Team.TeamName;
			string msg;
			string title;

			if (state == StartState.Migrate)
			{
				msg = string.Format(TextResources.GetText("TXT_TITLE__MIGRATE_COMPLETED_MESSAGE"), teamName);
				title = TextResources.GetText("TXT_TITLE__MIGRATE_COMPLETED_TITLE");
			}
			else
			{
				msg = TextResources.GetText("TXT_TITLE__RESTORE_SUCCESS_MESSAGE");
				title = TextResources.GetText("TXT_TITLE__RESTORE_SUCCESS_TITLE");
			}

			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
				msg,
				DialogManager.TemplateType.OkOnly,
				title);

			yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
		}

		// 保留あるなら保留再開
		Ws.WorkData.Result.User.SearchUser.GetMyInfoWork getMyInfoResult = Work.Result.User.GetMyInfo.DeepCopy();

		// 時刻確認
		yield return WebApiManager.Request(new Ws.Net.Systems.SyncTime(), true, true);
		// The daily-login and suspend checks below read getMyInfoResult, a deep copy taken before
		// this request, so they use the GetMyInfo response. LoginTime is taken only after this
		// sync step.
		WTTime.SyncServerTime();

		//ログインボーナス
		if (getMyInfoResult.IsDailyLogin)
		{
			yield return WebApiManager.Request(new Ws.Net.User.DoDailyLogin(), true, true);
			// The saved flag records whether a bonus was granted at this login. isWatchedOver is
			// reset to false only when a bonus was granted.
			LocalSaveData.SaveLoginBonusFlag(true);
			LoginBonusAgentController.isWatchedOver = false;
		}
		else
		{
			LocalSaveData.SaveLoginBonusFlag(false);
		}

		TitleCommon.LoginTime = WTTime.GetNowJST();
		TitleCommon.IsSyncTimeFinished = true;

		TMDataManager.SetLocalPushNotification();

		// プッシュ通知設定を反映
		Ws.WorkData.User.OptionWork optionInfo = Work.User.Option;
		// Re-applies the four push categories with the user's on/off settings and time window. The
		// event and match calls take an extra argument of 0.
		OptionPushDataManager.runPushGp(optionInfo.PushGp, optionInfo.PushTimeEnabled, optionInfo.PushTimeStart, optionInfo.PushTimeEnd);
		OptionPushDataManager.runPushBp(optionInfo.PushBp, optionInfo.PushTimeEnabled, optionInfo.PushTimeStart, optionInfo.PushTimeEnd);
		OptionPushDataManager.runPushEvent(optionInfo.PushEvent, optionInfo.PushTimeEnabled, optionInfo.PushTimeStart, optionInfo.PushTimeEnd, 0);
		OptionPushDataManager.runPushMatch(optionInfo.PushMatch, optionInfo.PushTimeEnabled, optionInfo.PushTimeStart, optionInfo.PushTimeEnd, 0);

		// Both util resets run before any suspend handling, so a resumed match begins after they
		// are reset.
		match.Util.Reset();
		model3d.Util.Reset();

		if (getMyInfoResult.IsSuspend)
		{
			// 保留の再開確認
			yield return WebApiManager.Request(new Ws.Net.Mode.ResumeSuspend(), true, true);
			// The ResumeSuspend result decides which suspended activity to return to. GACHA and
			// NONE fall through to the normal flow below.
			Ws.WorkData.Result.Mode.ResumeSuspendWork result = Work.Result.Mode.ResumeSuspend;

			switch (result.SuspendCat)
			{
				//-----------------------------------------
				// 試合中
				//-----------------------------------------
				case CSDEF.SUSPEND.CAT.MATCH:

					bool isEnableResume = false;
					bool isForceEndMatchOnRebootOn = false;
					// A MatchSettingId of 0 or less leaves both flags false. The match is then
					// neither force-ended nor offered for resume, and the flow continues normally.
					if (Work.Result.StartMatch.MatchSettingId > 0)
					{
						// マスターデータに基づいて処理を分ける
						isForceEndMatchOnRebootOn = MasterData.MatchSetting[Work.Result.StartMatch.MatchSettingId].ForceEndMatchOnRebootOn;
						isEnableResume = MasterData.MatchSetting[Work.Result.StartMatch.MatchSettingId].ResumeOn;
					}

					// FE試合返還
					if (isForceEndMatchOnRebootOn)
					{
						// The force-end setting takes priority over resume. Local resume data is
						// cleared and the match is ended as retired without asking the player.
						match.MatchResume.Clear();
						yield return WebApiManager.Request(new Ws.Net.Match.EndMatch() { Retired = true }, true, true);
					}
					else if(isEnableResume)
					{
						// Repeats the resume and abandon dialogs until the player resumes,
						// confirms abandoning, the suspension has expired, or the match type
						// cannot be resumed.
						while(true)
						{
							// 保留残り無い
							if (result.ExpiryDt > DateTime.MinValue && result.ExpiryDt < WTTime.GetNowJST())
							{
								// An ExpiryDt of MinValue means no expiry was given. A set expiry
								// that is already past shows this notice, clears resume data and
								// ends the match as retired.
								string msg = TextResources.GetText("TXT_JP__00033");
								string title = TextResources.GetText("TXT_JP__00032");

								SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
									msg,
									DialogManager.TemplateType.OkOnly,
									title,
									null,
									999,
									0,
									DialogManager.SizeType.Small);

								yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

								// 保留試合を破棄
								match.MatchResume.Clear();
								yield return WebApiManager.Request(new Ws.Net.Match.EndMatch() { Retired = true }, true, true);
								break;
							}

							// 保留データに基づいて処理を分ける
							// 保留中の試合ＰＹページを開くことで対応する
							// 通常の試合終了処理を動かす都合上、一旦保留解除してから遷移する
							bool isEnable = false;
							// Each case decides whether the suspended match can resume and primes
							// MatchDataManager with its type before MatchScene is requested.
							switch (Work.Result.StartMatch.MatchType)
							{
								//--------------------
								// ロードトゥグローリー
								case CSDEF.MATCH.TYPE.CHAMP_ROAD:

									bool isEvent = false;

									// 開催中のチャンピオンロードにおける対戦試合ならOK
									if (Work.Mode.RoadToGlory.Stages.Exists() && Work.Mode.RoadToGlory.Stages.Count > 0)
									{
										foreach (Ws.WorkData.Mode.RoadToGlory.StageWork temp in Work.Mode.RoadToGlory.Stages)
										{
											// The match can resume only if its id matches a stage
											// in the current RoadToGlory list. isEvent is true
											// when that stage's RgEventId is non-zero. With no
											// match, isEnable stays false and the loop is left
											// without any dialog.
											if (temp.StageId == Work.Result.StartMatch.MatchId)
											{
												isEnable = true;
												isEvent = MasterData.RgStage[temp.StageId].RgEventId != 0;
												break;
											}
										}
									}

									if (isEnable)
									{
										// This case passes 0 in place of the match id, unlike the
										// other cases.
										MatchDataManager.SetMatchType(Work.Result.StartMatch.MatchType, 0, 0, 0, true);
										CRDataManager.EventFlag = isEvent;
									}
									break;

								//--------------------
								// スペシャルマッチ( 捕食、侵食 等)
								case CSDEF.MATCH.TYPE.SPECIAL_MATCH:

									// Page type and number for SPMatchBaseObj are looked up
									// through the match's SpMatch entry and then its SpMatchGroup
									// entry.
									SPMatchBaseObj._viewPageType = MasterData.SpMatchGroup[MasterData.SpMatch[Work.Result.StartMatch.MatchId].SpMatchGroupId].SpMatchCat;
									SPMatchBaseObj._viewPageNumber = MasterData.SpMatchGroup[MasterData.SpMatch[Work.Result.StartMatch.MatchId].SpMatchGroupId].Id;
									MatchDataManager.SetMatchType(Work.Result.StartMatch.MatchType, Work.Result.StartMatch.MatchId, 0, 0, true);
									isEnable = true;
									break;

								default:
									// Any other match type is treated as resumable with its own
									// match id.
									isEnable = true;
									MatchDataManager.SetMatchType(Work.Result.StartMatch.MatchType, Work.Result.StartMatch.MatchId, 0, 0, true);
									break;
							}

							if (!isEnable)
							{
								break;
							}

							// 再開or放棄
							int result2 = -1;
							// Answer id 1 resumes the match. Any other answer moves on to the
							// abandon confirmation.
							SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
								TextResources.GetText("TXT_CM__00023") + "\n"
								+ TextResources.GetText("TXT_CM__00024")
								,
								DialogManager.TemplateType.CancelOk,
								TextResources.GetText("TXT_CM__00047"),
								(int id) =>
								{
									result2 = id;
								},
								999,
								0,
								DialogManager.SizeType.Small);

							yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

							// 再開
							if (result2 == 1 &&
								isEnable)
							{
								// Requests MatchScene with a reset and ends this coroutine, so
								// nothing after the suspend switch runs.
								SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "MatchScene");
								yield break;
							}

							// Reset so that a dialog closed without calling the callback counts as
							// not abandoning.
							result2 = -1;
							SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
								TextResources.GetText("TXT_CM__00025") + "\n"
								+ TextResources.GetText("TXT_CM__00027") + "\n"
								+ TextResources.GetText("TXT_CM__00026")
								,
								DialogManager.TemplateType.CancelOk,
								TextResources.GetText("TXT_CM__00046"),
								(int id) =>
								{
									result2 = id;
								},
								999,
								0,
								DialogManager.SizeType.Small);

							yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

							// 放棄
							if (result2 == 1)
							{
								// A confirmed abandon ends the match as retired and clears the
								// match type and event flag before leaving the loop. Any other
								// answer loops back to the resume question.
								yield return WebApiManager.Request(new Ws.Net.Match.EndMatch() { Retired = true }, true, true);
								MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.NONE);
								CRDataManager.EventFlag = false;
								break;
							}
						}
					}
					break;//試合

				//-----------------------------------------
				// ガチャ
				case CSDEF.SUSPEND.CAT.GACHA:
					break;//ガチャ

				//-----------------------------------------
				// ナック
				case CSDEF.SUSPEND.CAT.SELECT_KNACK:
					// A pending SELECT_KNACK suspension shows a notice and then goes to
					// CardListTop, skipping the rest of the login flow.
					SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
						TextResources.GetText("TXT_CM__00070"),
						DialogManager.TemplateType.OkOnly,
						TextResources.GetText("TXT_CM__00069"),
						null,
						999,
						0,
						DialogManager.SizeType.Small);

					yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "CardListTop");
					yield break;//ナック

				//-----------------------------------------
				// RTGガチャ
				case CSDEF.SUSPEND.CAT.RTG_GACHA:
					// A pending RTG_GACHA suspension shows a notice and then goes to
					// CRAfterAddTotalEP, skipping the rest of the login flow.
					SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
						TextResources.GetText("TXT_CM__00072"),
						DialogManager.TemplateType.OkOnly,
						TextResources.GetText("TXT_CM__00071"),
						null,
						999,
						0,
						DialogManager.SizeType.Small);

					yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "CRAfterAddTotalEP");
					yield break;//RTGガチャ

				//-----------------------------------------
				// 保留なし
				case CSDEF.SUSPEND.CAT.NONE:
					break;//保留なし
			}
		}

		// 引き続きの場合はダウンロード確認
		if (state != StartState.Normal)
		{
			// Only migrate and recover ask about bulk download here. New data asks in
			// newDataCreateProc, and a normal login does not ask.
			yield return bulkDownloadSelectProc();
		}
		// A reservation sends the player to the BulkDownload scene. It is cleared first so the
		// next login does not repeat it.
		if (BulkDownload.IsExecReserved())
		{
			// フラグを初期化して一括DLへ
			BulkDownload.ClearExecReserved();
			BulkDownload.MovieOnlyMode = false;
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "BulkDownload");
		}
		else
		{
			// Default next scene. CheckInviteCode may replace it through its callback before the
			// scene request.
			string sceneNext = "LoginBonusAgent";

			// FB招待判定
			yield return FBDataManager.CheckInviteCode(sceneNext, (string scene) => { sceneNext = scene; });

			//BGM再生
			SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

			//トップメニューへ
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, sceneNext);
		}
	}

	/*******************************************************/
	private IEnumerator bulkDownloadSelectProc()
	{
		// ポップアップ表示演出
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

		setPopup(PopupType.BulkDownload);
		_bulkPopup.Open();

		// Waits for the popup to deactivate itself, then hides all popups and the mask through
		// setPopup.
		yield return new WaitWhile(() => _bulkPopup.IsActive);
		setPopup(PopupType.None);

		// キャンセルは init か gamestartか
		if (_bulkPopup.DownloadType != TitleBulkDownloadPopup.Type.None)
		{
			// Type None leaves the reservation untouched and sends no request. LoadNow reserves an
			// immediate download and sends selectMethod 1. Any other type clears the reservation
			// and sends 0.
			BulkDownload.SetExecReserved((_bulkPopup.DownloadType == TitleBulkDownloadPopup.Type.LoadNow));

			uint selValue = (uint)(_bulkPopup.DownloadType == TitleBulkDownloadPopup.Type.LoadNow ? 1 : 0);
			yield return WebApiManager.Request(new Ws.Net.User.SetDownloadMethod() { selectMethod = selValue }, true, true);
		}
	}

	/*******************************************************/
	private IEnumerator gameStartSelectProc()
	{
		// ポップアップ表示演出
		setPopup(PopupType.GameStart);
		_gameStartPopup.Open();

		yield return new WaitWhile(() => _gameStartPopup.IsActive);
		setPopup(PopupType.None);

		// Each choice starts its own coroutine and this one ends. Cancelling clears IsStarted so
		// the start button works again.
		switch(_gameStartPopup.GameStartType)
		{
			case TitleGameStartPopup.Type.NewData:
				StartCoroutine(termsOfUseSelectProc());
				break;

			case TitleGameStartPopup.Type.InheritData:
				StartCoroutine(migrateSelectProc());
				break;

			case TitleGameStartPopup.Type.RecoverData:
				StartCoroutine(dataRecoverProc());
				break;

			default:
				IsStarted = false;
				break;
		}
	}

	/*******************************************************/
	private IEnumerator migrateSelectProc()
	{
		// ポップアップ表示演出
		setPopup(PopupType.Migrate);
		_migratePopup.Open();

		yield return new WaitWhile(() => _migratePopup.IsActive);
		setPopup(PopupType.None);
		// The migration coroutines run inline. Any other result, including cancel, reopens the
		// game-start popup.
		switch (_migratePopup.MigrateType)
		{
			case TitleMigratePopup.Type.GarvetraId:
				// 引き継ぎ実行
				yield return inheritingDataGarvetraIdProc(_migratePopup.GarvetraId);
				break;

			case TitleMigratePopup.Type.OsId:
				// 引き継ぎ実行
				yield return inheritingDataOsIdProc();
				break;

			case TitleMigratePopup.Type.PlayerId:
				// 引き継ぎ実行
				yield return inheritingDataPlayerId(_migratePopup.PlayerId);
				break;

			default:
				StartCoroutine(gameStartSelectProc());
				break;
		}
	}
	
	/*******************************************************/
	private IEnumerator dataRecoverProc()
	{
		// 保存された情報を取得
		string playerId;
		string authToken;

		bool enable = UserSaveData.LoadBackupPlayerIdAndAuthToken(out playerId, out authToken);

		// 前回のデータが無い場合
		if (!enable ||
			string.IsNullOrEmpty(playerId) ||
			string.IsNullOrEmpty(authToken))
		{
			// A missing backup, player id or token returns to the game-start popup without any
			// message.
			StartCoroutine(gameStartSelectProc());
			yield break;
		}

		// 一度リカバリデータの情報を取得する
		yield return WebApiManager.Request(new Ws.Net.User.GetRecoverUserInfo() { PlayerId = playerId, Token = authToken }, true, true);

		// GetRecoverUserInfo has filled Work.User, so the team name and level shown belong to the
		// backed-up account.
		Ws.WorkData.User.UserWork wkUser = Ws.WorkData.Work.User;

		string teamName = wkUser.Team.TeamName;
		uint userLv = wkUser.Level;

		int btnId = -1;
		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
			string.Format(TextResources.GetText("TXT_TITLE__RESTORE_MESSAGE"), teamName, userLv),
			DialogManager.TemplateType.CancelOk,
			TextResources.GetText("TXT_TITLE__RESTORE_TITLE"),
			(int id) =>
			{
				btnId = id;
			});

		yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

		// キャンセルは新規か引き継させる
		if (btnId != 1)
		{
			// Any answer but the OK id 1 returns to the selection popup without restoring.
			StartCoroutine(gameStartSelectProc());
			yield break;
		}

		yield return WebApiManager.Request(new Ws.Net.User.RecoverClientData() { PlayerId = playerId, Token = authToken }, true, true);

		// Credentials are saved only after RecoverClientData has completed.
		UserSaveData.SaveAuthToken(authToken);
		UserSaveData.SavePlayerId(playerId);

		TitleCommon.PlayerId = playerId;

		// 次はチュートリアル終了までスキップ
		CSDEF.TUTORIAL.PROGRESS nowProgress = CSDEF.TUTORIAL.PROGRESS.END;
		// Setting the tutorial to END and first-explain flag 1 to true means later start taps take
		// the normal login path, not the tutorial.
		LocalSaveData.SaveTutorialProgress(nowProgress);

		// 課金に対する確認も表示はされているのでスキップ
		LocalSaveData.SaveFirstExplainFlag(1, true);

		StartCoroutine(gameStartProc(StartState.Recover));
	}

	/*******************************************************/
	private IEnumerator termsOfUseSelectProc()
	{
		// ポップアップ表示演出
		setPopup(PopupType.Terms);
		_termsPopup.Open();

		yield return new WaitWhile(() => _termsPopup.IsActive);
		setPopup(PopupType.None);

		if (_termsPopup.IsTermsNext)
		{
			yield return newDataCreateProc();
		}
		else
		{
			_termsPopup.Clear();
			StartCoroutine(gameStartSelectProc());
		}
	}

	/*******************************************************/
	public IEnumerator newDataCreateProc()
	{
		// 初回作成
		string deviceId = SystemPlugin.Instance.GetDeviceHash();
		
		Ws.Net.Account.Regist regist = new Ws.Net.Account.Regist();
		regist.device_id = deviceId;
		regist.disp_lang = (uint)LocalSaveData.LoadLanguage();

		// Registの応答が返っておきたい。Registの応答がこない事象が起きてるため。レスポンスがなかったら返ってくるまで待機状態にいてくるのを期待する
		CommandResult registResult = null;
		// Uses the callback form of Request. The coroutine polls until the callback has stored a
		// result, so registResult is non-null below.
		WebApiManager.Request(regist, (comRes) => registResult = comRes, true, true);

		yield return new WaitWhile(() => registResult == null);

		// 作成したデータを保存
		UserSaveData.SaveAuthToken(registResult.Token);
		// The token and player id from Regist are saved before SignIn, which reads the token back
		// from UserSaveData.
		UserSaveData.SavePlayerId(registResult.PlayerId);

		TitleCommon.PlayerId = registResult.PlayerId;

		// アドマネージャーの作成
		AdManager.Create(UserSaveData.LoadPlayerId());

		Ws.Net.Account.SignIn signIn = new Ws.Net.Account.SignIn();
		signIn.token = Ws.UserSaveData.LoadAuthToken();
		signIn.Idfa = Ws.Util.GetAdId();
		signIn.LanguageText = (int)LocalSaveData.LoadLanguage();
		signIn.DeviceName = SystemInfo.deviceModel;
		yield return WebApiManager.Request(signIn, true, true);

		// プッシュ通知設定
		yield return setupPushnotification();

        // 一括DLダイアログを表示
		//新規の時は、ネットありの前提。
        yield return bulkDownloadSelectProc();

		// チュートリアル開始
		LocalSaveData.SaveTutorialProgress(CSDEF.TUTORIAL.PROGRESS.NONE);
		// Setting progress to NONE means a later start with this player id goes through
		// gameStartTutorialProc until progress reaches END.
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "TutorialMain");
	}

	/*******************************************************/
	void setMigrateResetMonth(string countMonth)
	{
		DateTime dt;

		// Empty or non-yyyyMM input falls back to the first day of the current month. In both
		// cases the stored date is the first day of the following month: a CountMonth for month M
		// gives day 1 of month M+1, and AddMonths carries December into January.
		if (string.IsNullOrEmpty(countMonth) ||
			!DateTime.TryParseExact(countMonth, "yyyyMM", System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out dt))
		{
			DateTime nowDt = WTTime.GetNowJST();
			dt = new DateTime(nowDt.Year, nowDt.Month, 1);
		}

		// Read only by the NUM_OVER message in onInheritError, so this must run before that call.
		_migrateResetDt = dt.AddMonths(1);
	}

	/*******************************************************/
	/// <summary>
	/// 引き継ぎ実行(garvetraId)
	/// </summary>
	public IEnumerator inheritingDataGarvetraIdProc(string code)
	{
		// An empty code skips the request and reports INVALID_ACCOUNT.
		if (!string.IsNullOrEmpty(code))
		{
			string idfa = Ws.Util.GetAdId();
			int languageText = (int)LocalSaveData.LoadLanguage();
			yield return WebApiManager.Request(new Ws.Net.User.MigrateByGarvetraId() { Code = code, Idfa = idfa, LanguageText = languageText }, true, true);

			// 引き継いだデータを読み込む.失敗時はプレイヤー情報のロードへ
			Ws.WorkData.Result.User.UserWork wkUser = Ws.WorkData.Work.Result.User;
			string id = wkUser.MigrateByGarvetraId.PlayerId;
			string token = wkUser.MigrateByGarvetraId.AuthToken;

			CSDEF.MIGRATION.MIGRATION_RESULT_CAT result = wkUser.MigrateByGarvetraId.MigrationResultCat;

			// Success needs the SUCCESS category and a non-empty token and id. Otherwise nothing
			// is saved and the error dialog is shown.
			if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.SUCCESS &&
				!string.IsNullOrEmpty(token) &&
				!string.IsNullOrEmpty(id))
			{
				// 引き継いだID情報
				UserSaveData.SaveAuthToken(token);
				UserSaveData.SavePlayerId(id);
				TitleCommon.PlayerId = id;

				// 次はチュートリアル終了までスキップ
				CSDEF.TUTORIAL.PROGRESS nowProgress = CSDEF.TUTORIAL.PROGRESS.END;
				LocalSaveData.SaveTutorialProgress(nowProgress);

				// 課金に対する確認も表示はされているのでスキップ
				LocalSaveData.SaveFirstExplainFlag(1, true);

				// Started as a separate coroutine, so migrateSelectProc finishes while
				// gameStartProc runs with the Migrate state.
				StartCoroutine(gameStartProc(StartState.Migrate));
			}
			else
			{
				//メンテ中にしか起こらないリトライしない
				if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.NUM_OVER)
				{
					setMigrateResetMonth(wkUser.MigrateByGarvetraId.CountMonth);
				}

				// 失敗報告
				onInheritError(result);
			}
		}
		else
		{
			// ネット環境が正しく無いので失敗(0は無しの意味)
			onInheritError(CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT);
		}
	}
	
	/*******************************************************/
	/// <summary>
	/// 引き継ぎ実行(Googleサインイン)
	/// </summary>
	public IEnumerator inheritingDataOsIdProc()
	{
		// googleサインイン
		string migrateId = GooglePlayGamesManager.Instance.GetId();

		// An empty id from GetId reports INVALID_ACCOUNT without contacting the server.
		if (!string.IsNullOrEmpty(migrateId))
		{
			string idfa = Ws.Util.GetAdId();
			int languageText = (int)LocalSaveData.LoadLanguage();
			yield return WebApiManager.Request(new Ws.Net.User.MigrateByGoogleId() { GoogleId = migrateId, Idfa = idfa, LanguageText = languageText }, true, true);

			// 引き継いだデータを読み込む.失敗時はプレイヤー情報のロードへ
			Ws.WorkData.Result.User.UserWork wkUser = Ws.WorkData.Work.Result.User;
			string id = string.Empty;
			string token = string.Empty;
			
			CSDEF.MIGRATION.MIGRATION_RESULT_CAT result = CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT;

			id = wkUser.MigrateByGoogleId.PlayerId;
			token = wkUser.MigrateByGoogleId.AuthToken;
			result = wkUser.MigrateByGoogleId.MigrationResultCat;

			if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.SUCCESS &&
				!string.IsNullOrEmpty(token) &&
				!string.IsNullOrEmpty(id))
			{
				// 引き継いだID情報
				UserSaveData.SaveAuthToken(token);
				UserSaveData.SavePlayerId(id);
				TitleCommon.PlayerId = id;

				// 次はチュートリアル終了までスキップ
				CSDEF.TUTORIAL.PROGRESS nowProgress = CSDEF.TUTORIAL.PROGRESS.END;
				LocalSaveData.SaveTutorialProgress(nowProgress);

				// 課金に対する確認も表示はされているのでスキップ
				LocalSaveData.SaveFirstExplainFlag(1, true);

				StartCoroutine(gameStartProc(StartState.Migrate));
			}
			else
			{
				//メンテ中にしか起こらないのでリトライしない
				if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.NUM_OVER)
				{
					setMigrateResetMonth(wkUser.MigrateByGoogleId.CountMonth);
				}

				// 失敗報告
				onInheritError(result);
			}
		}
		else
		{
			// ネット環境が正しく無いので失敗
			onInheritError(CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT);
		}
	}
	
	/*******************************************************/
	/// <summary>
	/// 引き継ぎ実行(プレイヤーID)
	/// </summary>
	public IEnumerator inheritingDataPlayerId(string playerId)
	{
		if (!string.IsNullOrEmpty(playerId))
		{
			// ハイフンは除外されるのでつける。
			string subid = playerId;

			// A 9-character id is split into three groups of three joined by hyphens, so ABCDEFGHI
			// becomes ABC-DEF-GHI, length 11. An 11-character input passes unchanged, and any
			// other length fails before a request.
			if (subid.Length == 9)
			{
				subid = string.Concat(subid.Substring(0, 3),"-", subid.Substring(3, 3), "-", subid.Substring(6, 3));
			}

			if (subid.Length != 11)
			{
				onInheritError(CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT);
				yield break;
			}

			// 引き継ぎ先リクエスト
			yield return WebApiManager.Request(new Ws.Net.DebugWscs2.User.MigrateByPlayerId() { PlayerId = subid }, true, true);

			// 引き継いだデータを読み込む.失敗時はプレイヤー情報のロードへ
			Ws.WorkData.Result.User.UserWork wkUser = Ws.WorkData.Work.Result.User;
			string id = wkUser.MigrateByGarvetraId.PlayerId;
			string token = wkUser.MigrateByGarvetraId.AuthToken;
			CSDEF.MIGRATION.MIGRATION_RESULT_CAT result = wkUser.MigrateByGarvetraId.MigrationResultCat;

			if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.SUCCESS &&
				!string.IsNullOrEmpty(token) &&
				!string.IsNullOrEmpty(id))
			{
				// 引き継いだID情報
				UserSaveData.SaveAuthToken(token);
				UserSaveData.SavePlayerId(id);
				TitleCommon.PlayerId = id;

				// 次はチュートリアル終了までスキップ
				CSDEF.TUTORIAL.PROGRESS nowProgress = CSDEF.TUTORIAL.PROGRESS.END;
				LocalSaveData.SaveTutorialProgress(nowProgress);

				// 課金に対する確認も表示はされているのでスキップ
				LocalSaveData.SaveFirstExplainFlag(1, true);

				StartCoroutine(gameStartProc(StartState.Migrate));
			}
			else
			{
				//メンテ中にしか起こらないリトライしない
				if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.NUM_OVER)
				{
					setMigrateResetMonth(wkUser.MigrateByGarvetraId.CountMonth);
				}

				// 失敗報告
				onInheritError(result);
			}
		}
		else
		{
			// ネット環境が正しく無いので失敗(0は無しの意味)
			onInheritError(CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT);
		}
	}

	/*******************************************************/
	DateTime _migrateResetDt = DateTime.MinValue;
	/// <summary>
	/// Shows a failure dialog chosen by result. Every path reopens the game-start popup once the
	/// player answers, except an answer other than id 0 on the generic dialog.
	/// </summary>
	private void onInheritError(CSDEF.MIGRATION.MIGRATION_RESULT_CAT result = CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT)
	{
		MessageDialog.Option option = new MessageDialog.Option(MessageDialog.Option.Default);
		// Both dialog variants use these options: a copy of the default with 1.2 line spacing and
		// left alignment.
		option.lineSpacing = 1.2f;
		option.leftalign = true;

		switch (result)
		{
			default:
			case CSDEF.MIGRATION.MIGRATION_RESULT_CAT.SUCCESS:
			case CSDEF.MIGRATION.MIGRATION_RESULT_CAT.INVALID_ACCOUNT:
			case CSDEF.MIGRATION.MIGRATION_RESULT_CAT.GARVETRA_ID_MAINTENANCE:
				{
					// The maintenance category gets its own message. Every other category in this
					// group, including unlisted ones, uses the generic migrate-failed text.
					string msg = (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.GARVETRA_ID_MAINTENANCE) ? TextResources.GetText("TXT_TITLE__MAINTE_FAILED") : TextResources.GetText("TXT_TITLE__MIGRATE_FAILED");
					string title = TextResources.GetText("TXT_TITLE__MIGRATE_FAILED_TITLE");

					SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
						msg,
						DialogManager.TemplateType.OkOnly,
						title,
						(int id) => 
						{
							if (id == 0)
							{
								StartCoroutine(gameStartSelectProc());
							}
						}, option: option
						);
				}
				break;

			case CSDEF.MIGRATION.MIGRATION_RESULT_CAT.NUM_OVER:
			case CSDEF.MIGRATION.MIGRATION_RESULT_CAT.IS_BAN:
				{
					string title;
					string msg;

					if (result == CSDEF.MIGRATION.MIGRATION_RESULT_CAT.NUM_OVER)
					{
						title = TextResources.GetText("TXT_TITLE__MIGRATE_FAILED_TITLE2");

						// NUM_OVER shows the reset date stored by setMigrateResetMonth, converted
						// by TransLocal, formatted with the TXT_CM__00108 pattern and followed by
						// the local UTC offset text.
						DateTime dt = WTTime.TransLocal(_migrateResetDt);
						string text = dt.ToString(TextResources.GetText("TXT_CM__00108"));
						string resetDateTxt = string.Format(TextResources.GetText("TXT_CM__00109"), text, WTTime.GetLocalUtcOffsetSring());
						msg = string.Format(TextResources.GetText("TXT_TITLE__MAINTE_FAILED_NUM_OVER"), resetDateTxt);
					}
					else
					{
						title = TextResources.GetText("TXT_CM__00102");
						msg = TextResources.GetText("TXT_TITLE__MAINTE_FAILED_BAN");
					}

					// Index 1, the second label, opens the official site. Both buttons then reopen
					// the selection popup, and canClose is false, so one of them must be chosen.
					string[] btnStrs =
					{
						TextResources.GetText("TXT_CM__00101"),
						TextResources.GetText("TXT_CM__00095"),
					};

					SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
						msg,
						btnStrs,
						title,
						(int id) =>
						{
							USnd.AudioManager.Play(SoundManager.SE_OK);

							if (id == 1)
							{
								// Falls back to a built-in address when ServerUrl.Official is
								// empty.
								string url = ServerUrl.Official;
								Application.OpenURL(string.IsNullOrEmpty(url) ? "https://www.official-site.example/mobile/" : url);

							}
							StartCoroutine(gameStartSelectProc());
						},
						defaultFocus: 0,
						size: DialogManager.SizeType.Default,
						option: option,
						canClose: false);
				}
				break;
		}
	}

	/*******************************************************/
	private IEnumerator setupPushnotification()
	{
		// 通知チェック
		SingletonMonoBehaviour<Ws.PushManager>.Instance.ShowDialog();

		// init時に取得できなかった場合は、再取得を行う必要がある。
		string token = PushNotification.Instance.GetRegistrationId();

		if (string.IsNullOrEmpty(token))
		{
			// Polling window in seconds. Each frame the predicate subtracts deltaTime and asks for
			// the id again while time remains, and it sets the timer to 0 on success so the wait
			// ends that frame. At 60 frames per second that is about 180 checks.
			float waitTimer = 3.0f; // とりあえず3秒内に取得できれば良しとする
			
			yield return new WaitWhile(() =>
			{
				waitTimer -= Time.deltaTime;

				if(waitTimer > 0.0f)
				{
					token = PushNotification.Instance.GetRegistrationId();
					if (!string.IsNullOrEmpty(token))
					{
						waitTimer = 0.0f;
					}
				}

				return waitTimer > 0.0f;
			});
		}

		// プッシュ通知用トークンを登録
		if (!string.IsNullOrEmpty(token))
		{
			// The token is registered only when one was obtained. Otherwise the step ends without
			// a request.
			yield return WebApiManager.Request(new Ws.Net.Account.RegistDeviceToken() { device_token = token }, true, true);
		}
	}

	//*******************************************************
	// Interface

	/// <summary>
	/// リクエスト通知受け取りメソッド群
	/// </summary>
	public interface IEventNotify : IEventSystemHandler
	{
		/// <summary>
		/// プレイヤーID更新
		/// </summary>
		void OnUpdatePlayerId();
	}

	//-------------------------------------------------------
	// アニメーションイベント
	//-------------------------------------------------------

	//*******************************************************/
	void TitleVisualRootObj.INotifyEnd.onAnimationEnd()
	{
		// Called when the intro visual finishes. It shows the start button and removes the touch
		// layer, reversing what Start set for an unfinished visual.
		_startButtonRoot.SetActive(true);
		_screenTouchObj.SetActive(false);
	}

	//-------------------------------------------------------
	// 画面タップイベント
	//-------------------------------------------------------

	/*******************************************************/
	public void OnTouchScreenClicked()
	{
		// 音の停止が操作完了時に止まるのです、音が鳴り続けるのだめ
		// このタイミングなら確実にスクリーンを終了できるので良しとする
		if (_visualObj != null &&
			!_visualObj.IsEnd &&
			_visualObj.IsSkippable)
		{
			// 演出キャンセル
			_visualObj.DoSkip();
		}
	}
}
