/*
 * Typed view over a dictionary whose keys are numeric ids in string form, each entry being a child
 * of type T. Child nodes are created on demand, attached with this node as parent and the id as
 * key, and cached by id. Enumeration walks the current keys and returns those cached nodes.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Ws.WorkData
{
    [System.Serializable]
    public class WorkNodeDic<T> : WorkNode, IEnumerable<T> where T : WorkNode, new()
    {
        /// <summary>
        /// Cache of child nodes by id; it holds only nodes, while the data stays in the tree.
        /// </summary>
        private Dictionary<ulong, T> childNodes = new Dictionary<ulong, T>();

        // キャッシュに無いか、_isDeleteがあれば要素を作成して返す
        public T this[ulong id]
        {
            get
            {
                // An absent id still yields a node, which reads the empty dictionary until data
                // for that id arrives; a cached node that reports deleted is replaced by a fresh
                // one.
                if (!childNodes.ContainsKey(id) || childNodes[id].IsDeleted()) {
                    T w = new T();
                    w.Init(this.rootDic, this, id.ToString());
                    this.childNodes[id] = w;
                    return w;
                }
                return childNodes[id];
            }
        }
        public T this[int id] {
            get {
                return this[(ulong)id];
            }
        }
        public T this[uint id] {
            get {
                return this[(ulong)id];
            }
        }

        // キーリストがほしい
        public List<ulong> GetKeys() {
            // Every key must parse as ulong, otherwise ulong.Parse throws FormatException.
            return this.Dic.Keys.ToList().ConvertAll(ulong.Parse);
        }        

        /// <summary>
        /// Builds a new list through the enumerator on each access.
        /// </summary>
        public List<T> Values { get { return this.ToList(); } }

        public WorkNodeDic() { }
        public WorkNodeDic(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        // 無駄にgeneric
        public class WorkNodeDicEnumerator<T1> : IEnumerator<T1> where T1 : WorkNode, new()
        {
            private IEnumerator<KeyValuePair<string, object>> enumerator;
            private WorkNodeDic<T1> workNodeDic;
            public WorkNodeDicEnumerator(WorkNodeDic<T1> workNodeDic)
            {
                this.workNodeDic = workNodeDic;
                this.enumerator = workNodeDic.getEnumerator();
            }

            public T1 Current
            {
                // Looks each child up through the indexer, so enumeration fills and reuses the
                // same cache.
                get { return this.workNodeDic[ulong.Parse(enumerator.Current.Key)]; }
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            public bool MoveNext()
            {
                return this.enumerator.MoveNext();
            }

            public void Reset()
            {
                this.enumerator.Reset();
            }

            public void Dispose()
            {
                this.enumerator.Dispose();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new WorkNodeDicEnumerator<T>(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

}
