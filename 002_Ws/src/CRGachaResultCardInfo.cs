/*
 * Holds the card view and the "new" marker for one result row.
 */
using UnityEngine;

public class CRGachaResultCardInfo : MonoBehaviour {
  public CardView _objCardView;
  public GameObject _objNew;

  void Start() {
  }
  void Update() {
  }
}
