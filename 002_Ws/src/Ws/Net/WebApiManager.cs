/*
 * Sends game requests one at a time. Request wraps the request in RequestData, stamps the app
 * version and an optional token, starts run on the singleton and returns a waiter. run waits until
 * its Progress marker heads the shared queue, sends, and polls until the library callback delivers
 * a CommandResult. On an error it shows the dialog that Find picks, then retries, moves scene,
 * opens a URL or returns. On success it imports the game state into WorkData, then dequeues, calls
 * the callback and marks Progress done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvetra.WT.WebApi;
using Ws.Framework;
using UnityEngine;

namespace Ws.Net
{
    /// <summary>
    /// WebAPI管理
    /// Sends the game's requests one at a time through the library (WTCommand over WTClient),
    /// takes the answer's game state into WorkData before the caller's callback runs, and shows
    /// the error dialog that the ErrorDialog master names for a failed request.
    /// </summary>
    public class WebApiManager : SingletonMonoBehaviour<WebApiManager>
    {
        public delegate void Callback(CommandResult result);

        /// <summary>
        /// エラーダイアログでボタンが選ばれた (そのボタンの処理種別)
        /// </summary>
        public event Action<CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE> OnErrorDialogSelected;

        /// <summary>
        /// 送信待ちのリクエスト (先頭が送信中)
        /// </summary>
        private readonly Queue<object> _queue = new Queue<object>();

        /// <summary>
        /// リクエストの経過
        /// </summary>
        private class Progress
        {
            public bool IsDone;
        }

        /// <summary>
        /// 1 リクエスト分のコマンド: 送る JSON はゲーム側の RequestData で、結果は CommandResult.
        /// </summary>
        private sealed class Command : WTCommand
        {
            private readonly string _name;
            private readonly string _json;

            public Command(string name, string json)
            {
                _name = name;
                _json = json;
            }

            public override string Name { get { return _name; } }

            /// <summary>
            /// The library's parameters are ignored because the body is already the serialized
            /// RequestData.
            /// </summary>
            protected override string CreateRequestMessage(IDictionary<string, object> parameters)
            {
                return _json;
            }

            protected override WTCommandResult CreateResult(IDictionary<string, object> responseData)
            {
                return new CommandResult(responseData);
            }
        }

        void Awake()
        {
            // 重複チェック、重複がすでにいたら自分が削除
            SetupUniqueComponent();
        }

        /// <summary>
        /// 送信中か送信待ちのリクエストがあるか
        /// </summary>
        public bool IsBusy()
        {
            return _queue.Count > 0;
        }

        /// <summary>
        /// リクエストを送る. 送信はこの呼び出しで始まり、返す IEnumerator は結果が Work に入るまで待つ.
        /// </summary>
        /// <param name="req">リクエスト (null なら new T())</param>
        /// <param name="isBlock">通信中は画面をブロックしてくるくるを出す (blockScreen, useProgress, showProgressDialog も同じ; どれかが false なら出さない)</param>
        /// <param name="isAutoError">結果コードが 200 以外ならエラーダイアログを出す (useError も同じ)</param>
        /// <param name="asyncSkip">false なら返す IEnumerator は待たない (結果は callback で受ける)</param>
        /// <param name="isSecondPwd">トーナメントの呼び出し元が渡す. この実装では送るものに違いは無い</param>
        /// <param name="isUseReqKey">リクエストトークンを付ける (再送しても同じトークン: サーバーが二重処理を防げる)</param>
        public static IEnumerator Request<T>(T req = null, bool isBlock = true, bool isAutoError = true, bool asyncSkip = true,
            bool isSecondPwd = false, bool isUseReqKey = false, bool useProgress = true, bool useError = true,
            bool blockScreen = true, bool showProgressDialog = true) where T : RequestBase, new()
        {
            // Passes a null callback, so this overload's results reach the caller only through
            // WorkData.
            return Request(req, null, isBlock, isAutoError, asyncSkip, isSecondPwd, isUseReqKey, useProgress, useError, blockScreen, showProgressDialog);
        }

        /// <summary>
        /// リクエストを送り、結果を Work に入れてから callback を呼ぶ.
        /// エラーダイアログで移動が選ばれたときは callback は呼ばれず、返す IEnumerator も終わらない (シーンごと破棄される).
        /// </summary>
        public static IEnumerator Request<T>(T req, Callback callback, bool isBlock = true, bool isAutoError = true, bool asyncSkip = true,
            bool isSecondPwd = false, bool isUseReqKey = false, bool useProgress = true, bool useError = true,
            bool blockScreen = true, bool showProgressDialog = true) where T : RequestBase, new()
        {
            var data = new RequestData<T>(req ?? new T());
            data.appver = Application.version;
            if (isUseReqKey)
            {
                data.request_token = Guid.NewGuid().ToString("N");
            }
            var progress = new Progress();
            // The coroutine runs on the singleton rather than on the caller, so the request goes
            // ahead even if the caller never iterates the returned IEnumerator.
            Instance.StartCoroutine(Instance.run(data, callback, isBlock && blockScreen && useProgress && showProgressDialog, isAutoError && useError, progress));
            return wait(progress, asyncSkip);
        }

        private static IEnumerator wait(Progress progress, bool asyncSkip)
        {
            // With asyncSkip false the loop never runs and the waiter ends at once; otherwise it
            // yields one frame at a time until run sets IsDone.
            while (asyncSkip && !progress.IsDone)
            {
                yield return null;
            }
        }

        private IEnumerator run<T>(RequestData<T> data, Callback callback, bool block, bool autoError, Progress progress) where T : RequestBase
        {
            // Every run enqueues its own marker and yields until that marker reaches the head,
            // which serializes requests even when several start in the same frame.
            _queue.Enqueue(progress);
            while (_queue.Peek() != progress)
            {
                yield return null;
            }

            CommandResult res;
            while (true)
            {
                if (block)
                {
                    SpinnerManager.Instance.StartSpinner(SpinnerManager.PosType.Center, true);
                }
                // セッション鍵は前の応答で変わるので送る直前に入れる
                data.ssid = WTClientConfig.SessionID;
                WTClientConfig.Url = ServerUrl.Api;
                // Reset before each send so a retry waits for its own answer instead of reusing
                // the previous error result.
                res = null;
                new Command(data.command_name, JsonUtility.ToJson(data)).ExecuteAsync(null, null, (r, tag) => res = (CommandResult)r, this);
                while (res == null)
                {
                    yield return null;
                }
                if (block)
                {
                    SpinnerManager.Instance.StopSpinner();
                }
                // When autoError is off, leaving here hands an error result to the callback
                // unchanged.
                if (!res.HasError || !autoError)
                {
                    break;
                }

                // エラーダイアログ
                var mode = CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.NONE;
                string scene = null;
                var setting = WebApiErrorDialogSetting.Find(res.ResultCode, res.ErrorCode);
                if (setting == null)
                {
                    Debug.LogErrorFormat("WebApi {0}: no error dialog for result {1} ({2})", data.command_name, res.ResultCode, res.ErrorCode);
                }
                else
                {
                    int selected = -1;
                    // selected starts at -1 and the dialog callback sets it to the chosen button
                    // index, which picks mode and scene from Find's parallel arrays.
                    DialogManager.Instance.ShowDialog(setting.Message, setting.BtnLabels, setting.Title, id => selected = id);
                    yield return new WaitWhile(() => selected < 0);
                    mode = setting.BtnModes[selected];
                    scene = setting.BtnScenes[selected];
                }
                // Listeners hear every handled error, NONE included, before the retry or scene
                // move happens.
                if (OnErrorDialogSelected != null)
                {
                    OnErrorDialogSelected(mode);
                }
                if (mode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.RETRY)
                {
                    // A retry sends the same RequestData again, with the session id refreshed at
                    // the top of the loop.
                    continue;
                }
                if (mode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE || mode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT)
                {
                    // 呼び出し元は移動先へ行くので結果は返さない
                    _queue.Dequeue();
                    // The queue entry is removed here because the normal dequeue below is skipped,
                    // and this lets later requests proceed.
                    SceneManager.Instance.RequestScene(SceneManager.Action.Reset,
                        mode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE ? scene : data.@params.ErrorTransitionSceneName);
                    yield break;
                }
                if (mode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.OPENURL)
                {
                    // For OPENURL the button's scene string is the URL; the request then ends with
                    // its error result.
                    Application.OpenURL(scene);
                }
                break;
            }

            if (!res.HasError)
            {
                // Game state is imported before the callback, so the callback already sees the
                // updated WorkData; error answers import nothing.
                Ws.WorkData.Work.Import(res.GameState);
                // 接続先はサーバーが教える
                if (data.@params is Account.GetServerURL)
                {
                    ServerUrl.Set(res.Result);
                }
            }
            // Dequeued before the callback, so a request started from the callback queues behind
            // any that are already waiting.
            _queue.Dequeue();
            if (callback != null)
            {
                callback(res);
            }
            progress.IsDone = true;
        }
    }
}
