#if UNITY_EDITOR
using model3d.shader;
using UnityEngine;

namespace model3d.editor {
  class InstanceResourceSaver : MonoBehaviour {
  }
}
#endif
