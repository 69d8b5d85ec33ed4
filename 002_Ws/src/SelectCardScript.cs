/*
 * Handles pressing a reserve card in the drag scroll. Pointer-down makes this card the scroll's
 * target and records the pointer id as the drag finger. If the current deck already holds the same
 * player, it disables the other deck cards and hides their drop targets. The scroll runs checkDrag
 * and keeps it in _retC, so holding still for half a second opens the detail popup. Pointer-up
 * cancels that wait and clears the target. The same-player view is undone here only when the card
 * was released without being lifted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Ws;

/// <summary>
/// 予備のカード: 押すと予備のスクロール(DragScrollRect)のつかむカードになり, その指がドラッグの指になる.
/// つかんだまま 0.5 秒動かさなければ詳細ポップアップを開く(動かすとスクロールが stopCheckCardDetail で止める).
/// 同じ選手がデッキにいれば(_bSamePlayer), その選手のカードだけがドロップを受ける: ほかのカードは無効の表示になり, ドロップ先が隠れる.
/// 持ち上げたカードならスクロールがドラッグの終わりに, 持ち上げずに離せば(タップ, ページ送り)このカードが戻す.
/// </summary>
public class SelectCardScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public DragScrollRect _parentScroll;
	/// <summary>
	/// Zero means no card, and checkDrag then opens no popup.
	/// </summary>
	public ulong _targetUserCardId = 0;
	public Coroutine _retC;				// checkDrag の実行(スクロールが動かしている)

	public void OnPointerDown(PointerEventData e)
	{
		_parentScroll._targetCardScript = this;
		FormationDataManager._bDragPointerId = e.pointerId;
		uint cardId = FormationDataManager._localCardDataAll[_targetUserCardId].CardId;
		// Empty deck slots hold 0, which isSamePlayer rejects, so an empty slot never counts as
		// the same player.
		_parentScroll._bSamePlayer = FormationDataManager._dicAllDeckUserCardIds[FormationDataManager._nowSelectDeckId].Any(id => isSamePlayer(id, cardId));
		if (_parentScroll._bSamePlayer)
		{
			showSamePlayerOnly(true, cardId);
		}
	}

	public void OnPointerUp(PointerEventData e)
	{
		stopCheckCardDetail();
		_parentScroll._targetCardScript = null;
		// When _bDragLocal is set, the card was lifted, and the scroll restores the view itself at
		// the end of the drag.
		if (_parentScroll._bSamePlayer && !_parentScroll._bDragLocal)
		{
			showSamePlayerOnly(false, 0);
		}
	}

	// bOnly ならその選手のほかのデッキのカードを無効の表示にし, そのドロップ先(メンバー, 控えのカード)を隠す. でなければ全て戻す
	private void showSamePlayerOnly(bool bOnly, uint cardId)
	{
		uint deckId = FormationDataManager._nowSelectDeckId;
		// Main cards come first, then sub cards, so index i must line up with slot i of the deck's
		// user card id list and of its card view list.
		List<GameObject> objCards = new List<GameObject>(_parentScroll._objDropMain.GetComponentInChildren<FormationMainFormationInfo>().getMainCardObjects());
		objCards.AddRange(_parentScroll._objDropSub.GetComponentInChildren<FormationMainSubFormationInfo>().getSubCardObjects());
		for (int i = 0; i < objCards.Count; i++)
		{
			bool bOther = bOnly && !isSamePlayer(FormationDataManager._dicAllDeckUserCardIds[deckId][i], cardId);
			FormationDataManager._dicAllDeckCardView[deckId][i].GetComponentInParent<FormationMainCardInfo>()._objDisabled.SetActive(bOther);
			objCards[i].SetActive(!bOther);
		}
	}

	private static bool isSamePlayer(ulong userCardId, uint cardId)
	{
		// Compares by player through CardUtil.IsSameCard, so different cards of one player match.
		return userCardId != 0 && CardUtil.IsSameCard(FormationDataManager._localCardDataAll[userCardId].CardId, cardId);
	}

	public void stopCheckCardDetail()
	{
		if (_retC != null)
		{
			_parentScroll.StopCoroutine(_retC);
			_retC = null;
		}
	}

	public IEnumerator checkDrag(PointerEventData e)
	{
		yield return new WaitForSeconds(0.5f);
		// Cleared before the popup starts, so a later stopCheckCardDetail does not try to stop a
		// coroutine that has already finished.
		_retC = null;
		if (_targetUserCardId != 0)
		{
			// 試合の外なら編集できる
			StartCoroutine(FormationDataManager._objFormationMainBaseObj.userCardDetailPopupProc(_targetUserCardId, !MatchFormationManager.IsMatch(), gameObject));
		}
	}
}
