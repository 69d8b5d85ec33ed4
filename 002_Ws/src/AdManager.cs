/*
 * Sends game milestones (launch, account creation, tutorial completion) to the Adjust SDK as
 * tracked events, and offers helpers that read advertising and device identifiers. Each event
 * method first checks IsEnableStatesList. It then calls AdjustCallEvent with one of the static
 * event keywords, zero revenue and a null currency. AdjustCallEvent builds the AdjustEvent,
 * attaches the user id and sends it. The identifier getters read from Adjust, from the Android
 * runtime through JNI, or from IdfvPlugin. getGpsAdId is a coroutine because the Google ad id
 * arrives through an asynchronous callback.
 */
using System;
using System.Collections;
using UnityEngine;
using com.adjust.sdk;

public class AdManager : MonoBehaviour
{
	private enum ADSDK
	{
	    ADJUST = 0,
		NUM
	}

	// アプリ起動
	public static string EVENT_KEYWORD_LAUNCH = "ADJUST_EVENT_TOKEN_LAUNCH";

	// アカウント作成
	public static string EVENT_KEYWORD_CREATE = "ADJUST_EVENT_TOKEN_CREATE";

	// TUTO終了
	public static string EVENT_KEYWORD_TUTO = "ADJUST_EVENT_TOKEN_TUTORIAL";

	// 課金
	public static string EVENT_KEYWORD_PURCHASE = "ADJUST_EVENT_TOKEN_PURCHASE";
	public static string EVENT_KEYWORD_PURCHASEUU = "ADJUST_EVENT_TOKEN_PURCHASE_UU";

	// 使用できる計測ネットワーク
	private static bool IsEnableStatesList( )
	{
		//////////////////////////////////////////
		// adjustのみの対応とした場合はTrue
		//////////////////////////////////////////
		return true;
	}

	////////////////////////////////////////////////////
	// Event

	// アプリが起動した
	public static void Launch( string userId = "", string deeplinkParam = "" )
	{
		// IsEnableStatesList returns true, so this guard never exits early.
		if (!IsEnableStatesList ()) {
			return;
		}

		// Adjust
		AdjustCallEvent (EVENT_KEYWORD_LAUNCH, 0.0f, null, userId);
	}
	
	// ゲームを開始できる状態になった
	public static void Create(string userId )
	{
		if (!IsEnableStatesList ()) {
			return;
		}

		// Adjust
		AdjustCallEvent (EVENT_KEYWORD_CREATE, 0.0f, null, userId);
	}
	
	// ログイン作業が完了した
	public static void Signin(string userId )
	{
		if (!IsEnableStatesList ()) {
			return;
		}

	}
	
	// チュートリアル以外が行えるようになった
	public static void TutorialComplete(string userId )
	{
		if (!IsEnableStatesList ()) {
			return;
		}

		// Adjust
		AdjustCallEvent (EVENT_KEYWORD_TUTO, 0.0f, null, userId);
	}
	
	// 購入が完了した
	public static void Purchase(string userId, string currency = "", string price = "" )
	{
		if (!IsEnableStatesList ()) {
			return;
		}

	}

	////////////////////////////////////////////////////
	// 各計測ネットワーク個別イベント

	// Adjust
	public static void AdjustCallEvent( string eventKeyword, float revenueValue, string currencyCode, string userId )
	{

		// The keyword string is passed unchanged as the Adjust event token.
		AdjustEvent adjustEvent = new AdjustEvent( eventKeyword );
		if( userId != null )
		{
			// Only null skips the open_user_id parameter; an empty string is still attached, so
			// Launch with its default userId sends an empty value.
			adjustEvent.addCallbackParameter( "open_user_id", userId );
		}
		
		if( currencyCode != null )
		{
			// Revenue is recorded only when a currency code is given; every event method here
			// passes null, so their 0.0f revenue is never sent.
			adjustEvent.setRevenue( revenueValue, currencyCode );
		}
		
		Adjust.trackEvent( adjustEvent );
	}

	////////////////////////////////////////////////////
	// AdIdなどをゲーム側から取得するメソッド

	// 広告追跡IDを取得する
	public static string getAdjustId()
	{
		string id = string.Empty;
		id = Adjust.getAdid ();
		
		return id;
	}

	// Android広告追跡IDを取得する
	// GooglePlayStoreの利用規定を守っていないと、これ自体が失敗して空文字が返ります
	// Access to Google Ad Id can not be run on UI thread.
	// (これが出ている場合のゲーム側の対応も必要になります)
	public static System.Collections.IEnumerator getGpsAdId( Action<string> callback )
	{
		// Adjustプラグインに用意されているメソッドがJavaで、
		// 結果が後に返ってくる＆コールバックを使うという
		// 特殊な作りになっているので、さらにC#のコールバックで対応するサンプルです

		string id = null;

		// Java側のメソッドを呼び出して結果を得ます
		Adjust.getGoogleAdId( delegate( string googleAdId ) {
			// The delegate runs later, so id stays null until it fires, and the WaitWhile below
			// polls each frame until then.
			id = googleAdId;
		});
		
		// 結果が返ってくるまで待ち続けます
		yield return new WaitWhile( () => id == null );

		// The coroutine reaches this line only once id is non-null, so an empty string returned on
		// failure still ends the wait and is passed on.
		callback( id );

		yield break;
	}

	// Android端末ID（AndroidId)を取得する
	public static string getAndroidId()
	{
		string androidId = string.Empty;

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer != null ? unityPlayer.GetStatic<AndroidJavaObject>("currentActivity") : null;
		AndroidJavaObject contentResolver = currentActivity != null ? currentActivity.Call<AndroidJavaObject>("getContentResolver") : null;
		AndroidJavaClass settingsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
		// Returns an empty string when the activity or content resolver lookup yields null;
		// otherwise it reads Settings.Secure "android_id" through the activity's content resolver.
		androidId = settingsSecure != null && contentResolver != null ? settingsSecure.CallStatic<string>("getString", contentResolver, "android_id") : string.Empty;

		return androidId;
	}

	// iOS端末ID（IDFA)を取得する
	public static string getIdfa()
	{
		string id = string.Empty;
		id = Adjust.getIdfa ();
		
		return id;
	}

	/// <summary>
	/// Idfv 
	/// </summary>
	/// <returns>The idfv.</returns>
	public static string getIdfv()
	{
		string id = string.Empty;
		id = IdfvPlugin.Instance.GetIdfv ();
		
		return id;
	}
}
