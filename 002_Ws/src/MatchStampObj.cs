/*
 * Drives one stamp button: Set stores the stamp id and a click callback, and Init loads the stamp
 * sprite and shows the big-icon marker. A click plays a sound and passes the id back.
 */
using static CSDEF;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData;

public class MatchStampObj : MonoBehaviour
{
	public GameObject bigIcon;

	private uint _stampId;

	private bool _isBigIcon;

	private Action<uint> _callbackOnClickStamp;

	public void Set(uint stampId, Action<uint> callbackOnClickStamp)
	{
		this._stampId = stampId;
		// A stamp counts as big only when its master StampSizeCat is 2; the id must exist in
		// MasterData.Stamp.
		this._isBigIcon = ((MasterData.Stamp[stampId].StampSizeCat != 2u) ? false : true);
		this._callbackOnClickStamp = callbackOnClickStamp;
	}

	public IEnumerator Init()
	{
		yield return base.StartCoroutine(this.LoadObj());
		if (this.bigIcon != null)
		{
			this.bigIcon.SetActive(this._isBigIcon);
		}
		yield break;
	}

	public IEnumerator LoadObj()
	{
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		TextureLoader.StampAgent.ExecSprite(delegate(Sprite tex)
		{
			loadTexture = tex;
			isLoadEnd = true;
		}, this._stampId);
		// The sprite is assigned to this object's Image only after the loader's callback has
		// fired.
		yield return new WaitWhile(() => !isLoadEnd);
		this.gameObject.GetComponent<Image>().sprite = loadTexture;
		yield break;
	}

	public void OnClickStamp()
	{
		USnd.AudioManager.Play(SoundManager.SE_OK, -1f);
		this._callbackOnClickStamp.Invoke(this._stampId);
	}
}
