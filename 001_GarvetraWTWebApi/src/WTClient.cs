/*
 * Sends a JSON command body to the configured endpoint and returns the reply as a JSON string,
 * using one of four transports: a blocking HttpWebRequest call, an HttpWebRequest Begin/End chain
 * watched by a timeout coroutine, a Unity WWW transfer watched by a coroutine, or an Android Java
 * plugin polled once per frame. Every path passes the body through Encrypt before sending and
 * passes the reply through Decrypt. Both read WTClientConfig for the encoding, the encryption
 * switch and the separate request and response key/IV pairs. The blocking path reports failure by
 * throwing WTException. The other paths report status, JSON or exception through a
 * WTRequestAsyncCallback and pass the caller's tag back unchanged. EnumEx provides the membership
 * test that maps numeric status codes onto enums.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Net;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// Whiteberry通信クライアント.
    /// </summary>
    public static class WTClient
    {
        /// <summary>
        /// バッファーサイズ.
        /// </summary>
        private const int BUFFER_SIZE = 4096;

        /// <summary>
        /// 通信を暗号化.
        /// </summary>
        /// <param name="s">暗号化する文字列.</param>
        /// <returns>暗号化されたデータ.</returns>
        private static byte[] Encrypt( string s )
        {
            // Falls back to UTF-8 when the configured encoding has been set to null; Decrypt
            // applies the same fallback so that both directions agree.
            var encoding = WTClientConfig.Encoding ?? Encoding.UTF8;
            // When encryption is off, the body goes out as plain encoded text. Every send method
            // reads this same flag to choose the content type, so the flag must not change between
            // encrypting a body and labelling it.
            if ( WTClientConfig.UseEncription )
            {
                // 暗号化対象
                var requestData = encoding.GetBytes( s );

                // コード定義
                var algorithm = new System.Security.Cryptography.RijndaelManaged();
                // PKCS7 always adds padding, so the ciphertext is the plaintext length rounded up
                // to the next multiple of 16. A 20-byte body becomes 32 bytes, and a 16-byte body
                // also becomes 32 because a whole padding block is appended.
                algorithm.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                // CreateEncryptor takes the key and IV bytes exactly as WTClientConfig stores
                // them. RequestKeyBin must be 16, 24 or 32 bytes long, and RequestIVBin must be 16
                // bytes to match the 128-bit block, or CreateEncryptor throws.
                algorithm.KeySize = 128;
                algorithm.BlockSize = 128;

                byte[] encryptedData = null;
                using ( var stream = new System.IO.MemoryStream() )
                {
                    // 暗号オブジェクト作成
                    using ( var crypto = new System.Security.Cryptography.CryptoStream(
                                stream,
                                algorithm.CreateEncryptor( WTClientConfig.RequestKeyBin, WTClientConfig.RequestIVBin ),
                                System.Security.Cryptography.CryptoStreamMode.Write ) )
                    {
                        crypto.Write( requestData, 0, requestData.Length );
                        // FlushFinalBlock writes the padded last block; reading the memory stream
                        // before this call would lose that block.
                        crypto.FlushFinalBlock();
                        encryptedData = stream.ToArray();
                    }
                }
                return encryptedData;
            }
            else
            {
                return encoding.GetBytes( s );
            }
        }

        /// <summary>
        /// 通信を復号化.
        /// </summary>
        /// <param name="b">復号化するデータ.</param>
        /// <returns>復号化された文字列.</returns>
        private static string Decrypt( byte[] b )
        {
            var encoding = WTClientConfig.Encoding ?? Encoding.UTF8;
            if ( WTClientConfig.UseEncription )
            {
                // Uses the same cipher settings as Encrypt, but with the response key and IV,
                // which are configured separately from the request pair.
                System.Security.Cryptography.RijndaelManaged algorithm = new System.Security.Cryptography.RijndaelManaged();
                algorithm.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                algorithm.KeySize = 128;
                algorithm.BlockSize = 128;

                byte[] encryptedData = null;
                using ( var stream = new System.IO.MemoryStream() )
                {
                    // 暗号オブジェクト作成
                    using ( var crypto = new System.Security.Cryptography.CryptoStream(
                        stream,
                        algorithm.CreateDecryptor( WTClientConfig.ResponseKeyBin, WTClientConfig.ResponseIVBin ),
                        System.Security.Cryptography.CryptoStreamMode.Write ) )
                    {
                        // The decryptor runs in write mode: ciphertext is written in and plaintext
                        // collects in the memory stream.
                        crypto.Write( b, 0, b.Length );
                        // Flushing the final block removes the PKCS7 padding. Data that was not
                        // encrypted with the matching key and IV, or whose length is not a
                        // multiple of 16, makes this throw a CryptographicException. Request,
                        // BeginGetResponseCompleted and WWWRequest handle that in their general
                        // catch blocks.
                        crypto.FlushFinalBlock();
                        encryptedData = stream.ToArray();
                    }
                }
                return encoding.GetString( encryptedData );
            }
            else
            {
                return encoding.GetString( b );
            }
        }

        /// <summary>
        /// 指定したデータをJSON形式にして送信し、結果を取得します.
        /// </summary>
        /// <param name="json">送信するJSONデータ.</param>
        /// <returns>取得した応答に含まれるJSONデータ.</returns>
        /// <exception cref="WTException">通信に失敗しました.</exception>
        internal static string Request( string json )
        {
            // Stays null unless the whole send, read and decrypt path completes; every failure
            // leaves through a WTException instead.
            string responseJson = null;
            try
            {
                // 送信データ作成.
                var requestData = Encrypt( json );

                // 通信準備
                var request = WebRequest.Create( WTClientConfig.Url ) as HttpWebRequest;
                // Timeout is in milliseconds; WTClientConfig's static constructor sets it to
                // 15000.
                request.Timeout     = WTClientConfig.Timeout;
                request.Method      = "POST";
                request.UserAgent   = WTClientConfig.UserAgent;
                if ( WTClientConfig.UseEncription )
                {
                    request.ContentType = "application/octet-stream";
                }
                else
                {
                    request.ContentType = "application/json";
                }
                // Must be set before GetRequestStream opens the body stream. When encryption is
                // on, this is the encrypted byte count, not the JSON length.
                request.ContentLength = requestData.Length;

                // 送信データ設定.
                using ( var stream = request.GetRequestStream() ) { stream.Write( requestData, 0, requestData.Length ); }

                HttpWebResponse response = null;
                try
                {
                    // GetResponse throws WebException for HTTP error statuses as well as for
                    // network failures, so only successful replies reach the read loop.
                    response = request.GetResponse() as HttpWebResponse;
                    using ( var tmpStream = new System.IO.MemoryStream() )
                    {
                        using ( var inStream = response.GetResponseStream() )
                        {
                            // 取得データ書込みループ.
                            var readSize = 0; // 今回読み込んだサイズ.
                            var buffer = new byte[ BUFFER_SIZE ];
                            // Reads in 4096-byte chunks until Read returns 0, because a single
                            // Read may return fewer bytes than the body holds.
                            while ( ( readSize = inStream.Read( buffer, 0, BUFFER_SIZE ) ) > 0 )
                            { tmpStream.Write( buffer, 0, readSize ); }
                        }

                        // 復号化.
                        tmpStream.Position = 0;
                        // A decryption failure here passes through the finally block and ends in
                        // the general catch below as CODE:103.
                        responseJson = Decrypt( tmpStream.ToArray() );
                    }
                }
                finally
                {
                    // Closing releases the connection even when reading or decrypting throws.
                    if ( response != null ) { response.Close(); }
                }
            }
            catch ( WebException ex )
            {
                // A WebException that carries a response means the server answered with an error
                // status. One without a response, such as a timeout or connection failure, falls
                // through to REQUEST_ERROR.
                if ( ex.Response != null )
                {
                    var response = ex.Response as HttpWebResponse;
                    if ( response != null )
                    {
                        // The HTTP status number is kept as the result code only when
                        // WTResultCodes declares a member with that same number. For example, a
                        // 503 becomes that member if it exists and OTHER otherwise.
                        var code = ( EnumEx.IsDefined<WTResultCodes>( (int)response.StatusCode ) ) ? (WTResultCodes)response.StatusCode : WTResultCodes.OTHER;
                        throw new WTException( code, "リクエスト処理中に例外が発生しました。(CODE:101)", ex );
                    }
                }
                throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:102)", ex );
            }
            catch ( Exception ex )
            {
                // Any other failure, such as a cipher error from Decrypt or a malformed URL from
                // WebRequest.Create, is wrapped as REQUEST_ERROR with the original kept as the
                // inner exception.
                throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:103)", ex );
            }

            return responseJson;
        }

        /// <summary>
        /// リクエストを送信する
        /// </summary>
        internal static System.Collections.IEnumerator RequestAsyncJava( string json, WTRequestAsyncCallback callBack, object tag, WTRegistAbortCallback registAbortCallback )
        {
            // A coroutine that sends once through an Android Java plugin built around the endpoint
            // URL. It then yields every frame, polling getStatus until the plugin reports an
            // outcome or the caller aborts.
            var endpoint = WTClientConfig.Url;
            // The using block releases the Java object reference once the callback has run, so the
            // plugin cannot be used after the coroutine ends.
            using ( var plugin = new AndroidJavaObject( "jp.garvetra.kyoshin.network.HttpsClientPlugin" , endpoint ) )
            {
                bool aborted = false;
                // The abort action handed to the caller only sets this captured flag. The poll
                // loop sees it on its next frame and stops waiting; the plugin itself is not
                // called to cancel.
                registAbortCallback( () => { aborted = true; } );

                // The timeout is passed to the plugin in milliseconds through its timeoutMS field.
                plugin.Set<int>( "timeoutMS", WTClientConfig.Timeout );
                plugin.Set<bool>( "allowUntrustedCertificate", WTClientConfig.AllowUntrustedCertificate );

                if ( WTClientConfig.UseEncription )
                {
                    plugin.Call( "setHeader", "Content-Type", "application/octet-stream" );
                }
                else
                {
                    plugin.Call( "setHeader", "Content-Type", "application/json" );
                }

                // The body is encrypted on the Unity side before the bytes are handed to Java, so
                // the plugin only transports them.
                plugin.Call( "setPostData", Encrypt( json ) ) ;
                plugin.Call( "sendRequest" ) ;

                HttpPluginResult status = HttpPluginResult.NONE;
                // The loop body reads the status and then yields before testing it, so even an
                // outcome available at once is acted on only after one frame.
                do
                {
                    status = ( HttpPluginResult )plugin.Call<int>( "getStatus" ) ;
                    yield return null;
                }
                while ( status == HttpPluginResult.NONE && aborted == false );

                Debug.Log( "status:" + status ) ;

                // The response code is read for every outcome; after a failure it may be 0, which
                // the default branch treats the same as an abort.
                HttpStatusCode responseCode = ( HttpStatusCode )plugin.Call<int>( "getResponseCode" ) ;
                Debug.Log( "responseCode:" + responseCode.ToString() ) ;

                switch ( status )
                {
                case HttpPluginResult.SUCCESS:
                    // On SUCCESS the body is decrypted and passed on together with whatever HTTP
                    // code the plugin reports; no status check is made here.
                    var tmpStream = plugin.Call<byte[]>( "getResponseData" );
                    // 復号化.
                    var responseJson = Decrypt( tmpStream );
                    callBack( responseCode, responseJson, tag, null );
                    break;

                case HttpPluginResult.TIMEOUT_ERROR:
                    Debug.Log( "error:" + plugin.Call<string>( "getErrorMessage" ) ) ;
                    // A plugin timeout is reported as RequestTimeout, with no body and no
                    // exception.
                    callBack( HttpStatusCode.RequestTimeout, null, tag, null );
                    break;
                default:
                    Debug.Log( "error:" + plugin.Call<string>( "getErrorMessage" ) ) ;
                    // Example: the caller aborts while the status is still NONE, so the loop exits
                    // with NONE, control lands here and the callback receives RequestTimeout. A
                    // plain ERROR with a real code such as 500 passes that code through unchanged.
                    if ( aborted == true || responseCode == 0 )
                    {
                        Debug.Log( "Request was Aborted!" );
                        responseCode = HttpStatusCode.RequestTimeout;
                    }
                    callBack( responseCode, null, tag, null );
                    break;
                }
            }
        }

        /// <summary>
        /// 指定したデータをJSON形式にして送信し、結果を受信後にコールバックで返却します。
        /// </summary>
        /// <param name="json">送信するJSONデータ.</param>
        /// <param name="callBack">結果受信後のコールバック.</param>
        /// <param name="tag">ユーザー用の任意な値.</param>
        internal static HttpWebRequest RequestAsync( string json, WTRequestAsyncCallback callBack, object tag, MonoBehaviour mono )
        {
            // One state object carries the request, encrypted body, callback and tag through both
            // Begin/End callbacks and the timeout coroutine, all of which read and change it.
            WTRequestState state = new WTRequestState();
            try
            {
                state.RequestData = Encrypt( json );
                state.CallBack = callBack;
                state.Tag = tag;

                // リクエスト準備.
                state.Request = WebRequest.Create( WTClientConfig.Url ) as HttpWebRequest;
                state.Request.Timeout = WTClientConfig.Timeout;
                state.Request.Method = "POST";
                state.Request.UserAgent = WTClientConfig.UserAgent;
                // This is the encrypted byte count, and it has to be set before
                // BeginGetRequestStream starts the upload.
                state.Request.ContentLength = state.RequestData.Length;
                if ( WTClientConfig.UseEncription )
                {
                    state.Request.ContentType = "application/octet-stream";
                }
                else
                {
                    state.Request.ContentType = "application/json";
                }

                // The body is written and the reply read in BeginGetRequestStreamCompleted and
                // BeginGetResponseCompleted as asynchronous completions, so this method returns
                // before anything is sent.
                state.Request.BeginGetRequestStream( new AsyncCallback(BeginGetRequestStreamCompleted), state );
                // The timeout watcher runs as a coroutine on the given MonoBehaviour, alongside
                // the network callbacks, and shares the same state object with them.
                mono.StartCoroutine( SetHttpRequestTimeout( state ) );
            }
            catch ( WTException )
            {
                throw;
            }
            catch( WebException ex ) 
            {
                // Setup errors that carry an HTTP response are reported through the callback with
                // that status; errors without one are thrown as WTException.
                var response = ex.Response as HttpWebResponse;
                if ( response != null )
                {
                    state.CallBack( response.StatusCode, null, state.Tag, ex );
                }
                else
                {
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:111)", ex );
                }
            }
            catch( Exception ex )
            {
                if ( state != null && state.CallBack != null )
                {
                    // Other setup failures reach the callback with a null status when a callback
                    // exists, so callbacks must accept a null status.
                    state.CallBack( null, null, state.Tag, ex );
                }
                else
                {
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:112)", ex );
                }
            }

            // May be null if the failure happened before the request object was created.
            return state.Request;
        }

        /// <summary>
        /// 指定したデータをJSON形式にして送信し、結果を受信後にコールバックで返却します。
        /// </summary>
        /// <param name="json">送信するJSONデータ.</param>
        /// <param name="callBack">結果受信後のコールバック.</param>
        /// <param name="tag">ユーザー用の任意な値.</param>
        public static WWW RequestAsyncWWW( string json, WTRequestAsyncCallback callBack, object tag, MonoBehaviour mono )
        {
            WTRequestState state = new WTRequestState();
            try
            {
                state.RequestData = Encrypt( json );
                state.CallBack = callBack;
                state.Tag = tag;

                // リクエスト準備.
                var endpoint = WTClientConfig.Url;

                // The header dictionary is passed to WWW together with post data, which makes WWW
                // send a POST.
                var headers = new System.Collections.Generic.Dictionary<string, string>();
                headers.Add( "Content-Length", state.RequestData.Length.ToString() );
                if ( WTClientConfig.UseEncription )
                {
                    headers.Add( "Content-Type", "application/octet-stream" );
                }
                else
                {
                    headers.Add( "Content-Type", "application/json; charset=utf-8" );
                }

                // Creating the WWW starts the transfer; WWWRequest only watches it and delivers
                // the outcome.
                state.www = new WWW( endpoint, state.RequestData, headers );

                // The coroutine owns completion: it invokes the callback and then disposes the
                // WWW, so the reference returned below is no longer usable after that.
                mono.StartCoroutine( WWWRequest( state ) );

            }
            catch ( WTException )
            {
                throw;
            }
            catch( WebException ex ) 
            {
                var response = ex.Response as HttpWebResponse;
                if ( response != null )
                {
                    state.CallBack( response.StatusCode, null, state.Tag, ex );
                }
                else
                {
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:111)", ex );
                }
            }
            catch( Exception ex )
            {
                if ( state != null && state.CallBack != null )
                {
                    state.CallBack( null, null, state.Tag, ex );
                }
                else
                {
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:112)", ex );
                }
            }

            // Returned so the caller can dispose it to cancel; it is null if setup failed before
            // the WWW was built.
            return state.www;
        }

        /// <summary>
        /// リクエストストリーム作成完了.
        /// </summary>
        /// <param name="ar">非同期コンテキストのステータス情報.</param>
        private static void BeginGetRequestStreamCompleted( IAsyncResult ar )
        {
            // Runs when the request stream is ready. It writes the encrypted body and only then
            // starts BeginGetResponse with the same state, so the response callback always follows
            // this one.
            var state = ar.AsyncState as WTRequestState;
            try
            {
                if ( state != null )
                {
                    using ( var stream = state.Request.EndGetRequestStream( ar ) )
                    { stream.Write( state.RequestData, 0, state.RequestData.Length ); }
                    state.Request.BeginGetResponse( new AsyncCallback( BeginGetResponseCompleted ), state );
                }
                else
                {
                    // A null state means the completion carried something other than a
                    // WTRequestState. Because this runs as an asynchronous completion, the
                    // exception does not reach RequestAsync's caller.
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "予期しない非同期処理が実行されました。(CODE:113)" );
                }
            }
            catch ( WTException )
            {
                throw;
            }
            catch( WebException ex ) 
            {
                // Errors that carry an HTTP response go to the callback with that status; the
                // others, or a missing state, are thrown as WTException.
                var response = ex.Response as HttpWebResponse;
                if ( response != null && state != null )
                {
                    state.CallBack( response.StatusCode, null, state.Tag, ex );
                }
                else
                {
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:114)", ex );
                }
            }
            catch( Exception ex )
            {
                if ( state != null && state.CallBack != null )
                {
                    state.CallBack( null, null, state.Tag, ex );
                }
                else
                {
                    throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:115)", ex );
                }
            }
        }

        /// <summary>
        /// メッセージ送信による結果取得完了.
        /// </summary>
        /// <param name="ar">非同期コンテキストのステータス情報.</param>
        private static void BeginGetResponseCompleted( IAsyncResult ar )
        {
            // The using disposes the shared WTRequestState when this completion finishes, whether
            // it succeeded, reported an error or threw.
            using ( var state = ar.AsyncState as WTRequestState )
            {
                try
                {
                    if ( state != null )
                    {
                        string responseJson = null;
                        var request = state.Request;
                        // EndGetResponse throws WebException for HTTP error statuses, and an
                        // aborted request ends here the same way. The catch below turns a
                        // response-bearing error into a callback with that status and a null body.
                        var response = request.EndGetResponse( ar ) as HttpWebResponse;
                        try
                        {
                            using ( var tmpStream = new System.IO.MemoryStream() )
                            {
                                using ( var inStream = response.GetResponseStream() )
                                {
                                    // 取得データ書込みループ.
                                    int readSize = 0; // 今回読み込んだサイズ.
                                    var buffer = new byte[ BUFFER_SIZE ];
                                    while ( ( readSize = inStream.Read( buffer, 0, BUFFER_SIZE ) ) > 0 )
                                    { tmpStream.Write( buffer, 0, readSize ); }
                                }

                                // 復号化.
                                tmpStream.Position = 0;
                                responseJson = Decrypt( tmpStream.ToArray() );
                            }

                            // The success callback receives the real status code and the decrypted
                            // JSON. A decryption failure skips it and goes to the general catch,
                            // which calls back with a null status instead.
                            if ( state.CallBack != null )
                            { state.CallBack( response.StatusCode, responseJson, state.Tag, null ); }
                        }
                        finally
                        {
                            if ( response != null ) { response.Close(); }
                        }
                    }
                    else
                    {
                        throw new WTException( WTResultCodes.REQUEST_ERROR, "予期しない非同期処理が実行されました。(CODE:116)" );
                    }
                }
                catch ( WTException )
                {
                    throw;
                }
                catch( WebException ex ) 
                {
                    var response = ex.Response as HttpWebResponse;
                    if ( response != null && state != null )
                    {
                        state.CallBack( response.StatusCode, null, state.Tag, ex );
                    }
                    else
                    {
                        throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:117)", ex );
                    }
                }
                catch( Exception ex )
                {
                    if ( state != null && state.CallBack != null )
                    {
                        state.CallBack( null, null, state.Tag, ex );
                    }
                    else
                    {
                        throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:118)", ex );
                    }
                }
            }
        }

        /// <summary>
        /// WWWによる通信処理.
        /// </summary>
        /// <param name="state">通信ステータス.</param>
        /// <returns>コルーチン.</returns>
        private static System.Collections.IEnumerator WWWRequest( WTRequestState state )
        {
            // A coroutine that waits on the WWW for at most WTClientConfig.Timeout milliseconds,
            // gives up early when the device reports no network, and then derives one status from
            // the outcome.
            if ( state != null && state.www != null )
            {
                var timeout = new Stopwatch();
                timeout.Start();
                // Stopwatch measures real elapsed time, so slow frames or a scaled game clock do
                // not stretch the timeout.
                while ( timeout.ElapsedMilliseconds < WTClientConfig.Timeout &&
                       Application.internetReachability != NetworkReachability.NotReachable )
                {
                    // A non-null error string ends the wait as well, so failures do not use up the
                    // full timeout.
                    if ( state.www.isDone || state.www.error != null ) { break; }
                    yield return null;
                }

                string responseJson = null;
                try
                {
                    var status = HttpStatusCode.OK;
                    // A WWW that is neither done nor in error at this point means the wait ended
                    // on timeout or lost reachability, which the else branch reports as
                    // RequestTimeout.
                    if ( state.www.isDone || state.www.error != null )
                    {
                        if ( state.www.error != null )
                        {
                            // Any WWW error starts out as RequestTimeout and is replaced below by
                            // the server's real status when one was received.
                            status = HttpStatusCode.RequestTimeout;
                        }

                        // デバッグしたところ、エラー時に responsHeadersは nullだったけど考えられるので、
                        // 確認しておく.
                        var requestStatusValue = string.Empty;
                        // Example: a STATUS header of HTTP/1.1 404 Not Found has no three-digit
                        // run before 404, so the match is 404. HttpStatusCode defines 404, so
                        // status becomes NotFound. A number HttpStatusCode does not define leaves
                        // the previous status in place.
                        if ( state.www.responseHeaders != null && state.www.responseHeaders.TryGetValue( "STATUS", out requestStatusValue ) )
                        {
                            // "200 OK"のようなリクエストの経過情報を3桁の数値として解釈する.
                            var m = System.Text.RegularExpressions.Regex.Match( requestStatusValue, "[0-9]{3}" );
                            if ( m.Success )
                            {
                                var code = int.Parse( m.Value );
                                if ( EnumEx.IsDefined<System.Net.HttpStatusCode>( code ) )
                                {
                                    status = (HttpStatusCode)code;
                                }
                            }
                        }
                    }
                    else
                    {
                        // タイムアウト判定.
                        status = HttpStatusCode.RequestTimeout;
                    }

                    // Only a final OK reply is decrypted; every other status reaches the callback
                    // with a null body.
                    if ( status == HttpStatusCode.OK )
                    {
                        // 復号化.
                        responseJson = Decrypt( state.www.bytes );
                    }

                    if ( state.CallBack != null )
                    { state.CallBack( status, responseJson, state.Tag, null ); }
                }
                catch( Exception ex )
                {
                    // Errors here, such as a failed decryption, go to the callback with a null
                    // status; without a callback the exception is thrown out of the coroutine.
                    if ( state.CallBack != null )
                    {
                        state.CallBack( null, null, state.Tag, ex );
                    }
                    else
                    {
                        throw new WTException( WTResultCodes.REQUEST_ERROR, "リクエスト処理中に例外が発生しました。(CODE:118)", ex );
                    }
                }
                finally
                {
                    if ( state.www != null )
                    {
                        // The WWW is always disposed once the outcome is delivered, so the
                        // reference RequestAsyncWWW returned must not be used afterwards.
                        state.www.Dispose();
                        state.www = null;
                    }
                }
            }
            else
            {
                throw new WTException( WTResultCodes.REQUEST_ERROR, "予期しない非同期処理が実行されました。(CODE:116)" );
            }
        }

        /// <summary>
        /// 通信タイムアウト監視.
        /// </summary>
        /// <param name="state">通信ステータス.</param>
        /// <returns>コルーチン.</returns>
        private static System.Collections.IEnumerator SetHttpRequestTimeout( WTRequestState state )
        {
            // A coroutine started beside the asynchronous request. It waits until Timeout
            // milliseconds pass, the network becomes unreachable, or state.Request is cleared.
            if ( state != null && state.Request != null )
            {
                var timeout = new Stopwatch();
                timeout.Start();
                while ( timeout.ElapsedMilliseconds < WTClientConfig.Timeout &&
                       Application.internetReachability != NetworkReachability.NotReachable )
                {
                    // The loop ends early only when state.Request is null. Once it ends, the
                    // callback below receives RequestTimeout with no body.
                    if ( state.Request == null ) { break; }
                    yield return null;
                }

                // タイムアウト判定.
                if ( state.CallBack != null )
                { state.CallBack( HttpStatusCode.RequestTimeout, null, state.Tag, null ); }

                if ( state.Request != null )
                {
                    // Aborting makes a pending BeginGetResponse completion end in a WebException,
                    // which BeginGetResponseCompleted handles.
                    state.Request.Abort();
                    state.Request = null;
                }
            }
            else
            {
                throw new WTException( WTResultCodes.REQUEST_ERROR, "予期しない非同期処理が実行されました。(CODE:116)" );
            }
        }

        /// <summary>
        /// ネイティブプラグインの通信状態.
        /// </summary>
        private enum HttpPluginResult : int
        {
            /// <summary>
            /// The poll loop casts getStatus's integer straight to this enum. NONE (0) keeps it
            /// waiting, any other number ends the wait, and a number not listed here lands in the
            /// default branch.
            /// </summary>
            NONE = 0,
            SUCCESS = 1,
            ERROR = -1,
            TIMEOUT_ERROR = -2,
        }

    }
}
public static class EnumEx
{
    /// <summary>
    /// Walks Enum.GetValues and compares each member with value cast to T. The cast is an unboxing,
    /// so value must be a boxed T or a boxed value of T's underlying type; the callers here pass an
    /// int.
    /// </summary>
    public static bool IsDefined<T>(object value)
    {
        foreach (T tmp in Enum.GetValues(typeof(T)))
        {
            if (tmp.Equals((T)value))
            { return true; }
        }
        return false;
    }
}
