/*
 * Declares a serializable class that holds a private map from int keys to error dialog settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using Ws.WorkData;
using Ws.Framework;
using UnityEngine;

namespace Ws.Net
{
	#region "** WebApiErrorDialogData class. **"
	[System.Serializable]
	public class WebApiErrorDialogData
	{
		/// <summary>
		/// The constructor does not assign this field, so it starts out null.
		/// </summary>
		Dictionary<int, WebApiErrorDialogSetting> dic;

		public WebApiErrorDialogData()
		{
		}
	}

	#endregion
}
