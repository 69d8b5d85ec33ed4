// Stand-in for the native web-view plug-in (WebView component): a page "loads" at once (url-changed,
// then progress 100; "WebView: <url>" is logged) and nothing is shown; "javascript:" addresses run no
// script, so no page ever sends the game a message.
using System;
using UnityEngine;

public class WebView : MonoBehaviour
{
	public Action<string> OnUrlChanged;
	public Action<int> OnProgressChanged;
	public Action OnReceivedError;

	public bool Visible { get; set; }

	/// <summary>handler would receive the page's messages (Unity.call); no script runs here.</summary>
	public void Init(Action<string> handler)
	{
	}

	/// <summary>Nothing is shown, so margins change nothing.</summary>
	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void LoadUrl(string url)
	{
		if (url.StartsWith("javascript:"))
		{
			return;
		}
		Debug.Log("WebView: " + url);
		if (OnUrlChanged != null)
		{
			OnUrlChanged(url);
		}
		if (OnProgressChanged != null)
		{
			OnProgressChanged(100);
		}
	}

	/// <summary>Pages load at once, so nothing is ever loading.</summary>
	public void StopLoading()
	{
	}
}
