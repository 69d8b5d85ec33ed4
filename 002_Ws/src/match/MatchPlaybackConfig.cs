/*
 * Stores playback settings as strings in the inherited m_db map, keyed by slash-separated paths.
 * Typed Set overloads write the value's ToString text and the Get overloads parse it back,
 * returning the caller's notDefinedValue when the key is absent. Each accessor has a params form
 * that joins path segments with "/" and forwards to the single-string form, so both spellings
 * reach the same entry.
 */
using UnityEngine;
using Ws;


namespace match
{
    /// <summary>
    /// 試合再生の動的なデータを格納したクラス.
    /// </summary>
    [CreateAssetMenu(fileName = "new - PlaybackConfig", menuName = "Wscs/Match/試合再生の設定")]
    class MatchPlaybackConfig : KeyValueStore<string, string>
    {

        #region アクセサ

        /// <summary>
        /// Example: {"match", "option", "EnableSE"} becomes "match/option/EnableSE"; a single
        /// segment comes back unchanged.
        /// </summary>
        string key(string[] path) { return string.Join("/", path); }
        public void Set(bool value, string path)
        {
            // bool.ToString writes "True" or "False", which bool.Parse in GetBool reads back; a
            // later Set on the same path replaces the earlier value.
            m_db[path] = value.ToString();
        }
        public void Set(int value, string path)
        {
            m_db[path] = value.ToString();
        }
        public void Set(float value, string path)
        {
            m_db[path] = value.ToString();
        }
        public void Set(string value, string path)
        {
            m_db[path] = value;
        }

        /// <summary>
        /// A call with a single string argument binds to the non-params overload above, so this
        /// form is reached with zero or several segments.
        /// </summary>
        public void Set(bool value, params string[] path)
        {
            Set(value, key(path));
        }
        public void Set(int value, params string[] path)
        {
            Set(value, key(path));
        }
        public void Set(float value, params string[] path)
        {
            Set(value, key(path));
        }
        public void Set(string value, params string[] path)
        {
            Set(value, key(path));
        }

        public bool IsDefined(string path)
        {
            return m_db.ContainsKey(path);
        }
        public bool IsDefined(params string[] path)
        {
            return IsDefined(key(path));
        }

        public bool GetBool(bool notDefinedValue, string path)
        {
            string result;
            if (m_db.TryGetValue(path, out result))
            {
                // Parsing happens on every read and is not cached; text that is not a boolean
                // makes bool.Parse throw FormatException rather than fall back to notDefinedValue.
                return bool.Parse(result);
            }
            return notDefinedValue;
        }

        public bool GetBool(bool notDefinedValue, params string[] path)
        {
            return GetBool(notDefinedValue, key(path));
        }

        public int GetInt(int notDefinedValue, string path)
        {
            string result;
            if (m_db.TryGetValue(path, out result))
            {
                return int.Parse(result);
            }
            return notDefinedValue;
        }

        public int GetInt(int notDefinedValue, params string[] path)
        {
            return GetInt(notDefinedValue, key(path));
        }

        public float GetFloat(float notDefinedValue, string path)
        {
            string result;
            if (m_db.TryGetValue(path, out result))
            {
                // float.ToString and float.Parse both use the current culture, so a stored value
                // reads back as written only under a culture with the same number format.
                return float.Parse(result);
            }
            return notDefinedValue;
        }

        public float GetFloat(float notDefinedValue, params string[] path)
        {
            return GetFloat(notDefinedValue, key(path));
        }

        public string GetString(string notDefinedValue, string path)
        {
            string result;
            if (m_db.TryGetValue(path, out result))
            {
                return result;
            }
            return notDefinedValue;
        }

        public string GetString(string notDefinedValue, params string[] path)
        {
            return GetString(notDefinedValue, key(path));
        }


        #endregion アクセサ
    }
}
