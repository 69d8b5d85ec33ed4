using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 役割(キャプテン, FK, CK, PK)を決めるカード: ドラッグで指に付いて動き, 離すと元の場所へ戻る.
/// ドロップ先(DropCardRoleScript, DropCardScript)が位置番号とカードを読む.
/// </summary>
public class SelectCardRoleScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public int _posNumber;					// デッキの位置番号(1 から)
	public ulong _targetUserCardId = 0;

	Vector3 _startPosition;

	public void OnBeginDrag(PointerEventData e)
	{
		_startPosition = transform.localPosition;
	}

	public void OnDrag(PointerEventData e)
	{
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(e.position.x, e.position.y, 10));
	}

	public void OnEndDrag(PointerEventData e)
	{
		transform.localPosition = _startPosition;
	}
}
