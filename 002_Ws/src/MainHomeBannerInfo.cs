using UnityEngine;

/// <summary>
/// Holds the carousel info that BannerPageScrollRect toggles for each banner.
/// </summary>
public class MainHomeBannerInfo : MonoBehaviour {
	
	public MainHomeCarouselInfo _objMainHomeCarouselInfo = null;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
