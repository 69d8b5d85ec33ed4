/*
 * Base for typed read views over a tree of Dictionary<string, object> values as MiniJSON produces
 * them. A node stores only a root dictionary, an optional parent node and a key. It resolves its
 * own dictionary on every access by walking up the parent chain, so it always reflects the current
 * tree. Typed getters return a default when a key is absent and otherwise cast the stored object,
 * which for integers must be a boxed long. DeepCopy and Serialize work from the resolved
 * dictionary, and WorkNodeDic uses the protected enumerator to list children.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

namespace Ws.WorkData
{
    [System.Serializable]
    public class WorkNode
    {
        /// <summary>
        /// Shared by every node as the result for a missing or non-dictionary child, so lookups on
        /// an absent section find no keys instead of failing.
        /// </summary>
        protected static readonly System.Collections.Generic.Dictionary<string, object> emptyDic = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Resolves the parent's dictionary, or rootDic at the top, and then the entry under
        /// dicKey. For example, Option under User under the root reads root["User"]["Option"]; if
        /// "User" is missing, both User and Option get the empty dictionary.
        /// </summary>
        protected Dictionary<string, object> Dic
        {
            get
            {
                Dictionary<string, object> dic = parentNode != null ? parentNode.Dic : rootDic;
                // A null key means the node views its parent's or the root's dictionary itself.
                if (dicKey == null) return dic;

                if (!dic.ContainsKey(dicKey)) return emptyDic;

                Dictionary<string, object> d = dic[dicKey] as Dictionary<string, object>;
                if (d == null)
                {
                    // A present value that is not a dictionary is logged and treated as empty.
                    Log.Error(Log.Category.WorkData, "Key '"+ dicKey+ "' Value is not Dictionary<string, object>");
                    return emptyDic;
                }
                return d;
            }
        }

        /// <summary>
        /// Dic.Countを返すだけ
        /// </summary>
        public int Count { get { return Dic.Count; } }

        /// <summary>
        /// ルートdic（ワークの最上位データ）
        /// </summary>
        protected Dictionary<string, object> rootDic;
        protected WorkNode parentNode;
        protected string dicKey;

        public WorkNode()
        {
        }

        /// <summary>
        /// Takes the parent's root, so the child shares the same tree.
        /// </summary>
        public WorkNode(WorkNode parent, string dicKey)
        {
            this.Init(parent.rootDic, parent, dicKey);
        }

        public WorkNode(Dictionary<string, object> rootDic, string dicKey = null)
        {
            this.Init(rootDic, null, dicKey);
        }

        /// <summary>
        /// Lets nodes built through a parameterless constructor, as the new() constraint in
        /// WorkNodeDic and DeepCopy requires, be attached to a tree afterwards.
        /// </summary>
        public void Init(Dictionary<string, object> rootDic, WorkNode parent, string dicKey = null)
        {
            this.rootDic = rootDic;
            this.parentNode = parent;
            this.dicKey = dicKey;
        }

        /// <summary>
        /// Serializes this node's current dictionary and parses it back into a detached root, so
        /// the copy has no parent or key and later imports do not change it.
        /// </summary>
        public T DeepCopy<T>() where T : WorkNode, new()
        {
            var json = MiniJSON.Json.Serialize(this.Dic);
            var copyDic = MiniJSON.Json.Deserialize(json) as System.Collections.Generic.Dictionary<string, object>;
            var newOne = new T();
            newOne.Init(copyDic, null, null); // WorkNode初期化
            return newOne;
        }

        public string Serialize()
        {
            var json = MiniJSON.Json.Serialize(this.Dic);
            return json;
        }



        /// <summary>
        /// Numeric ids are stored as decimal string keys, so each overload checks key.ToString().
        /// </summary>
        public bool ContainsKey(ulong key)
        {
            return this.Dic.ContainsKey(key.ToString());
        }

        public bool ContainsKey(int key)
        {
            return this.Dic.ContainsKey(key.ToString());
        }

        public bool ContainsKey(uint key)
        {
            return this.Dic.ContainsKey(key.ToString());
        }

        /// <summary>
        /// Enumerates the raw key/value pairs of the current dictionary; WorkNodeDicEnumerator
        /// wraps this.
        /// </summary>
        protected IEnumerator<KeyValuePair<string, object>> getEnumerator()
        {
            return this.Dic.GetEnumerator();
        }

        /// <summary>
        /// KeyからDictionaryを取得
        /// </summary>
        /// <returns>値が見つかったらDictionaryを返す。見つからずnullableならnullを返す。</returns>
        protected Dictionary<string, object> GetDic(string key, bool nullable)
        {
            // Returns null only when the key is absent and nullable is true; otherwise an absent
            // key makes the indexer throw KeyNotFoundException, and a value that is not a
            // dictionary fails the cast.
            if (!this.Dic.ContainsKey(key) && nullable)
            {
                return null;
            }
            return (Dictionary<string, object>)this.Dic[key];
        }

        /// <summary>
        /// 削除されたワークか
        /// </summary>
        public bool IsDeleted()
        {
            // Same key as WorkData.DeleteFlagKey; true once the delete flag is present in the
            // node's current dictionary.
            return Dic.ContainsKey("_isDelete");
        }
        /// <summary>
        /// データがあるか
        /// </summary>
        /// <returns></returns>
        public bool Exists()
        {
            // Also false for an absent section, since Dic then yields the shared empty dictionary.
            return Dic.Count != 0;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            // A boxed long cannot be unboxed straight to int, so it is unboxed as long first; for
            // example a stored 5L gives 5, while a stored value of another type throws
            // InvalidCastException.
            return (int)((long)this.Dic[key]);
        }

        public uint GetUint(string key, uint defaultValue = 0)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            return (uint)((long)this.Dic[key]);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            return (bool)this.Dic[key];
        }

        public long GetLong(string key, long defaultValue = 0)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            return (long)this.Dic[key];
        }

        public ulong GetUlong(string key, ulong defaultValue = 0)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            // NOTE:
            // JsonはuintをサポートしないのでDeserializeで数値を定義すると"long"にマッピングされる。
            // よってここでは必ず"long"として取り出す必要がある。
            return (ulong)((long)this.Dic[key]);
        }

        /// <summary>
        /// 文字列を取得
        /// </summary>
        public string GetStr(string key, string defaultValue = null)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            // A key that is present with a null value returns null, not defaultValue.
            return (string)this.Dic[key];
        }

        /// <summary>
        /// 現状は必ずintで取れるので
        /// 引数にintで取得して変換する。
        /// </summary>
        public T GetEnum<T>(string key, T defaultValue = default(T))
        {
            if (!this.Dic.ContainsKey(key))
            {
                return defaultValue;
            }
            // The stored long is converted with Enum.ToObject, so a number with no matching member
            // still yields a value of T.
            return (T)System.Enum.ToObject(typeof(T), (long)this.Dic[key]);
        }

        public System.DateTime GetDateTime(string key)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return System.DateTime.MinValue;
            }
            // Parses the value's string form with DateTime.Parse, which uses the current culture.
            return System.DateTime.Parse(this.Dic[key].ToString());
        }

        public System.Collections.Generic.List<int> GetIntList(string key)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return null;
            }
            // An absent key gives null rather than an empty list.
            var list = (System.Collections.Generic.List<object>)this.Dic[key];
            // Elements are boxed long, so each is unboxed as long before narrowing to int.
            return list.Select(o => (int)((long)o)).ToList();
        }

        public System.Collections.Generic.List<T> GetList<T>(string key)
        {
            if (!this.Dic.ContainsKey(key))
            {
                return null;
            }
            // Cast<T> unboxes each element directly, so T must match the stored element type;
            // integer lists stored as long are read through GetIntList instead.
            var list = (System.Collections.Generic.List<object>)this.Dic[key];
            return list.Cast<T>().ToList();
        }

        /// <summary>
        /// debug用Log出力
        /// </summary>
        /// <param name="title">Title.</param>
        public void logDebug(string title = "")
        {
        }

        /// <summary>
        /// Appends each entry at the given indent, writing the text null for null values and
        /// recursing two spaces deeper into nested dictionaries, then returns the whole builder's
        /// text.
        /// </summary>
        private string logDebug(Dictionary<string, object> d, int offset, StringBuilder sb)
        {
            foreach (var i in d)
            {
                // もしnullなら文字型のnullと区別する
                if (i.Value == null)
                {
                    sb.AppendFormat("{0}{1} : {2}\r\n", new string(' ', offset), i.Key, "null");
                    continue;
                }
                if (i.Value.GetType() == typeof(System.Collections.Generic.Dictionary<string, object>))
                {
                    sb.AppendFormat("{0}{1} : \r\n", new string(' ', offset), i.Key);
                    this.logDebug(i.Value as System.Collections.Generic.Dictionary<string, object>, offset + 2, sb);
                    continue;
                }
                sb.AppendFormat("{0}{1} : {2}\r\n", new string(' ', offset), i.Key, i.Value.ToString());
            }
            return sb.ToString();
        }

    }
}
