/*
 * Shares text, a link and an optional image through Android's share chooser via Unity's Java
 * bridge, and prepares the image files for it. A screenshot or the app icon is written as a PNG
 * into the temporary cache directory, and GetScreenshotPath or GetAppIconPath returns a path that
 * can be passed to OpenListWindow as imagePath. The static fields get the Unity player's current
 * activity once, when the class is first used, and _OpenListWindow uses it to start the chooser.
 * CopyClipboard puts the same text, message plus tab plus url, onto the clipboard instead.
 */
using UnityEngine;

namespace Ws {
	/// <summary>
	/// SNSへのリンク
	/// </summary>
	public class SNSLink {
		/// <summary>
		/// The same file name is used in both the persistent data folder and the temporary cache
		/// folder.
		/// </summary>
		private const string APP_SCREENSHOT_NAME 		= "AppScreenshot.png";

		private const string APP_ICON_NAME 				= "post_icon.png";	/// <summary>SNS投稿する際の画像、何をしてもサイズが大きいのでアプリアイコンを縮小したものを利用する。</summary>
		private const string APP_ICON_RESOURCES_PATH_A	= "Boot/SNS/icon_a";
		private const string APP_ICON_RESOURCES_PATH_I	= "Boot/SNS/icon_i";

		/*=========================================================================*/
		// Native呼出しメソッド
		/*=========================================================================*/
		static AndroidJavaObject _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		/// <summary>
		/// Resolved once at type initialization and reused for every share launched from this
		/// class.
		/// </summary>
		static AndroidJavaObject _currentActivity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		/*=========================================================================*/
		/*!
		 *	@brief	Androidの標準SNS投稿リストウィンドウを開く
		 *	@param	message		投稿時のメッセージ
		 *	@param	url			投稿時のURL
		 *	@param	imagePath	投稿時の画像パス
		 */
		/*=========================================================================*/
		public static void OpenListWindow(string message, string url = null, string imagePath = null)
		{
			_OpenListWindow(message, url, imagePath);
		}

		/*=========================================================================*/
		/*!
		 *	@brief	スクリーンショットを撮る
		 */
		/*=========================================================================*/
		public static void CaptureScreenshot() {
			//TakeScreenshotのままだと黒潰れスクリーンショットになるためCaptureScreenshotを利用
			Application.CaptureScreenshot(APP_SCREENSHOT_NAME);

			// Reads the screenshot back from persistentDataPath under the same relative name that
			// was passed to CaptureScreenshot.
			byte[] bytes = System.IO.File.ReadAllBytes( Application.persistentDataPath + "/" + APP_SCREENSHOT_NAME );

			// The copy goes to temporaryCachePath, which is where GetScreenshotPath points.
			System.IO.File.WriteAllBytes(Application.temporaryCachePath + "/" + APP_SCREENSHOT_NAME, bytes);

			System.IO.File.Delete( Application.persistentDataPath + "/" + APP_SCREENSHOT_NAME );	//	生成済みのファイルは削除しておく
		}

		/// <summary>スクリーンショットのパスを返します。</summary>
		public static string GetScreenshotPath() {
			// Only builds the path; the file is there only after CaptureScreenshot has copied it.
			return Application.temporaryCachePath + "/" + APP_SCREENSHOT_NAME ;
		}

		/// <summary>SNS投稿用のアプリアイコン画像ファイルのパスを返します。</summary>
		public static string GetAppIconPath()
		{
			Texture2D icon = null;
			// Loads the icon_a resource, then encodes it to PNG again and overwrites post_icon.png
			// in the cache on each call.
			icon = Resources.Load<Texture2D>( APP_ICON_RESOURCES_PATH_A );
			var bytes = icon.EncodeToPNG();
			System.IO.File.WriteAllBytes(Application.temporaryCachePath + "/" + APP_ICON_NAME, bytes);
			return Application.temporaryCachePath + "/" + APP_ICON_NAME;
		}

		/*=========================================================================*/
		/*!
		 *	@brief	指定されたメッセージとURLをクリップボードにコピーする
		 *	@param	message		投稿時のメッセージ
		 *	@param	url			投稿時のURL
		 */
		/*=========================================================================*/
		public static void CopyClipboard(string message, string url = null)
		{
			if (!string.IsNullOrEmpty(url))
			{
				// The url follows a tab, so "Hello" and "u" become "Hello\tu"; a null or empty url
				// leaves message unchanged.
				message = message + '\t' + url;
			}
			
			// The clipboard object is used in init, set, destroy order.
			ClipboardObject clipboard = new ClipboardObject();
			clipboard.init();
			clipboard.setClipboard(message);
			clipboard.destroy();
		}

		/*=============================================================================
		 * private function
		 *============================================================================*/

		/*=========================================================================*/
		/*!
		 * @brief	Androidの標準SNS投稿リストウィンドウを開く	
		 * @param	message		投稿時のメッセージ
		 * @param	url			投稿時のリンク先
		 * @param	imagePath	投稿時の画像
		 * @noted	ネイティブ経由で開く
		 */
		/*=========================================================================*/
		private static void _OpenListWindow(string message, string url, string imagePath)
		{
			//Intentオブジェクトの作成
			AndroidJavaObject objIntent = new AndroidJavaObject( "android.content.Intent" );

			// This class handle is used only to read Intent's static constants; both the handle
			// and objIntent are disposed when the using blocks end.
			AndroidJavaClass javaClassIntent = new AndroidJavaClass("android.content.Intent");

			using(objIntent)
			{
				using(javaClassIntent)
				{
					//送信アクションとして設定
					objIntent.Call<AndroidJavaObject>("setAction", javaClassIntent.GetStatic<string>("ACTION_SEND"));
			
					// 共有 するテキストのセット
					if (!string.IsNullOrEmpty(url))
					{
						// Joins the text the same way CopyClipboard does, message, tab, url.
						message = message + '\t' + url;
					}
					
					// The text extra is added only when something is left after the join.
					if (!string.IsNullOrEmpty(message))
					{
						objIntent.Call<AndroidJavaObject>("putExtra", javaClassIntent.GetStatic<string>("EXTRA_TEXT"), message);
					}
					
					if (!string.IsNullOrEmpty(imagePath))
					{
						// The image is attached as a file Uri built from imagePath.
						AndroidJavaClass javaClassUri = new AndroidJavaClass("android.net.Uri");

						AndroidJavaObject objFile = new AndroidJavaObject( "java.io.File", imagePath );

						objIntent.Call<AndroidJavaObject>("putExtra", 
							javaClassIntent.GetStatic<string>("EXTRA_STREAM"), javaClassUri.CallStatic<AndroidJavaObject>("fromFile", objFile));
					}
			
					// The MIME type is image/png whenever an image path is given, and text/plain
					// otherwise.
					objIntent.Call<AndroidJavaObject>("setType", !string.IsNullOrEmpty(imagePath) ? "image/png" : "text/plain");
					// createChooser is a static Intent method reached through the instance; it is
					// given an empty title.
					AndroidJavaObject objIntentChooser = objIntent.CallStatic<AndroidJavaObject>("createChooser", objIntent, string.Empty);
			
					objIntentChooser.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", objIntent);
					
					// Starts the chooser from the activity captured in the static fields.
					_currentActivity.Call("startActivity", objIntentChooser);
				}
			}
		}
	}
}
