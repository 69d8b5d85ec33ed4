/*
 * Holds the state of one asynchronous web request: the bytes to send, the completion callback, a
 * caller tag, and the HttpWebRequest or WWW that carries the request. WTExecuteState holds only a
 * callback and a tag for a command execution.
 */
using System;
using System.Net;
using UnityEngine;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// 非同期通信中のリクエストの状態.
    /// </summary>
    internal class WTRequestState : IDisposable
    {
        /// <summary>送信データ.</summary>
        public byte[] RequestData;
        /// <summary>結果受信後のコールバック.</summary>
        public WTRequestAsyncCallback CallBack;
        /// <summary>ユーザー用の任意な値.</summary>
        public object Tag;
        /// <summary>HttpWebRequestによるリクエスト.</summary>
        public HttpWebRequest Request;
        /// <summary>WWWによるリクエスト.</summary>
        public WWW www;

        /// <summary>
        /// 通信の終了.
        /// </summary>
        public void Dispose()
        {
            RequestData = null;
            CallBack = null;
            Request = null;
            // Only the WWW object is disposed. The HttpWebRequest reference is just set to null,
            // and Tag is left as it is.
            if ( www != null )
            {
                www.Dispose();
                www = null;
            }
        }
    }

    /// <summary>
    /// 非同期コマンド実行の状態.
    /// </summary>
    internal class WTExecuteState
    {
        /// <summary>通信完了後の処理.</summary>
        public WTExecuteAsyncCallback CallBack;
        /// <summary>ユーザー用の任意な値.</summary>
        public object Tag;
    }
}
