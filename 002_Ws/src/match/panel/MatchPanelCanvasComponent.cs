/*
 * OnClick sets IsTapped and each LateUpdate clears it, so the flag lasts for about one frame.
 */
using UnityEngine;

namespace match.panel
{
  class MatchPanelCanvasComponent : MonoBehaviour
  {
    void LateUpdate()
    {
      MatchPanelMan.IsTapped = false;
    }

    public void OnClick()
    {
      MatchPanelMan.IsTapped = true;
    }
  }
}
