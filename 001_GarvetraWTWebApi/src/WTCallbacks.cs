using System;
using System.Net;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// 非同期リクエストの結果受信後のコールバック.
    /// </summary>
    /// <param name="responseCode">HTTPステータス（通信できなかった場合はnull）.</param>
    /// <param name="responseJson">応答のJSONデータ.</param>
    /// <param name="tag">ユーザー用の任意な値.</param>
    /// <param name="ex">発生した例外.</param>
    public delegate void WTRequestAsyncCallback( HttpStatusCode? responseCode, string responseJson, object tag, Exception ex );

    /// <summary>
    /// 非同期コマンド実行の完了後のコールバック.
    /// </summary>
    /// <param name="result">結果.</param>
    /// <param name="tag">ユーザー用の任意な値.</param>
    public delegate void WTExecuteAsyncCallback( WTCommandResult result, object tag );

    /// <summary>
    /// 通信中断の処理.
    /// </summary>
    public delegate void WTAbortCallback();

    /// <summary>
    /// 通信中断の処理を登録する.
    /// </summary>
    /// <param name="abortCallback">通信中断の処理.</param>
    public delegate void WTRegistAbortCallback( WTAbortCallback abortCallback );
}
