#if UNITY_EDITOR
using UnityEngine;

namespace model3d.editor {
  using UnityEditor;
  [CreateAssetMenu(fileName="new - StandardShaderMaterialPackage", menuName="Wscs/Model3D/スタンダードシェーダマテリアル")]
  class StandardShaderMaterialPackage : ScriptableObject {
    public Material[] Materials;
  }
}
#endif
