/*
 * Sets up a notice about the gacha level just before the dialog opens, using the current and next
 * gacha info. At the HERCULES level it shows panel 1 with both gacha names. At any other level it
 * shows panel 2 with the current name only. If either info is missing, it logs an error and blanks
 * both texts and panels.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class TMDialogGachaNoticeObj : DialogBase
{
	public Text textHeader = null;
	public Text textBody = null;
	public GameObject objPanel1 = null;
	public GameObject objPanel2 = null;

	/// <summary>
	/// Reset on every opening, so OK can start closing only once per opening.
	/// </summary>
	bool _isClick = false;

	public override void OpenPreProcess()
	{
		_isClick = false;
		Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork gachaNow = TMDataManager.GetGachaInfoNow();
		Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork gachaNext = TMDataManager.GetGachaInfoNext();

		if (gachaNow != null && gachaNext != null)
		{
			if (gachaNow.Level == CSDEF.TM.GACHA_LEVEL.HERCULES)
			{
				textHeader.text = TextResources.GetText("TXT_TM__00174");
				// The format receives two arguments, the current name and then the next name.
				textBody.text = string.Format(TextResources.GetText("TXT_TM__00176"), gachaNow.Name, gachaNext.Name);
				objPanel1.SetActive(true);
				objPanel2.SetActive(false);
			}
			else
			{
				textHeader.text = TextResources.GetText("TXT_TM__00175");
				textBody.text = string.Format(TextResources.GetText("TXT_TM__00347"), gachaNow.Name);
				objPanel1.SetActive(false);
				objPanel2.SetActive(true);
			}
		}
		else
		{
			Debug.LogError("TMDataManager.work.User.CurrentGachaLevel is None.");
			textHeader.text = string.Empty;
			textBody.text = string.Empty;
			objPanel1.SetActive(false);
			objPanel2.SetActive(false);
		}
		
		base.OpenPreProcess();
	}
	public void OnClickButtonOK()
	{
		if (!_isClick)
		{
			_isClick = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
			StartCoroutine(Close(true));
		}
	}

	protected override void OnBackKey()
	{
		OnClickButtonOK();
	}
}
