/*
 * One win-point reward row: name, count, threshold text, icon and get marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRHomeWinPointItemData : MonoBehaviour {
	public Text _txtItemNameWp;
	public Text _txtItemNumWp;
	public Text _txtWinPoint;
	public Image _imgItemIcon;
	public Image _imgGetBg;
	public Image _imgGet;
}
