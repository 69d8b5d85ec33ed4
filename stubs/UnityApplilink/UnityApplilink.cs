// Stand-in for the Applilink ad SDK (UnityApplilink, UnityApplilinkPlugin): there is no ad network
// here, so no ad is known and an ad area never opens (the plug-in answers the caller's object
// "failed").
using UnityEngine;

public static class UnityApplilink
{
	public class Recommend
	{
		public string adModel;
		public string adLocation;
	}

	private static string s_userId;

	public static void SetUserId(string userId)
	{
		s_userId = userId;
	}

	/// <summary>The ad of that name, or null when none is known (always, without an ad network).</summary>
	public static T GetAd<T>(string adName) where T : class
	{
		return null;
	}

	public static void Open(Recommend ad)
	{
		Debug.LogWarning("UnityApplilink: no ad network to open " + ad.adModel + " for user " + s_userId);
	}
}

public static class UnityApplilinkPlugin
{
	public enum AdVerticalAlign
	{
		TOP,
		BOTTOM,
	}

	/// <summary>Answers callbackMethod on the object named callbackObject: "failed", as there is no ad to show.</summary>
	public static void OpenRecommendAdArea(string adModel, string adLocation, int left, int top, int right, int bottom,
		AdVerticalAlign align, string callbackObject, string callbackMethod)
	{
		GameObject receiver = GameObject.Find(callbackObject);
		if (receiver != null)
		{
			receiver.SendMessage(callbackMethod, "failed", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>No ad area is ever open, so there is nothing to close.</summary>
	public static void CloseRecommendAdArea()
	{
	}
}
