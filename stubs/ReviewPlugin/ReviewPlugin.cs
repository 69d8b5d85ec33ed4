// Stand-in for the native store-review plug-in (ReviewPlugin): it opens the store page of the app,
// the Google Play one off iOS, through Application.OpenURL.
using UnityEngine;

public class ReviewPlugin
{
	private static ReviewPlugin s_instance;

	public static ReviewPlugin Instance
	{
		get { return s_instance ?? (s_instance = new ReviewPlugin()); }
	}

	public void Review(string appleUrl, string googleUrl)
	{
		Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? appleUrl : googleUrl);
	}
}
