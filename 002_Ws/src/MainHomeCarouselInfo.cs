using UnityEngine;

/// <summary>
/// バナーのカルーセル表示(ページ位置の点). 表示中のバナーの点だけ BannerPageScrollRect が点ける.
/// </summary>
public class MainHomeCarouselInfo : MonoBehaviour {

	public GameObject _objCarouselOn = null;
}
