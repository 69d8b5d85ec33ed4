using System;

namespace Ws
{
	/// <summary>
	/// 開発用の設定(ConfigManager が保存し、DebugSetting で変える).
	/// </summary>
	[Serializable]
	public class DevSettings
	{
		/// <summary>シーンセレクタを起動する(環境変数 WS_SCENE_SELECTER=1 でも起動する)</summary>
		public bool IsSceneSelecterStart { get { return isSceneSelecterStart || Environment.GetEnvironmentVariable( "WS_SCENE_SELECTER" ) == "1"; } set { isSceneSelecterStart = value; } }
		bool isSceneSelecterStart;
		public bool IsMatchSkip;					// 3D試合をスキップする
		public bool IsBulkMovieNoDispose;			// 一括ダウンロード後のムービーを削除しない
		public bool IsForceDispFirstExplain;		// 初回説明を強制的に表示
		public bool IsSkipLimitBreakProduction;	// 限界突破演出をスキップする
		public bool IsShowTextId;					// TextID を表示する
		public bool AssetBundleCdnEnabled;			// アセットバンドルCDN利用
		public bool IsHideDebugDisp;				// デバッグ表示を隠す
		public uint AddCardId;						// デバッグで追加するカード ID
		public int AddCardKiraRate;				// デバッグで追加するカードのキラ確率(1000分率)
	}
}
