using System;

namespace Ws
{
	/// <summary>
	/// アプリの設定(ConfigManager が保存する).
	/// </summary>
	[Serializable]
	public class AppSettings
	{
		public int SystemVersion;

		/// <summary>
		/// 接続先 WebAPI の URL. 環境変数 WS_WEBAPI_URL で指定し、無ければ空(本番の URL を使う).
		/// </summary>
		public string WebApiUrl { get { return Environment.GetEnvironmentVariable( "WS_WEBAPI_URL" ); } }
	}
}
