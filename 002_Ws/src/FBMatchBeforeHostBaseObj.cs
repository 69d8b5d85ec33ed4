/*
 * Runs the host's side of the pre-match lobby for a friend match: it shows the room's invite code,
 * polls the room data, and redraws buttons and team panels when the room's match state changes.
 * Init copies the code and polling interval, runs the base initialisation and then sets the flag
 * that lets polling begin. Each poll goes through UpdateRoomData, which sends any deck or uniform
 * change and starts the match once the server reports it ready. Two shared flags prevent overlap:
 * _isRequest blocks a poll while another room request or unlock is running, and _isClick blocks
 * taps while an action is in progress. A supporter invite selector is loaded from an asset bundle
 * the first time it is needed and is destroyed with this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Ws;
using Ws.WorkData;

//------------------------------------------------------------------------------
/// <summary>
/// マッチ前UI
/// ホスト用
/// </summary>
//------------------------------------------------------------------------------
public class FBMatchBeforeHostBaseObj : FBMatchBeforeBaseObj, TouchEx.ILongTouchMessage {
	// コードテキスト
	public Text Code1;
	public Text Code2;
	public Text Code3;
	public Text Code4;
	public Text Code5;
	public Text Code6;
	// フレンド招待セレクトボタン
	public GameObject inviteButton1;
	public GameObject inviteButton2;

	public GameObject StartButton;

	public GameObject waitObj;
	public Text TXT_FB__WAIT;
	
	public TouchEx touchEx;

    //サポーター招待セレクトオブジェクト
    private GameObject _FBInviteSelectObj = null;

    //サポーター招待セレクトボタン
    private FBInviteSelectBaseObj _FBInviteSelect = null;
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	//------------------------------------------------------------------------------
	public override System.Collections.IEnumerator Init() {
		// タッチ設定
		touchEx.NotifyTarget = this.gameObject;
		touchEx.Longtouch.Enable = true;
		
		// ゲームスタートボタン
		StartButton.GetComponent<MatchStartButtonObj>().Init(MatchDataManager.startInfo.costType, MatchDataManager.startInfo.costValue, MatchDataManager.IsDispFullPowerIcon());
		StartButton.GetComponent<MatchStartButtonObj>().UpdateObj(WSCCommon.GetUserParamValue(MatchDataManager.startInfo.costType));

		// 招待コードを設定
		_code = WorkData.Work.Mode.Fm.Room.InviteCode;
		// コードテキストの設定
		Code1.GetComponent<Text>().text = _code.Substring(0, 1);
		Code2.GetComponent<Text>().text = _code.Substring(1, 1);
		Code3.GetComponent<Text>().text = _code.Substring(2, 1);
		Code4.GetComponent<Text>().text = _code.Substring(4, 1);
		Code5.GetComponent<Text>().text = _code.Substring(5, 1);
		Code6.GetComponent<Text>().text = _code.Substring(6, 1);

		// ポーリング間隔秒を設定
		_pollingInterval = (float)WorkData.Work.Mode.Fm.PollingIntervalSec;

		// 共通部分の初期化
		yield return StartCoroutine(base.Init());

		// ポーリング開始
		_isPollongStart = true;
	}

	//------------------------------------------------------------------------------
	/// <summary>
	/// オブジェクト読み込み
	/// </summary>
	//------------------------------------------------------------------------------
	public override System.Collections.IEnumerator LoadObj() {
		// 共通部分の読み込み
		yield return StartCoroutine(base.LoadObj());

		// 各詳細部分の表示更新
		yield return StartCoroutine(UpdateObj());
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// ルームデータ更新
	/// </summary>
	//------------------------------------------------------------------------------
	protected override System.Collections.IEnumerator UpdateRoomData() {
		// 通信中は処理しない
		if(_isRequest == true) {
			yield break;
		}
		_isRequest = true;
		
		// ホームのユニフォームサイドを設定
		MatchDataManager.startInfo.UpdateUniformSide(CSDEF.TEAM.SIDE.HOME, _formationUniformHome.GetUniformSide());

		// ルームデータを取得
		yield return FBApiManager.GetInstance().GetRoomData(
			_code, 
			_deckId != MatchDataManager.startInfo.GetDefaultDeckId() ? MatchDataManager.startInfo.GetDefaultDeckId() : 0,
			_uniformSide != MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME) ? MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME) : CSDEF.UNIFORM.SIDE.NONE,
			_isReady, 
			false
		);
		_deckId = MatchDataManager.startInfo.GetDefaultDeckId();
		_uniformSide = MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME);
		
		// 試合状況に変化があれば、再表示
		if(_state != WorkData.Work.Mode.Fm.Room.MatchState) {
			_state = WorkData.Work.Mode.Fm.Room.MatchState;
			
			// サポーター招待マッチからHostが離れたら、招待セレクトを閉じる
			if(_state != CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY) {
				yield return StartCoroutine(CloseInviteSelector());
			}
			
			// 表示更新
			yield return StartCoroutine(UpdateObj());
		}
		
		// 試合開始
		if(_state == CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH) {
			yield return StartCoroutine(StartMatch());
		}

		// 共通部分の更新
		yield return StartCoroutine(base.UpdateRoomData());
	
		_isRequest = false;
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 表示更新
	/// </summary>
	//------------------------------------------------------------------------------
	private System.Collections.IEnumerator UpdateObj() {
		// マッチ情報の設定
		MatchDataManager.startInfo.SetMatchInGameWork();
		MatchDataManager.startInfo.SetInfoForMatchBefore();

		// 招待ボタンの表示更新
		switch(FBDataManager.SupporterState) {
			case CSDEF.USER.SUPPORTER_STATE.BOTH: // サポーター、相互サポーター
			case CSDEF.USER.SUPPORTER_STATE.SUPPORTER:
				SetActiveInviteButton1(false);
				SetActiveInviteButton2(true);
				break;
			default:	// 非サポーター、フォロワー
				SetActiveInviteButton1(true); 
				SetActiveInviteButton2(false);
				break;
		}

		// 状態ごとの表示切り替え
		switch(_state) {
			case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:	// 対戦相手待機中
				waitObj.SetActive(true);
				TXT_FB__WAIT.text = TextResources.GetText("TXT_FB__00058");
				SetActiveInviteButton(true);
				SetActiveStartButton(false);
				break;

			case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:	// 参加者設定待機中
				waitObj.SetActive(true);
				TXT_FB__WAIT.text = TextResources.GetText("TXT_FB__00059");
				SetActiveInviteButton(false);
				SetActiveStartButton(false);
				break;

			case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:	// ホスト試合開始待ち
				waitObj.SetActive(true);
				TXT_FB__WAIT.text = TextResources.GetText("TXT_FB__00060");
				SetActiveInviteButton(false);
				// コストが足りていれば試合開始ボタンを有効にする
				if(WSCCommon.IsEnoughParam(MatchDataManager.startInfo.costType, MatchDataManager.startInfo.costValue)) {
					SetActiveStartButton(true);
				}
				break;

			case CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH:	// 試合開始
				waitObj.SetActive(false);
				SetActiveInviteButton(false);
				SetActiveStartButton(false);
				break;

			// No wait text is set here, and waitObj keeps its current visibility.
			default:	// MATCH_STATE.NONE
				SetActiveInviteButton(false);
				SetActiveStartButton(false);
				break;
		}
		
		// 各情報表示
		Dictionary<int, Coroutine> cols = new Dictionary<int, Coroutine>(){
			{1, StartCoroutine(UpdateMatchInfo())},				// マッチ情報更新
			{2, StartCoroutine(UpdateFormationUniform())},		// フォメ、ユニフォーム更新
			{3, StartCoroutine(UpdateInviteSupporterState())}	// フレンド情報更新
		};
		foreach(KeyValuePair<int, Coroutine> kv in cols) {
			yield return kv.Value;
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// ホスト試合開始ボタンタップ
	/// </summary>
	//------------------------------------------------------------------------------
	public void OnClickStartMatch() {
		// イベント中、一度クリックしていたら処理しない
		if(_isClick == true || _state != CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH) {
			return;
		}
		_isClick = true;
		// The button and the leader panel are made unresponsive so that no further taps reach them
		// while the request runs.
		StartButton.GetComponent<ButtonAction>().SetEnableRepeat(false);
		if(_leader != null) {
			_leader.SetInteractable(false);
		}
		
		// フレンドマッチ
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND);
		
		// SE
		USnd.AudioManager.Play(SoundManager.SE_MATCH_START);

		// 開始処理
		StartCoroutine(CheckStartMatch());
	}

	//------------------------------------------------------------------------------
	/// <summary>
	/// 対戦開始処理
	/// </summary>
	//------------------------------------------------------------------------------
	private System.Collections.IEnumerator CheckStartMatch() {
		// ポーリング間隔外の場合は、ポーリング終了まで待つ
		yield return StartCoroutine(base.WaitEndPollingRequest());
		
		// ホームのユニフォームサイドを設定
		MatchDataManager.startInfo.UpdateUniformSide(CSDEF.TEAM.SIDE.HOME, _formationUniformHome.GetUniformSide());

		// Both flags are taken only after any poll in flight has ended. This request differs from
		// a poll in two ways: _isReady is true, and the final argument is true.
		_isRequest = true;
		_isReady = true;
		// ルームデータを取得
		yield return FBApiManager.GetInstance().GetRoomData(
			_code, 
			_deckId != MatchDataManager.startInfo.GetDefaultDeckId() ? MatchDataManager.startInfo.GetDefaultDeckId() : 0,
			_uniformSide != MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME) ? MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME) : CSDEF.UNIFORM.SIDE.NONE,
			_isReady,
			true
		);
		// Records the values just sent, in the same way as UpdateRoomData, so the next request
		// sends only later changes.
		_deckId = MatchDataManager.startInfo.GetDefaultDeckId();
		_uniformSide = MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.HOME);

		yield return null; // フレームの進行を待つ
		
		// 試合状況を確認
		_state = WorkData.Work.Mode.Fm.Room.MatchState;
		
		// 表示更新
		yield return StartCoroutine(UpdateObj());
		
		// 試合開始
		if(_state == CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH) {
			// When the match starts, _isRequest and _isReady stay set, which keeps polls out while
			// the scene changes.
			yield return StartMatch();
		}
		else {
			// クリック状態を戻す
			_isClick = false;
			SetActiveStartButton(_state == CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH && WSCCommon.IsEnoughParam(MatchDataManager.startInfo.costType, MatchDataManager.startInfo.costValue));
			if(_leader != null) {
				_leader.SetInteractable(true);
			}
			_isRequest = false;
			_isReady = false;
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 試合開始
	/// </summary>
	//------------------------------------------------------------------------------
	public IEnumerator StartMatch() {
		// The state is re-read from work data, so a call made while the room is not ready does
		// nothing. The selector and any open dialog are closed before the scene request.
		if(WorkData.Work.Mode.Fm.Room.MatchState == CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH) {
			// 招待セレクトを閉じる
			yield return CloseInviteSelector();

			// 表示中のダイアログを閉じる
			SingletonMonoBehaviour<DialogManager>.Instance.ForceCloseDialog();

			// 読み込みシーンを挟んで対戦開始
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "MatchScene");
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 戻るボタンクリック
	/// </summary>
	//------------------------------------------------------------------------------
	public void OnClickButtonBack() {
		// _isClick is set here and never cleared, because the screen is being left. The three
		// waiting states leave the room through ExitRoom before going back; any other state logs
		// itself as an error and goes back without ExitRoom.
		if(_isClick == true) {
			return;
		}
		_isClick = true;

		switch(_state) {
			case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:
			case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:
			case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:
				StartCoroutine(ExitRoom(() => {
					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
				}));
				break;

			default:
				Debug.LogError(_state);
				SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
				break;
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// フォーメーションボタンクリック（ホーム側）
	/// </summary>
	//------------------------------------------------------------------------------
	public override void OnClickIconFormationHome() {
		// Opens the home formation editor from any of the three waiting states. The header and
		// footer are hidden before the scene request.
		if(_isClick == false) {
			switch(_state) {
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH: 
					SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
					SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
					MatchFormationManager.Init();
					MatchFormationManager.SetInfo(MatchDataManager.matchType, (CSDEF.TEAM.SIDE)MatchDataManager.dispLeft, true);
					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FormationMain");
					break;
			}
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// フォーメーションボタンクリック（アウェイ側）
	/// </summary>
	//------------------------------------------------------------------------------
	public override void OnClickIconFormationAway() {
		if(_isClick == false) {
			// The away formation can be opened only in the host-start waiting state.
			switch(_state) {
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH: 
					SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
					SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
					MatchFormationManager.Init();
					MatchFormationManager.SetInfo(MatchDataManager.matchType, (CSDEF.TEAM.SIDE)MatchDataManager.dispRight, false);
					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FormationMain");
					break;
			}
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 招待ボタン設定
	/// </summary>
	//------------------------------------------------------------------------------
	private void SetActiveInviteButton(bool isActive) {
		// Changes only whether the invite buttons respond to taps, and only for buttons active in
		// the hierarchy; which button is visible is set by SetActiveInviteButton1 and
		// SetActiveInviteButton2. If either button is unassigned, nothing changes.
		if(inviteButton1 == null || inviteButton2 == null) {
			return;
		}

		// 招待ボタンの有効／無効
		if(isActive == true) {
			if(inviteButton1.activeInHierarchy) {
				inviteButton1.GetComponent<ButtonAction>().SetEnableRepeat(true);
			}
			if(inviteButton2.activeInHierarchy) {
				inviteButton2.GetComponent<ButtonAction>().SetEnableRepeat(true);
			}
		}
		else {
			if(inviteButton1.activeInHierarchy) {
				inviteButton1.GetComponent<ButtonAction>().SetEnableRepeat(false);
			}
			if(inviteButton2.activeInHierarchy) {
				inviteButton2.GetComponent<ButtonAction>().SetEnableRepeat(false);
			}
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 招待ボタン（フォロワー用）表示設定
	/// </summary>
	//------------------------------------------------------------------------------
	private void SetActiveInviteButton1(bool isActive) {
		if(inviteButton1 == null) {
			return;
		}

		// 招待ボタンの表示／非表示
		if(isActive == true) {
			// SetActive is called only when the visibility actually changes.
			if(!inviteButton1.activeInHierarchy) {
				inviteButton1.SetActive(true);
			}
		}
		else {
			if(inviteButton1.activeInHierarchy) {
				inviteButton1.SetActive(false);
			}
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 招待ボタン（サポーター用）表示設定
	/// </summary>
	//------------------------------------------------------------------------------
	private void SetActiveInviteButton2(bool isActive) {
		if(inviteButton2 == null) {
			return;
		}

		// 招待ボタンの表示／非表示
		if(isActive == true) {
			if(!inviteButton2.activeInHierarchy) {
				inviteButton2.SetActive(true);
			}
		}
		else {
			if(inviteButton2.activeInHierarchy) {
				inviteButton2.SetActive(false);
			}
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 対戦ボタン設定
	/// </summary>
	//------------------------------------------------------------------------------
	private void SetActiveStartButton(bool isActive) {
		// Works through the ButtonAction component, so the button stays visible and only its
		// response to taps changes.
		if(StartButton != null) {
			StartButton.GetComponent<ButtonAction>().SetEnableRepeat(isActive);
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 招待ボタンクリック
	/// </summary>
	//------------------------------------------------------------------------------
	public void OnClickButtonInvite() {
		// 対戦相手待機中のみ処理する
		if(!_isClick && _state == CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY) {
			_isClick = true;
			
			// SE
			USnd.AudioManager.Play(SoundManager.SE_OK);
			
			StartCoroutine(OpenInviteSelector());
		}
	}

    //------------------------------------------------------------------------------
    /// <summary>
    /// 招待セレクトを開く
    /// </summary>
    //------------------------------------------------------------------------------
    private System.Collections.IEnumerator OpenInviteSelector() {
        // With SNS features switched off, a notice is shown instead of the selector, and _isClick
        // is released only after the notice closes.
        if (Work.Systems.IsFalsedSnsFeatures) {
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                TextResources.GetText("TXT_FB__00072"), 
                DialogManager.TemplateType.OkOnly, 
                TextResources.GetText("TXT_FB__00021"),
                null,
                0,
                0,
                DialogManager.SizeType.Small,
                null,
                null,
                MessageDialog.Option.Default);
            yield return new WaitWhile(() => {
                return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true;
            });
            _isClick = false;
            yield break;
        }
        
        
        // 生成されていなければ、生成する
        if (_FBInviteSelectObj == null) {
            yield return StartCoroutine(CreateInviteSelector());
        }

        // アクティブにする
        _FBInviteSelectObj.SetActive(true);

        _isClick = false;
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// 招待セレクトを閉じる
    /// </summary>
    //------------------------------------------------------------------------------
    private IEnumerator CloseInviteSelector() {
        // Does nothing if the selector was never created, so the state-change path and the
        // match-start path can call it without checking first.
        if (_FBInviteSelect != null) {
            yield return StartCoroutine(_FBInviteSelect.Close());
        }
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// 招待選択画面生成
    /// </summary>
    //------------------------------------------------------------------------------
    private System.Collections.IEnumerator CreateInviteSelector() {
        if (_FBInviteSelectObj == null) {
            // If the load returns null or the prefab is missing, both selector fields stay null.
            var asyncObj = AsBundleManager.LoadAssetAsync(FBDataManager.BUNDLE_PATH_FB, FBDataManager.ASSET_FB_INVITE_SELECT, typeof(GameObject));
            if (asyncObj != null) {
                yield return StartCoroutine(asyncObj);

                GameObject prefab = asyncObj.GetAsset<GameObject>();
                if (prefab != null) {
                    // The selector is parented under the CvOverlap object and moved to the first
                    // sibling position, so it is drawn beneath that object's other children.
                    _FBInviteSelectObj = UnityEngine.Object.Instantiate(prefab, GameObject.Find("CvOverlap").transform, false) as GameObject;
                    _FBInviteSelectObj.transform.SetAsFirstSibling();

                    _FBInviteSelect = _FBInviteSelectObj.GetComponent<FBInviteSelectBaseObj>();

                    if (_FBInviteSelect != null) {
                        // The selector's two choices call back into this class, which opens the
                        // room either to all supporters or to mutual supporters only.
                        _FBInviteSelect.SetCallBack(() => OnClickButtonAllSupporter(), () => OnClickButtonMutualSupporter());
                        yield return StartCoroutine(_FBInviteSelect.Init());
                    }
                }
                
                // 生成したら一旦アンロード
                AsBundleManager.UnloadAssetBundle(FBDataManager.BUNDLE_PATH_FB);
            }
        }
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// サポーター全体に公開ボタン押下
    /// </summary>
    //------------------------------------------------------------------------------
    public void OnClickButtonAllSupporter() {
        // SE
        USnd.AudioManager.Play(SoundManager.SE_OK);

        // SUPPORTER opens the room to all supporters.
        StartCoroutine(UnlockRoom(CSDEF.USER.SUPPORTER_STATE.SUPPORTER));
    }
	
    //------------------------------------------------------------------------------
    /// <summary>
    /// 相互サポーターに公開ボタン押下
    /// </summary>
    //------------------------------------------------------------------------------
    public void OnClickButtonMutualSupporter() {
		// SE
		USnd.AudioManager.Play(SoundManager.SE_OK);
		
        // BOTH limits the room to mutual supporters.
        StartCoroutine(UnlockRoom(CSDEF.USER.SUPPORTER_STATE.BOTH));
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// ルームのロック解除
    /// </summary>
    //------------------------------------------------------------------------------
    private IEnumerator UnlockRoom(CSDEF.USER.SUPPORTER_STATE supporterState) {
        // ポーリング間隔外の場合は、ポーリング終了まで待つ
        yield return StartCoroutine(base.WaitEndPollingRequest());

        // The flag is held from the end of the polling wait until the selector has closed, so no
        // poll runs during the unlock, the notice or the close.
        _isRequest = true;
        yield return FBApiManager.GetInstance().UnlockRoom(WorkData.Work.Mode.Fm.Room.InviteCode, supporterState);

        // サポーター状態を設定
        FBDataManager.SupporterState = supporterState;
        // フレンド表示更新
		yield return StartCoroutine(UpdateInviteSupporterState());

        // The message stays empty for any state other than the two sent by the selector's buttons.
        string message = string.Empty;
		switch (supporterState) {
			case CSDEF.USER.SUPPORTER_STATE.BOTH:
			    message = TextResources.GetText("TXT_FB__00053");
				break;
			case CSDEF.USER.SUPPORTER_STATE.SUPPORTER:
			    message = TextResources.GetText("TXT_FB__00052");
				break;
		}

        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(message, DialogManager.TemplateType.OkOnly);
        yield return new WaitWhile(() => {
            return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
        });

        yield return StartCoroutine(_FBInviteSelect.Close());

        _isRequest = false;
    }
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// サポーター状態更新
	/// </summary>
	//------------------------------------------------------------------------------
	private System.Collections.IEnumerator UpdateInviteSupporterState() {
		// 対戦相手待機中で、招待セレクトがあれば
		if(_state == CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY && _FBInviteSelect != null) {

			// The away panel and invite buttons are updated only while waiting for a guest and
			// after the selector has been created once; otherwise this coroutine changes nothing.
			SetActiveInviteButton(true);

			// サポーター状態に合わせる
			switch(FBDataManager.SupporterState) {
				case CSDEF.USER.SUPPORTER_STATE.BOTH: // 相互サポーター
					// 対戦相手情報を更新
					_matchInfo.dataMatchTeam.dataTeamAway.SetStateTextList(string.Empty, "<color=cyan>"+_TextInfoList.dic["TXT_FB__00047"].str+"</color>", _TextInfoList.dic["TXT_FB__00057"].str, string.Empty, 34, 28, 34, 34);
					SetActiveInviteButton1(false);
					SetActiveInviteButton2(true);
					break;
				case CSDEF.USER.SUPPORTER_STATE.SUPPORTER: // サポーター
					// 対戦相手情報を更新
					_matchInfo.dataMatchTeam.dataTeamAway.SetStateTextList(string.Empty, "<color=cyan>"+_TextInfoList.dic["TXT_FB__00048"].str+"</color>", _TextInfoList.dic["TXT_FB__00057"].str, string.Empty, 34, 28, 34, 34);

					SetActiveInviteButton1(false);
					SetActiveInviteButton2(true);
					break;

				default:
					// 対戦相手情報を更新
					_matchInfo.dataMatchTeam.dataTeamAway.SetStateTextList(string.Empty, _TextInfoList.dic["TXT_FB__00056"].str, _TextInfoList.dic["TXT_FB__00057"].str, string.Empty, 34, 34, 34, 34);

					SetActiveInviteButton1(true);
					SetActiveInviteButton2(false);
					break;
			}

			// 表示を処理
			yield return StartCoroutine(_matchInfo.teamInfoObjAway.UpdateObj());
		}
	}

	//------------------------------------------------------------------------------
	/// <summary>
	/// 招待コード取得
	/// </summary>
	//------------------------------------------------------------------------------
	void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender) {
		// 試合状況を確認
		if(_isClick == false && _state != CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH) {
			_isClick = true;
			
			StartCoroutine(CopyCode());
		}
	}
	
	//------------------------------------------------------------------------------
	/// <summary>
	/// 招待コードをクリップボードにコピー
	/// </summary>
	//------------------------------------------------------------------------------
	private System.Collections.IEnumerator CopyCode() {
		// クリップボードにコピー
		SNSLink.CopyClipboard(string.Format(TextResources.GetText("TXT_FB__00040"), WorkData.Work.Mode.Fm.Room.InviteCode));
		
		// 案内ダイアログ生成
		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(TextResources.GetText("TXT_FB__00037"), DialogManager.TemplateType.OkOnly, string.Empty, null, 0, 300);
		// ダイアログが閉じるまで待つ
		yield return new WaitWhile(() => {
			return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
		});

		// _isClick is released only after the notice closes, so another long touch cannot open a
		// second notice.
		_isClick = false;
	}

    //------------------------------------------------------------------------------
    /// <summary>
    /// オブジェクト破棄処理
    /// </summary>
    //------------------------------------------------------------------------------
    public override void DestroyObj() {
        // 継承元の処理を実行
        base.DestroyObj();

        // 生成したサポーター招待選択画面を破棄
        if (_FBInviteSelectObj != null) {
            // The selector was parented under CvOverlap rather than under this object, so it has
            // to be destroyed separately.
            UnityEngine.Object.Destroy(_FBInviteSelectObj);
        }
    }
}
