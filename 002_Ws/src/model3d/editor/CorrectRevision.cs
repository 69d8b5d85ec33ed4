#if UNITY_EDITOR
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

namespace model3d.editor {
  [CreateAssetMenu(fileName="new - CorrectRevision", menuName="Wscs/Model3D/開発/補正バージョン")]
  class CorrectRevision : ScriptableObject, ISerializationCallbackReceiver {
    [SerializeField] string[] m_keys;
    [SerializeField] int[]    m_values;

    protected Dictionary<string, int> m_db;

    public CorrectRevision() {
      m_db = new Dictionary<string, int>();
    }

    public int this[string key] {
      get {
        int v;
        if(m_db.TryGetValue(key, out v)) {
          return v;
        }
        return 0;
      }
      set {
        m_db[key] = value;
      }
    }
    public Dictionary<string, int>.KeyCollection Keys { get { return m_db.Keys; } }

    public virtual void OnBeforeSerialize() {
      if(m_db != null) {
        m_keys = new string[m_db.Keys.Count];
        m_db.Keys.CopyTo(m_keys, 0);
        m_values = new int[m_db.Values.Count];
        m_db.Values.CopyTo(m_values, 0);
      }
    }
    public virtual void OnAfterDeserialize() {
      m_db = new Dictionary<string, int>();
      if( m_keys != null ) {
        for( int i = 0 ; i < m_keys.Length ; ++i ) {
          m_db[m_keys[i]] = m_values[i];
        }
      }
    }

    public static CorrectRevision LoadOrCreate(string path) {
      throw new System.Exception();
    }

    public static Dictionary<string, int> GetRevisions(string[] pathes) {
      var str = new System.Text.StringBuilder();
      foreach(var x in pathes) {
        if(str.Length > 0) {
          str.Append("\" \"");
        }
        str.Append(x);
      }
      Debug.LogFormat("check {0}", str.ToString());
      return GetRevisions(str.ToString());
    }

    public static Dictionary<string, int> GetRevisions(string path) {
      try {
        var startInfo = new System.Diagnostics.ProcessStartInfo();
        startInfo.FileName = "svn";
        startInfo.Arguments = string.Format("info -R --non-interactive --show-item revision \"{0}\"", path);
        startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
        startInfo.RedirectStandardOutput = true;
        startInfo.UseShellExecute = false;
        startInfo.CreateNoWindow = true;

        using(System.Diagnostics.Process p = System.Diagnostics.Process.Start(startInfo)) {
          var re = new System.Text.RegularExpressions.Regex("^([0-9]+)\\s+(.*)");
          var dic = new System.Collections.Generic.Dictionary<string, int>();
          var r = p.StandardOutput;
          string line;
          while((line = r.ReadLine()) != null) {
            if(string.IsNullOrEmpty(line)) continue;
            var m = re.Match(line);
            if(!m.Success) continue;
            dic[m.Groups[2].ToString().Replace('\\', '/')] = int.Parse(m.Groups[1].ToString());
          }
          return dic;
        }
      } catch {
      }
      return new System.Collections.Generic.Dictionary<string, int>();
    }
  }
}
#endif
