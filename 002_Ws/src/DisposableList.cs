/*
 * A list that, when disposed, disposes every non-null item and then empties itself.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 破棄時に要素を全て破棄するリスト.
/// </summary>
public class DisposableList<T> : List<T>, IDisposable where T : IDisposable
{
	public void Dispose()
	{
		foreach (T item in this)
		{
			if (item != null)
			{
				item.Dispose();
			}
		}
		Clear();
	}
}
