/*
 * Wraps Google Play Games sign-in, achievements, leaderboards and cloud saves behind a singleton
 * component created on first use. Each sign-in result is stored in LocalSaveData as a flag that
 * decides whether later automatic sign-ins are tried. Cloud save and load each chain asynchronous
 * steps: open the named saved game, commit or read its bytes, then hand a success flag and a
 * string to the caller's callback. The callbacks and the save string are static fields, so only
 * one pending save and one pending load are tracked. Initialize activates the Play Games platform,
 * which the casts of Social.Active to PlayGamesPlatform rely on.
 */
namespace Ws
{
	using System;
	using System.Reflection;
	
	using System.Text;
	using System.Diagnostics;
	using UnityEngine.SocialPlatforms;
	using UnityEngine.Events;
	
	using GooglePlayGames;
	using GooglePlayGames.BasicApi;
	using GooglePlayGames.BasicApi.SavedGame;
	using UnityEngine;

	public class GooglePlayGamesManager:MonoBehaviour
	{
		private GooglePlayGamesManager()
		{
		}



		public static GooglePlayGamesManager Instance
		{
			get
			{
				// The first access creates a GameObject carrying this component; because Unity's
				// null check is true for destroyed objects, a destroyed instance is replaced on
				// the next access.
				if (_instance == null) {
					GameObject obj = new GameObject ("GooglePlayGamesManager");
					_instance = obj.AddComponent<GooglePlayGamesManager> ();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Is Debug Mode?
		/// </summary>
		private static bool debugMode;

		/// <summary>
		/// Set at the start of each CloudSave or CloudLoad and read by the later asynchronous
		/// callbacks, so a new call replaces an earlier caller's callback; when null, results are
		/// only logged.
		/// </summary>
		private static System.Action<bool,string> m_saveCallbackMethod ;
		private static System.Action<bool,string> m_loadCallbackMethod ;


		private void _saveCallback( bool state , string result ){

			UnityEngine.Debug.LogError( getTag() + state.ToString() + ":" + result ) ;
		}

		private void _loadCallback( bool state , string result ){

			UnityEngine.Debug.LogError( getTag() + state.ToString() + ":" + result ) ;
		}

		/// <summary>
		/// Matches the Action&lt;bool&gt; shape of SignIn's callback, so it can be passed there to
		/// start a cloud load once sign-in succeeds; _loadCallback then logs the outcome.
		/// </summary>
		private void cloudLoad( bool state ){
			if( state ){
						CloudLoad( new System.Action<bool, string>(_loadCallback));
			}
		}
		private void showPlayerInfo( bool state ){

			if( state ){

				// Player id and name are written only in development builds.
				if( UnityEngine.Debug.isDebugBuild ){
					UnityEngine.Debug.Log( "**** SOCIAL INFO ****" ) ;
					UnityEngine.Debug.Log( "[ID  ] " + GetId() ) ;
					UnityEngine.Debug.Log( "[NAME] " + GetName() ) ;
				}

			}
		}


		static private GooglePlayGamesManager _instance ;

		void Start () {
		}

		/// <summary>
		/// Sets the debug.
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		public void SetDebug(bool state)
		{
			debugMode = state;
		}

		public void Initialize(){

			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
		}
		

		

		/// <summary>
		/// The save name.
		/// </summary>
		static private string m_saveName = "jp.garvetra.wecc" ;


		/// <summary>
		/// サインイン.
		/// </summary>
		public void SignIn( System.Action<bool> callback , bool isAuto = false )
		{
			if (!IsAuthenticated())
			{
				//自動ログインが失敗している場合は何もしない.
				bool enableAutoLogin = Ws.LocalSaveData.LoadIsEnableAutoLoginPGS();
				// Because dummyProc stores each sign-in outcome, a failed attempt or a sign-out
				// stops silent sign-ins until a manual SignIn succeeds.
				if( isAuto && !enableAutoLogin ){
					if(callback != null){
						callback(false);
					}
					return;
				}

				// The callback gets the outcome once Authenticate finishes; dummyProc records it
				// first.
				Social.localUser.Authenticate( (bool success) => {
					dummyProc(success);
					if(callback != null)
					{
						callback(success);
					}
				});
			}
			else
			{
				// Already signed in: the callback gets true at once without contacting the
				// service.
				if(callback != null)
				{
					callback(true);
				}
			}
		}



		private void dummyProc ( bool success ){
			// Stores the last sign-in outcome as the auto-login flag read by SignIn.
			LocalSaveData.SaveIsEnableAutoLoginPGS(success);
		}

		/// <summary>
		/// サインアウト.
		/// </summary>
		public void SignOut()
		{
			if (IsAuthenticated())
			{
				((PlayGamesPlatform)Social.Active).SignOut();
				// Clearing the flag keeps the next automatic SignIn from signing the user back in.
				LocalSaveData.SaveIsEnableAutoLoginPGS(false );
			}
		}

		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <returns>The image.</returns>
		public Texture2D GetImage()
		{
			// Null when no user is signed in or the platform has no image.
			Texture2D image = null;
			if (IsAuthenticated() && Social.localUser.image != null)
			{
				image = Social.localUser.image;
			}

			return image;
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <returns>The name.</returns>
		public string GetName()
		{
			string name = null;
			if (IsAuthenticated() && Social.localUser.userName != null)
			{
				name = Social.localUser.userName;
			}

			return name;
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <returns>The identifier.</returns>
		public string GetId()
		{
			string id = null;
			if (IsAuthenticated())
			{
				id = Social.localUser.id;
			}

			return id;
		}

		


		/// <summary>
		/// Shows the achievement UI.
		/// </summary>
		public void ShowAchievementUI()
		{
			if (IsAuthenticated())
			{
				Social.ShowAchievementsUI();
			}
		}

		/// <summary>
		/// Reports the achievement.
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="value">Value.</param>
		/// <param name="callback">Callback.</param>
		public void ReportAchievement(string achievementId, float value = 100f, System.Action<bool> callback = null)
		{
			// With no signed-in user nothing is reported and the callback is never called; the
			// default value of 100 reports the achievement as complete.
			if (IsAuthenticated())
			{
				Social.ReportProgress(achievementId, value, (success) =>
				{
					if(callback != null)
					{
						callback(success);
					}
				});
			}
		}

		/// <summary>
		/// Shows the leaderboard UI.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			if (IsAuthenticated())
			{
				Social.ShowLeaderboardUI();
			}
		}

		/// <summary>
		/// Reports the score.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void ReportScore(string board, long value, System.Action<bool> callback = null)
		{
			if (IsAuthenticated())
			{
				// Social.ReportScore takes the score first and the leaderboard id second; as with
				// achievements, the callback is skipped when not signed in.
				Social.ReportScore(value, board, (success) =>
				{
					if(callback != null)
					{
						callback(success);
					}
				});
			}
		}

		/// <summary>
		/// Cloud Save.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="callback"></param>
		public void CloudSave( string message , System.Action<bool,string> callback = null  )
		{
			m_saveCallbackMethod = callback ;
			// The message is held in saveString because the commit happens later in saveCallback;
			// conflicting cloud versions are resolved by keeping the one with the longest
			// playtime.
			if( IsAuthenticated() )
			{
				//セーブ文字列保存.
				saveString = message ;
				
				//開く
				((GooglePlayGames.PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution( m_saveName,
																DataSource.ReadCacheOrNetwork,
																ConflictResolutionStrategy.UseLongestPlaytime,
																saveCallback );
			}
			else{
				if(m_saveCallbackMethod != null){
					// Without sign-in the caller gets false together with its own message, so it
					// can keep or retry that data.
					m_saveCallbackMethod( false, message );
				}
				logger( "未認証エラー"); 
			}
		}
		
		//クラウドロード
		public void CloudLoad( System.Action<bool,string> callback = null  )
		{
			//データセット.
			m_loadCallbackMethod = callback ;
			
			//認証済みならばロード実行する
			if( IsAuthenticated())
			{
				//開く
				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(m_saveName,
				                                                                                 DataSource.ReadCacheOrNetwork,
				                                                                                 ConflictResolutionStrategy.UseLongestPlaytime,loadCallback); 
			}
			else{
				if(m_loadCallbackMethod != null){
					m_loadCallbackMethod( false, string.Empty ); 
				}
				logger( "未認証エラー"); 
			}
		}

		/// <summary>
		/// Is the local user authenticated?
		/// </summary>
		public bool IsAuthenticated()
		{
			return Social.localUser.authenticated;
		}


		/// <summary>
		/// Save String.
		/// </summary>
		static private string saveString = string.Empty ;

		/** Save Callback. */
		private void saveCallback(SavedGameRequestStatus status, ISavedGameMetadata game )
		{            
			//成功.
			if (status == SavedGameRequestStatus.Success)
			{
				//--- convert to bytes -----
				byte[] data = strToBytes( saveString );
				//--- data copy to saveGame to save cloud -----
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
				// No metadata fields are set on the builder, so the commit carries the UTF-8 bytes
				// of saveString.
				SavedGameMetadataUpdate updatedMetadata = builder.Build();
				
				((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate( game, updatedMetadata, data, saveResultCallback);
			}
			else {
				// If opening the saved game fails, nothing is committed and the caller gets false
				// with the string that was meant to be saved.
				logger(  getTag() + "セーブデータエラー: " + status );
				//コールバック呼び出し.
				if(m_saveCallbackMethod != null){
					m_saveCallbackMethod( false, saveString ); 
				}
			}
		}

		private void saveResultCallback( SavedGameRequestStatus status, ISavedGameMetadata game ){
			// Stays false unless the commit succeeds; the callback receives saveString whatever
			// the status.
			bool resultState = false ;

			//成功.
			if (status == SavedGameRequestStatus.Success)
			{
				resultState = true ;
			}
			else {
				logger( getTag() + "セーブエラー: " + status );
			}


			//コールバック呼び出し.
			if(m_saveCallbackMethod != null){
				m_saveCallbackMethod( resultState, saveString ); 
			}

		}
		
	
		/** Load Callback. */
		private void loadCallback(SavedGameRequestStatus status, ISavedGameMetadata game)
		{            
			//成功.
			if (status == SavedGameRequestStatus.Success)
			{
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData( game, loadResultCallback);
			}
			else {
				// If opening fails, the read is skipped and the caller gets false with an empty
				// string.
				logger( getTag() + "セーブデータエラー: " + status );
				//コールバック呼び出し.
				if(m_loadCallbackMethod != null){
					m_loadCallbackMethod( false, string.Empty ); 
				}
			}
		}
	

		private void loadResultCallback(SavedGameRequestStatus status , byte[] data ){

			string resultMessage = string.Empty ;
			bool enableLoad = false ;
			//成功.
			if (status == SavedGameRequestStatus.Success){
				//--- is saveString empty ---
				if( data == null || data.Length == 0 ){
					// An existing save with no bytes yields false with "(No Data)", while a read
					// error yields false with an empty string, so callers can tell the two apart.
					resultMessage = "(No Data)";
					logger( getTag() + "セーブデータがありません" );
				}
				else {
					enableLoad = true ;
					// The decoded text also replaces saveString, the field the save path reads.
					resultMessage = saveString = bytesToStr( data ) ;
					logger( getTag() + "セーブデータ: " + saveString );
				}
			}
			else {
				logger( getTag() + "ロードエラー: " + status );
			}

			//コールバック呼び出し.
			if(m_loadCallbackMethod != null){
				m_loadCallbackMethod( enableLoad , resultMessage ); 
			}
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		/// <returns>The tag.</returns>
		private string getTag()
		{
			string tag = string.Empty;
			tag += "[";
			tag += this.GetType().FullName;
			// StackFrame(2) skips getTag and its direct caller, so the tag names the method that
			// called that caller; the number comes from the frame's debug info and is 0 when none
			// is present.
			tag += ":" + new StackFrame(2, true).GetMethod().Name;
			tag += "(" + new StackFrame(2, true).GetFileLineNumber() + ")";
			tag += "] ";
			
			return tag;
		}
		
		/// <summary>
		/// Logger.
		/// </summary>
		/// <param name="message">Message.</param>
		private void logger(string message)
		{
			//デバッグモードならログを出力
			if(debugMode)
			{
				// Messages are written as errors only after SetDebug(true); otherwise they are
				// dropped.
				UnityEngine.Debug.LogError(message);
			}
		}

		/// <summary>
		/// Strs to bytes.
		/// </summary>
		/// <returns>The to bytes.</returns>
		/// <param name="str">String.</param>
		private byte[] strToBytes(string str)
		{
			// UTF-8 is used in both directions, so text saved through strToBytes reads back
			// unchanged through bytesToStr.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
			return bytes;
		}
		/// <summary>
		/// Bytes to string.
		/// </summary>
		/// <returns>The to string.</returns>
		/// <param name="bytes">Bytes.</param>
		private string bytesToStr(byte[] bytes)
		{
			return System.Text.Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// セーブデータ一覧をOS表示（Android）
		/// </summary>
		public void ShowSaveDataUI()
		{
			if (IsAuthenticated())
			{
				// The empty lambda discards whatever the player picks.
				showSaveDataUI(Social.localUser, (SelectUIStatus status, ISavedGameMetadata game) => {});
			}
		}

		/// <summary>
		/// Shows the save data UI.
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="callback">Callback.</param>
		private void showSaveDataUI(ILocalUser user, System.Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			// The system picker lists at most one saved game and offers create and delete buttons.
			uint maxNumberOfSavedGamesToShow = 1;
			bool showCreateButton = true;
			bool showDeleteButton = true;

			// Reads the client from PlayGamesPlatform.Instance rather than from Social.Active.
			ISavedGameClient savedGame = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			
			if (savedGame != null)
			{
				savedGame.ShowSelectSavedGameUI(	user.userName,
				                                maxNumberOfSavedGamesToShow,
				                                showCreateButton, 
				                                showDeleteButton, 
				                                (SelectUIStatus status, ISavedGameMetadata saveGame) => {
					
					// Any status other than a pick or a close is logged and passed to the callback.
					if (status != SelectUIStatus.SavedGameSelected && status != SelectUIStatus.UserClosedUI)
					{
						logger( getTag() + "セーブデータ選択エラー: " + status );
						if(callback != null)
						{
							callback(status, saveGame);
						}
					}
					else
					{
						// A selection or a user close reaches the callback without a log line.
						if(callback != null)
						{
							callback(status, saveGame);
						}
					}}
				);
			}
			else {
				// Logged when the platform returns no saved-game client.
				logger(  getTag() + "セーブデータがありません" );
			}
		}


	}
}
