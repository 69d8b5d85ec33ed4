using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 予備のカード: 押すと予備のスクロール(DragScrollRect)のつかむカードになり, その指がドラッグの指になる.
/// つかんだまま 0.5 秒動かさなければ詳細ポップアップを開く(動かすとスクロールが stopCheckCardDetail で止める).
/// </summary>
public class SelectCardScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public DragScrollRect _parentScroll;
	public ulong _targetUserCardId = 0;
	public Coroutine _retC;				// checkDrag の実行(スクロールが動かしている)

	public void OnPointerDown(PointerEventData e)
	{
		_parentScroll._targetCardScript = this;
		FormationDataManager._bDragPointerId = e.pointerId;
	}

	public void OnPointerUp(PointerEventData e)
	{
		stopCheckCardDetail();
		_parentScroll._targetCardScript = null;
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
		_retC = null;
		if (_targetUserCardId != 0)
		{
			// 試合の外なら編集できる
			StartCoroutine(FormationDataManager._objFormationMainBaseObj.userCardDetailPopupProc(_targetUserCardId, !MatchFormationManager.IsMatch(), gameObject));
		}
	}
}
