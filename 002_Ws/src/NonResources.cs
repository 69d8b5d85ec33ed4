/*
 * Static loader facade. Load<T> logs an error and returns null for any path, and the non-generic
 * overloads forward to the generic ones. LoadAll<T> walks every file under a directory recursively
 * and keeps only non-null results, so with this Load it returns an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public static class NonResources
{
	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		Debug.LogError("NonResources.Load is UnityEditor only.");
		return (T)null;
	}

	public static UnityEngine.Object Load(string path)
	{
		return Load<UnityEngine.Object>(path);
	}

	public static List<T> LoadAll<T>(string directoryPath) where T : UnityEngine.Object
	{
		List<T> list = new List<T>();
		string[] files = Directory.GetFiles(directoryPath, "*", SearchOption.AllDirectories);
		foreach(string path in files)
		{
			T loadedAsset = Load<T>(path);
			if(loadedAsset != null)
			{
				list.Add(loadedAsset);
			}
		}

		return list;
	}

	public static List<UnityEngine.Object> LoadAll(string directoryPath)
	{
		return LoadAll<UnityEngine.Object>(directoryPath);
	}
}
