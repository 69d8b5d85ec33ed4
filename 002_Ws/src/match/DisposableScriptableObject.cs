using System;
using UnityEngine;

namespace match
{
	/// <summary>
	/// Dispose で破棄できる ScriptableObject.
	/// </summary>
	internal class DisposableScriptableObject : ScriptableObject, IDisposable
	{
		public void Dispose()
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}
