/*
 * An asset created from the editor menu that stores uniform settings as parallel key and value
 * arrays and looks them up by key. The first indexer call builds a key-to-index map, and an
 * unknown key returns the default struct.
 */
using UnityEngine;

namespace model3d {
  [CreateAssetMenu(fileName="new - UniXmlDB", menuName="Wscs/Model3D/設定/ユニフォームXML")]
  class UniXmlDB : ScriptableObject {
    [System.Serializable]
    public struct XmlData {
      public int ShortCollorType;
      public int LongCollorType;
      public int ShortSleeveType;
      public int LongSleeveType;
      public int PantsType;
      public bool IsKeeper;
      public Color32 TeamMainColor;
      public Color32 TeamSubColor;
      public Color32 NameColor;
      public Color32 BackNumberColor;
    }
    [SerializeField] string[]  m_keys;
    [SerializeField] XmlData[] m_values;

    System.Collections.Generic.Dictionary<string, int> m_db;

    void setupDB() {
      if(m_db != null) return;

      m_db = new System.Collections.Generic.Dictionary<string, int>();
      // If the arrays differ in length the map stays empty, so every lookup returns the default.
      // The map is built only once, so later changes to the arrays are not seen.
      if(m_keys.Length != m_values.Length) return;

      for(var i = 0; i < m_keys.Length; ++i) {
        // With a duplicate key, the later index wins.
        m_db[m_keys[i]] = i;
      }
    }

    public XmlData this[string key] {
      get {
        setupDB();
        int i;
        if(m_db.TryGetValue(key, out i)) {
          return m_values[i];
        }
        return default(XmlData);
      }
    }
  }
}
