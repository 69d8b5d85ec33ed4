/*
 * Opens a card's detail popup after a press of half a second on it. OnPointerDown starts a delayed
 * coroutine, unless the formation screen is in edit mode, and registers this card with the deck
 * list's PageScrollRect as the long-tap card. OnPointerUp cancels the coroutine unless that scroll
 * rect reports a drag still in progress. When the delay runs out, the popup is opened only if
 * _targetUserCardId is non-zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;
public class FormationMainCardInfo : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public GameObject _objSelected;
	public GameObject _objCardView;
	public GameObject _objDisabled;
	public GameObject _objParamDown;
	public GameObject _objFavorite;
	public GameObject _objNotFavorite;
	public GameObject _objCardShadow;

	public Image _imgFrame;
	public Text _txtLabelLevel;
	public Text _txtLevel;
	public Text _txtTotalParam;
	public Text _txtTotalEtc;
	public Button _btnDetail;

	public GameObject _objCardInfo;

	/// <summary>
	/// Zero means no card is assigned, so a long press on this slot opens nothing.
	/// </summary>
	public ulong _targetUserCardId = 0;

	private Coroutine _retCDetail;
	private bool _bPressedDetail = false;

	// Use this for initialization
	void Start ()
	{
		
	}

	public void OnPointerDown(PointerEventData e)
	{
		if (FormationDataManager._objFormationMainBaseObj._bEdit)
		{
			return;
		}
		if (!_bPressedDetail) {
			// Registering here lets the scroll rect reach this card, and so its pending long
			// press, while the finger is still down.
			FormationDataManager._objFormationMainBaseObj._objDeckSelect.GetComponent<PageScrollRect> ()._objLongTapCard = this;
			_retCDetail = StartCoroutine (checkCardDetail (e));
		}
	}

	public void OnPointerUp(PointerEventData e)
	{
		if(!FormationDataManager._objFormationMainBaseObj._objDeckSelect.GetComponent<PageScrollRect>().bStillDrag)
		{
			// When a drag is still in progress the pending detail coroutine is left running.
			stopCheckCardDetail();
		}
	}

	public void stopCheckCardDetail()
	{
		if (_retCDetail != null)
		{
			StopCoroutine (_retCDetail);
		}
	}

	public IEnumerator checkCardDetail(PointerEventData e)
	{
		yield return new WaitForSeconds (0.5f);
		// The flag is cleared again right after the popup coroutine is started, not when the popup
		// closes, because StartCoroutine returns at the popup's first yield.
		_bPressedDetail = true;
		if (_targetUserCardId != 0)
		{
			bool ban_flag = false;
			// ban_flag is true outside match formation mode and false inside it.
			if (!MatchFormationManager.IsMatch ()) {
				ban_flag = true;
			}
			StartCoroutine (FormationDataManager._objFormationMainBaseObj.userCardDetailPopupProc (_targetUserCardId, ban_flag, gameObject));
		}
		_bPressedDetail = false;
	}
}
