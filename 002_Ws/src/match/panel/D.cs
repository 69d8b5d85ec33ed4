/*
 * Thin wrappers that send panel log and error messages to Unity's Debug console.
 */
using UnityEngine;

namespace match.panel
{
	/// <summary>パネルのログ</summary>
	internal static class D
	{
		public static void LOG(string message)
		{
			Debug.Log(message);
		}

		public static void ERROR(string message)
		{
			Debug.LogError(message);
		}
	}
}
