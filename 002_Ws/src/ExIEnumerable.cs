/*
 * Shuffles a sequence lazily by sorting on a new Guid per element, so every enumeration reorders
 * again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;

public static class ExIEnumerable
{
	/// <summary>
	/// 列挙の要素をシャッフル.
	/// </summary>
	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> collection)
	{
		return collection.OrderBy(i => Guid.NewGuid());
	}
}
