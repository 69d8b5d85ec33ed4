/*
 * Parses a uniform's XML into collar, sleeve, pants, keeper and colour settings and copies them
 * onto a player model config or a compiled asset. read accepts a UniRealData root, with a diffuse
 * texture code, form numbers and 8-bit team colours. It also accepts a UniPatternData root, with
 * 6-bit team, name and back-number colours. Each parse step swallows exceptions, so fields keep
 * their defaults or whatever was read before the failing element. Compile runs this on a temporary
 * instance and writes the result into a new or given CompiledUniXml, and copyFrom loads such a
 * result back. Static helpers build the bundle path and asset path for a uniform's XML.
 */
using System;
using System.Xml;
using UnityEngine;
using waitable_task;

namespace model3d {
	class UniXmlBase : BaseClass {
    protected const string BaseDir = "Assets/BundleData/3d/uniform/texture/";
    public    const string TAG_XML = "unixml/xml";

    public    Color32      TeamMainColor { get; set; }
    public    Color32      TeamSubColor { get; set; }
    public    Color32      NameColor { get; set; }
    public    Color32      BackNumberColor { get; set; }
    /// <summary>
    /// The form and type fields start at 1, and that value stays when the XML lacks the element.
    /// </summary>
    protected int          m_uniformType = 1;
    protected int          m_shortCollorType = 1;
    protected int          m_longCollorType = 1;
    protected int          m_shortSleeveType = 1;
    protected int          m_longSleeveType = 1;
    protected int          m_pantsType = 1;
    protected string       m_uniformPackageID;
    protected string       m_uniformID;
    protected int          m_uniformHalfType;
    protected bool         m_isKeeper;
    protected bool         m_isShort;

    public    const string DefaultTournamentName = "def";

