/*
 * Thin wrapper that lets UI events open a site URL in the web view and close it.
 */
using UnityEngine;

public class WebViewAction : MonoBehaviour {
	public void Show(string url){
		WebViewManager.OpenWebViewWcSite(url, false, new string[0]);
	}

	public void Close(){
		WebViewManager.OnClose();
	}
}
