/*
 * Holds the icon image and count text for one item row.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRGachaResultItemInfo : MonoBehaviour {
  public Image _imgItemIcon;
  public Text _txtNum;

  void Start() {
  }
  void Update() {
  }
}
