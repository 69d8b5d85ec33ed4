/*
 * Holds left and right card anchor Transforms for other code to read; it has no behaviour of its
 * own.
 */
using UnityEngine;

namespace match.panel {
  class MatchPanelCardAnchorComponent : MonoBehaviour
  {
    public Transform LeftCardAnchor;
    public Transform RightCardAnchor;
  }
}
