using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds UI references for one attained reward entry; it has no behaviour of its own.
/// </summary>
public class VsModeAttainRewardInfo: MonoBehaviour {

	public GameObject _objGetItem;			// 報酬項目.

	public Image _imgStadiumRankIcon;

	public Image _imgItemIcon;

	public Text _txtRewardName;

	public Text _txtRewardNum;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
