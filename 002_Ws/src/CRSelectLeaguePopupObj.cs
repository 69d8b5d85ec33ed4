/*
 * Holds the league selection popup parts: the reward window, its leave window and reward item
 * slots, the normal and start-stage images, the stage name and the next button.
 * CRSelectLeagueController checks whether these are active to route the back key, and calls
 * onClickLeaveReward to close the leave window.
 */
using Ws;
using USnd;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CRSelectLeaguePopupObj : MonoBehaviour
{
	//リワード
	public GameObject _objPopupReward;
	public GameObject _objPopupRewardLeave;
	public GameObject _objPopupRewardWpLabel;
	public GameObject _objPopupRewardWpItem1;
	public GameObject _objPopupRewardWpItem2;
	public GameObject _objPopupRewardWpItem3;
	public GameObject _objPopupRewardVictoryLabel;
	public GameObject _objPopupRewardVictoryItem;
	
	public Image	_imgPopUpNormal;
	public Image	_imgPopUpStartStage;
	public Image	_imgStageBg;
	public Text		_txtStageName;
	public Button	_btnNext;

	// Use this for initialization
	void Start ()
	{

	}

	//リワード
	public void onClickLeaveReward()
	{
		AudioManager.Play(SoundManager.SE_WINDOW_CLOSE);
		// The leave window must carry a WindowAction; closing goes through it rather than
		// SetActive. The stage-start sound label is stopped with a 1f argument.
		_objPopupRewardLeave.GetComponent<WindowAction>().Close();
		AudioManager.StopLabel(SoundManager.SE_RTG_STAGE_START, 1f);
	}
}
