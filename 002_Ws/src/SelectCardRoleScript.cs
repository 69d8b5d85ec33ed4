/*
 * Handles dragging a role card: it records the start position and sets FormationDataManager's
 * shared drag flags when a drag begins, and restores both when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 役割(キャプテン, FK, CK, PK)を決めるカード: ドラッグで指に付いて動き, 離すと元の場所へ戻る.
/// ドロップ先(DropCardRoleScript, DropCardScript)が位置番号とカードを読む. ドラッグの間はドラッグモードで, この指のドロップだけを
/// 位置(DropCardScript)が受ける. 編集できない側(相手)のチームはドラッグモードにならない.
/// </summary>
public class SelectCardRoleScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public int _posNumber;					// デッキの位置番号(1 から)
	public ulong _targetUserCardId = 0;

	Vector3 _startPosition;

	public void OnBeginDrag(PointerEventData e)
	{
		_startPosition = transform.localPosition;
		// Outside a match the drag mode is always on. Inside a match it is on only when canEdit is
		// true.
		FormationDataManager._bDragMode = !MatchFormationManager.IsMatch() || MatchFormationManager.canEdit;
		FormationDataManager._bDragPointerId = e.pointerId;
	}

	public void OnDrag(PointerEventData e)
	{
		// The z value of 10 is the distance from the camera at which the screen point is placed in
		// world space.
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(e.position.x, e.position.y, 10));
	}

	public void OnEndDrag(PointerEventData e)
	{
		transform.localPosition = _startPosition;
		FormationDataManager._bDragMode = false;
		// The pointer id is cleared to int.MaxValue together with the mode flag.
		FormationDataManager._bDragPointerId = int.MaxValue;
	}
}
