/*
 * A Unity test scene controller whose buttons navigate to other scenes, play BGM, show dialogs and
 * first-time explanations, force a special match or an end-of-match request through the web API,
 * and play a limit-break LWF animation with its own textures, sounds and voices. Most buttons
 * share the _isBusy flag: the handler sets it, starts a coroutine, and that coroutine clears it on
 * every exit path, so only one test runs at a time and scene navigation is ignored meanwhile.
 * Spinners go through a counter so that resetSpinner can stop every one this controller started.
 * Voice data loaded by the limit-break test stays loaded until scene exit, when releaseVoiceProc
 * unloads it and clears the TransitionLeader busy flag that OnDisappearSceneStart set.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.IO;
using Ws;
using Ws.Net;
using USnd;

//================================================
/// <summary>
/// テストシーン．
/// </summary>
public class QuaririaController : MonoBehaviour, IBackKeyMessage, ISceneInfo.BackKey
{
	/// <summary>
	/// Always returns true, so the back key is enabled here; onBackScene still drops the request
	/// while a test is running.
	/// </summary>
	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}


	// アイコン指定
	[SerializeField] Dropdown	_iconSelect;	// プルダウン
	/// <summary>
	/// The text is read as an unsigned sub value when an icon is loaded; empty text means 0, and
	/// non-numeric text makes uint.Parse throw.
	/// </summary>
	[SerializeField] Text		_iconSubValue;	// サブ値
	[SerializeField] Image		_iconImage;		// アイコン
	/// <summary>
	/// Last dropdown index an icon was requested for; it starts at 0, so selecting index 0 first
	/// does not load anything.
	/// </summary>
	int		_iconType;


	// BGMテスト
	[SerializeField] ToggleGroup	_bgmToggles;


	//--------------------------------------------
	[SerializeField] Toggle		_1stExplainReset;
	/// <summary>
	/// Option texts are read as "number:label"; explainTestProc uses the number before the first
	/// colon as the explanation ID.
	/// </summary>
	[SerializeField] Dropdown	_1stExplainSelect;


	// is Busy?
	bool _isBusy;


	// ポップアップ用マスク
	[SerializeField] Image _popupMask;

	// スキップボタン
	[SerializeField] Button _skipButton;

	// リーダー
	TransitionLeader _leader;

	// ボイス初期化済み
	bool _setupVoice;
	//--------------------------------------------


	bool _matchSuccess = false;


	/// <summary>
	/// Hides the popup mask and the skip button until the limit-break test shows them, and copies
	/// BulkDownload's static movie-only flag into its toggle so the toggle starts from the current
	/// setting.
	/// </summary>
	void Start()
	{
		Log.Info(Log.Category.QUARIRIA, "山田用テストシーン開始", gameObject);

		// ポップアップ用マスクを非表示
		_popupMask.enabled = false;


		// リーダー取得
		_leader = GetComponent<TransitionLeader>();

		// スキップボタンを非表示
		_skipButton.gameObject.SetActive(false);

		// バルクダウンロードのムービー用可否
		_bulkMovieOnly.isOn = BulkDownload.MovieOnlyMode;
	}


	public void OnAppearSceneStart()
	{
		// BGMの再生を止める．
		SoundManager.StopBgm();
	}


	/// <summary>
	/// Marks the transition leader busy before releasing voices; releaseVoiceProc clears the flag
	/// when it ends, so the scene change waits for the audio unload.
	/// </summary>
	public void OnDisappearSceneStart()
	{
		Debug.Log("山田：OnDisappearSceneStart()");
		_leader.SetBusy( true );

		// ボイスのリソースを解放
		StartCoroutine( releaseVoiceProc() );
	}
	/// <summary>
	/// Stops every spinner still counted by startSpinner, so none stays visible after the scene
	/// leaves.
	/// </summary>
	public void OnDisappearSceneEnd()
	{
		Debug.Log("山田：OnDisappearSceneEnd()");

		// スピナー再生位置リセット
		resetSpinner();
	}


	/// <summary>
	/// 前シーンに戻る
	/// </summary>
	void onBackScene()
	{
		// While a test coroutine holds _isBusy, the request is dropped rather than queued.
		if ( !_isBusy )
		{
			SceneManager.Instance.RequestScene( SceneManager.Action.Reset, "SceneSelecter" );
		}
	}

	// Androidの戻るキーを押した
	public void OnBackKeyRecieved()
	{
		onBackScene();
	}

	// テストシーン戻るボタン
	public void OnBackButtonClicked()
	{
		onBackScene();
	}

	// シーン00遷移ボタン
	public void OnScene00ButtonClicked()
	{
		if ( !_isBusy )
		{
			SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "SceneTest00" );
		}
	}

	// シーン01遷移ボタン
	public void OnScene01ButtonClicked()
	{
		if ( !_isBusy )
		{
			SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "SceneTest01" );
		}
	}

	// シーン04遷移ボタン
	public void OnScene04ButtonClicked()
	{
		if ( !_isBusy )
		{
			// Unlike the scene 00 and 01 buttons, this transition uses Action.Reset.
			SceneManager.Instance.RequestScene( SceneManager.Action.Reset, "SceneTest04" );
		}
	}


	/// <summary>
	/// スピナーを開始する．
	/// 	スピナーは深い場所で改修される場合がありカウンタで
	/// 	管理したほうが安心だと思う．そのためのラッパー．
	/// </summary>
	int		_spinnerCount = 0;
	/// <summary>
	/// Each call must be paired with stopSpinner; the counter records how many are outstanding.
	/// </summary>
	void startSpinner()
	{
		_spinnerCount++;
		SpinnerManager.Instance.StartSpinner( SpinnerManager.PosType.RightBottom, false );
	}

	/// <summary>
	/// スピナー終了する．
	/// </summary>
	void stopSpinner()
	{
		// The guard keeps the counter at zero or above and ignores stops with nothing outstanding.
		if ( _spinnerCount > 0 )
		{
			SpinnerManager.Instance.StopSpinner();
			_spinnerCount --;
		}
	}

	/// <summary>
	/// カウンタをリセットする．
	/// </summary>
	void resetSpinner()
	{
		// Calls stopSpinner once per outstanding start, e.g. a count of 2 leads to two StopSpinner
		// calls.
		while( _spinnerCount > 0 ){
			stopSpinner();
		}
	}


	// 画像変更チェック
	public void OnIconImageChange( int state )
	{
		// The dropdown index is cast straight to the reward category, so the option order must
		// follow the enum values.
		CSDEF.REWARD.CATE	type = (CSDEF.REWARD.CATE)_iconSelect.value;

		// 新しい値が入っていればロード
		if ( _iconSelect.value != _iconType )
		{
			// Reloading depends only on the dropdown index; changing just the sub value does not
			// trigger a new load.
			_iconType = _iconSelect.value;

			// サブ値
			uint sub = string.IsNullOrEmpty(_iconSubValue.text) ? 0 : uint.Parse(_iconSubValue.text);
			// The load is asynchronous; the callback swaps in the sprite when it arrives.
			TextureLoader.IconAgent.ExecSprite(((Sprite spr) =>
			{
				_iconImage.sprite = spr;
			}), type, sub, 0);
		}
	}







	// EP抽選テスト呼び出し
	public void OnEPLotteryTestButtonClicked()
	{
		if ( !_isBusy )
		{
			_isBusy = true;
			// epLotteryProc clears _isBusy when it finishes, whether or not the match succeeded.
			StartCoroutine( epLotteryProc() );			
		}
	}

	/// <summary>
	/// 強制でスペマを実行する
	/// </summary>
	/// <returns></returns>
	IEnumerator execSpMatchProc()
	{

		// Scans the match groups for the first schedule whose window [StartDt, EndDt) contains the
		// current JST time, then returns the first special match master with that group ID. If
		// that group has no master it keeps scanning, and it returns 0 when nothing is open.
		Func< uint > getSpMatchId = delegate() {

			DateTime now = WTTime.GetNowJST();
			foreach ( WorkData.Mode.SpMatch.SkillAndGuerrillaMatchGroupsWork works in WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups )
			{
				foreach ( WorkData.Mode.SpMatch.ScheduleWork schedule in works.Schedules )
				{
					if ( schedule.StartDt <= now && now < schedule.EndDt )
					{
						// スペシャルマッチをスペマグループから取得
						uint grpId = works.SpMatchGroupId;
						foreach ( MasterSpMatch master in MasterData.SpMatch )
						{
							if ( master.SpMatchGroupId == grpId )
							{
								return (uint)master.Id;
							}
						}
					}
				}
			}
			return 0;
		};

		// マッチIDを取得
		_matchSuccess = false;
		// _matchSuccess is reset before the lookup, so the early exit below leaves it false and
		// epLotteryProc skips the scene change.
		uint matchId = getSpMatchId();
		// This exit comes before startSpinner, so there is no spinner to stop on this path.
		if ( matchId == 0 ) { yield break; }

		// スピナー表示
		startSpinner();

		// EPグラフを抽選結果が表示できるように与える
		MasterSpMatch mstMatch = MasterData.SpMatch[matchId];
		// When current GP is below the match cost, a debug request refills GP before the match
		// starts.
		uint nowGp = ExUserWork.GetNowGp( WorkData.Work.User );
		if ( nowGp < mstMatch.ConsumeGp )
		{
			yield return WebApiManager.Request< Ws.Net.DebugWscs2.User.HealGpFull >( new Ws.Net.DebugWscs2.User.HealGpFull(),
				true, true );
			// Waits one extra frame after the GP refill.
			yield return null;
		}

		// マッチを開始
		yield return WebApiManager.Request< Ws.Net.Mode.SpMatch.StartMatch >( new Ws.Net.Mode.SpMatch.StartMatch
		{
			DeckId			= 1,
			UniformSide		= CSDEF.UNIFORM.SIDE.HOME,
			SpMatchId		= matchId,
		}, true, true);

		// マッチ終了
		yield return new WaitForSeconds(1);
		// After one second the match is ended with a fixed 3-0 result and 100000 EP.
		yield return WebApiManager.Request< Ws.Net.Match.EndMatch >( new Ws.Net.Match.EndMatch
		{
			Retired			= false,
			SelfScore		= 3,
			RivalScore		= 0,
			SelfEp			= 100000,
		}, true, true );

		// スピナー終了
		stopSpinner();

		// マッチ結果表示実行
		_matchSuccess = true;
	}//---------------------------------


	/// <summary>
	/// EP抽選テストを実行する
	/// </summary>
	IEnumerator epLotteryProc()
	{

		// マッチを実行して抽選データを用意
		yield return execSpMatchProc();

		// 取得したデータを使って`EpRewardLottery`表示
		if ( _matchSuccess )
		{
			// Reached only when execSpMatchProc ran to its end and set _matchSuccess.
			EPRewardLottery.SwitchData.matchType = CSDEF.MATCH.TYPE.SPECIAL_MATCH;
			// The lottery scene is told to return with Action.Back before the forward transition
			// is requested.
			EPRewardLottery.Option.Impl().SetSceneParam( SceneManager.Action.Back, null );
			SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "EPRewardLottery" );
		}



		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;

	}//---------------------------------------------





	// BGM再生ボタン
	public void OnClickBgmPlayButton()
	{
		// Returns null when no toggle in the group is on, and then nothing plays.
		Toggle target = _bgmToggles.ActiveToggles().FirstOrDefault();
		if ( target != null )
		{
			SoundManager.BGM_TYPE	typ = SoundManager.BGM_TYPE.None;

			// Toggle GameObject names map to BGM types; any other name leaves None and nothing
			// plays.
			switch ( target.name )
			{
			case "TglMain":		typ = SoundManager.BGM_TYPE.MainMenu;		break;	// メインメニュー
			case "TglEdit":		typ = SoundManager.BGM_TYPE.EditMode;		break;	// 編集モード
			case "TglResult":	typ = SoundManager.BGM_TYPE.MatchResult;		break;	// マッチリザルトBGM
			case "TglEleven":	typ = SoundManager.BGM_TYPE.ElevenMatch;		break;	// イレブンマッチBGM

			default: break;
			}
			if ( typ != SoundManager.BGM_TYPE.None )
			{
				SoundManager.PlayBgm( typ );
				// Unloads unreferenced assets right after the BGM switch so the previous clip can
				// be freed.
				Resources.UnloadUnusedAssets();
			}
		}
	}

	// BGM停止ボタン
	public void OnClickBgmStopButton()
	{
		SoundManager.StopBgm();
		Resources.UnloadUnusedAssets();
	}





	//
	// アイテム取得
	//
	#region Item Get Test

	// ダイアログ呼び出し
	public void OnClickItemGetButton()
	{
		if ( !_isBusy )
		{
			_isBusy = true;
			StartCoroutine( itemGetTestProc() );			
		}
	}
	/// <summary>
	/// Builds five rewards (four money amounts and one reward-ID item marked for mail), passes them
	/// through Shuffle, shows the item-get dialog and polls DialogManager until it closes before
	/// clearing _isBusy.
	/// </summary>
	IEnumerator itemGetTestProc()
	{
		string title = "複数資金GET";
		List< ItemGetDialog.RewardItem > items = new List<ItemGetDialog.RewardItem>();



		// ランダム決定リストの作成
		// [TeamMatchLottery.requestGetTeamGpLottery() 相当のソース] 
		items.Add( new ItemGetDialog.RewardItem
		{
			RewardCat1							= CSDEF.REWARD.CATE.MONEY,
			RewardValue							= 1000U,
		} );
		items.Add( new ItemGetDialog.RewardItem
		{
			RewardCat1							= CSDEF.REWARD.CATE.MONEY,
			RewardValue							= 2000U,
		} );
		items.Add( new ItemGetDialog.RewardItem
		{
			RewardCat1							= CSDEF.REWARD.CATE.REWARD_ID,
			RewardCat2							= 70100,
			RewardValue							= 1,
			RewardIsMail							= true,
		} );
		
		items.Add( new ItemGetDialog.RewardItem
		{
			RewardCat1							= CSDEF.REWARD.CATE.MONEY,
			RewardValue							= 5000U,
		} );
		items.Add( new ItemGetDialog.RewardItem
		{
			RewardCat1							= CSDEF.REWARD.CATE.MONEY,
			RewardValue							= 15000U,
		} );



		// アイテム獲得ダイアログ表示
		string explainStr = "複数資金を獲得した場合に正しく動作するか";
		SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet
		(
			items.Shuffle().ToArray(),
			explainStr: explainStr,
			title: title
		);



		// ダイアログ閉じるまで待つ
		yield return new WaitWhile(()=>{ return DialogManager.Instance.IsActive(); });



		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;
	}
	#endregion




	//
	// メッセージダイアログ
	//
	#region Message Dialog Test

	// ダイアログ呼び出し
	public void OnClickMsgDialogButton()
	{
		if ( !_isBusy )
		{
			_isBusy = true;
			StartCoroutine( msgDialogTestProc() );			
		}
	}
	
	/// <summary>
	/// Waits for any dialog already open, shows a CancelNoYes dialog, waits for it to close, then
	/// shows a NoYes dialog with four appended rows and waits again. Each step polls IsActive, so
	/// the next dialog opens only after the previous one closes.
	/// </summary>
	IEnumerator msgDialogTestProc()
	{
		string title	= "メッセージダイアログ";
		string message	= "メッセージ\n2行目\n3行目\n4行目のメッセージ";



		// 表示中なので待つ
		yield return new WaitWhile(()=>{ return DialogManager.Instance.IsActive(); });

		// シンプルなメッセージダイアログ
		DialogManager.Instance.ShowDialog(
			message,
			DialogManager.TemplateType.CancelNoYes,
			title,
			null);



		// ダイアログ閉じるまで待つ
		yield return new WaitWhile(()=>{ return DialogManager.Instance.IsActive(); });



		// 追加アイテム(GameObject)
		List<GameObject> append = new List<GameObject>();
		// The appended rows are shown in the order they are added.
		append.Add( MessageDialog.CreateAddItem( 80 ));
		append.Add( MessageDialog.CreateAddItem( "項目名その1",  1234,   5678 ));
		append.Add( MessageDialog.CreateAddItem( "項目名その2へのへのもへじ",    12, 3456789 ));
		append.Add( MessageDialog.CreateAddItem( "項目名その3だむ", 123456,    789 ));



		// 追加のメッセージダイアログ
		title	= "再表示";
		message	= "メッセージ\n2回目おまけ付き";
		DialogManager.Instance.ShowDialog(
			message,
			DialogManager.TemplateType.NoYes,
			title,
			null,
			append: append.ToArray()
		);



		// ダイアログ閉じるまで待つ
		yield return new WaitWhile(()=>{ return DialogManager.Instance.IsActive(); });



		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;
	}
	#endregion



	//
	// Tips テスト
	//
	#region Tips Dialog Test

	// ダイアログ呼び出し
	public void OnClickTipsButton()
	{
		// Works as a toggle: running tips are stopped together with their spinner. This path
		// bypasses both _isBusy and the spinner counter, so resetSpinner does not stop this
		// spinner.
		if ( SpinnerManager.Instance.TipsBusy )
		{
			SpinnerManager.Instance.StopTips();
			SpinnerManager.Instance.StopSpinner();
		}
		else {
			uint[] tipsIds = TipsWindow.CreateMatchTipsIds();
			// An empty ID array starts neither tips nor spinner.
			if ( tipsIds.Length > 0 )
			{
				SpinnerManager.Instance.StartTips( tipsIds );
				SpinnerManager.Instance.StartSpinner( SpinnerManager.PosType.RightBottom, true );
			}
		}
	}
	#endregion


	//
	// バルクダウンロード
	//
	#region Bulk Download Test
	[SerializeField] Toggle		_bulkMovieOnly;


	/// <summary>
	/// Sets the static flags that the BulkDownload scene reads before the transition; this button
	/// is not blocked by _isBusy.
	/// </summary>
	public void OnClickBulkDownloadTestButton()
	{
		BulkDownload.DebugBackScene = true;
		BulkDownload.MovieOnlyMode = _bulkMovieOnly.isOn;
		SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "BulkDownload" );
	}
	#endregion



	//
	// 初回解説
	//
	#region 初回解説

	// 初回解説テスト呼び出し
	public void OnClick1stExplainTestButton()
	{
		if ( !_isBusy )
		{
			_isBusy = true;
			StartCoroutine( explainTestProc() );			
		}
	}


	/// <summary>
	/// 初回解説の表示処理
	/// </summary>
	IEnumerator explainTestProc()
	{

		// 初回解説IDを取得
		uint explainId = 0;
		// The index is range-checked against the options. E.g. "12: title" gives 12; text without
		// a colon or with a non-numeric prefix leaves 0, and nothing is shown.
		int idx = _1stExplainSelect.value;
		if ( idx >= 0 && idx < _1stExplainSelect.options.Count )
		{
			string txt = _1stExplainSelect.options[idx].text;
			int pos = txt.IndexOf( ':' );
			uint num;
			if ( pos >= 0 && uint.TryParse( txt.Substring( 0, pos ).Trim(), out num ) )
			{
				explainId = num;
			}
		}

		// 再表示フラグを取得
		bool resetFlag = _1stExplainReset.isOn;


		// An ID of 0 means no valid option was parsed.
		if ( explainId != 0 )
		{
			// 表示済み状態を取得
			bool beforeFlag = FirstExplainManager.IsAlreadyDisp( explainId );

			// 初回解説を表示
			yield return FirstExplainManager.ShowExplain( explainId );

			// 表示済み状態を再度取得
			bool afterFlag = FirstExplainManager.IsAlreadyDisp( explainId );

			// 表示済み状態をリセット
			if ( resetFlag )
			{
				// With the reset toggle on, the saved shown flag is cleared after display, so the
				// same explanation shows again on the next press.
				LocalSaveData.SaveFirstExplainFlag( explainId, false );
			}
		}


		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;
	}
	#endregion


	//
	// 限界突破テスト
	//
	#region 限界突破演出テスト
	[SerializeField] Toggle				_lbKiraBase;
	[SerializeField] Toggle				_lbKiraTrainer;

	/// <summary>
	/// Opened and closed by the LWF events "senseWindow", "bonusWindow", "se02End" and "uniEnd".
	/// </summary>
	[SerializeField] CardListSensePopup	_sensePopup;


	// 限界突破演出制御用
	LWFObject		_lwfObj;
	/// <summary>
	/// Set true before playback and cleared only by the "uniEnd" event; limitBreakTestProc waits on
	/// it.
	/// </summary>
	bool			_lwfBusy;
	/// <summary>
	/// Set to the chosen limit-break count minus one at the start of each test.
	/// </summary>
	int				_lbBeforeCount;
	/// <summary>
	/// Shown by the "bonusWindow" event; 0 when the bonus sense is not unlocked.
	/// </summary>
	uint			_lbBonusSenseId;
	/// <summary>
	/// Shown by the "senseWindow" event, where its rank also picks the voice pair.
	/// </summary>
	uint			_lbAddSenseId;
	/// <summary>
	/// Handle from AudioManager.Play for the energy effect; "seSense01" stops it, and 0 means none
	/// is playing.
	/// </summary>
	int				_lbEnergySe;
	/// <summary>
	/// Handle for the flash effect started at "unionLoad" and stopped when a roulette starts; 0
	/// means none.
	/// </summary>
	int				_lbFlashSe;

	/// <summary>
	/// Phases set by the LWF events; OnLBSkipClicked picks its jump target from the current phase.
	/// </summary>
	enum LB_SCENE
	{
		None,
		Start,
		LimitBreak,
		UnlockBonus,
		Roulette,
		SenseDisp,
	}
	LB_SCENE		_lbScene;
	/// <summary>
	/// True only in the windows where LWF events allow skipping.
	/// </summary>
	bool			_lbSkipEnable;
	/// <summary>
	/// Set once a skip click is handled, so more clicks in the same phase are ignored until an
	/// event clears it.
	/// </summary>
	bool			_lbSkipped;

	// 共通カードID
	const uint		LB_CARDID_BASE = 17302;
	/// <summary>
	/// The test always uses these fixed master card IDs for the base and trainer cards.
	/// </summary>
	const uint		LB_CARDID_TRAINER = 17302;

	// 限界突破数調整
	[SerializeField] Slider			_lbCntBar;
	/// <summary>
	/// Shows the clamped slider value, with "11+" for the top step.
	/// </summary>
	[SerializeField] Text			_lbCntNum;

	// センスランク調整
	[SerializeField] ToggleGroup	_lbSenseRanks;


	// 限界突破X / 限界突破XMAX
	const string	VID_MAX_LEVEL01		= "sd_voice_247";
	/// <summary>
	/// These labels are loaded by setupVoiceProc and played from onLimitBreakLwfEvent.
	/// </summary>
	const string	VID_MAX_LEVEL02		= "sd_voice_248";
	// ボーナスセンスを獲得
	const string	VID_BONUS_SENSE_GET	= "sd_voice_256";
	// センス獲得(ランクA)
	const string	VID_SENSE_GET_A01	= "sd_voice_249";
	const string	VID_SENSE_GET_A02	= "sd_voice_250";
	// センス獲得(ランクB)
	const string	VID_SENSE_GET_B01	= "sd_voice_251";
	const string	VID_SENSE_GET_B02	= "sd_voice_252";
	// センス獲得(ランクC以下)
	const string	VID_SENSE_GET_C01	= "sd_voice_253";
	const string	VID_SENSE_GET_C02	= "sd_voice_254";


	/// <summary>
	/// All nine labels are passed to LoadVoice, so every voice the events can play is loaded in
	/// advance.
	/// </summary>
	string[]		_voiceLabels = new string[]
	{
		VID_MAX_LEVEL01, VID_MAX_LEVEL02,
		VID_BONUS_SENSE_GET,
		VID_SENSE_GET_A01, VID_SENSE_GET_A02,
		VID_SENSE_GET_B01, VID_SENSE_GET_B02,
		VID_SENSE_GET_C01, VID_SENSE_GET_C02
	};
	/// <summary>
	/// Holds the loaded voice data until releaseVoiceProc calls UnloadVoice.
	/// </summary>
	CardListMountVoice	_mountVoice = new CardListMountVoice();




	// ボタン呼び出し
	public void OnClickLimitBreakTest()
	{
		if ( !_isBusy )
		{
			_isBusy = true;
			StartCoroutine( limitBreakTestProc() );			
		}
	}

	// バー変更通知
	public void OnLbCntBarChanged()
	{
		// Rounds the slider and clamps it to 1..11; e.g. 10.6 shows "11+", which is also the only
		// count that limitBreakTestProc treats as above 10.
		int		curCnt	= Util.Clamp( Mathf.RoundToInt( _lbCntBar.value ), 1, 11 );
		string	txtCnt	= curCnt.ToString();

		// 数値表示
		if ( curCnt == 11 )
		{
			txtCnt += "+";
		}
		_lbCntNum.text	= txtCnt;
	}


	/// <summary>
	/// 自身の値を指定して追加センスを取得する。
	/// </summary>
	/// <param name="baseKnackProbGid">ベースカードのセンス確率グループID</param>
	/// <param name="trainerRarity">トレーナーカードのレアリティ</param>
	/// <param name="rank">ピックアップするセンスランク</param>
	/// <returns>追加センスID</returns>
	uint getLbAddSense(
		uint				baseKnackProbGid,
		uint				trainerRarity,
		CSDEF.SPSKILL.RANK	rank
	)
	{
		// ベースカードの確率を基にしてセンスIDの候補を出す
		int idx = (int)trainerRarity - 1;
		// Collects knack IDs in the given probability group whose probability in column
		// trainerRarity-1 is nonzero and whose rank matches, then returns one of them in shuffled
		// order. E.g. rarity 3 reads probs[2].
		List<uint> knackIds = new List<uint>();
		foreach( MasterCardKnackProb mst in MasterData.CardKnackProb )
		{
			if ( mst.KnackProbGroupId != baseKnackProbGid ) { continue; }

			// 0%の場合はスルー
			var probs = mst.GetProbs();
			uint val = probs[ idx ];
			if ( val == 0 ) { continue; }

			MasterCardKnack knack = MasterData.CardKnack[ mst.KnackId ];
			if ( (CSDEF.SPSKILL.RANK)knack.CardKnackRank == rank )
			{
				// マスターのID（限界突破用センステーブル）
				knackIds.Add( mst.KnackId );
			}
		}

		// Returns 0 when no candidate matches, and limitBreakTestProc then aborts.
		return knackIds.Count == 0 ? 0 : knackIds.Shuffle().First();
	}


	// 限界突破シーン用ボイスデータ読み込み
	IEnumerator setupVoiceProc()
	{
		// すでに読み込んでいる場合は実行しません。
		if ( _setupVoice ) { yield break; }


		// ラベル情報ファイル読み込み
		var bundleLoadRequest = AsBundleManager.LoadAssetAsync( "ws/sound/ws_sound_cardlist", "VOICE.xml", typeof( TextAsset ) ) as AssetBundles.AssetBundleLoadAssetOperation;
		// If voices were already set up, the coroutine ended before this point, so repeated tests
		// reuse them until releaseVoiceProc clears the flag.
		yield return bundleLoadRequest;

		// ラベルデータのコールバック処理
		TextAsset xml = bundleLoadRequest.GetAsset<TextAsset>();
		if ( xml != null )
		{
			// The wait for FINISH is inside the using block, so the stream stays open while the
			// label XML is parsed.
			using (MemoryStream ms = new MemoryStream( xml.bytes ))
			{
				// ファイルの読み込みロードIDを指定
				AudioManager.LoadLabelXml( 17485920, ms );
				// Polls the XML load status each frame until it reports FINISH.
				yield return new WaitWhile( () => { return AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH; });
			}
			// Set only when the XML asset was found, so a later run retries the label load;
			// LoadVoice below runs in either case.
			_setupVoice = true;
		}
		// The bundle is unloaded after the XML asset is used, whether or not it was found.
		AsBundleManager.UnloadAssetBundle("ws/sound/ws_sound_cardlist");

		// ボイスデータの読み込み
		uint lang = WorkData.Work.User.Option.LanguageVoiceId;
		// Voices load in the language chosen in the user's options.
		yield return _mountVoice.LoadVoice( lang, _voiceLabels );
	}
	// 限界突破シーン用ボイスデータリリース
	IEnumerator releaseVoiceProc()
	{
		Debug.Log("山田：releaseVoiceProc() Start");


		// Uses the same load ID as setupVoiceProc: labels are removed, then audio data is
		// unloaded, each followed by a wait for FINISH, then the mounted voices are unloaded.
		// _leader.SetBusy(false) below runs even when nothing was loaded.
		if ( _setupVoice )
		{
			Debug.Log("山田：ボイスデータのアンロード開始");
			AudioManager.RemoveLabelLoadId( 17485920 );
			yield return new WaitWhile( () => { return AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH; });
			AudioManager.UnloadAudioDataLoadId( 17485920 );
			yield return new WaitWhile( () => { return AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH; });
			_mountVoice.UnloadVoice();
			Debug.Log("山田：ボイスデータのアンロード完了");
			_setupVoice = false;
		}


		// ビジー状態を解除
		_leader.SetBusy( false );
		Debug.Log("山田：releaseVoiceProc() End");
	}




	// 限界突破テスト呼び出し
	IEnumerator limitBreakTestProc()
	{


		// LWFキャンバスはポップアップ先頭のオブジェクトに張り付かせる
		RectTransform root = transform.FindChild("PopupCanvas/LWFRoot") as RectTransform;
		// Without the LWF root under PopupCanvas the test ends before any spinner starts.
		if ( root == null )
		{
			_isBusy = false;
			yield break;
		}

		// スピナー開始
		startSpinner();


		//------------------------------------------------
		// ボイスの読み込み
		//------------------------------------------------
		// 
		yield return setupVoiceProc();





		// フェードを完了させる
		FadeManager.StartFade( Color.white, 0.0f );


		// センスランク選択を反映する
		CSDEF.SPSKILL.RANK addSenseRank = CSDEF.SPSKILL.RANK.D;
		// The first active toggle's name, upper-cased, picks the rank: A, B or C; no toggle or any
		// other name keeps D.
		Toggle tgl = _lbSenseRanks.ActiveToggles().FirstOrDefault();
		if ( tgl != null )
		{
			switch ( tgl.name.ToUpper() )
			{
			case "A":	addSenseRank = CSDEF.SPSKILL.RANK.A;		break;
			case "B":	addSenseRank = CSDEF.SPSKILL.RANK.B;		break;
			case "C":	addSenseRank = CSDEF.SPSKILL.RANK.C;		break;
			default:												break;
			}
		}



		//
		// 特殊表示設定
		// 

		// 限界突破数
		int lbCount = Util.Clamp( Mathf.RoundToInt( _lbCntBar.value ), 1, 11 );
		// lbCount is 1..11, like the slider display.
		_lbBeforeCount = lbCount - 1;
		Debug.LogFormat( "限界突破数: {0}, キラ設定: Base={1} Trainer={2}, 追加センスランク: [{3}]", lbCount, _lbKiraBase.isOn, _lbKiraTrainer.isOn, addSenseRank );

		// マスタデータから元になるカードとトレーナーカードを決定する
		bool isKiraBase = _lbKiraBase.isOn;
		bool isKiraTrainer = _lbKiraTrainer.isOn;
		// Kira is inherited only when the trainer card is kira and the base card is not.
		bool isKiraInherit = !_lbKiraBase.isOn && _lbKiraTrainer.isOn;
		uint baseCardId = LB_CARDID_BASE;
		uint trainerCardId = LB_CARDID_TRAINER;
		MasterCard mstBaseCard = MasterData.Card[ baseCardId ];
		MasterCard mstTrainerCard = MasterData.Card[ trainerCardId ];


		// ボーナスセンスを持っているか
		bool isBonusSenseUnlock = ( lbCount == 5 );


		// 以下から順にテクスチャを取得する
		// 
		// ①カード(大)×2
		// ②ボーナスセンス
		// ③センス(共通)×x1 
		// ④センス(ルーレット)
		Texture2D texBase=null, texTrainer=null, texBonusSense=null;

		// カード(大)を取得
		TextureLoader.CardAgent.Exec( ((Texture2D tex)=>{ texBase=tex; }), baseCardId, CSDEF.CARD.SIZE.LARGE );
		// Texture loads are asynchronous; the callbacks fill these locals later, and the wait loop
		// below checks them.
		TextureLoader.CardAgent.Exec( ((Texture2D tex)=>{ texTrainer=tex; }), trainerCardId, CSDEF.CARD.SIZE.MIDDLE );


		// ボーナスセンスアンロックの場合は取得
		_lbBonusSenseId = 0;
		// The bonus sense unlocks only at a limit-break count of exactly 5; it is the base card's
		// own knack, and its large icon is loaded.
		if ( isBonusSenseUnlock )
		{
			MasterCardKnack knack = MasterData.CardKnack[ mstBaseCard.KnackId ];
			_lbBonusSenseId = mstBaseCard.KnackId;
			Debug.LogFormat( "ボーナスセンスのアンロックあり: ID={0}[{1}]", mstBaseCard.KnackId, (CSDEF.SPSKILL.RANK)knack.CardKnackRank );
			TextureLoader.SenseIconAgent.Exec( ((Texture2D tex)=>{ texBonusSense=tex; }), mstBaseCard.KnackId, CSDEF.KNACK.SIZE.LARGE, true );
		}


		// 追加センスを取得
		uint knackProbGid = mstBaseCard.KnackProbGroupId;
		uint trainerRarity = mstTrainerCard.CardRarityId;
		// The trainer's rarity selects the probability column in getLbAddSense.
		uint addSenseId = getLbAddSense( knackProbGid, trainerRarity, addSenseRank );
		// The abort clears _isBusy and stops the spinner but leaves the voices loaded.
		if( addSenseId == 0 )
		{
			Debug.Log("確定センスが見つからない");

			// スキップ可能になったのでビジーフラグを戻す
			_isBusy = false;
			stopSpinner();
			yield break;
		}
		_lbAddSenseId = addSenseId;
		Debug.LogFormat( "確定センス: ID={0}", addSenseId );
		Texture2D texAddSense = null;
		TextureLoader.SenseIconAgent.Exec( ((Texture2D tex)=>{ texAddSense=tex; }), addSenseId, CSDEF.KNACK.SIZE.LARGE, true );


		//------------------------------------------------------------------------
		// ルーレットに表示するセンス画像など
		//------------------------------------------------------------------------
		// ルーレット開始時点で消える演出があるので、Listで初期化しておいてはいけない。
		// 矢を表示させることでリストを作成可能にして、Null参照を制御してリストを作っていく。

		Dictionary<uint, Texture2D> senseTexDic = new Dictionary<uint, Texture2D>();



		// sidsList[0] is the full roulette candidate list; each later entry is a narrowed list for
		// one more roulette spin.
		List< List<uint> > sidsList = new List< List<uint> >();

		// IDの組合せは、あらかじめ取得しておく
		sidsList.Add( CardListTopBaseObj.CreateProductKnackIds( knackProbGid, trainerRarity, addSenseId ) );
		Debug.LogFormat("=== センスID候補({0}回) ===", sidsList.Count);
		Debug.Log( string.Join( ", ", sidsList[0].Select( (e) => { return string.Format( "{0}[{1}]", e, (CSDEF.SPSKILL.RANK)MasterData.CardKnack[e].CardKnackRank ); } ).ToArray() ) );


		// センス画像を取得する
		foreach ( uint id in sidsList[0] )
		{
			MasterCardKnack knackMaster = MasterData.CardKnack[ id ];
			CSDEF.SPSKILL.RANK rank = (CSDEF.SPSKILL.RANK)knackMaster.CardKnackRank;
			// The dictionary removes duplicate IDs; a null entry goes in first so the wait loop
			// treats the icon as pending until its callback stores the texture under the captured
			// keyId.
			if ( !senseTexDic.ContainsKey( id ) )
			{
				senseTexDic.Add( id, null );
				uint keyId = id;
				TextureLoader.SenseIconAgent.Exec( ( (Texture2D tex) =>
				{
					senseTexDic[ keyId ] = tex;
				} ), id, CSDEF.KNACK.SIZE.SMALL, true );
			}
		}


		// 外から指定した切りたいランクから使用する目数をもとめる
		int truncateNum = 0;
		// D gives 0 narrowing passes, C gives 1, and A, B and anything else give 2, so sidsList
		// ends up with 1, 2 or 3 lists.
		switch ( addSenseRank )
		{
		case CSDEF.SPSKILL.RANK.D:	truncateNum = 0;	break;
		case CSDEF.SPSKILL.RANK.C:	truncateNum = 1;	break;
		case CSDEF.SPSKILL.RANK.B:
		case CSDEF.SPSKILL.RANK.A:
		default:					truncateNum = 2;	break;
		}


		// センスの候補から使うものを切る
		List<uint> truncateKnackIds = sidsList[0];
		for ( int i=0; i<truncateNum; i++ )
		{
			// Pass i narrows with rank value 1+i, starting from the previous pass's list; e.g.
			// rank B runs passes with rank values 1 and 2.
			CSDEF.SPSKILL.RANK rank = (CSDEF.SPSKILL.RANK)(1 + i);
			truncateKnackIds = CardListTopBaseObj.TruncateProductKnackIds( addSenseId, truncateKnackIds, rank );
			sidsList.Add( truncateKnackIds );
			Debug.LogFormat("=== センスID候補({0}回) ===", sidsList.Count);
			Debug.Log( string.Join( ", ", truncateKnackIds.Select( (e) => { return string.Format( "{0}[{1}]", e, (CSDEF.SPSKILL.RANK)MasterData.CardKnack[e].CardKnackRank ); } ).ToArray() ) );
		}


		//------------------------------------------------
		// 読み込みの完全待ち
		//------------------------------------------------
		// 
		Debug.Log("全Textureの読み込み待ち:開始");
		// Deadline one minute from now in JST for the texture wait.
		DateTime limitDt = WTTime.GetNowJST() + new TimeSpan(0, 1, 0);	// 念のため
		bool isTimeout = false;
		// Keeps waiting while any needed texture is still null; once the deadline has passed, it
		// sets isTimeout and returns false to stop waiting.
		yield return new WaitWhile(()=> {

			bool isNull = false;

			// とりあえず要素だけチェック
			if ( texBase == null || texTrainer == null || ( isBonusSenseUnlock && texBonusSense == null
				|| texAddSense == null ) )
			{
				isNull = true;
			}
			else {
				foreach ( KeyValuePair< uint, Texture2D > kvp in senseTexDic )
				{
					if ( kvp.Value == null ) { isNull = true; break; }
				}
			}

			// タイムアウトの判定
			if ( isNull && limitDt < WTTime.GetNowJST() )
			{
				isTimeout = true;
				isNull = false;
			}


			return isNull;
		});
		// On timeout the test ends: _isBusy is cleared and the spinner stopped, and nothing is
		// shown.
		if ( isTimeout )
		{
			Debug.Log("全Textureの読み込み待ち:タイムアウト");
			_isBusy = false;
			stopSpinner();
			yield break;
		}
		Debug.Log("全Textureの読み込み待ち:完了");

		// フェードを完了させる
		FadeManager.StartFade( Color.white, 0.5f );


		// アプリの素材音なので、BGMが流れているとまずいので演出を始める前にBGMを止める。
		SoundManager.StopBgm();


		//------------------------------------------------
		// LWFデータ読み込み
		//------------------------------------------------
		string lwfName = "Card_ani_limit_break3_lwf";
		string infoPath = "Card_ani_limit_break3_info";
		// Cleared by the "uniEnd" LWF event, which ends the playback wait below.
		_lwfBusy = true;

		// The LWF object is created only on the first run; later runs reactivate it and rewind
		// _root to frame 1.
		if ( _lwfObj == null )
		{

			// コールバックの呼び出し回数が一致するかチェック
			int mc_load_count = 0;
			// Registers a one-shot handler on the named clip; when it fires, it removes itself and
			// increments mc_load_count, which the wait below checks.
			Action< LWFObject, string > postEvent = (obj, mcName)=>{

				int resId      = 0;
				resId = obj.lwf.AddMovieEventHandler( mcName
				 , null
				 , (LWF.Movie mv)=>{
					Debug.LogFormat( "postEvent: mc_load_count={0} mcName={1}", mc_load_count, mcName );
					obj.lwf.RemoveMovieEventHandler( "_root." + mcName, resId );
					mc_load_count++;
				}
				 , null
				 , null
				 , null
				 , null
				);
			};

			// 制御用ムービークリップ読み込み
			Debug.Log("rootムービークリップの読み込み開始");
			// Creation is asynchronous; the callback stores the object, routes its events to
			// onLimitBreakLwfEvent and registers the clip handlers.
			LWFLoader.CreateLWF( root, "ws/menu/card/ws_menu_card_sub", lwfName, infoPath, 0, null, ( ( int id, LWFObject obj ) =>
			{
				_lwfObj = obj;
				ExtLWFDebug.DebugInfo( _lwfObj.lwf );

				ExtLWFDebug.AppendEventCallback( _lwfObj.lwf, onLimitBreakLwfEvent );


				// 1.限界突破演出、シーン01
				postEvent( obj, "mc_limit_break" );

				// 2.限界突破演出、シーン02
				postEvent( obj, "mc_limit_num" );

				// 3.ボーナスセンスアンロック
				postEvent( obj, "mc_bonus" );

				// 4.センスルーレット横向
				postEvent( obj, "mc_scene03_front" );

				// 5.センスルーレット縦向
				postEvent( obj, "mc_scene03_back" );

				// 6.センスゲット
				postEvent( obj, "mc_scene04" );


				// カード:大（基本カード）
				postEvent( obj, "card_main" );

				// カード:中（トレーナーカード）
				postEvent( obj, "card_sub" );

				// カード入れ替わりスルー演出
				postEvent( obj, "mc_scene01" );
				postEvent( obj, "mc_scene02" );

				// キラ演出。親から継承されて子は有効にしなくても良いが
				// （絵が作られる前は一階層下があったがメイン下に置く）
				postEvent( obj, "mc_main_kira" );
			}), 0 );

			// 読み込み完了待ち
			yield return new WaitWhile(()=>{ return _lwfObj == null; });

			// LWFキャンバス表示
			_popupMask.enabled = true;
			Debug.Log("rootムービークリップの読み込み完了");
			// 表示開始位置に移動
			_lwfObj.GotoAndStopMovie( "_root"
				, 1
				, false );


			// コールバックが返ってくるのをまつ
			yield return new WaitWhile(()=>{ return mc_load_count < 8; });
			// Reached once mc_load_count is at least 8.
			Debug.LogFormat("制御用ムービークリップの読み込み完了({0})", mc_load_count );

		}
		else
		{

			// LWFキャンバス表示
			_popupMask.enabled = true;

			// The previous run hid this object at its end, so it is shown again here.
			_lwfObj.gameObject.SetActive( true );

			// 表示開始位置に移動
			_lwfObj.GotoAndStopMovie( "_root"
				, 1
				, false );
		}


		//------------------------------------------------
		// Texture置換
		//------------------------------------------------
		// 
		yield return new WaitWhile( FadeManager.IsFade );
		// The spinner stops only after the fade has finished.
		stopSpinner();

		Debug.Log("Texture置換実行");
		// Textures are swapped by the dummy image names inside the LWF data.
		LWFLoader.ReplaceTexture( lwfName, "dummy_card_l_size", texBase );
		LWFLoader.ReplaceTexture( lwfName, "dummy_card_m_size", texTrainer );
		// Null unless the bonus sense unlocked, so that dummy keeps its image otherwise.
		if( texBonusSense != null )
		{
			LWFLoader.ReplaceTexture( lwfName, "Card_ico_bonus_sence_dummy", texBonusSense );
		}
		LWFLoader.ReplaceTexture( lwfName, "Card_ico_sence_dummy", texAddSense );


		// ルーレットの値を元にテクスチャ画像を置き換える.
		// ダミー名との命名規則
		// "ico_sence_dummy_lv{0}_{1:d2}"
		for ( int i=0; i<sidsList.Count && i<3; i++ )
		{
			// Replaces at most 3 lists of 12 icons; e.g. i=0, j=0 gives "ico_sence_dummy_lv1_01"
			// and i=2, j=11 gives "ico_sence_dummy_lv3_12".
			List<uint> sids = sidsList[i];
			for ( int j=0; j<sids.Count && j<12; j++ )
			{
				// キーを作る、ダミー名と同じ
				uint sid = sids[j];
				string key = string.Format( "ico_sence_dummy_lv{0}_{1:d2}", i+1, j+1 );
				// senseTexDic was filled from the IDs in sidsList[0].
				LWFLoader.ReplaceTexture( lwfName, key, senseTexDic[ sid ] );
			}
		}


		//------------------------------------------------
		// LWFの再生準備
		//------------------------------------------------
		// 

		// フレームジャンプ
		Action< LWFObject, string, string > setLwfParam = ( ( LWFObject obj, string mcName, string frameLable )=>{
			// Jumps the clip under _root to the named frame label and stops there.
			obj.lwf.GotoAndStopMovie( "_root." + mcName, frameLable );
		});

		// キラの表示・非表示
		Func< bool, string > kiraParam = ((bool flg)=>
		{
			// Frame label "kira" shows the kira effect and "kira0" hides it.
			return flg ? "kira" : "kira0";
		});

		// 事前計算
		string fr_limit	=  "fr_limit_txt1";	// =   限界突破X
		// Only a count of 11 is above 10; it uses "fr_limit_txt2" when kira is inherited and
		// "fr_limit_txt3" otherwise.
		if ( lbCount > 10 )
		{
			fr_limit = isKiraInherit ? "fr_limit_txt2" : "fr_limit_txt3";	// 「kira」		：キラ継承時（限界突破XMAX／トドロキ時空変異Xキラ取得）
		}

		// E.g. lbCount 7 gives "fr_num7" and 11 gives "fr_num11".
		string fr_num	=  string.Format( "fr_num{0}", lbCount < 11 ? lbCount : 11 );	// = xx
		string fr_bonus = isBonusSenseUnlock ? "fr_bonus1" : "fr_bonus0";	// = ボーナスセンス
		// The roulette spin count is the number of lists, e.g. 3 lists give "fr_lot3".
		string fr_lot	=  string.Format( "fr_lot{0}", Util.Clamp( sidsList.Count, 1, 3 ) );	// = ルーレット回数
		// E.g. rank B gives "fr_sense_b".
		string fr_sense =  string.Format( "fr_sense_{0}", addSenseRank.ToString().ToLower() );	// = xx

		setLwfParam( _lwfObj, "mc_limit_break"		, fr_limit );
		setLwfParam( _lwfObj, "mc_limit_num"		, fr_num );
		setLwfParam( _lwfObj, "mc_bonus"			, fr_bonus );
		setLwfParam( _lwfObj, "mc_scene03_front"	, fr_lot );
		setLwfParam( _lwfObj, "mc_scene03_back"		, fr_lot );
		setLwfParam( _lwfObj, "mc_scene04"			, fr_sense );
		setLwfParam( _lwfObj, "card_main"			, kiraParam( isKiraBase ) );
		setLwfParam( _lwfObj, "card_sub"			, kiraParam( isKiraTrainer ) );
		setLwfParam( _lwfObj, "mc_scene01.card_main01"			, kiraParam( isKiraBase ) );
		setLwfParam( _lwfObj, "mc_scene01.card_sub01"			, kiraParam( isKiraTrainer ) );
		setLwfParam( _lwfObj, "mc_scene02"			, kiraParam( isKiraInherit ) );
		// The shared kira effect is on when either card is kira.
		setLwfParam( _lwfObj, "mc_main_kira"		, kiraParam( isKiraBase || isKiraTrainer ) );

		
		// スキップ要求を初期化
		_lbScene	= LB_SCENE.None;
		// The skip state is reset so flags from a previous run do not carry into this playback.
		_lbSkipEnable= false;
		_lbSkipped	= false;


		//------------------------------------------------
		// LWFの再生処理
		//------------------------------------------------
		// 
		Debug.Log("LWFの再生開始");
		FadeManager.StartFade( Color.clear, .5f );
		_skipButton.gameObject.SetActive( true );
		// Playback starts at "strt_frame"; events from here on drive the sounds, popups and skip
		// state.
		_lwfObj.GotoAndPlayMovie( "_root", "strt_frame" );


		// 演出が終了するまで、待つ
		Debug.Log("LWFの再生完了待ち");
		// Waits until the "uniEnd" event clears _lwfBusy.
		yield return new WaitWhile(()=>{ return _lwfBusy; });
		Debug.Log("LWFの再生完了");


		// フェードを戻す
		FadeManager.StartFade( Color.white, .5f );

		// アプリの素材音なので、BGMが流れているとまずいので演出を始める前にBGMを止める。
		SoundManager.StopBgm();
		// Waits until the sense popup has closed and the white fade has finished before hiding the
		// animation.
		yield return new WaitWhile(()=>{ return _sensePopup.IsActive || FadeManager.IsFade(); });


		// 非表示
		_lwfObj.gameObject.SetActive( false );
		_skipButton.gameObject.SetActive( false );
		FadeManager.StartFade( Color.clear, .5f );
		_popupMask.enabled = false;


		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;
	}


	// LWF演出用イベントコールバック
	void onLimitBreakLwfEvent( LWF.LWF lwf, string name )
	{
		// Picks from 0..999: values below 500 return the first label and the rest the second, an
		// even split.
		Func<string, string, string> getRandVoice = ( lblA, lblB ) =>
		{
			string ret = string.Empty;
			int rand = UnityEngine.Random.Range( 0, 1000 );
			ret = ( rand < 500 ) ? lblA : lblB;
			Debug.LogFormat( "ランダムラベル Value={0} Result=[{1}]", rand, ret );

			return ret;
		};


		// Any event name not listed falls through the switch without effect.
		switch ( name )
		{

		// 開始時の動き
		case "unionStrt":
			Log.Info( Log.Category.QUARIRIA, "Scene01: 序盤演出", gameObject );
			// Entering a phase disables skipping until a later event enables it.
			_lbScene	= LB_SCENE.Start;
			_lbSkipEnable= false;
			_lbSkipped	= false;
			break;

		// ホイッスル
		case "seWhistle":
			AudioManager.Play( SoundManager.SE_LB_WHISTLE );
			AudioManager.Play( SoundManager.SE_LB_DRIBBLE1 );
			break;

		// BGM開始
		case "bgm01Strt":
			SoundManager.PlayBgm( SoundManager.BGM_TYPE.LimitBreak1 );
			break;


		
		// スキップボタンを有効に
		case "buttSkip":
			// Opens the skip window for the start phase.
			_lbSkipEnable	= true;
			_lbSkipped	= false;
			break;

		// カットイン
		case "cutIn1":
		case "cutIn2":
		case "cutIn3":
			AudioManager.Play( SoundManager.SE_LB_CUTIN );
			break;

		case "seDribble02":
			AudioManager.Play( SoundManager.SE_LB_DRIBBLE2 );
			break;
		case "seRan01":
			AudioManager.Play( SoundManager.SE_LB_RUN1 );
			break;
		case "seRan02":
			AudioManager.Play( SoundManager.SE_LB_RUN2 );
			break;


		// ピーポー
		case "seSpin01":
			AudioManager.Play( SoundManager.SE_LB_SPIN1 );
			break;
		case "seSpin02":
			AudioManager.Play( SoundManager.SE_LB_SPIN2 );
			break;
		case "seSpin03":
			AudioManager.Play( SoundManager.SE_LB_SPIN3 );
			break;



		case "senseWindow":
			// ランダムでボイスを再生
			MasterCardKnack knack = MasterData.CardKnack[ _lbAddSenseId ];
			// D and C share a voice pair; any other rank plays no voice, but the popup still
			// opens.
			switch( (CSDEF.SPSKILL.RANK)knack.CardKnackRank )
			{
			case CSDEF.SPSKILL.RANK.A:	AudioManager.Play( getRandVoice( VID_SENSE_GET_A01, VID_SENSE_GET_A02 ) );	break;
			case CSDEF.SPSKILL.RANK.B:	AudioManager.Play( getRandVoice( VID_SENSE_GET_B01, VID_SENSE_GET_B02 ) );	break;
			case CSDEF.SPSKILL.RANK.D:
			case CSDEF.SPSKILL.RANK.C:	AudioManager.Play( getRandVoice( VID_SENSE_GET_C01, VID_SENSE_GET_C02 ) );	break;
			}

			// センスウィンドウを表示
			_sensePopup.Open( _lbAddSenseId );
			break;
		case "uniEnd":
			_sensePopup.Close();  
			AudioManager.Play( SoundManager.SE_OK );
			SoundManager.StopBgm();
			// Ends the wait in limitBreakTestProc.
			_lwfBusy = false;
			break;



		// 限界突破数演出
		case "unionLoad":
			Log.Info( Log.Category.QUARIRIA, "Scene02: 限界突破数演出(キラ継承含む)", gameObject );
			_lbScene	= LB_SCENE.LimitBreak;
			_lbSkipEnable= false;
			_lbSkipped	= false;
			// The handle is kept so that the next roulette start can stop this effect.
			_lbFlashSe	= AudioManager.Play( SoundManager.SE_LB_FLASH );


			break;

		// 限界突破数カード(大)を叩く
		case "seCardHit01":
			AudioManager.Play( SoundManager.SE_LB_CARD_HIT );
			break;

		// 限界突破数数値演出
		case "seNumber01":
			AudioManager.Play( SoundManager.SE_LB_NUMBER );
			break;





		// 限界突破ボイス再生
		case "seVoice01":
			// ０～９９９のランダムでボイスを再生/MAX
			AudioManager.Play( getRandVoice( VID_MAX_LEVEL01, VID_MAX_LEVEL02 ) );
			break;


		// キラ演出
		case "kiraThrough":		// なし
		// Both events disable skipping; only "kiraStrt" plays a sound.
		case "kiraStrt":
			_lbSkipEnable	= false;

			// 何かが違う取得効果音
			if ( name == "kiraStrt" )
			{
				AudioManager.Play( SoundManager.SE_LB_KIRA1 );
			}
			break;
		case "seKira02":
			AudioManager.Play( SoundManager.SE_LB_KIRA2 );
			break;


		// ボーナスセンス解放
		case "bonusThrough":	// なし
		// Whether the bonus is shown or passed through, the phase becomes UnlockBonus.
		case "bonusIcoStrt":	// あり
			Log.Info( Log.Category.QUARIRIA, name == "bonusIcoStrt" ? "Scene03: ボーナスセンスアンロック" : "Scene03: ボーナスセンスアンロック(スルー)", gameObject );
			_lbScene	= LB_SCENE.UnlockBonus;
			_lbSkipEnable= false;
			_lbSkipped	= false;


		break;

		// 鍵チェーン、開く効果音
		case "se02Start":
			AudioManager.Play( SoundManager.SE_LB_CHAIN );
			break;

		case "bonusIcoFrst":
			// Skipping becomes possible once the bonus icon first appears.
			_lbSkipEnable = true;
			break;

		// 開く
		case "se04Start":
			AudioManager.Play( SoundManager.SE_LB_UNLOCK );
			break;
		// センス開くの
		case "se05Start":
			AudioManager.Play( SoundManager.SE_LB_SENSE );
			break;

		// ボイス＋ウィンドウ表示
		case "bonusWindow":
			AudioManager.Play( VID_BONUS_SENSE_GET );
			_sensePopup.Open( _lbBonusSenseId );
			// Skipping is off while the bonus window is shown.
			_lbSkipEnable	= false;
			break;


		case "se02End":
			_sensePopup.Close();  
			break;






		// ルーレット演出
		case "roulette1Strt":
		case "roulette2Strt":
		case "roulette3Strt":
			Log.Info( Log.Category.QUARIRIA, "Scene04: センスルーレット", gameObject );
			_lbScene	= LB_SCENE.Roulette;
			_lbSkipEnable= false;
			_lbSkipped	= false;

			// 限界突破演出の効果音を停止
			if ( _lbFlashSe>0 )
			{
				// Stops the flash effect started at "unionLoad" and clears its handle so it is
				// stopped only once.
				AudioManager.Stop( _lbFlashSe, .1f );
				_lbFlashSe = 0;
			}
			break;

		// Each roulette spin plays the tap sound and switches to its own BGM track.
		case "roulette1":
			// 効果音
			AudioManager.Play( SoundManager.SE_LB_TAP );

			// 音楽
			SoundManager.PlayBgm( SoundManager.BGM_TYPE.LimitBreak2 );
			break;
		case "roulette2":
			// 効果音
			AudioManager.Play( SoundManager.SE_LB_TAP );

			// 音楽
			SoundManager.PlayBgm( SoundManager.BGM_TYPE.LimitBreak3 );
			break;
		case "roulette3":
			// 効果音
			AudioManager.Play( SoundManager.SE_LB_TAP );

			// 音楽
			SoundManager.PlayBgm( SoundManager.BGM_TYPE.LimitBreak4 );
			break;


		case "seHeart01":
			AudioManager.Play( SoundManager.SE_LB_HEARTBEAT );
			break;




		// スキップ有効
		case "buttEffectSkip":
			// エネルギー効果音
			_lbEnergySe	= AudioManager.Play( SoundManager.SE_LB_ENERGY );

			// スキップ操作を許可
			_lbSkipEnable	= true;
			// The energy effect handle is kept until "seSense01" stops it.
			_lbSkipped	= false;
			break;
		
		// スキップ不可能がわかりやすいようにここから
		case "EffectSkipEnd":
			_lbSkipEnable	= false;
			break;




		// 確定センス登場演出
		case "senseGetStrt":
			Log.Info( Log.Category.QUARIRIA, "Scene05: 確定センス演出", gameObject );
			_lbScene	= LB_SCENE.SenseDisp;
			_lbSkipEnable= false;
			_lbSkipped	= false;

			AudioManager.Play( SoundManager.SE_LB_TAP );
			break;

		// 確定センス演出効果音
		case "seSense01":
			// Stops the energy loop before the sense sound plays.
			if ( _lbEnergySe>0 )
			{
				AudioManager.Stop( _lbEnergySe, 1f );
				_lbEnergySe = 0;
			}
			AudioManager.Play( SoundManager.SE_LB_SENSE );
			break;





		}
	}


	// ボタンクリックコールバック
	public void OnLBSkipClicked()
	{
		// スキップ指示
		if ( _lbSkipEnable && !_lbSkipped )
		{
			// An empty clip name or label means no jump, as in the Roulette phase.
			string	mcName = string.Empty;
			string	label = string.Empty;

			switch ( _lbScene )
			{
			// スタート中/限界突破の切り替え中の共通スキップ
			case LB_SCENE.Start:
			case LB_SCENE.LimitBreak:
				mcName	= "mc_scene01";
				label	= "cutin_skip";
				break;
			// ボーナスセンスの表示
			case LB_SCENE.UnlockBonus:
				mcName	= "mc_bonus.bosets.bonus";
				label	= "fr_bonus_end";
				break;
			// センスルーレットは最初の数瞬しかスキップを受け付けないので、処理しません
			case LB_SCENE.Roulette:
				// No jump happens here, but _lbSkipped is still set below, so further clicks in
				// this phase are ignored.
				break;
			// 確定センスの表示
			case LB_SCENE.SenseDisp:
				mcName	= "mc_scene04.sense.mc_sense";
				label	= "fr_icon_get";
				break;
			}

			// ここからスキップ開始
			if ( !string.IsNullOrEmpty( mcName ) && !string.IsNullOrEmpty( label ) )
			{
				Log.Info( Log.Category.QUARIRIA, string.Format( "アニメスキップ要求受付 Scene=[{0}] Mc=[{1}] Label=[{2}]", _lbScene, mcName, label ) );
				// Jumps the nested clip to its skip label and keeps playing from there.
				_lwfObj.GotoAndPlayMovie( "_root." + mcName, label );
			}


			// 本当はこんなフラグいらない・・・
			_lbSkipped	= true;
		}
	}
	#endregion


	#region メダルレベル確認
	[SerializeField] ToggleGroup				_medalLvGroup;
	[SerializeField] TBnxEpMedalController		_medalCtrl;


	/// <summary>
	/// メダルレベルテストを実行する
	/// </summary>
	IEnumerator epMedalTestProc( int level )
	{

		// 実行する
		if ( level < 0 )
		{
			// A negative level clears the medal display; 0..5 sets that level.
			_medalCtrl.Clear();
		}
		else
		{
			_medalCtrl.Set( (uint)level );
		}


		// 終了待ち
		yield return new WaitWhile(()=>{ return _medalCtrl.IsBusy; });


		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;
	}


	// メダルレベルテスト呼び出し
	public void OnEpMedalTestButtonClicked()
	{
		if ( !_isBusy )
		{
			_isBusy = true;

			// -1 stays unless the first active toggle's name parses as 0..5, so no toggle or a bad
			// name clears the medal.
			int lv = -1;
			Toggle tgl = _medalLvGroup.ActiveToggles().FirstOrDefault();
			int work;
			if ( tgl != null && int.TryParse( tgl.name, out work ) &&
				( work >= 0 && work <= 5 ) )
			{
				lv = work;
			}
			StartCoroutine( epMedalTestProc( lv ) );			
		}
	}
	#endregion





	#region イレブンマッチ
	// イレブンマッチテスト呼び出し
	public void OnElevenMatchTestButtonClicked()
	{
		if ( !_isBusy )
		{
			_isBusy = true;
			StartCoroutine( elevenMatchTestProc() );			
		}
	}

	/// <summary>
	/// Sends EndMatch with fixed scores, EP values and team totals, then requests the
	/// TBnxRewardReceive scene and clears _isBusy.
	/// </summary>
	IEnumerator elevenMatchTestProc()
	{


		// マッチ終了
		yield return WebApiManager.Request<Ws.Net.Match.EndMatch>( new Ws.Net.Match.EndMatch()
		{
			Retired					= false,
			SelfScore				= 3,
			RivalScore				= 1,
			SelfPkScore				= 0,
			RivalPkScore			= 0,
			SelfEp					= 30000,
			RivalEp					= 10000,
			SelfPlayerEp			= 8000,
			SelfPlayerEpRank		= 1,
			SelfTeamTotalParam		= 13579,	// 自分チームの総合戦力値
			RivalTeamTotalParam		= 2468,		// 相手チームの総合戦力値
			IsSelfVsChallengeCleared = false,	// 自分の対戦チャレンジのクリア結果フラグ
			IsRivalVsChallengeCleared = false,	// 相手の対戦チャレンジのクリア結果フラグ
		},
			true, true);



		// 演出シーンに遷移
		SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "TBnxRewardReceive" );



		// スキップ可能になったのでビジーフラグを戻す
		_isBusy = false;

	}//---------------------------------------------
	#endregion



}
