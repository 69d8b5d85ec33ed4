/*
 * A lazily created singleton that runs the tournament server requests one at a time. Each request
 * coroutine wraps its call in WaitStart and WaitEnd, which share the _isRequest flag, and reads
 * the tournament ids from TMDataManager.work at the moment it runs. StartUpdateWork polls at a
 * fixed interval. When the server and client schedules differ, or the state is a collecting one,
 * it calls GetNewInfo, and on a state change it either moves to the days-result scene or replaces
 * the background. GetInstance subscribes to the error-dialog event. Reset unsubscribes and drops
 * the instance, and the error handler calls Reset for the MOVE button modes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;
using Ws.WorkData.Result.Mode.Tm.GetRanking;

public class TMApiManager
{
	/// <summary>
	/// シングルトン用のインスタンスを取得
	/// </summary>
	public static TMApiManager GetInstance()
	{
		if (_Instance == null)
		{
			_Instance = new TMApiManager();
			// Subscribes only when the instance is created, so each instance is attached once and
			// Reset must detach that same instance.
			SingletonMonoBehaviour<Ws.Net.WebApiManager>.Instance.OnErrorDialogSelected += _Instance.OnErrorDialogSelected;
		}
		return _Instance;
	}

	/// <summary>
	/// シングルトン用のインスタンスを破棄
	/// </summary>
	 public static void Reset()
	 {
		if (_Instance == null)
		{
			return;
		}

		// 当クラスの初期化前の状態に戻すのが基本です
		 SingletonMonoBehaviour<Ws.Net.WebApiManager>.Instance.OnErrorDialogSelected -= _Instance.OnErrorDialogSelected;
		 // The next GetInstance call builds a fresh instance and subscribes it again.
		 _Instance = null;
	 }

	/// <summary>
	/// APIリクエストやアニメ演出などの同期を取る
	/// </summary>
	private IEnumerator WaitStart()
	{
		if (_isRequest)
		{
			// For example, if GetNewInfo holds the flag and Polling is started, Polling yields
			// frame by frame until GetNewInfo's WaitEnd clears the flag, and then takes the flag
			// itself.
			yield return new WaitWhile(() => { bool a = true; return _isRequest == a; });
		}
		_isRequest = true;
	}
	private IEnumerator WaitEnd()
	{
		// Waits one more frame before releasing the flag, so the next queued request starts no
		// earlier than the following frame.
		yield return 1;
		_isRequest = false;
	}

#region Req

	public IEnumerator GetNewInfo()
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.GetNewInfo>(
			new Ws.Net.Mode.Tm.GetNewInfo()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
			},
			isSecondPwd: true,
			isAutoError: true
		);

		yield return WaitEnd();
	}
	public IEnumerator EnterTaikai()
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.EnterTaikai>(
			new Ws.Net.Mode.Tm.EnterTaikai()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
			},
			isSecondPwd: true,
			isAutoError: true
		);

		yield return WaitEnd();
	}

	public IEnumerator SetPushNotificationSetting(bool enabled)
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.SetPushNotificationSetting>(
			new Ws.Net.Mode.Tm.SetPushNotificationSetting()
			{
				Enabled = enabled,
			},
			isSecondPwd: true, 
			isAutoError: true
		);

		yield return WaitEnd();
	}

	public IEnumerator EnterMatch(uint deckId, CSDEF.UNIFORM.SIDE uniformSide)
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.EnterMatch>(
			new Ws.Net.Mode.Tm.EnterMatch()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
				DeckId = deckId,
				UniformSide = uniformSide,
			},
			isSecondPwd: true, 
			isAutoError: true
		);

		yield return WaitEnd();
	}

	public IEnumerator Polling(System.Action callback)
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.Polling>(
			new Ws.Net.Mode.Tm.Polling()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
			},
			isSecondPwd: true, 
			isAutoError: true
		);

		yield return WaitEnd();

		// The callback runs only after the flag is released, so it may start another request at
		// once.
		callback();
	}

	public IEnumerator CancelMatch()
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.CancelMatch>(
			new Ws.Net.Mode.Tm.CancelMatch()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
			},
			isSecondPwd: true, 
			isAutoError: true
		);

		yield return WaitEnd();
	}

	public IEnumerator GetUserHistory()
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.GetUserHistory>(
			new Ws.Net.Mode.Tm.GetUserHistory(),
			isSecondPwd: true, 
			isAutoError: true
		);

		yield return WaitEnd();
	}

	public IEnumerator GetRanking(uint day, System.Action<Ws.WorkData.Result.Mode.Tm.GetRanking.GetRankingWork> callback)
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.GetRanking>(
			new Ws.Net.Mode.Tm.GetRanking()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
				TmDay = day,
				PageNo = 1,
			},
			isSecondPwd: true,
			isAutoError: true
		);

		// Unlike Polling, the callback runs while _isRequest is still true, so any request it
		// starts waits until WaitEnd below has run.
		callback(Ws.WorkData.Work.Result.Mode.Tm.GetRanking.DeepCopy<GetRankingWork>());
		
		yield return WaitEnd();
	}
	
	public IEnumerator GetReplaySummaryList(System.Action<Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.GetReplaySummaryListWork> callback)
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.GetReplaySummaryList>(
			new Ws.Net.Mode.Tm.GetReplaySummaryList()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
			},
			isSecondPwd: true,
			isAutoError: true
		);

		callback( Ws.WorkData.Work.Result.Mode.Tm.GetReplaySummaryList.DeepCopy<Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.GetReplaySummaryListWork>() );
		
		yield return WaitEnd();
	}
	
	public IEnumerator ReplayWatch( ulong replayId )
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.ReplayMatch>(
			new Ws.Net.Mode.Tm.ReplayMatch()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
				MatchReplayId = replayId
			},
			isSecondPwd: true,
			isAutoError: true
		);
		yield return WaitEnd();
	}
	/// <summary>
	/// ガチャを回す
	/// </summary>
	public IEnumerator DoGacha()
	{
		yield return WaitStart();

		yield return Ws.Net.WebApiManager.Request<Ws.Net.Mode.Tm.DoGacha>(
			new Ws.Net.Mode.Tm.DoGacha()
			{
				TmId = TMDataManager.work.TmId,
				TmNo = TMDataManager.work.TmNo,
			},
			isSecondPwd: true,
			isAutoError: true
		);

		yield return WaitEnd();
	}
#endregion

	public IEnumerator StartUpdateWork() {
		// 重複起動しない(Start, ReStart)
		if (_isCalledUpdateWork) {
			yield break;
		}
		_isCalledUpdateWork = true;
		bool isRequest = false;

		// The flag is checked only at the top of each pass, so StopUpdateWork takes effect after
		// the current interval wait and any request it triggers.
		while (_isCalledUpdateWork) {
			isRequest = false;

			// 次更新までインターバル待ち
			yield return new WaitForSeconds(Ws.WorkData.Work.Mode.Tm.PollingIntervalSecForNewInfo);

			// The state is read before the request so it can be compared with the state after
			// GetNewInfo.
			TMDataManager.STATE state = TMDataManager.GetStateServer();
			var scheServer = TMDataManager.GetScheduleRecentServer();
			var scheClient = TMDataManager.GetScheduleRecentClient();

			// クライアントに保存されている３つのスケジュールのいずれかが変わっている場合はTmGetNewInfoを実施。
			if (
				   !TMDataManager.IsSameSchedule(scheServer[TMDataManager.RECENT.PREV], scheClient[TMDataManager.RECENT.PREV])
				|| !TMDataManager.IsSameSchedule(scheServer[TMDataManager.RECENT.NOW], scheClient[TMDataManager.RECENT.NOW])
				|| !TMDataManager.IsSameSchedule(scheServer[TMDataManager.RECENT.NEXT], scheClient[TMDataManager.RECENT.NEXT])
				)
			{
				isRequest = true;
			}

			// イベント切り替え時はTmGetNewInfoを実施。
			if (
				state == TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS ||
				state == TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS ||
				state == TMDataManager.STATE.FINALS_COLLECTING
				)
			{
				isRequest = true;
			}

			if (isRequest)
			{
				yield return GetNewInfo();

				// 切り替わったら背景も画面も切り替え
				if (state != TMDataManager.GetStateServer()) {
					if (TMDataManager.NeedsDispDaysResult() || TMDataManager.NeedsDispChamp()) {
						yield return new WaitWhile( () => { bool a = true; return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == a;} );
						SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "TMDaysResult", null );
						_isCalledUpdateWork = false;
						yield break;
					}
					yield return SingletonMonoBehaviour<Ws.TMBgManager>.Instance.SetBg(TMDataManager.GetStateServer(), TMBgManager.TYPE_BACKGROUND.TOP);
				}
			}
		}
	}

	public void StopUpdateWork() {
		// Only clears the flag; a running loop exits at its next pass.
		_isCalledUpdateWork = false;
	}

	/// <summary>
	/// エラーダイアログが表示された直後に呼ばれます
	/// </summary>
	private void OnErrorDialogSelected(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE btnMode)
	{
		// 再ログインのダイアログが選択された場合はインスタンスを破棄して処理を中止します
		if (btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE || btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT)
		{
			Reset();
		}
	}

	private bool _isRequest = false;
	private bool _isCalledUpdateWork = false;

	static TMApiManager _Instance = null;
}
