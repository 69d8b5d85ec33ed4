/*
 * Level-up popup. SetLevel stores the two levels. Init loads the LWF animation, then fills the
 * before and after rows from the UserLevel master, hiding the GP and follow rows when they do not
 * change. Play shows the popup, plays the sound and tween, waits for the LWF lvupEnd event,
 * reports the achievement, shows the OK button and waits until PlayEnd runs. The OK button, or the
 * back key while the button is active, calls PlayEnd.
 */
using UnityEngine;
using System.Collections;
using Ws;
using System.Collections.Generic;
using UnityEngine.UI;

public class MatchGetExpLevelUpPopObj : MonoBehaviour, IBackKeyMessage {
	[SerializeField]
	private ItemElm	itemLv = new ItemElm();
	[SerializeField]
	private ItemElm	itemGp = new ItemElm();
	[SerializeField]
	private ItemElm	itemFollow = new ItemElm();

	public GameObject matchLevelUpPopObj;
	public GameObject matchLevelUpTextObj;
	public GameObject button;

	private const int			LWF_HIGHT = 1280; // lwf画面高さ

	private LWFObject			_lwfObj;
	private bool				_lwfBusy;
	private bool				_isPlayAnim;

	private uint				_levelBefore;
	private uint				_levelAfter;

	void Awake()
	{
		button.SetActive(false);
	}

	public void SetLevel(
		uint levelBefore,
		uint _levelAfter
	) {
		_levelBefore = levelBefore;
		// The parameter shares the field's name, so this. is needed to assign the field.
		this._levelAfter = _levelAfter;
	}

	public IEnumerator Init()
	{
		yield return LoadObj();

		// Both rows are looked up in the UserLevel table with the level values as keys.
		MasterUserLevel msLevelBefore = MasterData.UserLevel[_levelBefore];
		MasterUserLevel msLevelAfter = MasterData.UserLevel[_levelAfter];
		itemLv.beforeVal.text = msLevelBefore.UserLevel.ToString();		// ユーザーレベル
		itemLv.afterVal.text = msLevelAfter.UserLevel.ToString();		// ユーザーレベル
		itemGp.beforeVal.text = msLevelBefore.MaxGp.ToString();			// 最大GP
		itemGp.afterVal.text = msLevelAfter.MaxGp.ToString();			// 最大GP
		itemFollow.beforeVal.text = msLevelBefore.MaxSupportNum.ToString();	// フォロー数
		itemFollow.afterVal.text = msLevelAfter.MaxSupportNum.ToString();	// フォロー数
		itemGp.rootObj.SetActive(msLevelBefore.MaxGp != msLevelAfter.MaxGp);	// 最大GPが変わっているなら、行を表示。変わっていないなら非表示
		itemFollow.rootObj.SetActive(msLevelBefore.MaxSupportNum != msLevelAfter.MaxSupportNum);	// フォロー数が変わっているなら、行を表示。変わっていないなら非表示

		button.SetActive(false);
	}

	public IEnumerator LoadObj()
	{
		if (matchLevelUpPopObj != null)
		{
			matchLevelUpPopObj.SetActive(false);
			matchLevelUpTextObj.GetComponent<CanvasGroup>().alpha = 0f;
			// LWF
			_lwfBusy = true;
			LWFLoader.CreateLWF(
				matchLevelUpPopObj.GetComponent<RectTransform>(),
				MatchDataManager.BUNDLE_PATH_NB + "_sub",
				MatchDataManager.FILE_NB_MATCH_LEVEL_UP_LWF,
				MatchDataManager.INFO_NB_MATCH_LEVEL_UP_LWF,
				0,
				(int id, Dictionary<string, Texture2D> dic) => {
				},
				(int id, LWFObject obj) => {
					_lwfObj = obj;
					obj.lwf.AddEventHandler("lvupTxt1", (LWF.Movie m, LWF.Button b) => {
					});
					obj.lwf.AddEventHandler("lvupTxt2", (LWF.Movie m, LWF.Button b) => {
					});
					obj.lwf.AddEventHandler("lvupEnd", (LWF.Movie m, LWF.Button b) => {
						_lwfBusy = false;
					});
				},
				0u
			);
			// Resumes once the load callback has stored the LWF object. With no popup object,
			// nothing is loaded or awaited.
			yield return new WaitWhile(() => _lwfObj == null);
		}
	}

	public IEnumerator Play()
	{
		_isPlayAnim = true;
		matchLevelUpPopObj.SetActive (true);
		USnd.AudioManager.Play(SoundManager.SE_LEVEL_UP2, -1.0f);
		matchLevelUpTextObj.GetComponent<TweenManager>().Run(true);
		matchLevelUpTextObj.GetComponent<CanvasGroup>().alpha = 1f;
		// Waits for the animation's lvupEnd event before the achievement report and the OK button.
		yield return new WaitWhile (() => _lwfBusy == true);
		Ws.AchievementManager.GetInstance().Report(Constants.Achievement.CATEGORY.LEVEL_USER);
		button.SetActive(true);
		// Waits until PlayEnd clears _isPlayAnim, which the OK button or the back key triggers.
		yield return new WaitWhile (() => _isPlayAnim == true);
	}


	public void PlayEnd()
	{
		matchLevelUpPopObj.SetActive (false);
		matchLevelUpTextObj.SetActive (false);
		button.SetActive (false);
		_isPlayAnim = false;
	}


	[System.Serializable]
	private class ItemElm
	{
		public GameObject		rootObj;
		public Text				beforeVal;
		public Text				afterVal;
	}
	private bool		_isClickButtonOK;
	public void OnClickButtonOK()
	{
		// _isClickButtonOK is never reset in this class, so only the first accepted click runs,
		// and clicks are ignored while the spinner is busy.
		if (!_isClickButtonOK && !SingletonMonoBehaviour<SpinnerManager>.Instance.IsBusy)
		{
			_isClickButtonOK = true;
			USnd.AudioManager.Play(SoundManager.SE_OK, -1.0f);
			PlayEnd();
		}
	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
		// The back key acts only once the OK button is visible, which is after lvupEnd.
		if (button.activeInHierarchy)
		{
			OnClickButtonOK();
		}
	}
}
