// Stand-in for the native callback plug-in (CallbackPlugin): it hands the game the JSON messages
// that other plug-ins send it ({"function":..., "return":..., "result":...}); here the local
// notification stand-in sends one when a notification comes due.
using System.Text;
using UnityEngine;

public class CallbackPlugin
{
	public delegate void iOSCallback(string json);

	private static CallbackPlugin s_instance;

	private iOSCallback m_callback;

	public static CallbackPlugin Instance
	{
		get { return s_instance ?? (s_instance = new CallbackPlugin()); }
	}

	public void Init(GameObject receiver, iOSCallback callback)
	{
		m_callback = callback;
	}

	internal void Send(string function, long returnValue, string result)
	{
		if (m_callback != null)
		{
			m_callback(string.Format("{{\"function\":{0},\"return\":{1},\"result\":{2}}}", quote(function), returnValue, quote(result)));
		}
	}

	private static string quote(string s)
	{
		var sb = new StringBuilder("\"");
		foreach (char c in s ?? string.Empty)
		{
			if (c == '"' || c == '\\') { sb.Append('\\').Append(c); }
			else if (c < ' ') { sb.AppendFormat("\\u{0:x4}", (int)c); }
			else { sb.Append(c); }
		}
		return sb.Append('"').ToString();
	}
}
