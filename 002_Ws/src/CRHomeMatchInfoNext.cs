/*
 * Inspector references for a next-match panel: rival name and emblem, title, home/away labels,
 * lock mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRHomeMatchInfoNext : MonoBehaviour {
	public Text _txtRivalTeamName;
	public Text _txtMatchTitle;
	public Image _imgRivalTeamEmblem;
	public GameObject _objLabelHome;
	public GameObject _objLabelAway;
	public GameObject _objLockMask;
}
