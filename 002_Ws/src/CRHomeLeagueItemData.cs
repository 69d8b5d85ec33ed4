/*
 * One champion-count reward row: name, count, threshold, icon and get marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRHomeLeagueItemData : MonoBehaviour {
	public Text _txtItemName;
	public Text _txtItemNum;
	public Text _txtVictoryNum;
	public Image _imgItemIcon;
	public Image _imgGetBg;
	public Image _imgGet;
}
