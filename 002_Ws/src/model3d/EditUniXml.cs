/*
 * Builds an edited-uniform description by combining one base uniform with any number of pattern
 * layers loaded from asset bundles. ReadAsync starts the base load in m_uniXml. Each AddLayerAsync
 * appends a Layer in call order and runs a task that mounts the layer asset and reads it as a
 * precompiled asset or as XML text. That task adds the layer's count of non-zero part numbers to
 * m_layerCount. IsBusy covers the pending layer tasks and the base load, and ApplyTo throws while
 * it is true. The constructor starts the task and mount managers, and Dispose shuts them down.
 */
using mount_man;
using System.Collections.Generic;
using UnityEngine;
using waitable_task;
using System.Xml;
using System;

namespace model3d {
  class EditUniXml : BaseClass {
    UniXml m_uniXml = new UniXml();

    /// <summary>
    /// The colours are supplied by the caller of AddLayerAsync. The part numbers and Bib come only
    /// from the loaded asset.
    /// </summary>
    class Layer {
      public Color32 MainColor;
      public Color32 SubColor;
      public int     BasePartsNo;
      public int     MainPartsNo;
      public int     SubPartsNo;
      public bool    Bib;

      /// <summary>
      /// Returns how many of the three pattern elements hold a non-zero part number; this count adds
      /// to the owner's layer total. On a parse error the fields read so far are kept, and so is the count
      /// up to that point.
      /// </summary>
      public int Read(XmlDocument doc) {
        int c = 0;
        try {
          var un = doc.SelectSingleNode("/UniPatternData/UserCustom");
          if(un == null) return 0;

          var n = un.SelectSingleNode("BasePattern");
          if(n != null) {
            BasePartsNo = int.Parse(n.InnerText);
            if(BasePartsNo != 0) ++c;
          }
          n = un.SelectSingleNode("MainPattern");
          if(n != null) {
            MainPartsNo = int.Parse(n.InnerText);
            if(MainPartsNo != 0) ++c;
          }
          n = un.SelectSingleNode("SubPattern");
          if(n != null) {
            SubPartsNo = int.Parse(n.InnerText);
            if(SubPartsNo != 0) ++c;
          }
          n = un.SelectSingleNode("Bib");
          if(n != null) {
            // Any non-zero value turns Bib on. A zero leaves it as it was. Bib adds no entry.
            if( int.Parse(n.InnerText) != 0 ) {
              Bib = true;
            }
          }
        } catch {
        }
        return c;
      }
      /// <summary>
      /// Only the three part numbers are carried over. The colours and Bib are not stored in the
      /// compiled asset.
      /// </summary>
      public CompiledEditUniLayerXml Compile() {
        var config = ScriptableObject.CreateInstance<CompiledEditUniLayerXml>();
        config.BasePartsNo = BasePartsNo;
        config.MainPartsNo = MainPartsNo;
        config.SubPartsNo = SubPartsNo;
        return config;
      }

      /// <summary>
      /// Counts parts the same way as Read; for example Base 3, Main 0 and Sub 7 give 2. Bib is
      /// left unchanged because the compiled asset has no such field.
      /// </summary>
      public int copyFrom(CompiledEditUniLayerXml config) {
        BasePartsNo = config.BasePartsNo;
        MainPartsNo = config.MainPartsNo;
        SubPartsNo = config.SubPartsNo;

        int c = 0;
        if( BasePartsNo != 0 ) {
          ++c;
        }
        if( MainPartsNo != 0 ) {
          ++c;
        }
        if( SubPartsNo != 0 ) {
          ++c;
        }
        return c;
      }
    }

    /// <summary>
    /// The number of layer tasks still running. It rises in AddLayerAsync and falls when a task's
    /// coroutine finishes.
    /// </summary>
    int m_busy = 0;
    List<Layer> m_layers = new List<Layer>();
    Color32 m_fontColor;
    /// <summary>
    /// Sizes the Layers array in ApplyTo, so it must equal the number of non-zero part numbers
    /// across all layers.
    /// </summary>
    int m_layerCount;

