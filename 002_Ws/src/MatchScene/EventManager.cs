/*
 * Acts as a shared notification hub for the match cutscene screens. Components subscribe handlers
 * to its C# events, and other components call the matching Invoke method to raise them, so senders
 * and receivers never hold references to each other. The events cover cutscene flow, stamp panel
 * and stamp sync state, match outcome and tutorial steps. A single instance is created lazily and
 * handed out by GetInstance. Reset swaps it for a fresh one, so later GetInstance callers no
 * longer see subscriptions made on the previous instance. Each Invoke call runs the current
 * handlers synchronously before it returns.
 */
using UnityEngine;

namespace MatchScene
{
	public class EventManager
	{
		#region インスタンス取得

		/// <summary>
		/// Shared instance returned by GetInstance; it stays null until the first GetInstance call.
		/// </summary>
		private static EventManager _Instance = null;

		/// <summary>
		/// The constructor is public, so constructing directly gives an independent instance whose
		/// events are separate from the ones reached through GetInstance.
		/// </summary>
		public EventManager()
		{

		}

		/// <summary>
		/// インスタンス取得
		/// </summary>
		/// <returns></returns>
		public static EventManager GetInstance()
		{
			// Lazy creation: the first caller builds the instance and every later call returns
			// that same object until Reset replaces it.
			if(_Instance == null) {
				_Instance = new EventManager();
			}
			return _Instance;
		}

		/// <summary>
		/// インスタンスリセット
		/// </summary>
		public void Reset()
		{
			// Although this is an instance method, it replaces the static shared instance.
			// Handlers attached to the old object stay on the old object, so listeners must
			// subscribe again through GetInstance afterwards.
			_Instance = new EventManager();
		}
		#endregion 

		#region カットシーン移行

		/// <summary>
		/// カットシーンの変更を通知するイベントハンドラ
		/// </summary>
		public delegate void OnSceneChangedHandler();

		/// <summary>
		/// カットシーンの変更を通知するイベント
		/// </summary>
		public event OnSceneChangedHandler OnSceneChanged;

		
		/// <summary>
		/// カットシーンの変更を通知する
		/// </summary>
		public void InvokeSceneChanged()
		{
			// Raising an event field that has no subscribers would throw NullReferenceException,
			// hence the null check. Handlers run in subscription order, and an exception in one
			// stops the rest.
			if(OnSceneChanged != null) OnSceneChanged.Invoke();
		}
		#endregion

		#region カットシーン再生開始

		/// <summary>
		/// カットシーンの再生開始を通知するイベントハンドラ
		/// </summary>
		/// <param name="scene">カットシーン</param>
		public delegate void OnScenePlayedHandler(SCENE scene);

		/// <summary>
		/// カットシーンの再生開始を通知するイベント
		/// </summary>
		public event OnScenePlayedHandler OnScenePlayed;

		/// <summary>
		/// カットシーンの再生開始を通知する
		/// </summary>
		/// <param name="scene"></param>
		public void InvokeScenePlayed(SCENE scene)
		{
			// The SCENE value is passed to every handler unchanged.
			if(OnScenePlayed != null) OnScenePlayed.Invoke(scene);
		}
		#endregion

		#region カットシーン遷移中フラグ

		/// <summary>
		/// カットシーンの遷移中かどうか通知するイベントハンドラ
		/// </summary>
		/// <param name="isChange"></param>
		public delegate void OnSceneChangingHandler(bool isChange);

		/// <summary>
		/// カットシーンの遷移中かどうか通知するイベント
		/// </summary>
		public event OnSceneChangingHandler OnSceneChanging;

		/// <summary>
		/// カットシーンの遷移中かどうか通知する
		/// </summary>
		/// <param name="isChange"></param>
		public void InvokeSceneChanging(bool isChange)
		{
			// The flag is forwarded as given, so a handler receives true when a transition starts
			// and false when it ends, per the summary above.
			if(OnSceneChanging != null) OnSceneChanging.Invoke(isChange);
		}
		#endregion

		#region スタンプ（同期）

		/// <summary>
		/// スタンプの同期が完了したことを通知するイベントハンドラ
		/// </summary>
		public delegate void OnSyncCompletedHandler();

		/// <summary>
		/// スタンプの同期が完了したことを通知するイベント
		/// </summary>
		public event OnSyncCompletedHandler OnSyncCompleted;

		/// <summary>
		/// スタンプの同期が完了したことを通知する
		/// </summary>
		public void InvokeSyncCompleted()
		{
			// Raised with no payload, so handlers only learn that sync completed.
			if(OnSyncCompleted != null) OnSyncCompleted.Invoke();
		}

		/// <summary>
		/// スタンプの同期の停止を通知するイベントハンドラ
		/// </summary>
		public delegate void OnSyncStoppedHandler();

		/// <summary>
		/// スタンプの同期の停止を通知するイベント
		/// </summary>
		public event OnSyncStoppedHandler OnSyncStopped;

		/// <summary>
		/// スタンプの同期の停止を通知する
		/// </summary>
		public void InvokeSyncStopped()
		{
			if(OnSyncStopped != null) OnSyncStopped.Invoke();
		}

		/// <summary>
		/// スタンプの同期の失敗を通知するイベントハンドラ
		/// </summary>
		public delegate void OnSyncFailedHandler();

		/// <summary>
		/// スタンプの同期の失敗を通知するイベント
		/// </summary>
		public event OnSyncFailedHandler OnSyncFailed;

