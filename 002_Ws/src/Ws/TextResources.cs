/*
 * Looks up display text by key: the key's string hash code indexes MasterData.String, or
 * MasterData.PreString when useBundle is set. The existence checks and the getters hash the same
 * way, so a caller can test a key before fetching it. A null or empty key returns false or an
 * empty string before any lookup.
 */
using UnityEngine;


namespace Ws
{
	/// <summary>テキストアクセス用クラス</summary>
	public sealed class TextResources
	{
		/// <summary>テキストが存在するか</summary>
		/// <param name="key">キー</param>
		/// <param name="useBundle">バンドルデータを使用するか</param>
		/// <returns>存在したらtrueを返します</returns>
		public static bool IsExistKey(string key, bool useBundle = false)
		{
			//空文字があったらfalseを返す
			if (string.IsNullOrEmpty(key)) return false;
			
			//バンドルデータを使用する場合はバンドルを調べる
			if (useBundle) return IsExistBundleKey(key);
			//存在チェック
			int hashKey = key.GetHashCode();
			return MasterData.String.Exists(hashKey);
		}

		/// <summary>テキストが存在するか</summary>
		/// <param name="key">キー</param>
		/// <returns>存在したらtrueを返します</returns>
		public static bool IsExistBundleKey(string key)
		{
			//空文字があったらfalseを返す
			if (string.IsNullOrEmpty(key)) return false;
			//存在チェック
			int hashKey = key.GetHashCode();
			return MasterData.PreString.Exists(hashKey);
		}

		/// <summary>テキストを取得する</summary>
		/// <param name="key">キー</param>
		/// <param name="useBundle">バンドルデータを使用するか</param>
		/// <returns>テキストを返します</returns>
		public static string GetText(string key, bool useBundle = false)
		{
			//空文字があったらそのまま返す
			if (string.IsNullOrEmpty(key)) return string.Empty;
			
			//バンドルデータを使用する場合は
			if (useBundle) return GetBundleText(key);
			
			//取得するハッシュの初期化
			int hashKey = key.GetHashCode();
			
			string text = string.Empty;
			// Only the hash code reaches MasterData, so an entry is matched by hash alone; the
			// empty string assigned just above is always replaced here.
			text = MasterData.String[hashKey].Value;
			return text;
		}
		
		/// <summary>テキストを取得する</summary>
		/// <param name="key">キー</param>
		/// <returns>テキストを返します</returns>
		public static string GetBundleText(string key)
		{
			//空文字があったらそのまま返す
			if (string.IsNullOrEmpty(key)) return string.Empty;
			
			//システムデータから値を取得
			int hashKey = key.GetHashCode();
			return MasterData.PreString[hashKey].Value;
		}
	}
}
