/*
 * Loads a uniform definition for a team asynchronously through MountMan and the waitable_task
 * scheduler, and can work out the two sprite tint colors from an assembly file. ReadAsync and
 * SetChangeUniformCycle each start one coroutine on m_task and set IsBusy, and calling either
 * while busy throws. The coroutine mounts and loads the asset, then either hands a CompiledUniXml
 * to copyFrom or parses a TextAsset as XML with read. It finally releases m_task and clears
 * IsBusy. The constructor and Dispose pair the Init and Quit reference counts of TaskManComponent
 * and MountMan.
 */
using mount_man;
using resident_man;
using System;
using System.Collections.Generic;
using UnityEngine;
using waitable_task;
using System.Xml;
using Object = UnityEngine.Object;

namespace model3d {
	class UniXml : UniXmlBase {
    Task            m_task;

    /// <summary>
    /// Each constructed instance adds one reference to TaskManComponent and MountMan, and only
    /// Dispose gives them back.
    /// </summary>
    public UniXml() {
      TaskManComponent.Init();
      MountMan.Init();
      ResidentResourceMan.SetTag(BaseDir, TAG_XML);
    }
    /// <summary>
    /// The running task is released before the managers' counts drop, in reverse of the
    /// constructor's order.
    /// </summary>
    public override void Dispose() {
      Util.Dispose(ref m_task);
      MountMan.Quit();
      TaskManComponent.Quit();
      base.Dispose();
    }

    /// <summary>
    /// The id is zero-padded to at least four digits: teamId 42 gives "u0042", while 12345 gives
    /// "u12345". IsBusy can be raised after Task.Run because Start only registers the task; its
    /// first step runs later in TaskMan's loop, so it cannot clear IsBusy before this method
    /// returns.
    /// </summary>
    public void ReadAsync(string tournamentName, int teamId, int type, bool isKeeper, string packageId, bool isShort = false) {
      if(IsBusy) throw new Exception();
      m_isShort = isShort;
      m_uniformPackageID = packageId;
      m_uniformID = string.Format("u{0:0000}", teamId);
      m_uniformType = type;
      m_isKeeper = isKeeper;
      m_task = Task.Run(this,readAsync(tournamentName, teamId, type, isKeeper, packageId));
      IsBusy = true;
    }
    public void ReadAsync(int teamId, int type, bool isKeeper, string packageId, bool isShort = false) {
      ReadAsync(DefaultTournamentName, teamId, type, isKeeper, packageId, isShort);
    }

    /// <summary>
    /// ユニフォームのスプライトに掛けるメイン/サブ色. SetChangeUniformCycle の読み込みが終わると決まる.
    /// </summary>
    public Color32 UniformSpriteTint1 { get; private set; }
    public Color32 UniformSpriteTint2 { get; private set; }

    /// <summary>
    /// 組み立てファイル("バンドルのパス/アセット名")のユニフォームを読み、スプライトの色を決める.
    /// ファイルにシャツの色があればその色、無ければ info の色(マスター UniformColor).
    /// </summary>
    public void SetChangeUniformCycle(string assemblyFile, AssemblyInfo info) {
      if(IsBusy) throw new Exception();
      m_task = Task.Run(this, changeUniformCycle(assemblyFile, info));
      IsBusy = true;
    }
    /// <summary>
    /// The path is split at the last slash: "ui/uni/set01" gives bundle "ui/uni" and asset "set01".
    /// With no slash, LastIndexOf returns -1, Math.Max makes the bundle "", and the asset is the
    /// whole string.
    /// </summary>
    IEnumerator<object> changeUniformCycle(string assemblyFile, AssemblyInfo info) {
      int slash = assemblyFile.LastIndexOf('/');
      using(var xmlAsset = MountMan.MountAndLoadAssetAsync(assemblyFile.Substring(0, Math.Max(slash, 0)), assemblyFile.Substring(slash + 1), Priority.Normal, false)) {
        yield return Task.Wait(xmlAsset);
        var text = xmlAsset.Result as TextAsset;
        // A compiled asset is copied directly; otherwise a text asset is parsed as XML, and any
        // parse or read exception is swallowed so the colors below are still chosen.
        if(xmlAsset.Result is CompiledUniXml) {
          copyFrom(xmlAsset.Result as CompiledUniXml);
        } else if(text != null) {
          try {
            var doc = new XmlDocument();
            doc.LoadXml(text.text);
            read(doc);
          } catch {
          }
        }
      }
      // An alpha of 0 in the loaded team color selects the master UniformColor entry for info's id
      // instead: TeamMainColor (200,0,0,0) falls back, while (200,0,0,255) is used as is.
      UniformSpriteTint1 = TeamMainColor.a != 0 ? TeamMainColor : uniformColor(info.MainColorId);
      UniformSpriteTint2 = TeamSubColor.a != 0 ? TeamSubColor : uniformColor(info.SubColorId);
      // m_task is released and IsBusy cleared only after both tints are set, so a caller that sees
      // IsBusy false can read them.
      Util.Dispose(ref m_task);
      IsBusy = false;
    }
    static Color32 uniformColor(uint colorId) {
      var ms = Ws.MasterData.UniformColor[colorId];
      return new Color32((byte)ms.ColorR, (byte)ms.ColorG, (byte)ms.ColorB, (byte)ms.ColorA);
    }
    /// <summary>
    /// Bundle and asset paths come from base-class helpers given the same arguments. A loaded
    /// object that is neither CompiledUniXml nor TextAsset leaves the state unchanged, and XML
    /// errors are swallowed, but IsBusy is still cleared at the end.
    /// </summary>
    IEnumerator<object> readAsync(string tournamentName, int teamId, int type, bool isKeeper, string packageId) {
      var assetBundlePath = GetAssetBundlePath(tournamentName, teamId, type, isKeeper, packageId);
      var xmlPath = GetAssetPath(tournamentName, teamId, type, isKeeper, packageId);
      using(var xmlAsset = MountMan.MountAndLoadAssetAsync(assetBundlePath, xmlPath, Priority.Normal, false)) {
        yield return Task.Wait(xmlAsset);

        if(xmlAsset.Result is CompiledUniXml) {
          var config = xmlAsset.Result as CompiledUniXml;
          if(config != null) {
            copyFrom(config);
          }
        } else {
          var text = xmlAsset.Result as TextAsset;
          if(text != null) {
            try {
              var doc = new XmlDocument();
              doc.LoadXml(text.text);
              read(doc);
            } catch {
            }
          }
        }
      }
      Util.Dispose(ref m_task);
      IsBusy = false;
    }
  }
}
