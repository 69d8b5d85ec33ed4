// Stand-in for the Google Play Games plug-in (namespace GooglePlayGames): there is no Play Games
// service here, so sign-in answers "not signed in", reports fail and every saved-game request
// reports an authentication error; the saved-game picker closes at once.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
	}

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
	}

	public enum SavedGameRequestStatus
	{
		Success = 1,
		AuthenticationError = -3,
	}

	public enum SelectUIStatus
	{
		SavedGameSelected = 1,
		UserClosedUI = 2,
	}

	public interface ISavedGameMetadata
	{
	}

	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private sealed class SignedOutUser : ILocalUser
		{
			public string userName { get { return string.Empty; } }
			public string id { get { return string.Empty; } }
			public Texture2D image { get { return null; } }
			public UserState state { get { return UserState.Offline; } }
			public bool authenticated { get { return false; } }

			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		private sealed class SignedOutSavedGameClient : ISavedGameClient
		{
			public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, metadata);
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
				Action<SelectUIStatus, ISavedGameMetadata> callback)
			{
				callback(SelectUIStatus.UserClosedUI, null);
			}
		}

		private static PlayGamesPlatform s_instance;

		private readonly ILocalUser m_user = new SignedOutUser();
		private readonly ISavedGameClient m_savedGame = new SignedOutSavedGameClient();

		public static PlayGamesPlatform Instance
		{
			get { return s_instance ?? (s_instance = new PlayGamesPlatform()); }
		}

		public ISavedGameClient SavedGame { get { return m_savedGame; } }

		public ILocalUser localUser { get { return m_user; } }

		/// <summary>
		/// This stub ignores the configuration, unlike the plug-in, which builds its client from
		/// it.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_instance = new PlayGamesPlatform();
		}

		/// <summary>Makes Play Games the platform that UnityEngine.Social uses.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>Nobody is signed in, so there is nothing to sign out.</summary>
		public void SignOut()
		{
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }

		public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }

		/// <summary>
		/// These show nothing in this stub, unlike the plug-in, which opens the Play Games
		/// achievements or leaderboard screen.
		/// </summary>
		public void ShowAchievementsUI() { }

		public void ShowLeaderboardUI() { }
	}
}
