/*
 * Logging facade keyed by string category names, used by managers such as AsBundleManager. Every
 * Info, Warning and Error overload has an empty body, so calls have no effect. GetCategorys
 * returns a new empty list, IsCategoryEnable returns false for any category, and SetCategoryEnable
 * does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ws
{
	public static class Log
	{
		/// <summary>
		/// Category names are plain strings, passed as the first argument of the category
		/// overloads.
		/// </summary>
		public static class Category
		{
			public readonly static string AssetBundleManager = "AssetBundleManager";
			public readonly static string SceneManager = "SceneManager";
			public readonly static string SceneSequence = "SceneSequence";
			public readonly static string PushManager = "PushManager";
			public readonly static string WorkData = "WorkData";
			public readonly static string WebApi = "WebApi";
			public readonly static string TextureLoader = "TextureLoader";
			public readonly static string CardList = "CardList";
			public readonly static string ElevenMatch = "ElevenMatch";
			public readonly static string Mission = "Mission";
			public readonly static string Gacha = "Gacha";
			public readonly static string QUARIRIA = "Quariria";
		}

		public static List<string> GetCategorys ()
		{
			return new List<string> ();
		}

		public static bool IsCategoryEnable (string category)
		{
			return false;
		}

		public static void SetCategoryEnable (string category, bool enable)
		{
		}

		public static void Info (string msg, UnityEngine.Object context = null)
		{
		}

		/// <summary>
		/// A call with two strings, such as Info(Category.WebApi, msg), binds to this overload
		/// rather than Info(msg, context), because a string cannot convert to UnityEngine.Object.
		/// </summary>
		public static void Info (string category, string msg, UnityEngine.Object context = null)
		{
		}

		public static void Warning (string msg, UnityEngine.Object context = null)
		{
		}

		public static void Warning (string category, string msg, UnityEngine.Object context = null)
		{
		}

		public static void Error (string msg, UnityEngine.Object context = null)
		{
		}

		public static void Error (string category, string msg, UnityEngine.Object context = null)
		{
		}
	}
}
