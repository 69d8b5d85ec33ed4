/*
 * Serializable wrapper giving layer ID strings their own type; ToString returns the raw string.
 */
using UnityEngine;
using UnityEngine.UI;
namespace match.panel {
  /// <summary>
  /// パネルIDを強く型付ける
  /// </summary>
  [System.Serializable]
  struct PanelLayerID {
    public string ID;
    public override string ToString () {
                return ID;
            }
  }
}
