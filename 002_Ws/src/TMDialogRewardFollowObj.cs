/*
 * Fills a follower reward message before the dialog initializes. It finds the reward tier whose
 * inclusive range contains the last daily rank and passes that rank and the first item's option as
 * arguments to TXT_TM__00085. Set then applies the text. OK or the back key closes the dialog
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogRewardFollowObj : TMDialogBaseObj
{
	public GameObject buttonOK = null;
	public GameObject TXT_TM__00085 = null;
	
	private TextInfo.List _textInfoList
	{
		set { }
		get
		{
			if (_TextInfoList == null)
			{
				_TextInfoList = new TextInfo.List()
				{
					dic = new Dictionary<string, TextInfo.Replace>()
					{
						{ "TXT_TM__00085", new TextInfo.Replace(){	id = "TXT_TM__00085", obj = TXT_TM__00085} },
					}
				};
			}
			return _TextInfoList;
		}
	}
	private TextInfo.List _TextInfoList;


	/// <summary>
	/// Never reset, so this dialog instance closes at most once.
	/// </summary>
	private bool _isClickButtonButton = false;

	public override IEnumerator Init()
	{
		//TXS09_19_3_Follower
		{
			var reward = TMDataManager.GetRewardFollower();
			foreach (var item in reward)
			{
				// Both range bounds are inclusive and the first matching tier wins. For example, a
				// tier of 1 to 10 matches rank 7. If no tier matches, no arguments are set.
				if (item.rangeStart <= TMDataManager.work.LastDailyResult.Rank && TMDataManager.work.LastDailyResult.Rank <= item.rangeEnd)
				{
					_textInfoList.SetArgs("TXT_TM__00085", TMDataManager.work.LastDailyResult.Rank, item.list[0].option);
					break;
				}
			}
		}

		// Set must come after SetArgs so the message is built with the rank arguments.
		_textInfoList.Set();
		yield return StartCoroutine(base.Init());
	}

	public void OnClickButtonOK()
	{
		if (!_isClickButtonButton)
		{
			_isClickButtonButton = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			StartCoroutine(Close(true));
		}
	}

	protected override void OnBackKey()
	{
		OnClickButtonOK();
	}
}
