/*
 * Inspector references for a previous-match panel: rival name and emblem, both goal counts,
 * score-bar label, title, home/away and win/lose/draw labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRHomeMatchInfoPrev : MonoBehaviour {
	public Text _txtRivalTeamName;
	public Text _txtMyGoalCnt;
	public Text _txtRivalGoalCnt;
	public Text _txtLabelScoreBar;
	public Text _txtMatchTitle;
	public Image _imgRivalTeamEmblem;
	public GameObject _objLabelHome;
	public GameObject _objLabelAway;
	public GameObject _objLabelWin;
	public GameObject _objLabelLose;
	public GameObject _objLabelDraw;
}
