/*
 * Holds inspector-assigned GameObjects, an Image and Texts for a rank reward display; Start and
 * Update are empty.
 */
using UnityEngine;
using Ws;
using UnityEngine.UI;

public class VsModeRewardInfo : MonoBehaviour {
	public GameObject	_objNowRank;	
	public GameObject	_objNotAttain;			// 昇級対象でない場合
	public GameObject	_objRankRewardIcon1 ;
	public GameObject	_objRankRewardIcon2;
	public GameObject	_objLvRewardTop;
	public GameObject	_objRankDownTop;

	public Image		_imgStadiumRankIcon;
	
	public Text			_txtRankRewardNum;
	public Text			_txtRankRewardNum2;
	public Text			_txtRankDown;
	void Start() {
		
	}
	
	void Update() {
		
	}
}
