/*
 * Process-wide cache of objects keyed by asset path and partitioned by tag. SetTag maps an exact
 * path, or a folder ending in '/', to a tag, and each tag gets its own Cache, created on first use
 * with size 0. Register and Get resolve a path's tag, checking the exact file first and then the
 * nearest tagged parent folder. Untagged paths are ignored, and Get returns null for them. A Cache
 * stores nothing until SetMaxSize gives it a positive size, which enables LRU eviction. The first
 * successful registration hooks model3d.Util.OnReset, which drops the instance and clears its
 * tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.Remoting;
using System.Linq;

namespace resident_man
{
	/// <summary>
	/// レジデントリソースマネージャ
	/// </summary>
	sealed class ResidentResourceMan : IDisposable
	{
		private static ResidentResourceMan		g_instance;
		private bool							m_destroyerInitialized;
		private Dictionary<string, Cache>		m_caches = new Dictionary<string, Cache>();
		private Dictionary<string, string>		m_fileTags = new Dictionary<string, string>();
		private Dictionary<string, string>		m_dirTags = new Dictionary<string, string>();

		private ResidentResourceMan ()
		{
		}

		/// <summary>
		/// Creates the singleton lazily. After a reset, the next call builds a fresh, empty
		/// instance.
		/// </summary>
		private static ResidentResourceMan getInstance ()
		{
			var instance = g_instance;
			if (instance == null) {
				instance = new ResidentResourceMan ();
				g_instance = instance;
			}
			return instance;
		}

		public void Dispose ()
		{
			m_caches.Clear ();
			m_dirTags.Clear ();
			m_fileTags.Clear ();
		}

		public static void TouchResource (string path)
		{
			getInstance ().touchResource (path);
		}

		/// <summary>
		/// Touching is a lookup whose only effect is moving the path to the most recent LRU
		/// position.
		/// </summary>
		void touchResource (string path)
		{
			getResource (path);
		}

		public static void RegisterResource (string path, object obj)
		{
			getInstance ().registerResource (path, obj);
		}

		void registerResource (string path, object obj)
		{
			// Paths with no file or folder tag are dropped silently.
			var tag = getTag (path);
			if (tag == null) {
				// 登録する物理DBを探せなかったので放棄
				return;
			}
			var cache = getCache (tag);
			cache.RegisterResource (path, obj);

			// The reset hook is installed only on the first successful registration. SetTag and
			// SetMaxSize never install it.
			initDestroyer ();
		}

		public static object GetResource (string path)
		{
			return getInstance ().getResource (path);
		}
	
		object getResource (string path)
		{
			var tag = getTag (path);
			if (tag == null) {
				// 検索する物理DBを探せなかったので放棄
				return null;
			}
			var cache = getCache (tag);
			return cache.GetResource (path);
		}

		public static void SetMaxSize (string tag, int count)
		{
			getInstance ().setMaxSize (tag, count);
		}

		void setMaxSize (string tag, int count)
		{
			if (tag == null) {
				return;
			}
			if (count < 0) {
				throw new Exception ();
			}

			// Creates the tag's cache if needed, so a size can be set before any path is tagged.
			var cache = getCache (tag);
			cache.SetMaxSize (count);
		}

		public static void SetTag (string path, string tag)
		{
			getInstance ().setTag (path, tag);
		}

		void setTag (string path, string tag)
		{
			if (string.IsNullOrEmpty (path)) {
				return;
			}
			if (string.IsNullOrEmpty (tag)) {
				return;
			}

			// '/'で終わる場合はディレクトリ名と見なす。
			if (path [path.Length - 1] != '/') {
				// For example, "a/b/" becomes a folder tag, while "a/b/c.png" becomes a file tag.
				m_fileTags [path] = tag;
			} else {
				m_dirTags [path] = tag;
			}
		}

		string getTag (string path)
		{
			if (string.IsNullOrEmpty (path)) {
				return null;
			}

			// 個別指定優先
			string ret;
			// An exact file tag takes precedence over any folder tag.
			if (m_fileTags.TryGetValue (path, out ret)) {
				return ret;
			}

			// ディレクトリ指定を探す
			for (;;) {
				if (path.Length < 2) {
					return null;
				}
				// The search starts at Length-2 so a trailing '/' is skipped. For example,
				// "A/b/c.png" tries "A/b/" and then "A/". On the next step no earlier '/' is
				// found, so the result is null.
				var slash = path.LastIndexOf ('/', path.Length - 2);
				if (slash < 0) {
					return null;
				}

				path = path.Substring (0, slash + 1);
				if (m_dirTags.TryGetValue (path, out ret)) {
					return ret;
				}
			}
		}

		private Cache getCache (string tag)
		{
			Cache cache;
			if (m_caches.TryGetValue (tag, out cache)) {
				return cache;
			}
			cache = new Cache ();
			m_caches [tag] = cache;

			return cache;
		}

		void initDestroyer ()
		{
			if (m_destroyerInitialized) {
				return;
			}
			m_destroyerInitialized = true;

			// The lambda clears this instance's dictionaries after g_instance is nulled.
			model3d.Util.OnReset += () => {
				g_instance = null;
				Dispose ();
			};
		}

		[System.Diagnostics.Conditional ("MODEL3D_ENABLE_LOG")]
		static void LOG (string format, params object[] args)
		{
		}

		[System.Diagnostics.Conditional ("DEBUG")]
		static void ERROR (string format, params object[] args)
		{
		}

		[System.Diagnostics.Conditional ("DEBUG")]
		static void WARNING (string format, params object[] args)
		{
		}

		/// <summary>
		/// キャッシュ
		/// </summary>
		class Cache
		{
			/// <summary>
			/// A value of 0 stores nothing, a positive value is the LRU capacity, and a negative
			/// value means unbounded.
			/// </summary>
			private int					m_maxSize;
			const int					DefaultMaxSize = 0;
			private Dictionary<string, object>	m_db = new Dictionary<string, object> ();
			/// <summary>
			/// Recency order of stored paths, with index 0 the least recent. Only the first
			/// m_db.Count slots are live.
			/// </summary>
			string[]					m_lru = new string[0];	// Least Recently Used

			public Cache ()
			{
			}

			// リサイズする
			public void SetMaxSize (int count)
			{
				// Growing reallocates the array to exactly count slots and keeps the existing
				// order.
				if (m_maxSize == count) {
					return;
				}

				// 今のサイズよりも大きい場合はバッファを拡張する
				if (m_lru.Length < count) {
					var buf = new string[count];
					m_lru.CopyTo (buf, 0);	// NOTE: これで長さ0でも問題ない
					m_lru = buf;

					m_maxSize = count;

				} else {

					// 今のサイズを通り抜けて縮退する場合はその分だけ解放する
					var oldCount = m_db.Count;
					// Shrinking evicts the entries from slot count onward, and the array keeps its
					// length. For example, 5 entries shrunk to 3 removes slots 3 and 4.
					for (var i = count; i < oldCount; i ++) {
						m_db.Remove (m_lru [i]);
						m_lru [i] = null;
					}

					m_maxSize = count;
				}
			}

			public void RegisterResource (string path, object obj)
			{

				// Unbounded mode stores or replaces the entry without touching the LRU list.
				if (m_maxSize < 0) {
					// 無制限キャッシュ
					m_db [path] = obj;

				} else {

					// 使わない場所の場合はゼロ
					if (m_maxSize == 0) {
						// A size of 0 discards every registration.
						return;
					}

					// 違う
					if (!m_db.ContainsKey (path)) {

						// 一杯の場合は古いのをはずす
						if (m_db.Count >= m_maxSize) {
							// 先頭要素を取り除く
							m_db.Remove (m_lru [0]);

							// シフトする
							Array.Copy (m_lru, 1, m_lru, 0, m_db.Count);
						}

					} else {
						/// LRUリストから除去する
						var i = Array.IndexOf (m_lru, path, 0, m_db.Count);
						// Re-registering a path removes it from its LRU slot and from the
						// dictionary, so it is added again at the tail with the new object.
						if (i >= 0) {
							Array.Copy (m_lru, i + 1, m_lru, i, m_db.Count - (i + 1));
							m_db.Remove (path);
						}
					}

					// 末尾に要素を追加する
					m_lru [m_db.Count] = path;
					// The tail slot written just before this is m_db.Count, taken after any
					// eviction or removal. For example, a full cache of size 3 drops slot 0,
					// shifts the other two down and writes the new path to slot 2.
					m_db [path] = obj;
				}
			}

			public object GetResource (string path)
			{
				// A size-0 cache always misses.
				if (m_maxSize == 0) {
					return null;
				}

				object obj;
				if (!m_db.TryGetValue (path, out obj)) {
					return null;
				}

				// In LRU mode a hit moves the path to the tail; in unbounded mode the object is
				// returned directly.
				if (m_maxSize > 0) {
					/// LRUリストから除去する
					var i = Array.IndexOf (m_lru, path, 0, m_db.Count);
					// A path present in the dictionary but missing from the live LRU range is
					// reported as a miss.
					if (i < 0) {
						/// 見つからなかった
						return null;
					}
					Array.Copy (m_lru, i + 1, m_lru, i, m_db.Count - (i + 1));

					// 末尾に移る
					m_lru [m_db.Count - 1] = path;
				}
				return obj;
			}

			[System.Diagnostics.Conditional ("DEBUG")]
			void dumpLRU ()
			{
			}
		}
	}
}
