/*
 * Extends ScrollRect so that a drag sets a public flag and cancels the pending long-press detail
 * on the card being held.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// デッキ表示のスクロール: ドラッグ中を知らせ, ドラッグが始まったら長押し中のカードの詳細表示を止める.
/// </summary>
public class PageScrollRect : ScrollRect
{
	public FormationMainCardInfo _objLongTapCard;		// 長押しを待っているカード
	public bool bStillDrag { get; set; }				// ドラッグ中は true

	public override void OnBeginDrag(PointerEventData eventData)
	{
		bStillDrag = true;
		// The field is null when no card is waiting on a long press.
		if (_objLongTapCard != null)
		{
			_objLongTapCard.stopCheckCardDetail();
		}
		// The flag is set before the base call, so handlers reached during the base drag already
		// see it as true.
		base.OnBeginDrag(eventData);
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		bStillDrag = false;
		base.OnEndDrag(eventData);
	}
}