		/// <summary>
		/// スタンプの同期の失敗を通知する
		/// </summary>
		public void InvokeSyncFailed()
		{
			// MatchSceneStampListObj handles this by closing its list and disabling itself for
			// good.
			if(OnSyncFailed != null) OnSyncFailed.Invoke();
		}

		#endregion

		#region スタンプ（接続失敗）

		/// <summary>
		/// スタンプ機能が最初から有効でなかったことを通知するイベントハンドラ
		/// </summary>
		public delegate void OnStampConnectFailedHandler();

		/// <summary>
		/// スタンプ機能が最初から有効でなかったことを通知するイベント
		/// </summary>
		public event OnStampConnectFailedHandler OnStampConnectFailed;

		/// <summary>
		/// スタンプ機能が最初から有効でなかったことを通知する
		/// </summary>
		public void InvokeStampConnectFailed()
		{
			// MatchSceneStampListObj reacts to this in the same way as to a sync failure.
			if(OnStampConnectFailed != null) OnStampConnectFailed.Invoke();
		}

		#endregion

		#region 試合（試合開始で投了）

		/// <summary>
		/// 試合開始で投了したことを通知するイベントハンドラ
		/// </summary>
		public delegate void OnMatchStartResignedHandler();

		/// <summary>
		/// 試合開始で投了したことを通知するイベント
		/// </summary>
		public event OnMatchStartResignedHandler OnMatchStartResigned;

		/// <summary>
		/// 試合開始で投了したことを通知する
		/// </summary>
		public void InvokeMatchStartResigned()
		{
			// Raised with no payload, like the other match-state notifications in this class.
			if(OnMatchStartResigned != null) OnMatchStartResigned.Invoke();
		}

		#endregion

		#region 試合終了

		/// <summary>
		/// 試合終了を通知するイベントハンドラ
		/// </summary>
		public delegate void OnMatchEndHandler();

		/// <summary>
		/// 試合終了を通知するイベント
		/// </summary>
		public event OnMatchEndHandler OnMatchEnd;

		/// <summary>
		/// 試合終了を通知する
		/// </summary>
		public void InvokeMatchEnd()
		{
			// MatchScenePlaybackObj raises this in its retire callback, after OnMatchRetierd and
			// before OnSceneChanged.
			if(OnMatchEnd != null) OnMatchEnd.Invoke();
		}

		#endregion

		#region 試合リタイア

		/// <summary>
		/// 試合リタイアを通知するイベントハンドラ
		/// </summary>
		public delegate void OnMatchRetiredHandler();

		/// <summary>
		/// 試合リタイアを通知するイベント
		/// </summary>
		public event OnMatchRetiredHandler OnMatchRetierd;

		/// <summary>
		/// 試合リタイアを通知する
		/// </summary>
		public void InvokeMatchRetired()
		{
			// Raises OnMatchRetierd, the event declared just above, under that exact name.
			if(OnMatchRetierd != null) OnMatchRetierd.Invoke();
		}

		#endregion

		#region スタンプ（オープン）

		/// <summary>
		/// Request to slide the stamp list open; MatchSceneStampListObj ignores it while the list
		/// is animating, already open or disabled.
		/// </summary>
		public delegate void OnStampOpenedHandler();

		public event OnStampOpenedHandler OnStampOpened;

		public void InvokeStampOpened()
		{
			// Only listeners subscribed at the moment of the call are run.
			if(OnStampOpened != null) OnStampOpened.Invoke();
		}

		#endregion

		#region スタンプ（クローズ）

		/// <summary>
		/// Request to slide the stamp list closed.
		/// </summary>
		public delegate void OnStampClosedHandler();

		public event OnStampClosedHandler OnStampClosed;

		public void InvokeStampClosed()
		{
			if(OnStampClosed != null) OnStampClosed.Invoke();
		}

		#endregion

		#region スタンプ（タップ）

		/// <summary>
		/// Carries the id of the stamp element that was tapped.
		/// </summary>
		public delegate void OnStampTappedHandler(uint stampId);

		public event OnStampTappedHandler OnStampTapped;

		public void InvokeStampTapped(uint stampId)
		{
			// The stampId comes from MatchSceneStampElementObj.OnClickStamp.
			if(OnStampTapped != null) OnStampTapped.Invoke(stampId);
		}

		#endregion

		#region スタンプ（有効/無効（カットシーン毎））

		/// <summary>
		/// Per-cutscene permission for the stamp list; false also closes it if it is open.
		/// </summary>
		public delegate void OnStampEnabledSceneHandler(bool isEnable);
		
		public event OnStampEnabledSceneHandler OnStampEnabledScene;

		public void InvokeStampEnabledScene(bool isEnable)
		{
			// The value is forwarded unchanged; the stamp list stores it so that later open
			// requests can be checked against it.
			if(OnStampEnabledScene != null) OnStampEnabledScene.Invoke(isEnable);
		}

		#endregion

		#region チュートリアル（STEP変更）

		/// <summary>
		/// Carries the tutorial step that has become current.
		/// </summary>
		public delegate void OnTutorialStepChengedHandler(STEP_TUTORIAL step);

		public event OnTutorialStepChengedHandler OnTutorialStepChenged;

		public void InvokeTutorialStepChenged(STEP_TUTORIAL step)
		{
			// The step is forwarded unchanged.
			if(OnTutorialStepChenged != null) OnTutorialStepChenged.Invoke(step);
		}

		#endregion
	}
}