    public          bool   IsBusy { get; protected set; }
    public override void   Dispose() {
      base.Dispose();
    }
    public void ApplyTo(PlayerModelConfig config) {
      if(IsBusy) throw new Exception();
      config.UniformPackageID = m_uniformPackageID;
      config.UniformID = m_uniformID;
      config.UniformType = m_uniformType;
      config.UniformHalfType = m_uniformHalfType;
      // Collar and sleeve come from the short or long variant chosen by m_isShort, while pants and
      // keeper are shared.
      if(m_isShort) {
        config.CollorType = m_shortCollorType;
        config.SleeveType = m_shortSleeveType;
      } else {
        config.CollorType = m_longCollorType;
        config.SleeveType = m_longSleeveType;
      }
      config.PantsType = m_pantsType;
      config.IsKeeper = m_isKeeper;
    }
    public static CompiledUniXml Compile(string xml, CompiledUniXml config = null) {
      var un = new UniXmlBase();
      return un.compile(xml, config);
    }
    CompiledUniXml compile(string xml, CompiledUniXml config) {
      try {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        read(doc);
      } catch {
        return null;
      }
      if(config == null) {
        config = ScriptableObject.CreateInstance<CompiledUniXml>();
      }
      // The uniform ID, uniform type and half type parsed by readReal are not copied into the
      // compiled asset.
      config.ShortCollorType = m_shortCollorType;
      config.LongCollorType = m_longCollorType;
      config.ShortSleeveType = m_shortSleeveType;
      config.LongSleeveType = m_longSleeveType;
      config.PantsType = m_pantsType;
      config.IsKeeper = m_isKeeper;
      config.TeamMainColor = TeamMainColor;
      config.TeamSubColor = TeamSubColor;
      config.NameColor = NameColor;
      config.BackNumberColor = BackNumberColor;

      // The temporary instance is disposed once its values are copied out.
      Dispose();
      return config;
    }
    protected void copyFrom(CompiledUniXml config) {
      m_shortCollorType = config.ShortCollorType;
      m_longCollorType = config.LongCollorType;
      m_shortSleeveType = config.ShortSleeveType;
      m_longSleeveType = config.LongSleeveType;
      m_pantsType = config.PantsType;
      m_isKeeper = config.IsKeeper;
      TeamMainColor = config.TeamMainColor;
      TeamSubColor = config.TeamSubColor;
      NameColor = config.NameColor;
      BackNumberColor = config.BackNumberColor;
    }
		protected void read(XmlDocument xml) {
      try {
        // UniRealData is checked first. A document with neither root changes nothing.
        var n = xml.SelectSingleNode("/UniRealData");
        if(n != null) {
          readReal(n);
          return;
        }
        n = xml.SelectSingleNode("/UniPatternData");
        if(n != null) {
          readEdit(n);
          return;
        }
      } catch {
      }
    }
    void readReal(XmlNode xml) {
      try {
        XmlNode node = xml.SelectSingleNode("Diffuse");
        if(node != null) {
          var d = node.InnerText;
          // Only a 7-character code is used; for example "12345g2" gives ID "12345", keeper, type
          // 2. Any other length leaves all three unchanged.
          if(d.Length == 7) {
            m_uniformID = d.Substring(0, 5);
            // The digit's offset from '0' gives the type, so a non-digit character yields a value
            // outside 0 to 9.
            m_uniformType = d[6] - '0';
            switch(d[5]) {
            // Only 'g' marks a keeper; 'p' and every other character mean a field player.
            case 'p':
            default:
              m_isKeeper = false;
              break;
            case 'g':
              m_isKeeper = true;
              break;
            }
          }
        }
        node = xml.SelectSingleNode("CollarS");
        if(node != null) {
          m_shortCollorType = int.Parse(node.InnerText);
        }
        node = xml.SelectSingleNode("CollarL");
        if(node != null) {
          m_longCollorType = int.Parse(node.InnerText);
        }
        node = xml.SelectSingleNode("ShortSleeveForm");
        if(node != null) {
          // A non-numeric form throws, and the catch below abandons all remaining elements,
          // including the colours.
          m_shortSleeveType = sleeveType(node);
        }
        node = xml.SelectSingleNode("LongSleeveForm");
        if(node != null) {
          m_longSleeveType = sleeveType(node);
        }
        node = xml.SelectSingleNode("PantsForm");
        if(node != null) {
          m_pantsType = int.Parse(node.InnerText);
        }
        var list = xml.SelectNodes("ShirtsColor1st/int");
        // Exactly three int children are needed; any other count keeps the previous colour.
        if(list != null && list.Count == 3) {
          TeamMainColor = new Color32(
            byte.Parse(list[0].InnerText),
            byte.Parse(list[1].InnerText),
            byte.Parse(list[2].InnerText),
            255
          );
        }
        list = xml.SelectNodes("ShirtsColor2nd/int");
        if(list != null && list.Count == 3) {
          TeamSubColor = new Color32(
            byte.Parse(list[0].InnerText),
            byte.Parse(list[1].InnerText),
            byte.Parse(list[2].InnerText),
            255
          );
        }
      } catch {
      }
    }
    /// <summary>
    /// Collapses raw sleeve form codes into types 1 to 4; for example 1002 gives 2, and an unknown
    /// code falls back to 1.
    /// </summary>
    int sleeveType(XmlNode node) {
      switch(int.Parse(node.InnerText)) {
      case 1:
      case 2: return 1;
      case 1001:
      case 1002: return 2;
      case 2001: return 3;
      case 3001:
      case 3002: return 4;
      default: return 1;
      }
    }
    void readEdit(XmlNode xml) {
      try {
        var list = xml.SelectNodes("TeamColor1st/int");
        if(list != null && list.Count == 3) {
          TeamMainColor = new Color32(
            Six2Eight(list[0].InnerText),
            Six2Eight(list[1].InnerText),
            Six2Eight(list[2].InnerText),
            255
          );
        }
        list = xml.SelectNodes("TeamColor2nd/int");
        if(list != null && list.Count == 3) {
          TeamSubColor = new Color32(
            Six2Eight(list[0].InnerText),
            Six2Eight(list[1].InnerText),
            Six2Eight(list[2].InnerText),
            255
          );
        }
        XmlNode node = xml.SelectSingleNode("UniColorName");
        // Here any three child nodes are accepted whatever their names, whereas the team colours
        // require int children.
        if(node != null && node.ChildNodes.Count == 3) {
          var r = Six2Eight(node.ChildNodes[0].InnerText);
          var g = Six2Eight(node.ChildNodes[1].InnerText);
          var b = Six2Eight(node.ChildNodes[2].InnerText);
          NameColor = new Color32(r, g, b, 255);
        }
        node = xml.SelectSingleNode("UniColorNumBack");
        if(node != null && node.ChildNodes.Count == 3) {
          var r = Six2Eight(node.ChildNodes[0].InnerText);
          var g = Six2Eight(node.ChildNodes[1].InnerText);
          var b = Six2Eight(node.ChildNodes[2].InnerText);
          BackNumberColor = new Color32(r, g, b, 255);
        }
      } catch {
      }
    }
    /// <summary>
    /// Widens a 6-bit value (0 to 63) to 8 bits by shifting left by 2 and copying its top two bits
    /// into the low bits: 63 gives 3 | 252 = 255, and 32 gives 2 | 128 = 130. Values above 63 lose
    /// their high bits in the byte cast.
    /// </summary>
    static byte Six2Eight(string value) {
      var v = int.Parse(value);
      return (byte)( (v >> 4) | (v << 2) );
    }

    public static string GetAssetBundlePath(string tournamentName, int teamId, int type, bool isKeeper, string packageId) {
      // Only the package and team choose the bundle, so every tournament, type and keeper variant
      // of a team shares it; package "a" and team 5 give "ws/3d/a/3duxa_5".
      return string.Format("ws/3d/{0}/3dux{0}_{1}", packageId, teamId);
    }
    public static string GetAssetPath(string tournamentName, int teamId, int type, bool isKeeper, string packageId) {
      // Package "a", team 5, tournament "def", keeper and type 2 give BaseDir +
      // "a/xml/5defg2.bytes".
      return string.Format("{0}{1}/xml/{2}{3}{4}{5}.bytes", BaseDir, packageId, teamId, tournamentName, isKeeper ? 'g' : 'p', type);
    }
	}
}
