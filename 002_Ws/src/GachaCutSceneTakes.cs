/*
 * Asset that stores a serialized list of cut-scene takes and exposes it read-only inside the
 * assembly.
 */
using UnityEngine;
using gacha;
using cutscene=match.cutscene;

public class GachaCutSceneTakes : ScriptableObject
{
  [SerializeField]
  private System.Collections.Generic.List<cutscene.CutSceneTake> _cutSceneTakes;

  internal System.Collections.Generic.List<cutscene.CutSceneTake> CutSceneTakes => this._cutSceneTakes;
}
