/*
 * Replaces material slot 0 of the first SkinnedMeshRenderer found on this object or its children.
 */
using UnityEngine;
using gacha;

public class GachaFlagComponent : MonoBehaviour
{
  public void ChangeMaterial(Material mat)
  {
    var renderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
    var mats = renderer.materials;
    mats[0] = mat;
    renderer.materials = mats;
  }
}
