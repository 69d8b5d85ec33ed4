/*
 * Sends a UTF-8 POST body to a fixed URI over HTTP/1.0 and collects the reply asynchronously.
 * SendRequest builds the request and writes the body before it returns, then BeginGetResponse
 * hands off to an anonymous callback that starts a 256-byte chunked read. ReadCallback re-arms
 * itself until a read returns zero bytes, appending each chunk to buffSt, then decodes the whole
 * reply into response. IsEnd is false from SendRequest until reading finishes or any step fails,
 * and cb is invoked only on success. The buffer, stream and callback are per-instance fields, so a
 * second SendRequest before completion overwrites them.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

using System.Collections.Generic;

namespace Ws.Net
{

    public class ClientHttpWebRequest
    {
        public delegate void _callback(ClientHttpWebRequest client);

        public bool IsEnd { get; private set; }

        private string uri = "http://localhost/index.php";

        private IDictionary<string, string> customHeaders = new Dictionary<string, string>();

        private IWebProxy proxy = WebRequest.DefaultWebProxy;
        private readonly X509Certificate[] certificates;
        private byte[] buff;
        private MemoryStream buffSt;
        private _callback cb;
        public string response = string.Empty;

        public ClientHttpWebRequest()
        {
            IsEnd = true;
        }

        public void SendRequest(string postData, _callback callback)
        {
            IsEnd = false;
            cb = callback;

            try
            {
                // CreateRequest opens the connection and writes the body synchronously, so
                // failures there land in the catch blocks below rather than in the response
                // callback.
                HttpWebRequest req = CreateRequest(postData);
                req.BeginGetResponse(delegate (IAsyncResult ar)
                {
                    // 応答を受信
                    HttpWebResponse res;
                    try
                    {
                        var webRequest = (HttpWebRequest)ar.AsyncState;
                        res = (HttpWebResponse)webRequest.EndGetResponse(ar);
                    }
                    catch (Exception ex4)
                    {
                        // On any failure IsEnd becomes true but cb is never called and response
                        // keeps its previous value, so callers must poll IsEnd rather than wait
                        // for the callback.
                        IsEnd = true;
                        Debug.LogWarning(ex4.Message);
                        return;
                    }

                    // MemoryStream を生成
                    buff = new byte[256];
                    buffSt = new MemoryStream();
                    try
                    {
                        Stream stream = res.GetResponseStream();
                        // The stream is passed as the async state so that ReadCallback can end
                        // this read and start the next one on the same stream.
                        stream.BeginRead(this.buff, 0, this.buff.Length, new AsyncCallback(this.ReadCallback), stream);
                    }
                    catch (Exception ex2)
                    {
                        IsEnd = true;
                        Debug.LogWarning(ex2.Message);
                    }
                }, req);
            }
            catch (WebException ex)
            {
                IsEnd = true;
                Debug.LogWarning("WebException : " + ex.Message);
            }
            catch (Exception ex3)
            {
                IsEnd = true;
                Debug.LogWarning(ex3.Message);
            }
        }

        private void ReadCallback(IAsyncResult ar)
        {
            Stream stream = (Stream)ar.AsyncState;

            // 受信した MemoryStream を別MemoryStreamに書き込み
            try
            {
                int size = stream.EndRead(ar);
                // A zero-byte read marks the end of the body and falls through to decoding. A
                // positive size appends that many bytes and starts another read into the same
                // buffer.
                if (size > 0)
                {
                    buffSt.Write(buff, 0, size);
                    stream.BeginRead(buff, 0, buff.Length, new AsyncCallback(ReadCallback), stream);
                    return;
                }
            }
            catch (Exception ex)
            {
                buffSt.Close();
                stream.Close();
                IsEnd = true;
                Debug.LogWarning(ex.Message);
                return;
            }

            // 受付完了
            response = Encoding.UTF8.GetString(this.buffSt.ToArray());

            // MemoryStreamを閉じる
            buffSt.Close();
            stream.Close();
            IsEnd = true;

            // Reached only after a complete read. By then response is set and IsEnd is already
            // true.
            cb(this);
        }

        private HttpWebRequest CreateRequest(string postData)
        {
            // リクエストヘッダ操作
            var req = (HttpWebRequest)WebRequest.Create(uri);
            // Both limits are in milliseconds: 10 seconds for the request as a whole and for each
            // stream read or write.
            req.Timeout = 10000;
            req.ReadWriteTimeout = 10000;
            req.Method = "POST";
            req.ProtocolVersion = HttpVersion.Version10;
            req.Proxy = proxy;

            // 自前ヘッダ反映
            foreach (KeyValuePair<string, string> pair in customHeaders)
            {
                req.Headers.Add(pair.Key, pair.Value);
            }

            // リクエストデータ送信
            using (Stream stream = req.GetRequestStream())
            {
                var body = Encoding.UTF8.GetBytes(postData);
                stream.Write(body, 0, body.Length);
            }

            return req;
        }
    }

}
