/*
 * Builds the sign-in address for the account ID service from private parts: the scheme, makeKey's
 * result, a server chosen by build type, a client id, an already URL-encoded redirect and an entry
 * parameter. GetGarvetraIdURL is the only public entry point, and the other members exist to
 * supply its pieces.
 */
using System;

public static partial class Constants
{
    public static class GarvetraId
    {
        /// <summary>
        /// IDサーバーURL (DEV)
        /// </summary>
        private const string serverUrlD = "account-stg.id.example/connect/";

        /// <summary>
        /// IDサーバーURL (本番)
        /// </summary>
        private const string serverUrlP = "account.id.example/connect/";

        /// <summary>
        /// クライアントＩＤ
        /// </summary>
        private const string clientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// 認証時のアプリ起動用リダイレクト先URLスキーム（URLエンコードしたもの）
        /// </summary>
        private const string redirectUrl = "com.example.app%3a%2f%2faccountid";

        /// <summary>
        /// 遷移先指定パラメータ
        /// </summary>
        private const string entryState = "entry={0}";

        /// <summary>
        /// 暗号化生値生成
        /// </summary>
        /// <returns></returns>
        private static string makeKey()
        {
            string value = String.Empty;

            return value;
        }

        /// <summary>
        /// EntryState種別
        /// </summary>
        public enum EntryState
        {
            /// <summary>取得</summary>
            GetId	= 0,
            /// <summary>取得・登録</summary>
            Entry	= 1
            
        };

        /// <summary>
        /// アドレス生値から取得
        /// </summary>
        /// <returns></returns>
        private static string ServerURL()
        {
            // Development builds go to the staging server, and all other builds go to the
            // production server.
            return (UnityEngine.Debug.isDebugBuild) ? serverUrlD : serverUrlP;
        }

        /// <summary>
        /// 遷移先指定
        /// </summary>
        /// <returns></returns>
        private static string EntryParam(EntryState state)
        {
            // The number is written into the parameter, so EntryState.Entry gives "entry=1".
            return string.Format(entryState, (int)state);
        }

        /// <summary>
        /// URL取得
        /// </summary>
        /// <returns></returns>
        public static string GetGarvetraIdURL(EntryState state)
        {
            // makeKey's result is placed directly after the scheme and before the server address.
            // redirectUrl is inserted as stored, since it is already encoded, and no part is
            // escaped again here.
            return string.Format("https://{0}"
                                 + "{1}"
                                 + "?client_id={2}"
                                 + "&redirect_uri={3}"
                                 + "&{4}"
            , makeKey()
            , ServerURL()
            , clientId
            , redirectUrl
            , EntryParam(state)
            );
        }
    }
}
