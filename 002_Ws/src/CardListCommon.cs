/*
 * Keeps static state shared by the card selection screens: the current selection mode and the
 * chosen owned card id. SetSelectCardMode records both together, ClearSelectCardMode resets only
 * the mode, and IsSelectCardMode reports whether any mode other than None is set.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Ws;
using Ws.WorkData;


public static class CardListCommon {

	#region モード
	public enum Mode {
		None = 0,
		ExtSelect = 1,

		Training = 2,
		SkillUp = 3,
		LimitBreak = 4,
	}

	private static Mode _selectCardMode = Mode.None;
	#endregion

	private static UInt64 _selectUserCardId;
	/// <summary>
	/// Writable on its own; SetSelectCardMode changes it together with the mode.
	/// </summary>
	public static UInt64 SelectUserCardId {
		get { return _selectUserCardId; }
		set { _selectUserCardId = value;}
	}

	#region カード選択画面の非同期取得パラメータ
	private static Constants.Card.SORT _initSortType;
	#endregion


	public static bool IsSelectCardMode() {
		return _selectCardMode != Mode.None;
	}
	public static Mode GetSelectCardMode() {
		return _selectCardMode;
	}
	public static void ClearSelectCardMode() {
		_selectCardMode = Mode.None;
	}
	public static void SetSelectCardMode(UInt64 userCardId, Mode mode) {
		_selectCardMode = mode;

		_selectUserCardId = userCardId;
	}

}
