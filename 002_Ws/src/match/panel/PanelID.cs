/*
 * Serializable wrapper around a panel ID string; ToString returns the raw ID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match.panel {
  [System.Serializable]
  struct PanelID {
    public string ID;
    public override string ToString () {
                return ID;
            }
  }
}
