using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds UI references for one level-reward row with up to two reward items.
/// </summary>
public class VsModeLvRewardInfo : MonoBehaviour {

	public Text _txtLv;				// レベルテキスト.

	public Image _imgLvRewardIcon1;	// 報酬アイコン1.
	public Image _imgLvRewardIcon2;	// 報酬アイコン2.

	public Text _txtLvRewardNum1;	// 枚数1.
	public Text _txtLvRewardNum2;	// 枚数2.

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
