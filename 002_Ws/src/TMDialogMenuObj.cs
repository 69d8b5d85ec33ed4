/*
 * Hosts a menu dialog around a button group. The group is initialized before the base Init,
 * refreshed before the base OpenPostProcess, and disposed before the dialog itself is deleted. The
 * close button and the back key both close with the OK sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogMenuObj : TMDialogBaseObj, IDisposable
{
	public TMTopBodyButtonGroupObj buttonGroup = null;

	public override IEnumerator Init()
	{
		yield return buttonGroup.Init();
		yield return base.Init();
	}

	public override IEnumerator OpenPostProcess()
	{
		yield return buttonGroup.UpdateObj();
		yield return base.OpenPostProcess();
	}
	
	public void OnClickClose()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		StartCoroutine(Close(true));
	}

	protected override void OnBackKey()
	{
		OnClickClose();
	}

	/// <summary>
	/// The button group is disposed first, then Delete removes the dialog.
	/// </summary>
	public void Dispose()
	{
		buttonGroup.Dispose();
		Delete();
	}
}
