/*
 * One toggleable pack entry in the stamp category dialog. Init hides the entry through its
 * CanvasGroup, loads the pack's icon sprite through StampAgent and waits for it, then shows the
 * entry in its on state. A click flips the on/off state, dims or restores the colours, and reports
 * the pack id and new state to the owner's callback. SetDisp changes only visibility and leaves
 * the on/off state alone.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws.TextureLoader;
using System;
using System.Collections;

public class SCDialogCategoryElementObj : MonoBehaviour
{
	public GameObject icon;
	public GameObject button;

	private uint _packId;

	private Action<uint, bool> _callback;

	private bool _isClickButton = false;

	private bool _isActive = true;

	public IEnumerator Init(uint packId, Action<uint, bool> callback)
	{
		// The CanvasGroup keeps the entry invisible until its icon has arrived.
		gameObject.GetComponent<CanvasGroup>().alpha = 0;

		_packId = packId;
		_callback = callback;

		yield return StartCoroutine(SetSpriteIcon());

		// The flag is set first, so the following SetActive(true) is not a transition and leaves
		// the prefab's colours untouched.
		_isActive = true;
		SetActive(true);

		gameObject.GetComponent<CanvasGroup>().alpha = 1;
	}

	private IEnumerator SetSpriteIcon()
	{
		// The icon is taken from the stamp with id packId * 100 + 1. For example, pack 3 uses
		// stamp 301.
		uint stampId = _packId * 100 + 1;

		Sprite loadTexture = null;
		bool isLoadEnd = false;
		StampAgent.ExecSprite((Sprite tex) => { loadTexture = tex; isLoadEnd = true; }, stampId);

		// This waits until the loader's callback runs. The sprite is then assigned as delivered,
		// even if it is null.
		yield return new WaitWhile(() => isLoadEnd == false);

		icon.GetComponent<Image>().sprite = loadTexture;
	}

	/// <summary>
	/// Colours change only on a real transition. Off halves the RGB values, and on doubles them
	/// back. Alpha is kept, and repeating the current state changes nothing.
	/// </summary>
	public void SetActive(bool isActive)
	{
		if(_isActive == false && isActive == true)
		{
            icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2
                                                         , icon.GetComponent<Image>().color.g * 2
                                                         , icon.GetComponent<Image>().color.b * 2
                                                         , icon.GetComponent<Image>().color.a * 1);

            button.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2
                                                         , icon.GetComponent<Image>().color.g * 2
                                                         , icon.GetComponent<Image>().color.b * 2
                                                         , icon.GetComponent<Image>().color.a * 1);
		}

        if (_isActive == true && isActive == false)
        {
            icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 0.5f
                                                         , icon.GetComponent<Image>().color.g * 0.5f
                                                         , icon.GetComponent<Image>().color.b * 0.5f
                                                         , icon.GetComponent<Image>().color.a * 1);

            button.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 0.5f
                                                         , icon.GetComponent<Image>().color.g * 0.5f
                                                         , icon.GetComponent<Image>().color.b * 0.5f
                                                         , icon.GetComponent<Image>().color.a * 1);
        }

        _isActive = isActive;
	}

	public void OnClick()
	{
		// This guards against OnClick re-entering while the callback runs. The flag is cleared
		// before returning, so later clicks still work.
		if(_isClickButton == false)
		{
			_isClickButton = true;

			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

            bool changeFlag = _isActive ? false : true;
            SetActive(changeFlag);

            // The owner receives the new state after the colours have already changed.
            _callback.Invoke(_packId, changeFlag);

			_isClickButton = false;
		}
	}

	public void SetDisp(bool isDisp)
	{
		if(isDisp)
		{
			gameObject.GetComponent<CanvasGroup>().alpha = 1;
		}
		else
		{
			gameObject.GetComponent<CanvasGroup>().alpha = 0;
		}
	}
}
