/*
 * Init stores in the single current instance whether the match start is synced with the other
 * device, and writes the matching SyncMode number to the "match/playback/SyncMode" config entry.
 * Busy then reports true only while that sync is on and the sync manager is still syncing.
 */
namespace match
{
	/// <summary>
	/// 試合開始の同期の種類 (設定 "match/playback/SyncMode" の値)
	/// </summary>
	internal static class Sync
	{
		internal enum SyncMode
		{
			None = 0,
			ApplicationSync = 1,	// 相手の端末と開始を合わせた
		}
	}

	/// <summary>
	/// 再生中の同期: 相手の端末と開始を合わせる試合では、同期の通信が終わるまで再生の準備を待たせる
	/// </summary>
	internal class MatchSyncMan
	{
		private static MatchSyncMan g_instance;

		private bool m_isApplicationSync;

		public static bool Busy
		{
			get
			{
				return g_instance != null && g_instance.m_isApplicationSync && Ws.MatchSyncManager.Instance.IsSync();
			}
		}

		public static MatchSyncMan Init()
		{
			g_instance = new MatchSyncMan();
			g_instance.m_isApplicationSync = MatchDataManager.startInfo.matchSetting.MatchStartSyncOn;
			Sync.SyncMode mode = g_instance.m_isApplicationSync ? Sync.SyncMode.ApplicationSync : Sync.SyncMode.None;
			MatchCommon.Common.Config.Set((int)mode, "match/playback/SyncMode");
			return g_instance;
		}

		public void Quit()
		{
			// Only the current instance clears the static, so quitting an older instance leaves a
			// newer one in place.
			if (g_instance == this)
			{
				g_instance = null;
			}
		}
	}
}