    public EditUniXml() {
      TaskManComponent.Init();
      MountMan.Init();
    }
    public override void Dispose() {
      Util.Dispose(ref m_uniXml);

      MountMan.Quit();
      TaskManComponent.Quit();
      base.Dispose();
    }
    public void ApplyTo(PlayerModelConfig config) {
      if(IsBusy) throw new Exception();
      var editUniform = config.EditUniform;
      if(editUniform == null) throw new Exception();
      
      m_uniXml.ApplyTo(config);

      // Both fonts are fixed at 1 regardless of the loaded data.
      editUniform.NameFont = 1;
      editUniform.NumberFont = 1;
      // Two layers counting 2 and 3 parts give an array of 5, and the loop below fills indexes 0
      // to 4 in layer order and base, main, sub order within each layer.
      editUniform.Layers = new EditUniformLayerConfig[m_layerCount];
      editUniform.NameColor = m_fontColor;
      editUniform.BackNumberColor = m_fontColor;

      int cnt = 0;
      for(int i = 0; i < m_layers.Count; ++i) {
        if(m_layers[i].BasePartsNo != 0 ) {
          editUniform.Layers[cnt].PartsKind = EditUniformPartsKind.UserCustom;
          editUniform.Layers[cnt].PartsNo   = m_layers[i].BasePartsNo;
          // The base part always gets a fully transparent black, not a layer colour. With Bib set,
          // BibColor takes this value.
          editUniform.Layers[cnt].EditColor = new Color32(0,0,0,0);
          if(m_layers[i].Bib) {
            editUniform.Bib = true;
            // A later layer with Bib set overwrites BibColor, so the last matching part decides
            // it.
            editUniform.BibColor = editUniform.Layers[cnt].EditColor;
          }
          ++cnt;
        }
        if(m_layers[i].MainPartsNo != 0) {
          editUniform.Layers[cnt].PartsKind = EditUniformPartsKind.UserCustom;
          editUniform.Layers[cnt].PartsNo   = m_layers[i].MainPartsNo;
          editUniform.Layers[cnt].EditColor = m_layers[i].MainColor;
          if(m_layers[i].Bib) {
            editUniform.Bib = true;
            editUniform.BibColor = editUniform.Layers[cnt].EditColor;
          }
          ++cnt;
        }
        // The sub part never affects the bib.
        if(m_layers[i].SubPartsNo != 0 ) {
          editUniform.Layers[cnt].PartsKind = EditUniformPartsKind.UserCustom;
          editUniform.Layers[cnt].PartsNo   = m_layers[i].SubPartsNo;
          editUniform.Layers[cnt].EditColor = m_layers[i].SubColor;
          ++cnt;
        }
      }
    }
    public bool IsBusy { get { return ( m_busy != 0 || m_uniXml.IsBusy ); } }

    public void ReadAsync(string tournamentName, int teamId, int type, bool isKeeper, string packageId, Color32 fontColor, bool isShort = false) {
      m_uniXml.ReadAsync(tournamentName, teamId, type, isKeeper, packageId, isShort);
      m_fontColor = fontColor;
    }
    /// <summary>
    /// Uses the default tournament name "def".
    /// </summary>
    public void ReadAsync(int teamId, int type, bool isKeeper, string packageId, Color32 fontColor, bool isShort = false) {
      ReadAsync(UniXml.DefaultTournamentName, teamId, type, isKeeper, packageId, fontColor, isShort);
    }

    public void AddLayerAsync(string tournamentName, int teamId, int type, bool isKeeper, string packageId, Color32 mainColor, Color32 subColor) {
      var layer = new Layer();
      layer.MainColor = mainColor;
      layer.SubColor = subColor;
      m_layers.Add(layer);
      // Counting before the task starts makes IsBusy true as soon as this method returns.
      ++m_busy;
      Task.Run(this,addLayerAsync(tournamentName, teamId, type, isKeeper, packageId, layer));
    }
    public void AddLayerAsync(int teamId, int type, bool isKeeper, string packageId, Color32 mainColor, Color32 subColor) {
      AddLayerAsync(UniXml.DefaultTournamentName, teamId, type, isKeeper, packageId, mainColor, subColor);
    }
    IEnumerator<object> addLayerAsync(string tournamentName, int teamId, int type, bool isKeeper, string packageId, Layer layer) {
      var assetBundlePath = UniXml.GetAssetBundlePath(tournamentName, teamId, type, isKeeper, packageId);
      var xmlPath = UniXml.GetAssetPath(tournamentName, teamId, type, isKeeper, packageId);
      using(var xmlAsset = MountMan.MountAndLoadAssetAsync(assetBundlePath, xmlPath, Priority.Normal, false)) {
        yield return Task.Wait(xmlAsset);

        // A precompiled asset is copied directly. Anything else is tried as a TextAsset holding
        // XML.
        if(xmlAsset.Result is CompiledEditUniLayerXml) {
          var config = xmlAsset.Result as CompiledEditUniLayerXml;
          if(config != null) {
            m_layerCount += layer.copyFrom(config);
          }
        } else {
          var text = xmlAsset.Result as TextAsset;
          if(text != null) {
            try {
              var doc = new XmlDocument();
              doc.LoadXml(text.text);
              // If LoadXml throws, nothing is added. The layer stays in m_layers with zero part
              // numbers, so ApplyTo writes no entries for it.
              m_layerCount += layer.Read(doc);
            } catch {
            }
          }
        }
      }
      // Runs after the using block has released the loaded asset, so IsBusy turns false only after
      // that release.
      --m_busy;
    }

    /// <summary>
    /// Reads the layer part numbers into a new compiled asset, then UniXml.Compile fills the shared
    /// uniform fields into that same object. Any exception yields null.
    /// </summary>
    public static CompiledEditUniLayerXml Compile(string xml) {
      try {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        var layer = new Layer();
        layer.Read(doc);
        var config = layer.Compile();
        UniXml.Compile(xml, config);
        return config;
      } catch {
      }
      return null;
    }

  }
}
