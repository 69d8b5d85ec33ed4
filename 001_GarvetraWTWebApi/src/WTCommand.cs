/*
 * Base class for one server command. A subclass supplies Name, and Execute or ExecuteAsync wrap
 * the parameters in a JSON envelope, send it through WTClient and wrap the reply with the
 * overridable CreateResult. A session ID found in a reply's result block is copied to
 * WTClientConfig.SessionID and sent with every later command. Transport failures become a locally
 * built dictionary with the same keys as a server reply, so callers get a result object rather
 * than an exception. Each instance runs one asynchronous request at a time.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using System.Net;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// Whiteberry基本コマンド.
    /// </summary>
    public abstract class WTCommand
    {
        /// <summary>
        /// コマンド名.
        /// </summary>
        public abstract string Name { get; }

        #region Fields
        /// <summary>
        /// These key names form the request envelope; the ssid key is also read back from the
        /// result block of replies.
        /// </summary>
        private const string REQ_MSG_COMMAND_NAME 	 = "command_name";
        private const string REQ_MSG_SESSION_ID    	 = "ssid";
        private const string REQ_MSG_PARAMETERS    	 = "params";

        /// <summary>通信インスタンス.</summary>
        private HttpWebRequest m_webRequest = null;
        /// <summary>
        /// Non-null while an asynchronous WWW request is in flight; ExecuteAsync refuses to start
        /// another until RequestAsyncCallback or Abort clears it.
        /// </summary>
        private WWW m_wwwRequest = null;
        /// <summary>
        /// The abort action stored by RegistAbortCallback; Abort calls it at most once and then
        /// clears it.
        /// </summary>
        private WTAbortCallback m_abortCallback = null;
        #endregion

        /// <summary>
        /// 注記：コマンド名やリクエスト形式予約にいようする変数名は、各サーバー責任者と合意のこと.
        /// </summary>
        protected WTCommand()
        {
        }

        /// <summary>
        /// 結果を生成する
        /// </summary>
        /// <param name="responseData"></param>
        /// <returns></returns>
        protected virtual WTCommandResult CreateResult( IDictionary<string, object> responseData )
        {
            return new WTCommandResult( responseData );
        }

        /// <summary>
        /// リクエストメッセージのJSON文字列を作成する
        /// </summary>
        protected virtual string CreateRequestMessage( IDictionary<string, object> parameters )
        {
            // Example: Name login, SessionID abc and no parameters give
            // {"command_name":"login","ssid":"abc","params":{}}.
            var reqData = new Dictionary<string, object>();
            reqData.Add( REQ_MSG_COMMAND_NAME, Name );

            // セッション通し番号を設定（空なら無意味なのでフィールド自体追加しない)
            if ( WTClientConfig.SessionID != null && WTClientConfig.SessionID.Length > 0 )
            {
                reqData.Add( REQ_MSG_SESSION_ID, WTClientConfig.SessionID );
            }

            // コマンドパラメーター(実行パラメーター)を設定（パラメーターが無い物も多いのでnullチェック）
            reqData.Add( REQ_MSG_PARAMETERS, ( parameters != null ) ? parameters : new Dictionary<string, object>() );

            return MiniJSON.Json.Serialize( reqData );
        }

        /// <summary>
        /// コマンドを実行し結果を返却します.
        /// </summary>
        public virtual WTCommandResult Execute()
        {
            return Execute( null );
        }

        /// <summary>
        /// コマンドを実行し結果を返却します.
        /// </summary>
        /// <param name="parameters">実行パラメーター.</param>
        /// <returns>結果.</returns>
        public virtual WTCommandResult Execute( IDictionary<string, object> parameters )
        {
            try
            {
                var requestData = CreateRequestMessage( parameters );
                // Blocks the calling thread until the reply arrives or Timeout expires; transport
                // failures come back as WTException.
                var responseDate = WTClient.Request( requestData );
                // If the reply is not a JSON object, respData is null. The base CreateResult then
                // returns only defaults, so no session ID is taken.
                var respData = MiniJSON.Json.Deserialize( responseDate ) as IDictionary<string, object>;
                var result = CreateResult( respData );
                var sessionId = result.GetResultData<string>( REQ_MSG_SESSION_ID, string.Empty );
                if ( sessionId.Length > 0 )
                {
                    Debug.Log( sessionId );
                    // Only a non-empty ssid replaces the stored session; an empty or missing one
                    // leaves the previous ID in place.
                    WTClientConfig.SessionID = sessionId;
                }
                return result;
            }
            catch ( WTException err )
            {
                // エラー時
                var result = new Dictionary<string, object>();
                result[ "commandName" ]     = this.Name;
                // Only WTException is caught here. The result code comes from the exception, for
                // example a mapped HTTP status or REQUEST_ERROR.
                result[ "resultCode"  ]     = (int)err.ResultCode;
                result[ "gameState"   ]     = new Dictionary<string, object>();
                result[ "result"      ]     = new Dictionary<string, object>();
                result[ "errorMessage" ]    = string.Empty;
                result[ "debugMessage" ]    = ( err == null ) ? string.Empty : err.ToString();
                return CreateResult( result );
            }
        }

        /// <summary>
        /// コマンドを実行し結果を返却します.
        /// </summary>
        /// <param name="parameters">実行パラメーター.</param>
        /// <param name="tag">ユーザー用の任意な値.</param>
        /// <param name="callBack">通信完了後の処理.</param>
        public virtual void ExecuteAsync( IDictionary<string, object> parameters, object tag, WTExecuteAsyncCallback callBack, MonoBehaviour mono )
        {
            // One request per instance: a second call while one is pending is logged and ignored,
            // and its callback is never called.
            if ( m_webRequest != null || m_wwwRequest != null )
            {
                Debug.LogError( "WTCommand already running." );
                return ;
            }
            m_abortCallback = null;

            // 通知リクエスト実行
            WTExecuteState state = new WTExecuteState();
            state.CallBack = callBack;
            state.Tag = tag;

            var requestData = CreateRequestMessage( parameters );
            // The WTExecuteState travels as the transport's tag and comes back in
            // RequestAsyncCallback, which unwraps the user's callback and tag from it.
            m_wwwRequest = WTClient.RequestAsyncWWW( requestData, new WTRequestAsyncCallback( RequestAsyncCallback ), state, mono );
        }

        /// <summary>
        /// 非同期通信の中断を登録を行う
        /// </summary>
        private void RegistAbortCallback( WTAbortCallback abortCallback )
        {
            this.m_abortCallback = abortCallback;
        }

        /// <summary>
        /// 通信結果の解析.
        /// </summary>
        private void RequestAsyncCallback( HttpStatusCode? responseCode, string responseJson, object tag, Exception ex )
        {
            // References are cleared first, so the command counts as idle even if parsing or the
            // user callback throws. This also lets the user callback start a new request.
            this.m_webRequest = null;
            this.m_wwwRequest = null;

            var state = tag as WTExecuteState;
            if ( state != null )
            {
                // リクエスト解析結果返却.
                if ( responseCode == HttpStatusCode.OK )
                {
                    // Only an OK status is parsed as a reply; any other status, a null status or
                    // an exception takes the error branch.
                    var respData = MiniJSON.Json.Deserialize( responseJson ) as IDictionary<string, object>;
                    var result = CreateResult( respData );

                    var sessionId = result.GetResultData<string>( REQ_MSG_SESSION_ID, string.Empty );
                    if ( sessionId.Length > 0 )
                    {
                        WTClientConfig.SessionID = sessionId;
                    }

                    if ( state.CallBack != null ) { state.CallBack( result, state.Tag ); }
                }
                else
                {
                    if ( state.CallBack != null )
                    {
                        // エラー時.
                        var result = new Dictionary<string, object>();
                        result[ "commandName"  ] = this.Name;
                        // The HTTP status becomes the resultCode, for example 408 after a timeout.
                        // WTCommandResult.ResultCode maps it to OTHER unless WTResultCodes
                        // declares that number, and a null status goes straight to OTHER.
                        result[ "resultCode"   ] = ( responseCode.HasValue ) ? (int)responseCode.Value : (int)WTResultCodes.OTHER;
                        result[ "gameState"    ] = new Dictionary<string, object>();  // 処理ブランクの為から空文字や空Dictionaryを設定
                        result[ "result"       ] = new Dictionary<string, object>();
                        result[ "errorMessage" ] = string.Empty;
                        result[ "debugMessage" ] = ( ex == null ) ? string.Empty : ex.ToString();
                        state.CallBack( CreateResult( result ), state.Tag );
                    }
                    else
                    {
                        throw new WTException( WTResultCodes.REQUEST_ERROR, string.Format( "リクエスト処理中に例外が発生しました。(STATUS:{0}, CODE:121)", ( responseCode.HasValue ) ? (int)responseCode.Value : (int)WTResultCodes.OTHER ), ex );
                    }
                }
            }
            else
            {
                // 予期しないエラー.
                if ( ex != null ) { throw ex; }
                // Reached only when the tag is not a WTExecuteState, which ExecuteAsync never
                // passes. A transport exception is rethrown above; otherwise a WTException carries
                // the status.
                throw new WTException( WTResultCodes.REQUEST_ERROR, string.Format( "リクエスト処理中に例外が発生しました。(STATUS:{0}, CODE:122)", ( responseCode.HasValue ) ? (int)responseCode.Value : (int)WTResultCodes.OTHER ), ex );

            }
        }
            
        /// <summary>
        /// 通信中断.
        /// </summary>
        public void Abort()
        {
            // The abort action runs first, then any HttpWebRequest is aborted and the WWW is
            // disposed. Each reference is cleared so that ExecuteAsync can run again.
            if ( m_abortCallback != null )
            {
                m_abortCallback();
                m_abortCallback = null;
            }
            if ( m_webRequest != null )
            {
                m_webRequest.Abort();
                m_webRequest = null;
            }
            if ( m_wwwRequest != null )
            {
                m_wwwRequest.Dispose();
                m_wwwRequest = null;
            }
        }

    }
}
