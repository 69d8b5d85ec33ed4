/*
 * Shows the current room's invite code and offers ways to pass it on. The code comes from room
 * data as "123-456", and its six digits are copied into six labels. Copy puts a formatted text
 * with the code on the clipboard, shows a dialog, and covers the screen with a background while it
 * is open. Share opens the platform share list with a message and a link to the room, or shows an
 * error dialog when SNS features are off. Both copy and share are guarded by one click flag,
 * cleared when their coroutine ends. The two supporter buttons call callbacks given by
 * SetCallBack, and cancel or the back key simply deactivate the panel.
 */
using System.Collections;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;
using Ws;
using UnityEngine.UI;

public class FBInviteSelectBaseObj : MonoBehaviour, Ws.IBackKeyMessage
{
	/// <summary>
	/// Supplied through SetCallBack; each button does nothing while its callback is null.
	/// </summary>
	System.Action _OnClickButtonAllSupporter;
	System.Action _OnClickButtonMutualSupporter;

	/// <summary>
	/// Shared by copy and share, so only one of them runs at a time.
	/// </summary>
	bool _IsClick = false;


    public GameObject dialogBackground;
    public Text Code1;
	public Text Code2;
	public Text Code3;
	public Text Code4;
	public Text Code5;
	public Text Code6;

	public IEnumerator Init()
	{
		yield return StartCoroutine(LoadObj());

		// The code is read in the "123-456" layout, so index 3 (the hyphen) is skipped below.
		string code = WorkData.Work.Mode.Fm.Room.InviteCode;

		Code1.GetComponent<Text>().text = code.Substring(0,1);
		Code2.GetComponent<Text>().text = code.Substring(1,1);
		Code3.GetComponent<Text>().text = code.Substring(2,1);
		Code4.GetComponent<Text>().text = code.Substring(4,1);
		Code5.GetComponent<Text>().text = code.Substring(5,1);
		Code6.GetComponent<Text>().text = code.Substring(6,1);
	}

	public IEnumerator LoadObj()
	{
		yield return 0;
	}


	 public void SetCallBack( System.Action onClickButtonAllSupporter,  System.Action onClickButtonMutualSupporter)
	{
		_OnClickButtonAllSupporter = onClickButtonAllSupporter;
		_OnClickButtonMutualSupporter = onClickButtonMutualSupporter;
	}

	//SNSコピー
	public void OnClickButtonSNSCopy()
	{
        if (_IsClick) return;
        _IsClick = true;

        if (this.dialogBackground!=null)
        {
            // The background stays visible until the confirmation dialog closes in SNSCopyDialog.
            this.dialogBackground.SetActive(true);
        }

        USnd.AudioManager.Play(SoundManager.SE_OK);
        // The text for id 00040 is used as a format string, with the invite code put in as its
        // first argument.
        SNSLink.CopyClipboard(string.Format(TextResources.GetText("TXT_FB__00040"), WorkData.Work.Mode.Fm.Room.InviteCode), null);
        StartCoroutine(SNSCopyDialog());

    }

    public IEnumerator SNSCopyDialog()
    {
        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(TextResources.GetText("TXT_FB__00037"), DialogManager.TemplateType.OkOnly, string.Empty, null, 0, 300);
        // Waits for the dialog to close before hiding the background and clearing the flag.
        yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });

        if (this.dialogBackground != null)
        {
            this.dialogBackground.SetActive(false);
        }
        _IsClick = false;
    }

	//SNSシェア
	public void OnClickButtonSNSShare()
	{
		if (_IsClick) return;
		_IsClick = true;

		USnd.AudioManager.Play(SoundManager.SE_OK);

		StartCoroutine(SNSShare());
	}

	IEnumerator SNSShare()
	{
		// Sharing only goes ahead when SNS features are not turned off; otherwise an error dialog
		// is shown instead.
		if(!WorkData.Work.Systems.IsFalsedSnsFeatures)
		{
			string code = WorkData.Work.Mode.Fm.Room.InviteCode;
			// The link is built from the API host, the numeric language setting and the code
			// without its hyphen, so "123-456" becomes "123456".
			string url = "https://" + Ws.Net.ServerUrl.ApiHost + "/" + ((int)WorkData.Work.User.Option.LanguageText).ToString() + "/" + code.Substring(0,3) + code.Substring(4,3) ;
			string message = string.Format(TextResources.GetText("TXT_FB__00071"), WorkData.Work.Mode.Fm.Room.InviteCode,"");
			SNSLink.OpenListWindow(message, url, "");
			yield return null;
		}
		else
		{
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(TextResources.GetText("TXT_FB__00072"), DialogManager.TemplateType.OkOnly, TextResources.GetText("TXT_FB__00036"));
			// Waits for the error dialog to close before the click flag is cleared.
			yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true; });
		}
		_IsClick = false;
	}


	public void OnClickButtonAllSupporter()
	{
		if (_OnClickButtonAllSupporter != null)
		{
			_OnClickButtonAllSupporter();
		}
	}

	public void OnClickButtonMutualSupporter()
	{
		if (_OnClickButtonMutualSupporter != null)
		{
			_OnClickButtonMutualSupporter();
		}
	}

	public void OnClickCancel()
	{
		USnd.AudioManager.Play(SoundManager.SE_CANCEL);
		StartCoroutine(Close());
	}

	public IEnumerator Close()
	{
		// The panel is only deactivated, not destroyed, so it can be shown again.
		this.gameObject.SetActive(false);
		yield return 0;
	}

	public void OnBackKeyRecieved()
	{
		// The back key closes the panel without the cancel sound.
		StartCoroutine(Close());
	}
}
