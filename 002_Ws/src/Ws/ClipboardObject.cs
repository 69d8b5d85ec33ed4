/*
 * Puts text on the system clipboard through Unity's shared copy buffer; init and destroy do
 * nothing.
 */
using UnityEngine;

namespace Ws
{
	/// <summary>
	/// クリップボードへの書き込み.
	/// </summary>
	public class ClipboardObject
	{
		public void init()
		{
		}

		public void setClipboard( string text )
		{
			GUIUtility.systemCopyBuffer = text;
		}

		public void destroy()
		{
		}
	}
}
