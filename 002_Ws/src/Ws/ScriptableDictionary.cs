using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ws
{
	/// <summary>
	/// 定義型辞書（Inspector上で編集可・シリアライズ対応・プレハブ保存可）
	/// IDictionaryインターフェースはないので、インターフェースを利用する処理には渡せない
	/// </summary>
	[System.Serializable]
	public class ScriptableDictionary <TKey , TValue> : ISerializationCallbackReceiver , IEnumerable <KeyValuePair<TKey,TValue>>
	{
		/// <summary>管理用辞書</summary>
		protected Dictionary <TKey, TValue> dic = new Dictionary <TKey,TValue>();
		/// <summary>キー一覧</summary>
		public Dictionary<TKey,TValue>.KeyCollection Keys { get { return dic.Keys; } }
		/// <summary>内容一覧</summary>
		public Dictionary<TKey,TValue>.ValueCollection Values { get { return dic.Values; } }
		/// <summary>インデクサ</summary>
		public TValue this[TKey key] { get { return dic[key]; } set { dic[key] = value; } }
		
		/// <summary>シリアライズ用キー</summary>
		[SerializeField] private List <TKey> keys = new List<TKey>();
		/// <summary>シリアライズ用値</summary>
		[SerializeField] private List <TValue> values = new List<TValue>();
		
		
		/// <summary>シリアライズ前処理（辞書→キー＆値）</summary>
		public void OnBeforeSerialize ()
		{
			// Unity calls this before writing the object, so the two lists are rebuilt from the
			// dictionary each time; keys and values are enumerated in the same order, so index i
			// pairs them.
			keys = new List <TKey>(dic.Keys);
			values = new List <TValue>(dic.Values);
		}
		
		/// <summary>デシリアライズ後処理（キー＆値→辞書）</summary>
		public void OnAfterDeserialize ()
		{
			// Clearing first keeps entries from an earlier deserialization from surviving into the
			// new state.
			dic.Clear();
			// Counts only keys; a values list shorter than keys throws, and a duplicate key in the
			// lists is skipped so the first entry for that key is kept.
			for (int i = 0; i < keys.Count; i++)
			{
				if (dic.ContainsKey (keys[i])) continue;
				dic.Add (keys[i], values[i]);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((System.Collections.IEnumerable)dic).GetEnumerator();
		}
		
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// Dictionary's struct enumerator is boxed here to satisfy the generic interface.
			return (IEnumerator<KeyValuePair<TKey, TValue>>)dic.GetEnumerator();
		}
		
		/// キーが存在するかどうか
		public bool ContainsKey(TKey key)
		{
			return dic.ContainsKey(key);
		}
		
		/// 値が存在するかどうか
		public bool ContainsValue(TValue value)
		{
			return dic.ContainsValue(value);
		}

		/// 要素数
		public int Count
		{
			get { return dic.Count; }
		}
		/// <summary>存在チェック、および値取得</summary>
		/// <param name="key">キー</param>
		/// <param name="value">値</param>
		/// <returns>存在したらtrue</returns>
		public bool TryGetValue(TKey key, out TValue value)
		{
			return dic.TryGetValue(key, out value);
		}
	}
}
