/*
 * Inspector references for a match panel: rival name, rank and emblem, title, _txtNeedGp,
 * home/away labels, two lock masks, background object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRHomeMatchInfo : MonoBehaviour {
	public Text _txtRivalTeamName;
	public Text _txtRivalRank;
	public Text _txtMatchTitle;
	public Text _txtNeedGp;
	public Image _imgRivalTeamEmblem;
	public GameObject _objLabelHome;
	public GameObject _objLabelAway;
	public GameObject _objLockMask;
	public GameObject _objLockMaskSec;
	public GameObject _objLwfBgOpen;
}
