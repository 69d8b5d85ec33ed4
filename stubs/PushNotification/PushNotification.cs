// Stand-in for the native push-notification plug-in (PushNotification): there is no push service,
// so registration gives no token; local notifications are scheduled in game time, and one that
// comes due while the game runs is handed to the game through CallbackPlugin ("Push").
using System.Collections.Generic;
using UnityEngine;

public class PushNotification : MonoBehaviour
{
	private class LocalPush
	{
		public int Id;
		public float Due;
		public string Message;
	}

	private static PushNotification s_instance;

	private readonly List<LocalPush> m_scheduled = new List<LocalPush>();
	private bool m_debugMode;
	private bool m_seOn;
	private bool m_vibOn;

	public static PushNotification Instance
	{
		get
		{
			if (s_instance == null)
			{
				var go = new GameObject("PushNotification");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<PushNotification>();
			}
			return s_instance;
		}
	}

	public void SetDebugMode(bool debugMode) { m_debugMode = debugMode; }

	public void SetSeOn(bool on) { m_seOn = on; }

	public void SetVibOn(bool on) { m_vibOn = on; }

	/// <summary>Registration with the push service: there is none to answer.</summary>
	public void Register(string senderId)
	{
		if (m_debugMode)
		{
			Debug.Log("PushNotification: no push service to register sender " + senderId + " with");
		}
	}

	/// <summary>Messages come through CallbackPlugin, not to this object.</summary>
	public void SetGameObject(GameObject receiver)
	{
	}

	/// <summary>Notifications need no permission here, so there is nothing to ask.</summary>
	public void ShowDialog()
	{
	}

	public string GetRegistrationId()
	{
		return string.Empty;
	}

	public void LocalPushRegist(int id, int sec, string ticker, string title, string message)
	{
		LocalPushRemove(id);
		m_scheduled.Add(new LocalPush { Id = id, Due = Time.time + sec, Message = message });
		if (m_debugMode)
		{
			Debug.LogFormat("PushNotification: [{0}] in {1}s: {2} / {3} / {4} (se {5}, vibration {6})", id, sec, ticker, title, message, m_seOn, m_vibOn);
		}
	}

	public void LocalPushRemove(int id)
	{
		m_scheduled.RemoveAll(p => p.Id == id);
	}

	void Update()
	{
		foreach (LocalPush push in m_scheduled.FindAll(p => p.Due <= Time.time))
		{
			m_scheduled.Remove(push);
			CallbackPlugin.Instance.Send("Push", 0, push.Message);
		}
	}
}
