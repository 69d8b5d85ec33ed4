/*
 * Turns this object into a button that opens a UnityApplilink recommend ad and shows an unread
 * count on a badge. Start wires up the click handler and hides the badge. The ad name stored by
 * OnCurrentAdStart selects which ad a click opens, while OnCurrentAdVisible enables the button and
 * OnCurrentAdUnreadCount updates the badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class IchioshiButton : MonoBehaviour {

  private string adName;
  private GameObject imgBadge = null;
  private GameObject textIchioshi = null;

  private void Start() {

    Transform _imgBadge = transform.FindChild("ImgBadge");
    imgBadge = _imgBadge != null ? _imgBadge.gameObject : null;
    // Text is looked up under ImgBadge, so that badge child has to exist.
    Transform _textIchioshi = _imgBadge.FindChild("Text");
    textIchioshi = _textIchioshi != null ? _textIchioshi.gameObject : null;
    this.setText(0);

    gameObject.GetComponent<Button>().onClick.AddListener(() => {
        // iOSだとネットつながっててもエラーで弾かれるみたいなので原因特定できるまでアプリ固有の判定処理はやめておく
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            string key = "WEBPAGE_ERROR__CLI_POPUP";
            Ws.DialogManager.Instance.ShowDialog(Ws.MasterData.String[key.GetHashCode()].Value, Ws.DialogManager.TemplateType.OkOnly, string.Empty, null, 999, 0, Ws.DialogManager.SizeType.Default, null, null, null, null, null);
            return;
        }

	UnityApplilink.Recommend ad = UnityApplilink.GetAd<UnityApplilink.Recommend> (adName);	
	// Nothing opens when GetAd returns null for the stored name.
	if (ad != null) {
	  UnityApplilink.Open (ad);
	}
      }
    );
  }
  
  private void OnCurrentAdStart(string name) {
    // アプリシェアリンク.広告の表示が生成された時

    // 基本情報設定
    adName = name;
    
    string uuid = Ws.UserSaveData.LoadPlayerId();
    if (!string.IsNullOrEmpty(uuid)) { UnityApplilink.SetUserId(uuid); }
  }
  
  private void OnCurrentAdVisible(bool isVisible) {
    // アプリシェアリンク.広告の表示・非表示を切り替える時

    gameObject.GetComponent<Button>().enabled = isVisible;
  }

  private void OnCurrentAdUnreadCount(int unreadCount) {
    // アプリシェアリンク.バッジの通知数増減時
    this.setText(unreadCount);
  }

  private void setText(int num) {
    if(this.imgBadge != null && this.textIchioshi != null) {
      // Zero hides the badge image and clears the text; any other count, including a negative one,
      // is shown as a number.
      if(num == 0) {
        this.imgBadge.GetComponent<Image>().enabled = false;
        this.textIchioshi.GetComponent<Text>().text = string.Empty;
      } else {
        this.imgBadge.GetComponent<Image>().enabled = true;
        this.textIchioshi.GetComponent<Text>().text = num.ToString();
      }
    }
  }
}
