/*
 * Wraps a Dictionary and exposes only its reading members, so holders can look up, count and
 * enumerate entries but cannot add, remove or replace them. The dictionary is kept by reference,
 * so changes made through the original remain visible here.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ws
{
    //--------------------------------------------------------------------------
    // ディクショナリの中身を書き換えられないようにする
    public class ReadOnlyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> {
        IDictionary<TKey, TValue> _dict;
        public ReadOnlyDictionary( Dictionary<TKey, TValue> dict ) {
            _dict = dict;
        }
        // キー名指定によるアクセス手段を残す
        public TValue this[ TKey key ] {
            // A missing key throws KeyNotFoundException, as on Dictionary; TryGetValue or
            // ContainsKey avoid that.
            get { return _dict[ key ]; }
        }
        // Countは同じように参照できる
        public int Count {
            get { return _dict.Count; }
        }
        // Keysも参照だけなら不正な操作は無い
        public ICollection<TKey> Keys {
            get { return _dict.Keys; }
        }
        // Valuesも参照だけなら不正な操作は無い
        public ICollection<TValue> Values {
            get { return _dict.Values; }
        }
        // Containsは元々参照メソッドだから操作の不正化要素はない
        public bool Contains( KeyValuePair<TKey, TValue> item ) {
            return _dict.Contains( item );
        }
        // ContainsKeyは元々参照メソッドだから操作の不正化要素はない
        public bool ContainsKey( TKey key ) {
            return _dict.ContainsKey( key );
        }
        // GetEnumeratorは参照メソッドだから操作の不正化要素はない
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            return _dict.GetEnumerator();
        }
        // TryGetValueは元々参照メソッドだから操作の不正化要素はない
        public bool TryGetValue( TKey key, out TValue value ) {
            return _dict.TryGetValue( key, out value );
        }
        /// <summary>
        /// The non-generic enumerator is the same dictionary enumerator, so both foreach forms see
        /// the same pairs.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return _dict.GetEnumerator();
        }
    }
}
