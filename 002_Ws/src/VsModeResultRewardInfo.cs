/*
 * Reward popup whose OK button starts non-interactable and closes the popup by deactivating it.
 */
using UnityEngine;
using System.Collections;
using Ws;
using UnityEngine.UI;

public class VsModeResultRewardInfo : MonoBehaviour {
	
	public GameObject	_objRankRewardIcon1 ;
	public GameObject	_objRankRewardIcon2;
	public GameObject	_objLvRewardTop;
	public GameObject	_objRankDownTop;
	public GameObject	_objLvRewardItem;

	public Image		_imgStadiumRankIcon;
	
	public Text			_txtRankTitle;
	public Text			_txtWarning;
	public Text			_txtRankRewardNum;
	public Text			_txtRankRewardNum2;
	public Text			_txtRankDown;
	
	public Button		_btnOk;

	void Start() {
		_btnOk.interactable = false;
	}

	void Update() {
	}
	/// <summary>
	/// Once the popup is deactivated, the controller's back-key check reads activeInHierarchy as
	/// false and falls through to the AP panel.
	/// </summary>
	public void OnClickOk() {
		USnd.AudioManager.Play(SoundManager.SE_OK);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits while the CanvasGroup alpha is exactly 0, then one more second, so OK cannot be
	/// pressed during the popup's first visible second.
	/// </summary>
	public IEnumerator changeOk() {
		yield return new WaitWhile(() => { 
			return this.gameObject.GetComponent<CanvasGroup>().alpha == 0.0f; 
		});
		yield return new WaitForSeconds(1.0f);
		_btnOk.interactable = true;
		//0.5秒ではいじる余地無さそうだしとりあえず1秒
	}
}
