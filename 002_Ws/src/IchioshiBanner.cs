/*
 * Places an advertising banner from the UnityApplilink plugin over the area of this object's
 * RectTransform. It converts the UI layout into top-left screen pixels scaled against a
 * 1280-pixel-tall reference. ShowAd, HideAd and ShowHideAd set a shared show flag, and
 * OnAdLoadFinished then measures the rect through getPosition and asks the plugin to open the
 * area. The plugin answers through LoadFinishedCallback, which records the visibility that
 * showState returns. The show flag, the measured rect and the visibility are static, so all
 * instances share them.
 */
using UnityEngine;
using UnityEngine.UI;

public class IchioshiBanner : MonoBehaviour {
	private static RectTransform adTrans = null;
  private static bool ShowBanner = false;
	private static IchioshiBanner ichioshiInstance = null;
  private static string adName;

	private bool isInitializeStarted = false;

	private int width = 300;
  private int height = 100;

  private int left;
	private int top;
  private static bool showIchioshi = false;

  public static IchioshiBanner Instance {
    get {
      if(ichioshiInstance == null) {
        // Created on first access and kept across scene loads; only the object created here is
        // stored in the instance field.
        ichioshiInstance = new GameObject("IchioshiBannerInstance").AddComponent<IchioshiBanner>();
        DontDestroyOnLoad(ichioshiInstance.gameObject);
      }
			return ichioshiInstance;
    }
  }

	private void Start() {
	}

  public static bool showState()
  {
    return showIchioshi;
  }
  
  private void OnCurrentAdStart(string name) {
    // アプリシェアリンク.広告の表示が生成された時
    // 基本情報設定
    adName = name;

    // The saved player id is passed to the plugin only when it is non-empty.
    string uuid = Ws.UserSaveData.LoadPlayerId();
    if (!string.IsNullOrEmpty(uuid)) { UnityApplilink.SetUserId(uuid); }
    Transform btn = this.transform.FindChild("Button");
    if(btn != null) {
      Destroy(btn.gameObject);
    }
  }

  private void OnCurrentAdVisible(bool isVisible) {
    // アプリシェアリンク.広告の表示・非表示を切り替える時
    showIchioshi = isVisible;
  }

  private void OnAdLoadFinished() {

		// adTrans is static, so the first instance that has a RectTransform fixes the measured
		// rect for every later call.
		if (adTrans == null && gameObject.GetComponent<RectTransform>() != null) {
			adTrans = gameObject.GetComponent<RectTransform>();
		}
		if (adTrans == null) {
			return; // UnityのAdTransformが始まっていなかった もう一度呼ぶ
		}

    // Returns while a request is already in flight or while the banner is not wanted;
    // LoadFinishedCallback and HideAd clear the in-flight flag so that a later call can open the
    // area again.
    if (isInitializeStarted || !ShowBanner) { return; } isInitializeStarted = true;

    // バナー表示位置と表示サイズを取得
		Vector2 size = adTrans.rect.size;
		Vector3 pos = this.getPosition();
    left = (int)pos.x;
    top = (int)pos.y;
    width = (int)size.x; 
    height = (int)size.y;

    // 解像度を720x1280で調整
    float changeScreenScale = (float)Screen.height / 1280f;
    width = (int)(width * changeScreenScale);
    height = (int)(height * changeScreenScale);
    int w = width;
    int h = height;
    // w and h end up as the space left to the right of and below the banner, and these values, not
    // width and height, are passed to the plugin.
    w = Screen.width - left - width;
    h = Screen.height - top - height;

    // アプリシェアリンク.バナーの表示
    var ad = UnityApplilink.GetAd<UnityApplilink.Recommend>(adName);
    // The plugin reports back by calling the method named LoadFinishedCallback on the object with
    // this name, so renaming either one stops the callback from arriving.
    UnityApplilinkPlugin.OpenRecommendAdArea(ad.adModel, ad.adLocation, left, top, w, h, UnityApplilinkPlugin.AdVerticalAlign.BOTTOM, gameObject.name, "LoadFinishedCallback");
  }

  private void LoadFinishedCallback(string result) {
    // アプリシェアリンク.バナー表示時の処理
    if (result == "opened") {
      OnCurrentAdVisible(true);
    } else {
      // Any result other than opened clears the in-flight flag, so the next ShowAd tries to open
      // the area again.
      OnCurrentAdVisible(false);
      isInitializeStarted = false;
    }
  }

  private void OnDestroy() {
    UnityApplilinkPlugin.CloseRecommendAdArea();
  }

  /// <summary>
  /// Converts the anchored position into the rect's top-left corner in screen pixels, measured
  /// downward from the top, and needs adTrans to be set. For example, a 300x100 rect with anchors
  /// and pivot at (0.5, 0.5) on a 720x1280 screen gets x = 360 - 150 = 210 and y = -640 + 50 =
  /// -590, which flips to 590.
  /// </summary>
  Vector3 getPosition() {
    
    Vector2 orgPivot = new Vector2(0, 1); // 左上
    Vector2 anchorMax = adTrans.anchorMax;
    Vector2 anchorMin = adTrans.anchorMin;
    Vector2 pivot = adTrans.pivot;

    Vector3 size = adTrans.rect.size;
    Vector3 pos = adTrans.anchoredPosition;

    // 解像度をデフォルト720x1280で調整
    float changeScreenScale = (float)Screen.height / 1280f;
    size.x *= changeScreenScale;

    // Anchors other than the top-left corner move the origin from the anchor point to the top-left
    // of the screen.
    if (anchorMin != orgPivot) {
      pos.x += Screen.width * anchorMin.x;
      pos.y -= Screen.height * (1 - anchorMin.y);
    }

    if (anchorMin == orgPivot && anchorMax.y != orgPivot.y) {
      pos.y -= Screen.height * (1 - anchorMax.y);
    }

    // Shifts the point from the pivot to the rect's top-left corner.
    if (pivot != orgPivot) {

      if(pivot.x != 0) {
        float pivotDiffX = 0 - pivot.x;
        pos.x += size.x * pivotDiffX;
      }

      if(pivot.y != 1) {
        float pivotDiffY = 1 - pivot.y;
        pos.y += size.y * pivotDiffY;
      }
    }

    // UI座標系は上方向プラス、広告の座標系は上方向マイナスのため、-1を掛ける。
    pos.y *= -1;

    // 解像度をデフォルト720x1280で調整
    pos.y *= changeScreenScale; 

    return pos;
  }

  /// <summary>
  /// Hiding also clears the in-flight flag, so the next show reopens the area.
  /// </summary>
  public void ShowHideAd() {
    // 広告の表示・非表示切り替え
    if (ShowBanner) {
      ShowBanner = false;
      isInitializeStarted = false;
      UnityApplilinkPlugin.CloseRecommendAdArea();
    } else {
      ShowBanner = true;
      OnAdLoadFinished();
    }
  }

  public void ShowAd() {
    // 広告の表示
    ShowBanner = true;
    OnAdLoadFinished();
  }

  public void HideAd() {
    // 広告の非表示
    ShowBanner = false;
    isInitializeStarted = false;
    UnityApplilinkPlugin.CloseRecommendAdArea();
  }

  private void OnApplicationPause(bool paused) {
    // On resuming from the background the banner is closed, and it must be shown again explicitly.
    if (!paused) {
      // バックグラウンドから復帰したらバナー非表示
      HideAd();
    }
  }
}
