/*
 * Holds the name, count and icon of one EP gacha row.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRHomeEpGachaItemData : MonoBehaviour {
	public Text _txtItemNameEpGacha;
	public Text _txtItemNumEpGacha;
	public Image _imgItemIcon;
}
