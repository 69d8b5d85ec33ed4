/*
 * Coordinates a match start time with the server by polling. SetUp resets all state and sends a
 * step-1 poll, which stores the poll interval and the expected total wait and starts the countdown
 * that Update advances and GetTimeRest and GetTimeLimit read. StartSync runs one Sync coroutine at
 * a time. Sync sends the next step number, polls until the server returns a start time, and then
 * waits until local JST reaches that time. A delay reported by the server, an OnSyncFailed call or
 * a MOVE choice on a web error dialog sets the failure flag, which makes Sync raise failure events
 * on two event managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Ws;
using Ws.Net;

namespace Ws
{
    /// <summary>対戦用同期管理クラス</summary>
    public class MatchSyncManager : SingletonMonoBehaviour<MatchSyncManager>
    {
        #region Member
        /// <summary>
        /// SetUp sets this to 1 and each Sync increments it once before polling, so every poll
        /// within one Sync loop sends the same number.
        /// </summary>
        private int _StepNo;
        private bool _IsSync;
        private bool _IsSyncFailed;
        /// <summary>
        /// When false, RequestPolling sends nothing and StartSync returns at once.
        /// </summary>
        private bool _IsSyncNecessary;
        /// <summary>
        /// Seconds to wait between polls, taken from the latest poll response.
        /// </summary>
        private float _TimeInterval;
        /// <summary>
        /// Total expected wait in seconds, set only by the step-1 response.
        /// </summary>
        private float _TimeLimit;
        private float _Time;
        /// <summary>
        /// Countdown switch: the step-1 poll sets it, Update clears it on reaching the limit, and
        /// Sync clears it when it finishes.
        /// </summary>
        private bool _IsUpdateTime;
        #endregion Member

        #region UnityEvent

        private void Awake()
        {
            if (!SetupUniqueComponent())
            {
                return;
            }
        }

        /// <summary>最初の更新の前に1回だけ呼び出されます。</summary>
        private void Start()
        {
            // A MOVE choice on an error dialog from a web request becomes a sync failure, which
            // the Sync loop checks before each wait.
            SingletonMonoBehaviour<WebApiManager>.Instance.OnErrorDialogSelected += OnErrorDialogSelected;
        }

        private void OnErrorDialogSelected(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE btnMode)
        {
            if (btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE || btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT)
            {
                OnSyncFailed();
            }
        }

        /// <summary>更新</summary>
        private void Update()
        {
            if (_IsUpdateTime)
            {
                _Time += UnityEngine.Time.deltaTime;
                if (_TimeLimit < _Time)
                {
                    // Clamps overshoot. For example, with a limit of 30, 29.98 plus a frame of
                    // 0.05 gives 30.03, which is stored as 30 so that GetTimeRest reports 0.
                    _Time = _TimeLimit;
                    _IsUpdateTime = false;
                }
            }
        }

        #endregion UnityEvent

        #region Manager

        /// <summary>セットアップ開始</summary>
        public IEnumerator SetUp(bool isSyncNecessary)
        {
            _StepNo = 1;
            _IsSync = false;
            _IsSyncFailed = false;
            _IsSyncNecessary = isSyncNecessary;
            _TimeInterval = 0.0f;
            _TimeLimit = 0.0f;
            _Time = 0.0f;
            _IsUpdateTime = false;

            // The step-1 poll fills _TimeInterval and _TimeLimit and starts the countdown before
            // any Sync runs.
            yield return RequestPolling();
        }

        /// <summary>同期の開始を通知</summary>
        public void StartSync()
        {
            // Prevents two Sync coroutines from polling at once; Sync clears the flag at its end.
            if (_IsSync)
            {
                return;
            }
            if (_IsSyncNecessary == false)
            {
                return;
            }

            _IsSync = true;
            StartCoroutine(Sync());
        }

        /// <summary>同期</summary>
        public IEnumerator Sync()
        {
            // If sync has already failed, this block is skipped and the method goes straight to
            // reporting the failure and resetting the flags.
            if (!_IsSyncFailed && _IsSyncNecessary)
            {
                // スピナーを表示
                SingletonMonoBehaviour<SpinnerManager>.Instance.StartSpinner(0, 0, false);

                _StepNo++;
                yield return RequestPolling();

                bool isContinue = true;
                // MinValue stands for "no start time yet"; the loop polls until the stored
                // response holds any other value.
                DateTime dateStart = DateTime.MinValue;
                while (isContinue)
                {
                    // Checked before each wait, so a failure raised during a wait stops the loop
                    // after at most one more poll.
                    if (_IsSyncFailed)
                    {
                        isContinue = false;
                        break;
                    }

                    // 指定秒数分ウェイト
                    yield return new UnityEngine.WaitForSeconds(_TimeInterval);

                    // ポーリング要求
                    yield return RequestPolling();

                    // 開始時刻取得
                    dateStart = WorkData.Work.Result.Match.SyncMatchStartPolling.MatchStartDt;
                    if (dateStart != DateTime.MinValue)
                    {
                        // 時刻同期
                        UnityEngine.Debug.Log("[Sync Time Match Start]:" + dateStart.ToString());
                        isContinue = false;
                        break;
                    }
                }

                // ローカル時刻が開始時刻まで待機 / 同期失敗時は待機しない
                yield return new UnityEngine.WaitWhile(() =>
               {
                   if (_IsSyncFailed)
                   {
                       return false;
                   }
                   // For example, with a start of 12:00:05 and a local time of 12:00:03, this
                   // keeps waiting about 2 seconds. A failure, or a start time already passed,
                   // ends the wait at once.
                   if (WTTime.GetNowJST() < dateStart)
                   {
                       return true;
                   }
                   return false;
               });

                // 遅延をチェック
                if (WorkData.Work.Result.Match.SyncMatchStartPolling.IsDelaying)
                {
                    _IsSyncFailed = true;
                }

                // スピナー削除
                SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
            }

            if (_IsSyncFailed)
            {
                MatchScene.EventManager.GetInstance().InvokeSyncFailed();
                match.MatchEventMan.GetInstance().InvokeApplicationSyncFailed();
            }

            //処理完了後にフラグを戻す
            _IsUpdateTime = false;
            _IsSync = false;
        }

        /// <summary>同期ポーリング</summary>
        private IEnumerator RequestPolling()
        {
            if (_IsSyncNecessary == false)
            {
                yield break;
            }

            // The response is read back from WorkData.Work after the request, not from a return
            // value.
            yield return WebApiManager.Request<Net.Match.SyncMatchStartPolling>(
                new Net.Match.SyncMatchStartPolling() { StepNo = _StepNo }, true, true);

            yield return null;

            // 次回ポーリングまでの時間(秒)
            _TimeInterval = WorkData.Work.Result.Match.SyncMatchStartPolling.PollingIntervalSec;

            // Only step 1 sets the limit and starts the countdown, so later polls don't restart
            // it.
            if(_StepNo == 1)
            {
                // 同期処理完了までの想定時間(秒)
                _TimeLimit = WorkData.Work.Result.Match.SyncMatchStartPolling.WaitingSec;
                _IsUpdateTime = true;
            }
        }

        #endregion Manager

        #region gettr & settr

        /// <summary>残り時間を返す</summary>
        public float GetTimeRest()
        {
            // Remaining seconds, floored at zero. For example, a limit of 30 with 12.5 elapsed
            // gives 17.5, and 31 elapsed gives 0.
            float rest = (_TimeLimit - _Time) > 0 ? (_TimeLimit - _Time) : 0.0f;
            return rest;
        }

        /// <summary>制限時間合計を返す</summary>
        public float GetTimeLimit()
        {
            return _TimeLimit;
        }

        /// <summary>外部からの同期失敗通知</summary>
        public void OnSyncFailed()
        {
            _IsSyncFailed = true;
        }

        /// <summary>同期処理中であることを返す</summary>
        public bool IsSync()
        {
            return _IsSync;
        }

        /// <summary>同期失敗かどうかを返す</summary>
        public bool IsSycFailed()
        {
            return _IsSyncFailed;
        }

        #endregion gettr & settr
    }
}
