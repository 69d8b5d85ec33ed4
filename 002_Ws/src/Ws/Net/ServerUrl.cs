/*
 * Holds the endpoint URLs and country code the client connects to. Init must run first and fills a
 * read-only table of three built-in Web API URLs. Set later overwrites every field from a
 * string-keyed map and sets to null any field whose key is absent. Api returns the value from Set
 * when it is non-null. Otherwise it returns the configured URL, and failing that the production
 * entry of the table.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ws.Net
{
    public static class ServerUrl
    {
        public enum WebApiUrl
        {
            Dev,
            Mg,
            Prd
        }

        const ServerUrl.WebApiUrl DevDefaultWebApiUrl = ServerUrl.WebApiUrl.Dev;
        const ServerUrl.WebApiUrl PrdDefaultWebApiUrl = ServerUrl.WebApiUrl.Prd;

        /// <summary>
        /// Filled only by Init. If Api is read before Init while no override exists and the
        /// configured URL is empty, indexing this null field throws.
        /// </summary>
        static ReadOnlyDictionary<ServerUrl.WebApiUrl, string> _webApiUrls;

        /// <summary>
        /// WEB API の URL.
        /// </summary>
        static string _api;

        public static string Api
        {
            get
            {
                // A non-null override wins even when it is an empty string.
                if (_api != null)
                {
                    return _api;
                }
                return GetDefaultWebApiUrl();
            }
        }
        /// <summary>
        /// ソケット IO の URL.
        /// </summary>
        public static string Socket { get; private set; }

        /// <summary>
        /// GDS APS の URL.
        /// </summary>
        public static string Asset { get; private set; }

        /// <summary>
        /// GDS APS の URL(CDN).
        /// </summary>
        public static string AssetCdn { get; private set; }

        /// <summary>
        /// サイトの URL.
        /// </summary>
        public static string Site { get; private set; }

        /// <summary>
        /// 公式サイトの URL.
        /// </summary>
        public static string Official { get; private set; }

        /// <summary>
        /// 国コード.
        /// </summary>
        public static string Country { get; private set; }

        /// <summary>
        /// GooglePlay の URL.
        /// </summary>
        public static string Ggl { get; private set; }

        /// <summary>
        /// AppStore の URL.
        /// </summary>
        public static string Apl { get; private set; }

        /// <summary>
        /// API ホスト.
        /// </summary>
        public static string ApiHost { get; private set; }

        /// <summary>
        /// 日本国か.
        /// </summary>
        public static bool IsJPN { get { return Country != null && string.Compare(Country, "JP") == 0; } }

        /// <summary>
        /// <para>変数を初期化する.</para>
        /// <para>※アプリ起動最初に 1 度だけ呼び出す事.</para>
        /// <para>※Set より先に呼び出す事.</para>
        /// </summary>
        public static void Init()
        {
            var urlMap = new Dictionary<ServerUrl.WebApiUrl, string>
            {
                {
                    ServerUrl.WebApiUrl.Dev,
                    "https://dev.api.example/main/api"
                },
                {
                    ServerUrl.WebApiUrl.Mg,
                    "https://stage.api.example/main/api"
                },
                {
                    ServerUrl.WebApiUrl.Prd,
                    "https://api.example/main/api"
                }
            };
            // Wrapping the local map means callers can read the table but cannot add or replace
            // entries.
            _webApiUrls = new ReadOnlyDictionary<ServerUrl.WebApiUrl, string>(urlMap);
        }

        /// <summary>
        /// 各サーバの接続 URL を設定する.
        /// </summary>
        /// <param name="dic"></param>
        public static void Set(Dictionary<string, object> dic)
        {
            // A null map leaves every current value untouched, whereas a non-null map that lacks a
            // key clears that field to null.
            if (dic == null)
            {
                return;
            }

            // Each value is cast to string, so a present key holding a non-string value throws
            // InvalidCastException and leaves the fields after it unchanged.
            _api = (dic.ContainsKey("api")) ? (string)dic["api"] : null;
            Socket = (dic.ContainsKey("socket")) ? (string)dic["socket"] : null;
            Asset = (dic.ContainsKey("asset")) ? (string)dic["asset"] : null;
            AssetCdn = (dic.ContainsKey("asset_cdn")) ? (string)dic["asset_cdn"] : null;
            Site = (dic.ContainsKey("site")) ? (string)dic["site"] : null;
            Official = (dic.ContainsKey("official")) ? (string)dic["official"] : null;
            Country = (dic.ContainsKey("country")) ? (string)dic["country"] : null;
            Ggl = (dic.ContainsKey("ggl")) ? (string)dic["ggl"] : null;
            Apl = (dic.ContainsKey("apl")) ? (string)dic["apl"] : null;
            ApiHost = (dic.ContainsKey("api_host")) ? (string)dic["api_host"] : null;
        }

        private static string GetDefaultWebApiUrl()
        {
            string text = ConfigManager.App().WebApiUrl;
            // Both null and empty configured URLs fall back to the production entry.
            if (string.IsNullOrEmpty(text))
            {
                text = _webApiUrls[ServerUrl.WebApiUrl.Prd];
            }
            return text;
        }
    }

}
