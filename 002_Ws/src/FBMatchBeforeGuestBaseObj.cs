/*
 * Runs the guest side of a pre-match room screen. Init reads the room's invite code and polling
 * interval from work data, then turns polling on. Each poll in UpdateRoomData sends the guest's
 * deck, uniform side and ready flag, reads back the room's match state, and redraws the buttons
 * through UpdateObj. Prepare and cancel clicks wait for the pending poll, then send the same
 * request with the ready flag set or cleared. The shared _isRequest flag keeps these requests from
 * overlapping. A deleted room shows a dialog and goes back, and READY_TO_MATCH moves on to the
 * match scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using USnd;
using Ws;
using static CSDEF;
using Ws.WorkData;

public class FBMatchBeforeGuestBaseObj : FBMatchBeforeBaseObj
{
	// 準備完了ボタン
	public GameObject buttonPrepare;
	// 準備完了取消ボタン
	public GameObject buttonCancel;
	// 戻るボタン
	public GameObject buttonBack;
	// 待機中オブジェクト
	public GameObject waitObj;
	public Text TXT_FB__WAITE;
	// 準備完了ボタン押下
	private bool _isClickPrepare = false;
	// 準備完了取り消しボタン押下
	private bool _isClickCancel = false;

	// 初期化
	public override IEnumerator Init()
	{
		yield return StartCoroutine(base.Init());
		_code = WorkData.Work.Mode.Fm.Room.InviteCode;
		_pollingInterval = WorkData.Work.Mode.Fm.PollingIntervalSec;
		// Set only after the code and interval are assigned, so polling starts with a valid room
		// code and interval.
		_isPollongStart = true;
	}

	// 処理追加
	public override IEnumerator LoadObj()
	{
		yield return StartCoroutine(base.LoadObj());
		yield return StartCoroutine(UpdateObj());
	}

	// 画面更新
	protected override IEnumerator UpdateRoomData()
	{
		// Prepare and CheckCancel also set _isRequest, so a poll that lands while their request is
		// running is skipped instead of sending a second request.
		if (_isRequest)
		{
			yield break;
		}
		_isRequest = true;

		// The uniform side is copied into startInfo before the comparison below. The request sends
		// the deck id only if it differs from the value sent last, otherwise 0; the uniform side
		// is sent the same way, otherwise NONE. Example: if 3 was sent last and the default deck
		// is now 5, the request sends 5; the next poll, still at 5, sends 0.
		MatchDataManager.startInfo.UpdateUniformSide(CSDEF.TEAM.SIDE.AWAY, _formationUniformHome.GetUniformSide());
		/// 状態遷移を取得リクエスト
		yield return FBApiManager.GetInstance().GetRoomData(_code
			, _deckId != MatchDataManager.startInfo.GetDefaultDeckId() ? MatchDataManager.startInfo.GetDefaultDeckId() : 0
			, _uniformSide != MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY) ? MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY) : UNIFORM.SIDE.NONE
			, _isReady
			, false
			);
		// These become the baseline for the next comparison, so each change is sent once.
		_deckId = MatchDataManager.startInfo.GetDefaultDeckId();
		_uniformSide = MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY);
		yield return null;

		// Exists is checked first so IsRoomDeleted is read only from a result that is present.
		if (WorkData.Work.Result.Mode.Fm.GetRoomData.Exists() && WorkData.Work.Result.Mode.Fm.GetRoomData.IsRoomDeleted)
		{
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(TextResources.GetText("TXT_FB__00070"),
				DialogManager.TemplateType.OkOnly, "");
			// Waits until the player closes the dialog, then returns to the previous scene.
			yield return new WaitWhile(() => { var b = true; return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == b; });
		
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back);
			yield break;
		}
		
		// The state comes from the server result, so the screen follows the room and not local
		// clicks.
		_state = WorkData.Work.Mode.Fm.Room.MatchState;
		yield return StartCoroutine(UpdateObj());
		if (_state == MODE_FM.MATCH_STATE.READY_TO_MATCH)
		{
			// _isRequest stays true on this path and base.UpdateRoomData is not called, so later
			// polls stop at the guard above.
			yield return StartCoroutine(StartMatch());
			yield break;
		}
		// The flag is cleared before handing over to the base class, otherwise the next poll would
		// return at the guard.
		_isRequest = false;
		yield return StartCoroutine(base.UpdateRoomData());

		yield break;
	}

	/// <summary>
	/// Refreshes startInfo, sets button visibility from _state, then runs the match info and
	/// formation/uniform updates together and ends when both are done.
	/// </summary>
	private IEnumerator UpdateObj()
	{
		MatchDataManager.startInfo.SetMatchInGameWork();
		MatchDataManager.startInfo.SetInfoForMatchBefore();

		switch (_state)
		{
			// Before the guest has entered, only Back is usable.
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:
				waitObj.SetActive(false);
				SetActiveButtonPrepare(false);
				SetActiveButtonCancel(false);
				SetActiveButtonBack(true);
				break;
			// The guest may now ready up: the wait text shows and Prepare appears.
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:
				waitObj.SetActive(true);
				TXT_FB__WAITE.text = TextResources.GetText("TXT_FB__00061");
				SetActiveButtonPrepare(true);
				SetActiveButtonCancel(false);
				SetActiveButtonBack(true);
				break;
			// After the guest is ready, Prepare is swapped for Cancel and Back is disabled until
			// the guest cancels.
			case MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:
				waitObj.SetActive(true);
				TXT_FB__WAITE.text = TextResources.GetText("TXT_FB__00055");
				SetActiveButtonPrepare(false);
				SetActiveButtonCancel(true);
				SetActiveButtonBack(false);
				break;
			// Every control is hidden while the scene change to the match is underway.
			case MODE_FM.MATCH_STATE.READY_TO_MATCH:
				waitObj.SetActive(false);
				SetActiveButtonPrepare(false);
				SetActiveButtonCancel(false);
				SetActiveButtonBack(false);
				break;
			default:
				waitObj.SetActive(false);
				SetActiveButtonPrepare(false);
				SetActiveButtonCancel(false);
				SetActiveButtonBack(true);
				break;
		}

		// Both coroutines start as the dictionary is built, so they run at the same time. The loop
		// then waits for each in turn.
		Dictionary <int, Coroutine> coroutines = new Dictionary<int, Coroutine> {
			{ 1, StartCoroutine(UpdateMatchInfo())},
			{ 2, StartCoroutine(UpdateFormationUniform())},
		};

		foreach (var coroutine in coroutines) {
			yield return coroutine.Value;
		}
	}

	public IEnumerator StartMatch()
	{
		// Checks the state in work data, not _state, so only a confirmed READY_TO_MATCH changes
		// the scene.
		if (WorkData.Work.Mode.Fm.Room.MatchState == MODE_FM.MATCH_STATE.READY_TO_MATCH)
		{
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "MatchScene");
		}
		yield return 0;
	}

	// 準備完了ボタン押下時
	public void OnClickButtonPrepare()
	{
		// The flag and the disabled repeat block further taps until Prepare has finished and the
		// screen has been redrawn.
		if (_isClickPrepare)
		{
			return;
		}

		_isClickPrepare = true;
		buttonPrepare.GetComponent<ButtonAction>().SetEnableRepeat(false);

		AudioManager.Play(SoundManager.SE_SELECT);

		StartCoroutine(Prepare());
	}

	private IEnumerator Prepare()
	{
		// Waits for the pending poll, then takes _isRequest so polling skips while this request
		// runs.
		yield return StartCoroutine(WaitEndPollingRequest());

		MatchDataManager.startInfo.UpdateUniformSide(CSDEF.TEAM.SIDE.AWAY, _formationUniformHome.GetUniformSide());
		/// 準備完了リクエスト
		_isRequest = true;
		_isReady = true;
		// The same request as a poll, but the ready flag is true and the last argument is true.
		yield return FBApiManager.GetInstance().GetRoomData(_code
			, _deckId != MatchDataManager.startInfo.GetDefaultDeckId() ? MatchDataManager.startInfo.GetDefaultDeckId() : 0
			, _uniformSide != MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY) ? MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY) : UNIFORM.SIDE.NONE
			, _isReady
			, true);
		_deckId = MatchDataManager.startInfo.GetDefaultDeckId();
		_uniformSide = MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY);
		yield return null;

		_state = WorkData.Work.Mode.Fm.Room.MatchState;
		yield return StartCoroutine(UpdateObj());

		// The button and both flags are released only after UpdateObj has shown the new state.
		buttonPrepare.GetComponent<ButtonAction>().SetEnableRepeat(true);
		_isClickPrepare = false;

		_isRequest = false;
	}

	// 準備完了取消ボタン押下時
	public void OnClickButtonCancel()
	{
		// Cancel is ignored once the match is READY_TO_MATCH.
		if (_isClickCancel || _state == MODE_FM.MATCH_STATE.READY_TO_MATCH)
		{
			return;
		}

		_isClickCancel = true;
		buttonCancel.GetComponent<ButtonAction>().SetEnableRepeat(false);

		AudioManager.Play(SoundManager.SE_CANCEL);

		StartCoroutine(CheckCancel());
	}

	private IEnumerator CheckCancel()
	{
		yield return StartCoroutine(WaitEndPollingRequest());

		MatchDataManager.startInfo.UpdateUniformSide(CSDEF.TEAM.SIDE.AWAY, _formationUniformHome.GetUniformSide());
		/// 準備完了取消リクエスト
		_isRequest = true;
		// The cleared ready flag is the only difference from the Prepare request.
		_isReady = false;
		yield return FBApiManager.GetInstance().GetRoomData(_code
			, _deckId != MatchDataManager.startInfo.GetDefaultDeckId() ? MatchDataManager.startInfo.GetDefaultDeckId() : 0
			, _uniformSide != MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY) ? MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY) : UNIFORM.SIDE.NONE
			, _isReady
			, true);
		_deckId = MatchDataManager.startInfo.GetDefaultDeckId();
		_uniformSide = MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY);
		yield return null;

		_state = WorkData.Work.Mode.Fm.Room.MatchState;
		yield return StartCoroutine(UpdateObj());

		buttonCancel.GetComponent<ButtonAction>().SetEnableRepeat(true);
		_isClickCancel = false;

		_isRequest = false;
	}

	/// <summary>
	/// A null button is ignored. The active state and repeat enable change only when visibility
	/// actually changes, so calling this on every redraw leaves an already visible button alone.
	/// </summary>
	private void SetActiveButtonPrepare(bool isActive)
	{
		if (buttonPrepare != null)
		{
			if (isActive)
			{
				if (!buttonPrepare.activeInHierarchy)
				{
					buttonPrepare.SetActive(true);
					buttonPrepare.GetComponent<ButtonAction>().SetEnableRepeat(true);
				}
			}
			else
			{
				if (buttonPrepare.activeInHierarchy)
				{
					buttonPrepare.GetComponent<ButtonAction>().SetEnableRepeat(false);
					buttonPrepare.SetActive(false);
				}
			}
		}
	}

	private void SetActiveButtonCancel(bool isActive)
	{
		if (buttonCancel != null)
		{
			if (isActive)
			{
				if (!buttonCancel.activeInHierarchy)
				{
					buttonCancel.SetActive(true);
					buttonCancel.GetComponent<ButtonAction>().SetEnableRepeat(true);
				}
			}
			else
			{
				if (buttonCancel.activeInHierarchy)
				{
					buttonCancel.GetComponent<ButtonAction>().SetEnableRepeat(false);
					buttonCancel.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Unlike Prepare and Cancel, Back stays visible; only its repeat enable is switched.
	/// </summary>
	private void SetActiveButtonBack(bool isActive)
	{
		if (buttonBack != null)
		{
			buttonBack.GetComponent<ButtonAction>().SetEnableRepeat(isActive);
		}
	}

	// ホームフォーメーションアイコンタッチ
	public override void OnClickIconFormationHome()
	{
		// The home formation can be opened only before the guest is ready. It passes dispLeft and
		// true, while the away icon passes dispRight and false.
		switch (_state)
		{
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:
				SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
				SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
				MatchFormationManager.Init();
				MatchFormationManager.SetInfo(MatchDataManager.matchType, (CSDEF.TEAM.SIDE)MatchDataManager.dispLeft, true);
				SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "FormationMain");
				break;
			default:
				break;
		}
	}

	// アウェイフォーメーションアイコンタッチ
	public override void OnClickIconFormationAway()
	{
		// The away formation can also be opened while waiting for the host to start.
		switch (_state)
		{
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:
			case MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:
				SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
				SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
				MatchFormationManager.Init();
				MatchFormationManager.SetInfo(MatchDataManager.matchType, (CSDEF.TEAM.SIDE)MatchDataManager.dispRight, false);
				SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "FormationMain");
				break;
			default:
				break;
		}
	}

	// 戻るボタンのタッチ時の処理
	public void OnClickButtonBack()
	{
		// The guest leaves the room through ExitRoom, and the previous scene is requested only in
		// its callback. In READY_TO_MATCH or any state not listed, Back does nothing.
		switch (_state)
		{
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_ENTRY:
			case MODE_FM.MATCH_STATE.WAITING_FOR_GUEST_READY_TO_MATCH:
			case MODE_FM.MATCH_STATE.WAITING_FOR_HOST_START_MATCH:
				StartCoroutine(ExitRoom(() =>
				{
					SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back);
				}));
				break;
			default:
				break;
		}
	}
}
