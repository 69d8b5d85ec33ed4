/*
 * Gives typed, lazy read access to master-data tables held in MasterData.Manager.Data. A
 * MasterBase subclass is a handle that holds a table name and a row id, and each of its properties
 * reads one column of that row on every call. MasterDataAccessor<T> keeps one handle per id,
 * building it with new T() and SetIdKey the first time that id is indexed. The enumerator walks
 * the table's row keys from Data and returns those cached handles, so repeated iteration yields
 * the same objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace Ws
{
    [Serializable]
    public abstract class MasterBase
    {
        protected string MsName;
        /// <summary>
        /// Zero marks the key as unset; SetIdKey accepts only the first non-zero id.
        /// </summary>
        protected int idKey = 0;

        public MasterBase() {}

        protected MasterBase(string msName) {
            MsName = msName;
        }

        public bool Exists() {
            return MasterData.Manager.Data.Exists(MsName, idKey);
        }

        public void SetIdKey(int id)
        {
            // Once a non-zero id is stored, later calls log an error and keep the old id; a call
            // with 0 leaves the key unset, so a later id still takes effect.
            if (idKey != 0) {
                Debug.LogError("idKey has already been set");
                return;
            }
            idKey = id;
        }

        /// <summary>
        /// カラム
        /// id(int)	ID
        /// </summary>
        public int Id => MasterData.Manager.Data.GetInt(MsName, idKey, "id");
    }

    /// <summary>
    /// マスターレコード情報リクエスト用Enumerator
    /// </summary>
    public class MasterDataAccessorEnumerator<T> : IEnumerator<T> where T : MasterBase, new()
    {
        private MasterDataAccessor<T> _accessor;
        private IEnumerator<KeyValuePair<int, List<string>>> _enumerator;

        public MasterDataAccessorEnumerator(MasterDataAccessor<T> accessor)
        {
            // Rows are enumerated under T's class name, while handles read columns under their
            // MsName; the shown subclasses set the two to the same string.
            _enumerator = MasterData.Manager.Data.GetEnumerator(typeof(T).Name);
            _accessor = accessor;
        }

        public T Current => _accessor[_enumerator.Current.Key];

        object IEnumerator.Current => Current;

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }

        public void Dispose()
        {
            _enumerator.Dispose();
        }
    }

    /// <summary>
    /// マスターレコード情報リクエストアクセス用クラス
    /// </summary>
    public class MasterDataAccessor<T> : IEnumerable<T> where T : MasterBase, new()
    {
        Dictionary<int, T> recordAccessors = new Dictionary<int, T>();

        private readonly string _name = typeof(T).Name;
        private readonly bool _isPre;

        public MasterDataAccessor() { }

        /// <summary>
        /// The cast is unchecked by default, so 4294967295u becomes -1.
        /// </summary>
        public T this[uint id] => this[(int) id];

        public T this[int id]
        {
            get
            {
                // The first access for an id builds and caches its handle without checking the
                // row, so a missing id still returns a handle; use Exists to check.
                if (!recordAccessors.ContainsKey(id))
                {
                    T val = new T();
                    val.SetIdKey(id);
                    recordAccessors[id] = val;
                }
                return recordAccessors[id];
            }
        }

        public bool Exists(uint id) => Exists((int)id);

        public bool Exists(int id)
        {
            return MasterData.Manager.Data.Exists(_name, id);
        }

        public bool IsLoaded() => MasterData.Manager.Data.Exists(_name);

        public List<int> GetKeys()
        {
            var keys = MasterData.Manager.Data.GetKeys(_name);
            // A null or empty key list is only logged, and is still returned to the caller.
            if (keys == null || keys.Count  <= 0)
            {
                Log.Error(typeof(T).Name + " GetKeys failed (0 count)");
            }
            return keys;
        }

        /// <summary>
        /// アクセス可能な列挙子を返す
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new MasterDataAccessorEnumerator<T>(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
