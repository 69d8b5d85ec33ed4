/*
 * Shared base behaviour for the pre-match room screen, used by both the host and the guest panels.
 * It sets the local side by comparing the room's host user id with the current user id. It loads
 * the match-info prefab and two copies of the formation/uniform prefab from one asset bundle, then
 * turns the room's match state into team and icon states. Init must run first: it finds the
 * TransitionLeader, loads the objects through LoadObj and then applies the text list. Update
 * drives polling through _isPollongStart, _isRequest and _timeInterval, while ExitRoom and
 * OnBackKeyRecieved use the same _isRequest flag so that leaving waits for any running request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// フリー対戦マッチ前ベース（HOST・GUEST共通処理含む）
/// </summary>
public class FBMatchBeforeBaseObj : MonoBehaviour
{
	/// <summary>
	/// Room match state copied from the shared work data in LoadObj and again in Init; it selects
	/// the branch in UpdateMatchInfo and SetFormationUniformData.
	/// </summary>
	protected CSDEF.MODE_FM.MATCH_STATE _state;
	/// <summary>
	/// Seconds between polls; Update compares the accumulated _timeInterval against it.
	/// </summary>
	protected float _pollingInterval;
	/// <summary>
	/// HOST when the room's host user id equals the current user id, otherwise GUEST; the state
	/// tables choose their branch by this value.
	/// </summary>
	protected FBDataManager.SIDE _side;
	protected string _code = string.Empty;
	/// <summary>
	/// While true, OnBackKeyRecieved refuses to leave the room and plays the NG sound instead.
	/// </summary>
	protected bool _isReady;
	/// <summary>
	/// Seconds accumulated by Update since the last poll; UpdateRoomData resets it to 0.
	/// </summary>
	protected float _timeInterval;
	/// <summary>
	/// True while a server request is in flight. Update neither accumulates time nor polls while it
	/// is set, and WaitEndPollingRequest blocks until it clears.
	/// </summary>
	protected bool _isRequest;
	/// <summary>
	/// Enables the polling in Update; ExitRoom clears it.
	/// </summary>
	protected bool _isPollongStart;
	protected TransitionLeader _leader;
	/// <summary>
	/// Set by the first accepted back-key press so that later presses play the NG sound instead of
	/// starting a second ExitRoom.
	/// </summary>
	protected bool _isClick;

	protected uint _deckId;
	protected CSDEF.UNIFORM.SIDE _uniformSide;

	/// <summary>
	/// Inspector containers; LoadObj instantiates the prefabs under them and makes their own Image
	/// backgrounds fully transparent.
	/// </summary>
	public GameObject matchInfo;
	public GameObject formationUniformObjHome;
	public GameObject formationUniformObjAway;

	/// <summary>
	/// Components taken from the instantiated prefabs; each stays null if its prefab or component
	/// is missing, and the update methods then skip that panel.
	/// </summary>
	protected MatchInfoObj _matchInfo;
	protected FormationUniformObj _formationUniformHome;
	protected FormationUniformObj _formationUniformAway;

	/// <summary>
	/// Inspector-assigned labels that _TextInfoList binds by id; TXT_FB__00029 additionally
	/// receives the composed message in UpdateText.
	/// </summary>
	public Text		TXT_NB__00003;	// マッチ情報
	public Text		TXT_FB__00004;	// パフォーマンス
	public Text		TXT_FB__00017;	// 開始
	public Text		TXT_FB__00018;	// 準備
	public Text		TXT_FB__00020;	// 未入場
	public Text		TXT_FB__00021;	// 読み込み中
	public Text		TXT_FB__00121;	// 読み込み中
	public Text		TXT_FB__00028;	// あと時間
	public Text		TXT_FB__00029;	// 分以内に開始してください。
    public			MatchInfoObj.DataMatchTeam	dataMatchTeam = new MatchInfoObj.DataMatchTeam();

    protected Ws.TextInfo.List _textInfoList;
	/// <summary>
	/// Builds the id-to-replacement map on first read, so the Text fields must already be assigned
	/// by then. Later reads return the same instance, and assignments through the setter are
	/// ignored.
	/// </summary>
	protected Ws.TextInfo.List _TextInfoList {
		get {
			// Entries with a null text have no label of their own and are looked up for their str
			// value, as UpdateText does for TXT_FB__00029 and UpdateMatchInfo does for
			// TXT_FB__00056 and TXT_FB__00057; the TXT_FB__00021 entry feeds two labels through
			// textList.
			if( _textInfoList == null ) {
			/////////////////////////////////VVVVVVVVVVVVVVVVV自動生成 テキストリスト読み込みクラスここから
				_textInfoList = new Ws.TextInfo.List {
					dic = new Dictionary<string, Ws.TextInfo.Replace> {
						{"TXT_NB__00003", new Ws.TextInfo.Replace{ id = "TXT_NB__00003"	, text = TXT_NB__00003			}},
						{"TXT_FB__00004", new Ws.TextInfo.Replace{ id = "TXT_FB__00004"	, text = TXT_FB__00004			}},
						{"TXT_FB__00017", new Ws.TextInfo.Replace{ id = "TXT_FB__00017"	, text = TXT_FB__00017			}},
						{"TXT_FB__00018", new Ws.TextInfo.Replace{ id = "TXT_FB__00018"	, text = TXT_FB__00018			}},
						{"TXT_FB__00020", new Ws.TextInfo.Replace{ id = "TXT_FB__00020"	, text = TXT_FB__00020			}},
						{"TXT_FB__00021", new Ws.TextInfo.Replace{ id = "TXT_FB__00021"	, textList = new Text[]{TXT_FB__00021,TXT_FB__00121}}},
						{"TXT_FB__00028", new Ws.TextInfo.Replace{ id = "TXT_FB__00028"	, text = TXT_FB__00028			}},
						{"TXT_FB__00029", new Ws.TextInfo.Replace{ id = "TXT_FB__00029"	, text = null					}},
						{"TXT_FB__00047", new Ws.TextInfo.Replace{ id = "TXT_FB__00047"	, text = null					}},
						{"TXT_FB__00048", new Ws.TextInfo.Replace{ id = "TXT_FB__00048"	, text = null					}},
						{"TXT_FB__00056", new Ws.TextInfo.Replace{ id = "TXT_FB__00056"	, text = null					}},
						{"TXT_FB__00057", new Ws.TextInfo.Replace{ id = "TXT_FB__00057"	, text = null					}},
					}
				};
			/////////////////////////////////AAAAAAAAAAAAAAAAA自動生成 テキストリスト読み込みクラスここまで
			}
			return _textInfoList;
		}
		set {
		}
	}

	/// <summary>
	/// TXT_FB__00029の更新
	/// </summary>
	private	void	UpdateText()
	{
		// Builds the label from the start info's costValue, a space and then the str of the
		// TXT_FB__00029 entry; for example, a costValue of 10 gives "10 " followed by that text.
		if( TXT_FB__00029 != null ) {
			//「xx分以内に開始してください。」
			TXT_FB__00029.text = "" + MatchDataManager.startInfo.costValue + " " + _TextInfoList.dic["TXT_FB__00029"].str;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual IEnumerator Init()
	{
		// GetComponentInParent also searches this object itself and returns null if no leader
		// exists up the hierarchy.
		_leader = gameObject.GetComponentInParent<TransitionLeader>();

		// The panels are created first so that the match info and formation objects exist before
		// the texts are applied.
		yield return StartCoroutine(LoadObj());

		// Read again after the loading frames so that _state matches the shared room data at the
		// end of Init.
		_state = Ws.WorkData.Work.Mode.Fm.Room.MatchState;

		// Set runs before UpdateText, which reads the TXT_FB__00029 entry.
		_TextInfoList.Set();

		UpdateText();
	}

	/// <summary>
	/// オブジェクトのロード
	/// </summary>
	/// <returns>The obj.</returns>
	public virtual IEnumerator LoadObj()
	{
		// The side must be known before any prefab is built, because UpdateMatchInfo and
		// SetFormationUniformData switch on it during loading.
		if (Ws.WorkData.Work.Mode.Fm.Room.HostUserId == Ws.WorkData.Work.User.UserId) {
			_side = FBDataManager.SIDE.HOST;
		} else {
			_side = FBDataManager.SIDE.GUEST;
		}

		// Needed before loading for the same reason: both state tables called below switch on
		// _state.
		_state = Ws.WorkData.Work.Mode.Fm.Room.MatchState;

		AssetBundles.AssetBundleLoadAssetOperation asyncObj;

		// A null operation skips the match-info panel completely, and loading continues with the
		// formation/uniform prefab.
		asyncObj = Ws.AsBundleManager.LoadAssetAsync(MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_MATCH_INFO, typeof(GameObject));
		if (asyncObj != null) {
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null) {
				// Passing false keeps the prefab's local layout relative to the container instead
				// of its world position.
				GameObject go = (GameObject)GameObject.Instantiate(prefab, matchInfo.transform, false);
				// Hides the container's own Image, if it has one, by setting alpha to 0.
				if (matchInfo.GetComponent<Image>()) {
					matchInfo.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
				}

				_matchInfo = go.GetComponent<MatchInfoObj>();

				if (_matchInfo != null) {
                    // Clears the common data to an empty string before the panel's Init runs.
                    _matchInfo.dataCommon.Set(string.Empty);

					yield return StartCoroutine(_matchInfo.Init());

					// Fills the team names and states once the panel has been initialised.
					yield return StartCoroutine(UpdateMatchInfo());
				}
			}

			// The bundle is unloaded after each asset and loaded again for the next one.
			Ws.AsBundleManager.UnloadAssetBundle(MatchDataManager.BUNDLE_PATH_NB);
		}

		asyncObj = Ws.AsBundleManager.LoadAssetAsync(MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_FORMATION_UNIFORM, typeof(GameObject));
		if (asyncObj != null) {
			yield return StartCoroutine(asyncObj);
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null) {
				GameObject go = (GameObject)GameObject.Instantiate(prefab, formationUniformObjHome.transform, false);
						    formationUniformObjHome.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

				// The same prefab is instantiated twice: once for the left (home) team and once
				// for the right (away) team.
				_formationUniformHome = go.GetComponent<FormationUniformObj>();

				go = (GameObject)GameObject.Instantiate(prefab, formationUniformObjAway.transform, false);
						    formationUniformObjAway.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

				_formationUniformAway = go.GetComponent<FormationUniformObj>();

				// Both components are required; the data is set before their Init so that each
				// panel starts with the current states.
				if( _formationUniformHome != null && _formationUniformAway != null ) {
					SetFormationUniformData();

					yield return StartCoroutine(_formationUniformHome.Init());
					yield return StartCoroutine(_formationUniformAway.Init());
				}
			}

			Ws.AsBundleManager.UnloadAssetBundle(MatchDataManager.BUNDLE_PATH_NB);
		}
	}

	private void Update()
	{
		// Time accumulates only while polling is started and no request is pending.
		if (_isPollongStart == true && _isRequest == false)
		{
			_timeInterval += Time.deltaTime;

			if(_timeInterval >= _pollingInterval)
			{
				// A new UpdateRoomData coroutine starts on every frame where the threshold is
				// reached, so an override must reset _timeInterval or set _isRequest in its first
				// synchronous step, as this base version does, to keep the next frame from
				// starting another one.
				StartCoroutine(UpdateRoomData());
			}
		}
	}

	/// <summary>
	/// UpdateRoomDataの処理
	/// </summary>
	protected virtual IEnumerator UpdateRoomData()
	{
		// StartCoroutine runs this step at once, so the timer is back at zero before Update runs
		// on the next frame.
		_timeInterval = 0f;

		yield return null;
	}

	/// <summary>
	/// リクエスト終了待ち
	/// </summary>
	protected IEnumerator WaitEndPollingRequest()
	{
		// Resumes on the first frame where _isRequest is false.
		yield return new WaitWhile(() => _isRequest);
	}

	/// <summary>
	/// 退室処理
	/// </summary>
	protected IEnumerator ExitRoom(System.Action callback)
	{
		// Waits for any running poll so that the leave request is not sent alongside it.
		yield return WaitEndPollingRequest();

		// _isRequest is left true after leaving, so Update no longer accumulates time on this
		// object.
		_isRequest = true;
		_isPollongStart = false;

		yield return FBApiManager.GetInstance().LeaveRoom(Ws.WorkData.Work.Mode.Fm.Room.InviteCode);

		// The callback runs only after the LeaveRoom coroutine has finished; it must not be null.
		callback();
	}

	/// <summary>
	/// フォーメーションアイコンをクリックした場合の処理
	/// </summary>
	public virtual void OnClickIconFormationHome()
	{
	}

	/// <summary>
	/// フォーメーションアイコンをクリックした場合の処理
	/// </summary>
	public virtual void OnClickIconFormationAway()
	{
	}

	/// <summary>
	/// ユニフォームアイコンをクリックした場合の処理
	/// </summary>
	public void OnClickIconUniformHome()
	{
	}

	/// <summary>
	/// ユニフォームアイコンをクリックした場合の処理
	/// </summary>
	public void OnClickIconUniformAway()
	{
	}

	/// <summary>
	/// オブジェクトの破棄
	/// </summary>
	public virtual void DestroyObj()
	{
	}

	/// <summary>
	/// マッチ情報の更新
	/// </summary>
	protected IEnumerator UpdateMatchInfo()
	{
		// Does nothing when the match-info panel was not created.
		if( _matchInfo != null ) {
			// The host view shows the away team's progress as ENTRY, PREPARE and then READY, and
			// both teams as READY in READY_TO_MATCH. The guest view uses NONE for both teams in
			// every state.
			switch( _side ) {
			case FBDataManager.SIDE.HOST:
				switch (_state) {
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:			// ゲストの入室待ち状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.ENTRY);
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:// ゲストの準備完了待ち状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.PREPARE);
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:	// ホストの試合開始待ち状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.READY);
					break;
				case CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH:					// 両者が試合開始可能状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.READY);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.READY);
					break;
				default:
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					break;
				}
				break;
			case FBDataManager.SIDE.GUEST:
				switch (_state) {
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:			// ゲストの入室待ち状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:// ゲストの準備完了待ち状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:	// ホストの試合開始待ち状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					break;
				case CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH:					// 両者が試合開始可能状態
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					break;
				default:
					_matchInfo.dataMatchTeam.dataTeamHome.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					_matchInfo.dataMatchTeam.dataTeamAway.SetState(TeamInfoObj.TEAM_INFO_STATE.NONE);
					break;
				}
				break;
			default:
				break;
			}

            // Team data comes from the start info: dispLeft fills the home slot and dispRight
            // fills the away slot, and the final argument is false for the left team and true for
            // the right.
            _matchInfo.dataCommon.Set(string.Empty);
            _matchInfo.dataMatchTeam.dataTeamHome.Set(	(CSDEF.TEAM.SIDE)MatchDataManager.dispLeft,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].teamName,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].emblemId,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].countryId,
														MatchDataManager.GetTextMatchInfoBottom((CSDEF.TEAM.SIDE)MatchDataManager.dispLeft),
														false
			);
            _matchInfo.dataMatchTeam.dataTeamAway.Set(	(CSDEF.TEAM.SIDE)MatchDataManager.dispRight,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].teamName,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].emblemId,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].countryId,
														MatchDataManager.GetTextMatchInfoBottom((CSDEF.TEAM.SIDE)MatchDataManager.dispRight),
														true
			);

			// Only the away team gets state texts. The entries TXT_FB__00056 and TXT_FB__00057 go
			// in the second and third positions, empty strings go in the first and fourth, and all
			// four numeric arguments are 34.
			_matchInfo.dataMatchTeam.dataTeamAway.SetStateTextList(	string.Empty,
																	_TextInfoList.dic["TXT_FB__00056"].str,
																	_TextInfoList.dic["TXT_FB__00057"].str,
																	string.Empty,
																	34,
																	34,
																	34,
																	34);

			// Both team updates start at once and run in parallel; the loop then waits on each in
			// turn, so the method ends only after both have finished.
			Dictionary<int,Coroutine> cor = new Dictionary<int, Coroutine>{
				{1, StartCoroutine(_matchInfo.teamInfoObjHome.UpdateObj())},
				{2, StartCoroutine(_matchInfo.teamInfoObjAway.UpdateObj())}
			};
			foreach( var pair in cor ) {
				yield return pair.Value;
			}
		}
	}

	/// <summary>
	/// フォーメーションの更新
	/// </summary>
	protected IEnumerator UpdateFormationUniform()
	{
		// Does nothing unless both formation/uniform panels exist.
		if( _formationUniformHome != null && _formationUniformAway != null ) {
			SetFormationUniformData();

			Dictionary<int,Coroutine> cor = new Dictionary<int, Coroutine>{
				{1, StartCoroutine(_formationUniformHome.UpdateObj())},
				{2, StartCoroutine(_formationUniformAway.UpdateObj())}
			};
			foreach( var pair in cor ) {
				yield return pair.Value;
			}
		}
	}

	/// <summary>
	/// Turns the side and match state into panel states and into click states for the formation and
	/// uniform icons, then pushes each team's data. The icon states start at NONE and keep it when
	/// _side is neither HOST nor GUEST.
	/// </summary>
	private void SetFormationUniformData()
	{
		if( _formationUniformHome != null && _formationUniformAway != null ) {
			FormationIconObj.STATE	formationIconStateLeft	= FormationIconObj.STATE.NONE;
			FormationIconObj.STATE	formationIconStateRight	= FormationIconObj.STATE.NONE;
			UniformIconObj.STATE	uniformIconStateLeft	= UniformIconObj.STATE.NONE;
			UniformIconObj.STATE	uniformIconStateRight	= UniformIconObj.STATE.NONE;

			// For example, a host in WAITING_FOR_HOST_START_MATCH sets the away panel to READY,
			// makes both formation icons and the left uniform clickable, and sets the right
			// uniform to CLICK_DISABLE; the host's right-side icons are transparent in both
			// earlier waiting states.
			switch( _side ) {
			case FBDataManager.SIDE.HOST:
				switch( _state ) {
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:		// ゲストの入室待ち状態
																			_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.ENTRY);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_ENABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_ENABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:	// ゲストの準備完了待ち状態
																					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.PREPARE);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_ENABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_ENABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:		// ホストの試合開始待ち状態
																					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.READY);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_ENABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_ENABLE;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_ENABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE;
					break;
				case CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH:						// 両者が試合開始可能状態
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.STRAT);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.STRAT);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_DISABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_DISABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE;
					break;
				// An unlisted state shows both panels as ENTRY, with every icon disabled and
				// transparent.
				default:
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.ENTRY);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.ENTRY);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					break;
				}
				break;
			// For a guest, the icons stay mostly clickable while waiting for entry or readiness.
			// In WAITING_FOR_HOST_START_MATCH the home panel shows READY and every icon is
			// disabled.
			case FBDataManager.SIDE.GUEST:
				switch( _state ) {
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:		// ゲストの入室待ち状態
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_ENABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_ENABLE;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_ENABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_ENABLE;
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:		// ゲストの準備完了待ち状態
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_ENABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_ENABLE;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_ENABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE;
					break;
				case CSDEF.MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:		// ホストの試合開始待ち状態
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.READY);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.NONE);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_DISABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_DISABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE;
					break;
				case CSDEF.MODE_FM.MATCH_STATE.READY_TO_MATCH:					// 両者が試合開始可能状態
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.STRAT);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.STRAT);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_DISABLE;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_DISABLE;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE;
					break;
				default:
					_formationUniformHome.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.ENTRY);
					_formationUniformAway.SetState(FormationUniformObj.FORMATION_UNIFORM_STATE.ENTRY);
					formationIconStateLeft	= FormationIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					formationIconStateRight	= FormationIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					uniformIconStateLeft	= UniformIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					uniformIconStateRight	= UniformIconObj.STATE.CLICK_DISABLE_TRANSPARENT;
					break;
				}
				break;
			default:
				break;
			}

	        // The team strength shown is the sum of all paramTeam values of the left team; an
	        // empty array gives 0.
	        uint paramSum = 0;
	        for(int i=0; i<MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].paramTeam.Length; i++)
	        {
	            paramSum += MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].paramTeam[i];
	        }

			// true marks the left panel; the right panel below passes false.
			_formationUniformHome.SetDataCommon(paramSum, true);
			// The left panel gets the default deck id. The formation id is passed through when it
			// is greater than 0, and 0 is used otherwise.
			_formationUniformHome.SetDataIconFormation(	MatchDataManager.startInfo.GetDefaultDeckId(),
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].formationId > 0 ? MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].formationId : 0,
														() => OnClickIconFormationHome(),
														formationIconStateLeft
						);
			_formationUniformHome.SetDataIconUniform(	MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].uniformSide,
														uniformIconStateLeft,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].uniformIds,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].mainColorIds,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispLeft].subColorIds
						);

	        // Same summation for the right team, reusing the variable after resetting it.
	        paramSum = 0;
	        for(int i=0; i<MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].paramTeam.Length; i++)
	        {
	            paramSum += MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].paramTeam[i];
	        }

			_formationUniformAway.SetDataCommon(paramSum, false);
			// The right panel always gets deck id 0, and its formation id follows the same
			// greater-than-zero rule as the left.
			_formationUniformAway.SetDataIconFormation(	0,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].formationId > 0 ? MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].formationId : 0,
														() => OnClickIconFormationAway(),
														formationIconStateRight
						);
			_formationUniformAway.SetDataIconUniform(	MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].uniformSide,
														uniformIconStateRight,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].uniformIds,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].mainColorIds,
														MatchDataManager.startInfo.teamInfo[MatchDataManager.dispRight].subColorIds
						);
		}
	}

	/// <summary>
	/// リターンキー受信時処理
	/// </summary>
	public void OnBackKeyRecieved(string sceneName, System.Action<bool> callback)
	{
		// Leaving is accepted once, and only while not ready. The exit runs as a coroutine and
		// reports true to the scene-change callback when it finishes.
		if (_isReady == false && _isClick == false)
		{
			_isClick = true;
			StartCoroutine(ExitRoom(() => { callback(true); }));
		}
		else
		{
			// Any rejected press, including a repeat while the exit is still running, plays the NG
			// sound and never calls the callback.
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
		}
	}
}
