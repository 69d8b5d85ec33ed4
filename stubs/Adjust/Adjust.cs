// Stand-in for the Adjust SDK (namespace com.adjust.sdk; the first commit holds AdjustEnvironment):
// there is no attribution service here, so tracked events are only logged and every device id
// (adid, Google advertising id, IDFA) is empty.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		private readonly string m_eventToken;
		private readonly Dictionary<string, string> m_callbackParameters = new Dictionary<string, string>();
		private double? m_revenue;
		private string m_currency;

		public AdjustEvent(string eventToken)
		{
			m_eventToken = eventToken;
		}

		public void addCallbackParameter(string key, string value)
		{
			m_callbackParameters[key] = value;
		}

		public void setRevenue(double amount, string currency)
		{
			m_revenue = amount;
			m_currency = currency;
		}

		public override string ToString()
		{
			var parameters = new List<string>();
			foreach (var p in m_callbackParameters)
			{
				parameters.Add(p.Key + "=" + p.Value);
			}
			return m_eventToken + (m_revenue.HasValue ? " revenue " + m_revenue + " " + m_currency : string.Empty)
				+ " [" + string.Join(", ", parameters.ToArray()) + "]";
		}
	}

	public class Adjust : MonoBehaviour
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			Debug.Log("Adjust event: " + adjustEvent);
		}

		public static string getAdid()
		{
			return string.Empty;
		}

		public static void getGoogleAdId(Action<string> onDeviceIdsRead)
		{
			onDeviceIdsRead(string.Empty);
		}

		public static string getIdfa()
		{
			return string.Empty;
		}
	}
}
