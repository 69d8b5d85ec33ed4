/*
 * Shows a cursor frame over a card list entry with up to three action buttons, and reports the
 * frame's vertical extent for a given button set. SetButtons stores the visible and interactable
 * flag sets. ButtonDisp gates whether any button shows, and changing it re-applies the stored
 * flags. Each flag maps to one entry of _buttonObjs by a fixed index.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class CardListCursorObj : MonoBehaviour {

	[Flags]
	public enum ButtonFlags {
		None				= 0,
		Training			= (1<<0),
		SpTraining			= (1<<1),
		LimitBreak			= (1<<2),
	}
	public const ButtonFlags ButtonAll = ButtonFlags.Training | ButtonFlags.SpTraining | ButtonFlags.LimitBreak;


	[SerializeField] private GameObject _frame = null;

	[SerializeField] private List<GameObject> _buttonObjs = new List<GameObject>();
	private ButtonFlags _activeButtons = ButtonFlags.None;
	private ButtonFlags _interactableButtons = ButtonFlags.None;

	/// <summary>
	/// Maps each single flag to its index in _buttonObjs, so that list needs at least three
	/// entries; None has no entry.
	/// </summary>
	private readonly Dictionary<ButtonFlags, int> _buttonIndexDic = new Dictionary<ButtonFlags, int>() {
		{ButtonFlags.Training, 0},
		{ButtonFlags.SpTraining, 1},
		{ButtonFlags.LimitBreak, 2},
	};

	private bool _isButtonDisp = false;
	public bool ButtonDisp { get { return _isButtonDisp; }
		set {
			if(_isButtonDisp != value) {
				_isButtonDisp = value;
				this.updateButtons(_activeButtons, _interactableButtons);
			}
		}
	}

	#region definition
	/// <summary>
	/// Base frame height, height per button, and the gap between buttons, which is negative and so
	/// shrinks the total.
	/// </summary>
	private const int FRAME_BASE_HEIGHT = 84*2;
	private const int FRAME_BUTTON_HEIGHT = 40*2;
	private const int FRAME_BUTTON_SPACE = -4;
	#endregion

	public void SetActive(bool active) { _frame.SetActive(active); }
	public bool activeSelf { get { return _frame.activeSelf; }}

	private void Awake() {
		this.SetActive(false);
	}

	/// <summary>
	/// Returns (top, bottom): the local y and that y minus the frame height for the given buttons.
	/// </summary>
	public Vector2 GetCursorPosY(ButtonFlags buttons) {
		var buttonNum = this.countButtons(buttons);

		var rTrans = base.GetComponent<RectTransform>();
		float posY = rTrans.localPosition.y;
		float bottomY = posY - this.calcFrameHeight(buttonNum);

		return new Vector2(posY, bottomY);
	}

	#region ボタン
	public void SetButtons(ButtonFlags activeBits, ButtonFlags interactableBits) {
		_activeButtons = activeBits;
		_interactableButtons = interactableBits;
		updateButtons(activeBits, interactableBits);
	}
	private void updateButtons(ButtonFlags activeBits, ButtonFlags interactableBits) {
		foreach(ButtonFlags unitFlag in System.Enum.GetValues(typeof(ButtonFlags))) {
			int btnIndex = 0;
			// Flags without an index, such as None, are skipped.
			if(_buttonIndexDic.TryGetValue(unitFlag, out btnIndex)) {
				var btnObj = _buttonObjs[btnIndex];
				// A button shows only when display is on and its bit is set; interactivity is
				// applied only to shown buttons.
				btnObj.SetActive(_isButtonDisp && ((activeBits & unitFlag) == unitFlag));
				if(btnObj.activeSelf) {
					var btn = btnObj.GetComponentInChildren<Button>();
					btn.interactable = ((interactableBits & unitFlag) == unitFlag);
				}
			}
		}
	}

	private int countButtons(ButtonFlags buttons) {
		int ret = 0;
		foreach(ButtonFlags unitFlag in System.Enum.GetValues(typeof(ButtonFlags))) {
			if(unitFlag != ButtonFlags.None && ((buttons & unitFlag) == unitFlag)) {
				ret += 1;
			}
		}
		return ret;
	}

	private int calcFrameHeight(int buttonNum) {
		int height = FRAME_BASE_HEIGHT;
		if(buttonNum > 0) {
			// Two buttons give 168 + 2×80 + (-4)×1 = 324; no buttons keep the base 168.
			height += (FRAME_BUTTON_HEIGHT * buttonNum) + (FRAME_BUTTON_SPACE * (buttonNum - 1));
		}
		return height;
	}
	#endregion
}
