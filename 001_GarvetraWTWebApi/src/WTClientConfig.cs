/*
 * Holds the process-wide static settings that WTClient reads on every send: endpoint, timeout,
 * text encoding, the encryption switch with its request and response key/IV pairs, certificate
 * policy and session ID. The static constructor sets the defaults before first use. Each key or IV
 * setter also stores the UTF-8 bytes the cipher actually uses. Since everything is static, a
 * change applies to every request started afterwards, across all commands.
 */
using System;
using UnityEngine;
using System.Threading;
using System.Text;
using System.Net;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// WhiteberryHTTP通信クライアントの挙動に関する定義クラス.
    /// </summary>
    [Serializable()]
    public static class WTClientConfig
    {
        /// <summary>
        /// リクエストを暗号化するか.
        /// </summary>
        public static bool UseEncription { get;set; }

        /// <summary>.</summary>
        private static string _RequestKey = null;
        /// <summary>.</summary>
        private static string _RequestIV = null;
        /// <summary>.</summary>
        private static string _ResponseKey = null;
        /// <summary>.</summary>
        private static string _ResponseIV = null;

        // Static constructor.
        // 自働的にプロパティを初期値にリセット.
        static WTClientConfig()
        {
            Url = string.Empty;
            Encoding = System.Text.Encoding.UTF8;
            // Milliseconds, so 15000 gives 15 seconds to the HttpWebRequest, WWW and plugin waits
            // alike.
            Timeout = 15000;
            UseEncription = false;
            SessionID = string.Empty;
            // Assigning through the properties rather than the fields keeps the byte arrays in
            // step with the strings from the start.
            RequestKey = string.Empty;
            RequestIV = string.Empty;
            ResponseKey = string.Empty;
            ResponseIV = string.Empty;
            // The setter is private, so this is the only place UserAgent is set; it combines
            // operating system, device model and Unity version, separated by slashes.
            UserAgent = string.Format( "{0}/{1}/{2}", SystemInfo.operatingSystem, SystemInfo.deviceModel, Application.unityVersion );
        }

        /// <summary>
        /// Gets the reqest key bin.
        /// </summary>
        internal static byte[] RequestKeyBin { get; private set; }

        /// <summary>
        /// Gets the reqest IV bin.
        /// </summary>
        internal static byte[] RequestIVBin { get; private set; }

        /// <summary>
        /// Gets the response key bin.
        /// </summary>
        internal static byte[] ResponseKeyBin { get; private set; }

        /// <summary>
        /// Gets the response IV bin.
        /// </summary>
        internal static byte[] ResponseIVBin { get; private set; }

        /// <summary>
        /// 文字エンコーディング.
        /// </summary>
        public static Encoding Encoding { get; set; }

        /// <summary>
        /// 通信タイムアウト値.
        /// </summary>
        public static int Timeout { get; set; }

        /// <summary>
        /// WhiteBerry通信先URLを取得または設定.
        /// </summary>
        public static string Url { get; set; }

        /// <summary>
        /// 未信頼の証明書の許可設定
        /// デフォルトはfalse
        /// trueを設定すると、認証機関への疎通が出来ない端末やネイティブプラグインを利用する際に
        /// 未信頼の証明書(自己署名証明書など)を許可する
        /// </summary>
        public static bool AllowUntrustedCertificate { get; set; }

        /// <summary>
        /// 通信プロキシ.
        /// nullの場合は使用しない.
        /// </summary>
        public static IWebProxy Proxy { get; set; }

        /// <summary>
        /// セッション通し番号.
        /// </summary>
        public static string SessionID { get; set; }

        /// <summary>
        /// 暗号化用のキー設定.
        /// </summary>
        public static string RequestKey
        {
            get{ return _RequestKey; }
            set
            {
                _RequestKey = value;
                // Encoding.UTF8 here means the System.Text static, not the Encoding property, so
                // key bytes are always UTF-8 whatever encoding is configured. For example, 16
                // ASCII characters give a 16-byte, 128-bit key. A null value makes GetBytes throw.
                RequestKeyBin = Encoding.UTF8.GetBytes( _RequestKey );
            }
        }

        /// <summary>
        /// 暗号化用のIV設定.
        /// </summary>
        public static string RequestIV
        {
            get { return _RequestIV; }
            set
            {
                _RequestIV = value;
                // The UTF-8 byte count has to come to 16 to match the 128-bit block size WTClient
                // uses.
                RequestIVBin = Encoding.UTF8.GetBytes( _RequestIV );
            }
        }

        /// <summary>
        /// 暗号化用のキー設定.
        /// </summary>
        public static string ResponseKey
        {
            get { return _ResponseKey; }
            set
            {
                _ResponseKey = value;
                // The response pair is independent of the request pair, so replies can be
                // encrypted with a different key and IV than requests.
                ResponseKeyBin = Encoding.UTF8.GetBytes( _ResponseKey );
            }
        }

        /// <summary>
        /// 暗号化用のIV設定.
        /// </summary>
        public static string ResponseIV
        {
            get { return _ResponseIV; }
            set
            {
                _ResponseIV = value;
                ResponseIVBin = Encoding.UTF8.GetBytes( _ResponseIV );
            }
        }

        /// <summary>
        /// ユーザーエージェント.
        /// </summary>
        public static string UserAgent { get; private set; }
    }
}
