/*
 * Shows web pages inside the game as a popup overlay and removes them again. Static entry points
 * build URLs with a session, language and time-zone query and store the requested Mode in the
 * shared static CurrentMode. They then find or instantiate the manager prefab and call Init, Load
 * or LoadLocalHtml, and OpenDialog on it, in that order. Init finds or creates a separate
 * WebViewObject that holds the native WebView component and the background tap button. Both
 * objects are located by their "(Clone)" names, so at most one of each is expected. CloseDialog
 * hides the view and destroys both objects, after which IsWebViewOpen returns false again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// WebVeiwのマネージャ。
/// 
/// 以下仕様。
/// WebVeiwを開くための処理をここに書かなければいけないので、
/// WebVeiwをWindowクラスやManagerクラスに持たせるのは無し。
/// (唯一拡張できそうなのはLoadLocalHtmlくらい？)
/// 
/// アタッチ先は請求あるUI素材クラス。
/// 
/// 生成/破棄の仕様として、WebVeiwManagerをインスタンス化するとき
/// WebVeiwManagerのInitメソッドも呼び出される。
/// 
/// できるだけ外をいじらないようにしているため参照系が向こう側にあるので
/// 情報の受け渡しができないのがネック。(今回の場合OSViewerWindowとか)
/// 
/// </summary>
public class WebViewManager : PopupBase
{
    /// <summary>
    /// Only some values change behaviour in the code here. Download keeps the background tap and
    /// the back key from closing the view, and it hides the tap area. Commercial, Official and
    /// TitleSupport make the Mode overload of OpenWebView hand off to the system browser instead of
    /// building a view.
    /// </summary>
    public enum Mode
    {
        Normal,
        Application,    // 申込 Keeparive無し
        Payment,        // 課金 Keeparive無し
        Settlement,     // 課金 Keeparive、初期カーソル位置無し
        Commercial,     // 特定商取引法
        Osl,            // OSライセンス條文
        Ads,            // 広告
        Help,           // 操作ガイド
        Support,        // サポート
        TitleSupport,   // タイトル画面サポート
        Official,       // 公式サイト
        SupportModel,   // お問い合わせ追加オプション
        Download,
    };
    /// <summary>
    /// Native view component, found on or added to the WebViewObject during Init; SetMargins, Load
    /// and the dialog methods call it, so Init must run first.
    /// </summary>
    WebView webViewObject;
    /// <summary>
    /// The WebViewObject instance itself, assigned in Init and destroyed again from OnDestroy and
    /// CloseDialog.
    /// </summary>
    GameObject webViewObjectObj;
    Rect rect;
    /// <summary>
    /// Static so that the value set by the static open calls carries into Init, OpenDialog,
    /// CloseDialog and OnBackKeyRecieved on the instance; the latest open call wins.
    /// </summary>
    public static WebViewManager.Mode CurrentMode;
    /// <summary>
    /// Key whose hash code indexes MasterData.String for the offline error message in
    /// OpenWebViewWcSite.
    /// </summary>
    public const string ErrorDialogMsgKey = "WEBPAGE_ERROR__CLI_POPUP";

    /// <summary>
    /// The four default margins are in the 720x1280 base layout units that SetMargins converts to
    /// screen pixels.
    /// </summary>
    static int baseMerginLeft = 35; //setMarigns(0,0,0,0)の時のデフォルトマージン
    static int baseMerginTop = 136;
    static int baseMerginRight = 35;
    static int baseMerginBottom = 126;
    /// <summary>
    /// Filled by CreateQuery with the session id, the language value as an integer, and the
    /// whole-hour UTC offset.
    /// </summary>
    const string queryStringTemplate = "ssid={0}&lang={1}&tz_offset={2}";

    /// <summary>
    /// Webページを閉じる閉じる
    /// HtmlのボタンからUnityへのコールバックのみ
    /// </summary>
    public static void OnClose() {
        // Unity gives an instantiated prefab copy a "(Clone)" suffix, so this finds the manager
        // created by OpenWebView; when none is open the call does nothing.
        GameObject managerObj = GameObject.Find("WebViewManager(Clone)");
        if(managerObj == null) {
            return;
        }
        managerObj.GetComponent<WebViewManager>().CloseDialog();
    }

    public static bool IsWebViewOpen() {
        // Open means a manager object exists, which holds from OpenWebView until CloseDialog
        // destroys it.
        GameObject obj = GameObject.Find("WebViewManager(Clone)");
        return obj == null ? false : true;
    }

    /// <summary>
    /// URlにスキーマを含んでいるかどうかを判断します
    /// 含んでいる場合はtrue
    /// 含んでいない場合はfalseを返します
    /// </summary>
    public static bool IsSchemeUri(string url) {
        System.Uri uri;
        if (System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)) {
            return !string.IsNullOrEmpty(uri.Scheme);
        }
        return false;
    }

    /// <summary>
    /// ネットワークからのリクエストに対して基本になるクエリを生成する。基本のクエリは【必要に応じ追加】する
    /// </summary>
    public static string CreateQuery(params string[] addQuerys) {
        // Only the Hours part of the UTC offset is used, so a zone at UTC+05:30 sends tz_offset=5,
        // and a zone behind UTC sends a negative number.
        string query = string.Format(queryStringTemplate,
                Garvetra.WT.WebApi.WTClientConfig.SessionID,              // "ssid={0}"
                (int)Ws.LocalSaveData.LoadLanguage(),                   // "lang={1}"
                TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours); // "tz_offset={2}"

        // Extra pairs arrive already formatted, e.g. "page=2" and "id=7", and are appended as
        // "&page=2&id=7" with no escaping; null or no extras leave the base query as it is.
        if (addQuerys != null && addQuerys.Length > 0) {
            query += "&" + string.Join("&", addQuerys);
        }
        return query;
    }

    public static string ConnectQuery(string url, string query) {
        return string.IsNullOrEmpty(query) ? url : url + (url.IndexOf('?') == -1 ? "?" : "&") + query;
    }

    public static string CreateUrl(string relativeUrl, params string[] addQuerys) {
        string query = CreateQuery(addQuerys);
        // relativeUrl must not be null; only one leading slash is removed, so "/news/top" and
        // "news/top" both end up as Site + "/news/top".
        if(relativeUrl.StartsWith("/")) {
            //相対パス
            //先頭の「/」を除く処理　Site起点なので戻る階層を指定する場合は「../」を頭につける
            relativeUrl = relativeUrl.Substring(1);
        }

        // いつものようにサーバーと非同期処理で繋がってた場合 fetch_server_config で取得したurlが使えるが
        // 今回の scriptnotice / scriptnews/html の場合はそれより前に取れなければいけないので、localから引っ張る
        string site = Ws.Net.ServerUrl.Site;
        return ConnectQuery(site + "/" + relativeUrl, query);
    }

    public static void OpenWebViewWcSite(string relativeUrl, bool ichioshi = false, params string[] addQuerys) {
        // With no network reachability at all, the page is never opened; an OK-only dialog shows
        // the error text and the method returns.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The message is read from MasterData.String by the hash code of ErrorDialogMsgKey, so
            // the string master must be loaded before this path runs.
            SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                msg         : Ws.MasterData.String[ErrorDialogMsgKey.GetHashCode()].Value,
                type        : Ws.DialogManager.TemplateType.OkOnly,
                title       : "",
                callback    : null,
                layer       : 999,
                index       : 0,
                sizeType    : Ws.DialogManager.SizeType.Default,
                buttonTexts : null,
                icon        : null,
                option      : null,
                exRoot      : null,
                callbackAnswer : null
                );
            return;
        }
        // Site pages always open in Normal mode as a remote load; only the ichioshi flag and the
        // extra query pairs pass through.
        string url = CreateUrl(relativeUrl, addQuerys);
        OpenWebView(url, false, null, null, WebViewManager.Mode.Normal, ichioshi);
    }

    public static void OpenWebView(string url = "", bool is_local = false, Action openCompleteCallback = null, Action<string> msgHandler = null, WebViewManager.Mode _mode = WebViewManager.Mode.Normal, bool ichioshi = false) {
        // CurrentMode is stored before Init runs, because Init and OpenDialog read it to decide
        // whether the background tap closes the view.
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        // モード記憶
        CurrentMode = _mode;

        // An already open manager is reused rather than duplicated, and Init then rebinds it for
        // the new page.
        var managerObj = GameObject.Find("WebViewManager(Clone)");

        if(managerObj == null) {
            // The prefab is loaded from Resources and placed under the Overlap canvas's
            // WebViewTarget child when both exist; otherwise it stays at the scene root.
            var obj = Resources.Load("WebViewManager", typeof(GameObject)) as GameObject;
            managerObj = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            var canvas = SingletonMonoBehaviour<Ws.CanvasManager>.Instance
                .GetCanvas(Ws.CanvasManager.CANVAS_ID.Overlap);
            if(canvas != null){
                Transform target = canvas.transform.FindChild("WebViewTarget");
                if(target != null){
                    // Passing false keeps the prefab's local layout instead of preserving its
                    // world position under the new parent.
                    managerObj.GetComponent<RectTransform>().SetParent(target, false);
                }
            }
        }

        var manager = managerObj.GetComponent<WebViewManager>();
        if(manager != null){
            manager.Init(msgHandler, ichioshi);
        }else{
            Debug.LogError("[prefab] WebViewManager script is missing.");
        }

        // Download mode applies the base margins with stretch off once more, right after Init.
        if (CurrentMode == Mode.Download) {
            managerObj.GetComponent<WebViewManager>().SetMargins(baseMerginLeft, baseMerginTop, baseMerginRight, baseMerginBottom, false);
        }

        //開く
        if (is_local) {
            managerObj.GetComponent<WebViewManager>().LoadLocalHtml(url);
        }else{
            managerObj.GetComponent<WebViewManager>().Load(url);
        }

        // The view is shown only after the URL has been requested, so it becomes visible with
        // loading already started.
        managerObj.GetComponent<WebViewManager>().OpenDialog();
        
        // Runs synchronously right after OpenDialog, so it signals that the popup is shown, not
        // that the page has finished loading.
        if(openCompleteCallback != null) {
            openCompleteCallback();
        }
    }

    /// <summary>
    /// まだブラウザ起動のみ
    /// </summary>
    public static void OpenWebView(WebViewManager.Mode mode = Mode.Normal, Action openCompleteCallback = null, Action<string> msgHandler = null) {
        string url = "";
        bool is_local = false;
        
        CurrentMode = mode;

        // These three modes leave the app through Application.OpenURL and return before any
        // manager or WebViewObject is created, so IsWebViewOpen stays false for them.
        if((CurrentMode == Mode.Commercial) ||
            (CurrentMode == Mode.Official) ||
            (CurrentMode == Mode.TitleSupport)) {
            Application.OpenURL(url);
            return;
        }

        // Every other mode goes through the main overload as a remote load, without the ichioshi
        // banner.
        OpenWebView(url, is_local, openCompleteCallback, msgHandler, CurrentMode);
    }

    /// <summary>
    /// webview インスタンス化
    /// </summary>
    public static void OpenNormalWebView(string url = "", bool is_local = false, Action openCompleteCallback = null, Action<string> msgHandler = null) {
        // モード記憶(ノーマル)
        CurrentMode = Mode.Normal;

        // Same path as the main overload but always in Normal mode, so the background tap and the
        // back key can close the view.
        OpenWebView(url, is_local, openCompleteCallback, msgHandler, CurrentMode);
    }

    void OnDestroy() {
        // Destroying the manager also destroys the WebViewObject, so the view does not outlive a
        // manager that is removed by something other than CloseDialog.
        Destroy(webViewObjectObj);
    }

    /// <summary>
    /// デリゲート メッセージハンドラ
    /// </summary>
    public void Init(Action<string> callback = null, bool ichioshi = false) {

        // The view object is looked up by its clone name first, so repeated Init calls on a reused
        // manager bind to the same WebViewObject and its WebView component.
        GameObject webViewObjectObj1 = GameObject.Find("WebViewObject(Clone)");

        if(webViewObjectObj1 == null) {
            var Obj = Resources.Load("WebViewObject", typeof(GameObject)) as GameObject;
            webViewObjectObj1 = GameObject.Instantiate(Obj, Vector3.zero, Quaternion.identity) as GameObject;

            var Canvas = SingletonMonoBehaviour<Ws.CanvasManager>.Instance
                .GetCanvas(Ws.CanvasManager.CANVAS_ID.Overlap);
            if (Canvas != null)
            {
                Transform Target = Canvas.transform.FindChild("WebViewTarget");
                if (Target != null)
                {
                    webViewObjectObj1.GetComponent<RectTransform>().SetParent(Target, false);
                }
            }
        }

        // Kept in the field so the tap-area methods, OpenDialog and OnDestroy can reach it later.
        webViewObjectObj = webViewObjectObj1;

        // WebView clears its buttons because it will unregister the ones set method before
        webViewObjectObj.transform.FindChild("ImageBgTapArea").GetComponent<Button>().onClick.RemoveAllListeners();
        // Shifts the object 100 units toward negative z from its current local position.
        webViewObjectObj.transform.localPosition -= Vector3.forward * 100;

        if (ichioshi)
        {
            // The banner shown here is hidden in CloseDialog when the WebViewObject is destroyed.
            IchioshiBanner.Instance.ShowAd();
        }

        // ダウンロードページなら背景のボタンを反応させない
        switch(CurrentMode){
            // In Download mode the tap area gets no listener after the clear above, so tapping
            // outside the page does nothing; OpenDialog also hides the area in this mode.
            case Mode.Download:
                break;
            default:
                // 背面をクリックしたら、WebViewを閉じられるようにする
                webViewObjectObj.transform.FindChild("ImageBgTapArea").GetComponent<Button>().onClick.AddListener(CloseDialog);
                break;
        }
        

        // コールバックを指定していない場合、デフォのメッセージ解析を設定
        if(callback == null) {
            // When no handler is given, messages from the page are parsed by defaultHandleMessage
            // on this instance.
            callback = defaultHandleMessage;
        }

        // コンポが無ければ追加
        webViewObject = webViewObjectObj1.GetComponent<WebView>();
        // The prefab may lack the component, so one is added on first use and reused after that.
        if(webViewObject == null) {
            webViewObject = webViewObjectObj1.AddComponent<WebView>();
        }

        // Registers the message handler with the WebView; with the default handler, page messages
        // such as "SePlay,name" reach defaultHandleMessage.
        webViewObject.Init(callback);
        webViewObject.OnUrlChanged = (string url) => {
        };

        webViewObject.OnProgressChanged = (int progress) => {
        };

        webViewObject.OnReceivedError = () => {
        };

        // マージン設定。未設定だと全面表示
        SetMargins(baseMerginLeft, baseMerginTop, baseMerginRight, baseMerginBottom, false);
    }

    /// <summary>
    /// The back key closes the view like a background tap, except in Download mode, where it is
    /// ignored.
    /// </summary>
    public override void OnBackKeyRecieved() {
        // ダウンロードではなければ後ろのキーを受け付ける
        if (CurrentMode != Mode.Download) {
            CloseDialog();
        }
    }

    /// <summary>
    /// ## 独自実装 ##
    /// WebViewのマージンを設定する
    /// </summary>
    public void SetMargins(int left, int top, int right, int bottom, bool stretch = true) {

        // Margins are worked out in a 720x1280 base. With top 136 and bottom 126, the free height
        // is 1280-136-126 = 1018. With an aspect scale of 0.9, the unused part is 1018-916.2 =
        // 101.8, truncated to 101. Half of that, 50, moves top to 186 and bottom to 76, and bottom
        // then gains the full 101, ending at 177. On a 1920-pixel-tall screen, scale_h is 1.5,
        // giving pixel margins of 279 top and 265 bottom.
        float baseWidth = 720f;
        float baseHeight = 1280f;

        // nativeWebView化で追加した機能
        // aspectscaleを取得
        float aspectScale = AspectManager.getScale();

        // 1:1で画面サイズがイマイチだったので、ネイティブ表示を再現するように修正

        // 余白にベースサイズ(1280)を引いた残りの領域を算出
        float surplus = baseHeight - top - bottom;  
        // 現在のaspectで表示されている見た目上サイズを算出
        float showSize = surplus - (surplus * aspectScale);
        // int化して余白を再設定
        int resultSize = (int)(showSize);
        // 余白を半分にして上下に入れる
        top += resultSize / 2;
        // Integer halving drops an odd unit: 101 splits as 50 and 50 here.
        bottom -= resultSize / 2;

        // aspectを維持して少しでも3DSじみた見た目に。
        // 端末よりネイティブデバイスが余分に描画されているので
        // 縦横の比率を見て新たに加算してあげないと
        // 意図した場所に配置できない。
        float scale_h = (float)Screen.height / baseHeight;
        float scale_w = (float)Screen.width / baseWidth;

        // 縦へ加算
        float margin_top = top * scale_h;
        // Only the vertical margins are converted here; the horizontal ones are converted in the
        // non-stretch branch below, so with stretch true, left and right reach the WebView exactly
        // as passed.
        float margin_bottom =   bottom * scale_h;

        // 右下からマージンを取っているみたい
        bottom += resultSize;
        // Together, top and bottom gain resultSize (50 plus 51 in the example), so the view height
        // becomes 1280-186-177 = 917 base units, about surplus times aspectScale.
        margin_bottom  = bottom * scale_h;

        // ここからwebview本体に直接適用
        if (webViewObject != null)
        {
            // 引き伸ばししたくないならwebView側のサイズも操作する
            if (!stretch)
            {
                /*
                基準サイズの黒枠内サイズに対し実余白の割合を算出し
                webviewサイズを実際の余白分＋実割合から逆算して小さくしてやる
                */

                // 実サイズと基準サイズの比率算出
                float window_rate = baseHeight / Screen.height;
                // 黒枠内サイズの算出
                float inner_window_width = baseWidth - left - right;

                //余白の隣接した方の幅に合わせて縮めるとした場合の、余白と画面の比率
                float lastRate = (float)left / (left + right);
                // webview側で本来の大きさよりも拡大されている分を算出
                float last_wv_width = Screen.width * window_rate - (inner_window_width * aspectScale);
                // 左の余白部分を除いた上で余白と大きさの比率で必要なサイズを算出
                left = (int)(last_wv_width * lastRate);
                // 右の余白がどれだけ基準サイズの黒枠にはみ出ているかを算出
                // left + rightが0(デフォルト時)の場合はwebview全体が指定矩形内にフィットする
                right = (int)(last_wv_width - left);

                // ちゃんと算出したサイズに縮小されるように端末換算で調整
                left = (int)(left * scale_h);
                // Example with the default left and right of 35 on a 1080x1920 screen and aspect
                // scale 0.9: window_rate is 1280/1920, the inner width is 650 and lastRate is 0.5.
                // last_wv_width is 720-585 = 135, split as left 67 and right 68, which scale_h of
                // 1.5 turns into 100 and 102 pixels.
                right = (int)(right * scale_h);
            }

            // モバイルブラウザの部分へ適用
            //                      left  top  right    bottom
            webViewObject.SetMargins(left, (int)margin_top, (int)right, (int)margin_bottom);
        }
    }


    /// <summary>
    /// デフォルトのメッセージ解析
    /// </summary>
    public void defaultHandleMessage(string msg) {
        // 「,」で分けた時の配列の0番目があるらしいので、
        // それを条件分岐に使用しています
        string[] strArray = msg.Split(new Char[] { ',' });
        switch(strArray[0]) {
            // Unity側での処理
            default:
                break;

            case "":
                // 空のキー
                break;
            case "SePlay":
                // サウンド
                // ex..SePlay,sys_serch"
                if(strArray.Length > 1 && strArray[1] != null) {
                    // The second field is the sound name, so "SePlay,sys_serch" plays sys_serch; a
                    // message with no second field plays nothing.
                    USnd.AudioManager.Play(strArray[1].ToString());
                }
                break;

            case "Browser":
                // デフォルトブラウザで開く
                // ex..Browser,"url"
                if(strArray.Length > 1 && strArray[1] != null) {
                    // Opens the second field in the device's default browser, outside the WebView.
                    Application.OpenURL(strArray[1].ToString());
                }
                break;

            case "ClipCopy":
                break;

            case "ReviewPopup":
                break;

            case "ReviewUrl":
                break;
        }
    }

    /// <summary>
    /// webview読み込み
    /// </summary>
    public void Load(string url = "")
    {
        switch (Application.platform) {
            case RuntimePlatform.Android:
                webViewObject.LoadUrl(url);
                // ページの解析が完了したかどうかを見れない。ロード終わると自動で呼ばれる
                webViewObject.LoadUrl("javascript:window.addEventListener('load', function() {" +   
                "   Unity.call('loaded');" +
                "}, false);");
                break;
            // On macOS and iOS nothing is requested here.
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
                break;
            // Any other platform, for example the editor on Windows, hands the URL to the system
            // browser instead of the view.
            default:
                Application.OpenURL(url);   // 指定したuriを開く(ブラウザが起動)
                setDummyText(url);          // 代用テキストをはる
                break;
            }
    }
    /// <summary>
    /// webview読み込み
    /// </summary>
    public void LoadLocalHtml(string url = "")
    {
        switch (Application.platform) {
            case RuntimePlatform.Android:
                webViewObject.LoadUrl("file:///android_asset/" + url);
                webViewObject.LoadUrl("javascript:window.addEventListener('load', function() {" +
                "   Unity.call('loaded');" +
                "}, false);");
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                // Outside Android and the Apple platforms, no browser is started for local pages;
                // only setDummyText is called.
                setDummyText(url);      // 代用テキストをはる
                break;
            }
    }

    /// <summary>
    /// 代用テキストをはる
    /// </summary>
    void setDummyText(string url){
    }

    /// <summary>
    /// UI素材クラスからスムース起動できるようにボタン無効を見せるタイミングは後ろで
    /// </summary>
    public void HideBgTapArea()
    {
        // Both tap-area methods use the object set in Init and find the child by the name
        // "ImageBgTapArea", so Init must have run.
        webViewObjectObj.transform.FindChild("ImageBgTapArea").gameObject.SetActive(false);
    }

    public void ShowBgTapArea()
    {
        webViewObjectObj.transform.FindChild("ImageBgTapArea").gameObject.SetActive(true);
    }

    /// <summary>
    /// WebVeiwの表示。ダイアログ開いてURL起動
    /// </summary>
    public void OpenDialog()
    {
        // Download mode hides the tap area entirely, matching Init leaving it without a close
        // listener.
        switch(CurrentMode)
        {
            case Mode.Download:
                HideBgTapArea();
                break;
            default:
                break;
        }
        // The object is activated on every platform, but the native view is made visible only on
        // the four platforms listed below.
        webViewObjectObj.SetActive(true);

        switch (Application.platform) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
		    case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // webview表示
                webViewObject.Visible = true;
                break;
            default:
            break;
        }
    }

    /// <summary>
    /// WebVeiwを閉じる
    /// </summary>
    public void CloseDialog() {
 
        // Loading is stopped before the view is hidden, on the same four platforms that OpenDialog
        // makes it visible on.
        switch (Application.platform) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
		    case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // webview・モザイク閉じる
                if(webViewObject != null)
                {
                    webViewObject.StopLoading();
                    webViewObject.Visible = false;
                }
                break;
            default:
            break;
        }

        switch (CurrentMode) {
            case Mode.Commercial:   // 特商法
            case Mode.Osl:          // OSL
            case Mode.Official:     // 公式
            default:
                break;
            case Mode.Help:
                break;
            case Mode.Support:
                break;
        }
        // The cancel sound plays on every close, including a close triggered from the page through
        // OnClose.
        USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);

        //WebViewManagerを削除して存在しないようにする
        GameObject managerObj = GameObject.Find("WebViewManager(Clone)");
        // Both objects are found by name rather than through fields. Unity's Destroy takes effect
        // at the end of the frame, not immediately.
        if(managerObj != null)
        {
            Destroy(managerObj);
        }
        GameObject webViewObj = GameObject.Find("WebViewObject(Clone)");
        if(webViewObj != null)
        {
            Destroy(webViewObj);
            // The banner is hidden only when a WebViewObject was found, pairing with ShowAd in
            // Init.
            IchioshiBanner.Instance.HideAd();
        }
    }
}
