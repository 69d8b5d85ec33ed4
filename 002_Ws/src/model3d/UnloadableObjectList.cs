/*
 * Collects loaded assets and unloads them all in one Dispose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace model3d
{
	/// <summary>読んだアセットの一覧. Dispose でまとめて解放する</summary>
	internal class UnloadableObjectList : IDisposable
	{
		private List<UnityEngine.Object> m_objects = new List<UnityEngine.Object>();

		public void Add(UnityEngine.Object obj)
		{
			m_objects.Add(obj);
		}

		public void Dispose()
		{
			foreach (UnityEngine.Object obj in m_objects)
			{
				if (obj != null)
				{
					Resources.UnloadAsset(obj);
				}
			}
			// Null entries are skipped, and clearing the list afterwards makes a second Dispose do
			// nothing.
			m_objects.Clear();
		}
	}
}
