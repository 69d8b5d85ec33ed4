/*
 * Keeps the player id and auth token in PlayerPrefs and writes to disk after every change.
 * ClearActiveUser copies the active pair into backup keys before deleting it, and
 * LoadBackupPlayerIdAndAuthToken reads that pair back.
 */
using UnityEngine;

namespace Ws
{
	/// <summary>
	/// 端末に保存するユーザーの識別情報(プレイヤー ID と認証トークン).
	/// ClearActiveUser で消したユーザーはバックアップとして残し、データ復旧に使う.
	/// </summary>
	public static class UserSaveData
	{
		const string KEY_PLAYER_ID = "PlayerId";
		const string KEY_AUTH_TOKEN = "AuthToken";
		const string KEY_BACKUP_PLAYER_ID = "BackupPlayerId";
		const string KEY_BACKUP_AUTH_TOKEN = "BackupAuthToken";

		public static string LoadPlayerId()
		{
			// GetString yields an empty string when the key is missing.
			return PlayerPrefs.GetString( KEY_PLAYER_ID );
		}

		public static void SavePlayerId( string playerId )
		{
			PlayerPrefs.SetString( KEY_PLAYER_ID, playerId );
			PlayerPrefs.Save();
		}

		public static string LoadAuthToken()
		{
			return PlayerPrefs.GetString( KEY_AUTH_TOKEN );
		}

		public static void SaveAuthToken( string authToken )
		{
			PlayerPrefs.SetString( KEY_AUTH_TOKEN, authToken );
			PlayerPrefs.Save();
		}

		/// <summary>
		/// バックアップのプレイヤー ID と認証トークン. 無ければ false.
		/// </summary>
		public static bool LoadBackupPlayerIdAndAuthToken( out string playerId, out string authToken )
		{
			playerId = PlayerPrefs.GetString( KEY_BACKUP_PLAYER_ID );
			authToken = PlayerPrefs.GetString( KEY_BACKUP_AUTH_TOKEN );
			// Both outputs are filled even when this returns false, empty where a key is missing.
			// It returns true only when both backup keys exist.
			return PlayerPrefs.HasKey( KEY_BACKUP_PLAYER_ID ) && PlayerPrefs.HasKey( KEY_BACKUP_AUTH_TOKEN );
		}

		/// <summary>
		/// 今のユーザーをバックアップに移して消す.
		/// </summary>
		public static void ClearActiveUser()
		{
			// The backup is written only while an active id exists, so a second clear keeps the
			// earlier backup instead of overwriting it with empty values.
			if( PlayerPrefs.HasKey( KEY_PLAYER_ID ) )
			{
				PlayerPrefs.SetString( KEY_BACKUP_PLAYER_ID, LoadPlayerId() );
				// The token is copied even if only the id key exists, in which case the backup
				// token is empty.
				PlayerPrefs.SetString( KEY_BACKUP_AUTH_TOKEN, LoadAuthToken() );
			}
			PlayerPrefs.DeleteKey( KEY_PLAYER_ID );
			PlayerPrefs.DeleteKey( KEY_AUTH_TOKEN );
			PlayerPrefs.Save();
		}
	}
}
