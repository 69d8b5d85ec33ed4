/*
 * Keeps a dictionary inside a ScriptableObject and carries it through Unity serialization. Before
 * serializing, the keys and values are copied into two parallel arrays. After deserializing, the
 * dictionary is rebuilt from those arrays and the arrays are dropped. The indexer returns the
 * value type's default for a missing key instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match
{
	/// <summary>
	/// シンプルなKeyValueストア
	/// </summary>
	/// <typeparam name="Key">キー型</typeparam>
	/// <typeparam name="Value">値型</typeparam>
	class KeyValueStore<Key, Value> : DisposableScriptableObject, ISerializationCallbackReceiver
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected KeyValueStore()
		{
			m_db = new Dictionary<Key, Value>();
		}

		/// <summary>
		/// キー値から対応する値を取得する。
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>値。キーないとき、valueのデフォルト値が返る。</returns>
		public Value this[Key key]
		{
			get
			{
				Value value;
				if (m_db.TryGetValue(key, out value))
				{
					return value;
				}
				return default(Value);
			}
		}

		/// <summary>
		/// キーコレクションを取得する。
		/// </summary>
		public Dictionary<Key, Value>.KeyCollection Keys{get{ return m_db.Keys; }}

		/// <summary>
		/// シリアライズ前のコールバック
		/// </summary>
		public virtual void OnBeforeSerialize()
		{
			if (m_db != null)
			{
				// A dictionary's key and value collections list entries in matching order, so
				// index i of both arrays forms one pair.
				m_keys = new Key[m_db.Keys.Count];
				m_db.Keys.CopyTo(m_keys, 0);
				m_values = new Value[m_db.Values.Count];
				m_db.Values.CopyTo(m_values, 0);
			}
		}
		/// <summary>
		/// デシリアライズ後のコールバック
		/// </summary>
		public virtual void OnAfterDeserialize()
		{
			m_db = new Dictionary<Key, Value>();
			if (m_keys != null)
			{
				for(var i=0; i<m_keys.Length; i++)
				{
					// A repeated key overwrites the earlier pair instead of throwing, so the last
					// one wins.
					m_db[m_keys[i]] = m_values[i];
				}                                
			}
			// Clearing the arrays leaves the dictionary as the only copy until the next
			// serialization.
			m_keys = null;
			m_values = null;
		}

		/// <summary>キー・値ハッシュテーブル</summary>
		protected Dictionary<Key, Value> m_db;

		[SerializeField]
		private Key[] m_keys;
		[SerializeField]
		private Value[] m_values;
	}
}
