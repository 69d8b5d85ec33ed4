/*
 * Routes a drag on this object to either a horizontal or a vertical scroll view, choosing once per
 * drag from the angle between the pointer-down point and the drag-start point. OnPointerDown
 * records the start point, and OnBeginDrag picks the axis and forwards the event. OnDrag and
 * OnEndDrag forward to the same target until the flag is reset at drag end. For each axis, a
 * SnapScrollRect found on the assigned ScrollRect's object takes precedence over the plain
 * ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 縦にスクロールするか横にスクロールするかを切り替える
/// 縦または横をドラッグした時のみ取得できる
/// </summary>
public class ScrollSwitch : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler
{
	[SerializeField] ScrollRect _scrollRectVertical;
	[SerializeField] ScrollRect _scrollRectHorizontal;

	SnapScrollRect _snapScrollRectVertical;
	SnapScrollRect _snapScrollRectHorizontal;

	bool _isHorizontal; //横方向への操作の場合にtrue
	Vector2 _posStart = Vector2.zero; //始点

	void Start()
	{
		if (null != _scrollRectVertical)
		{
			_snapScrollRectVertical = _scrollRectVertical.transform.gameObject.GetComponent<SnapScrollRect>();
			if (null != _snapScrollRectVertical)
			{
				// Clearing the plain reference leaves the SnapScrollRect as this axis's only
				// target.
				_scrollRectVertical = null;
			}
		}
		if (null != _scrollRectHorizontal)
		{
			_snapScrollRectHorizontal = _scrollRectHorizontal.transform.gameObject.GetComponent<SnapScrollRect>();
			if (null != _snapScrollRectHorizontal)
			{
				_scrollRectHorizontal = null;
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_posStart = new Vector2(eventData.position.x, eventData.position.y);
	}

	//ScrollRectの機能をオーバーライドする
	public void OnBeginDrag(PointerEventData eventData)
	{
		_isHorizontal = false;
		float heightUp = eventData.position.y - _posStart.y;
		float skew = eventData.position.x - _posStart.x;
		float dis = Vector2.Distance(eventData.position, _posStart);
		// Acos yields 0–180 degrees from the x axis, so horizontal is chosen below 45 or from 135
		// up. For example, a move of (10, 5) gives about 27 degrees and goes horizontal, while (3,
		// 10) gives about 73 and goes vertical. A zero-length move gives NaN, which fails both
		// tests and goes vertical.
		float posRad = Mathf.Acos(Mathf.Clamp(skew / dis, -1f, 1f));
		float posDeg = posRad * Mathf.Rad2Deg;
		if (-45 <= posDeg && posDeg < 45)
		{
			_isHorizontal = true;
		}
		if (135 <= posDeg && posDeg < 225)
		{
			_isHorizontal = true;
		}
		
		if (_isHorizontal)
		{
			if (null != _snapScrollRectHorizontal)
			{
				_snapScrollRectHorizontal.OnBeginDrag(eventData);
			}
			else if (null != _scrollRectHorizontal)
			{
				_scrollRectHorizontal.OnBeginDrag(eventData);
			}
		}
		else
		{
			if (null != _snapScrollRectVertical)
			{
				_snapScrollRectVertical.OnBeginDrag(eventData);
			}
			else if (null != _scrollRectVertical)
			{
				_scrollRectVertical.OnBeginDrag(eventData);
			}
		}
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		if (_isHorizontal)
		{
			if (null != _snapScrollRectHorizontal)
			{
				_snapScrollRectHorizontal.OnEndDrag(eventData);
			}
			else if (null != _scrollRectHorizontal)
			{
				_scrollRectHorizontal.OnEndDrag(eventData);
			}
		}
		else
		{
			if (null != _snapScrollRectVertical)
			{
				_snapScrollRectVertical.OnEndDrag(eventData);
			}
			else if (null != _scrollRectVertical)
			{
				_scrollRectVertical.OnEndDrag(eventData);
			}
		}
		// Cleared only after forwarding, so the end event reaches the same target the drag went
		// to.
		_isHorizontal = false;
	}
	public void OnDrag(PointerEventData eventData)
	{
		if (_isHorizontal)
		{
			if (null != _snapScrollRectHorizontal)
			{
				_snapScrollRectHorizontal.OnDrag(eventData);
			}
			else if (null != _scrollRectHorizontal)
			{
				_scrollRectHorizontal.OnDrag(eventData);
			}
		}
		else
		{
			if (null != _snapScrollRectVertical)
			{
				_snapScrollRectVertical.OnDrag(eventData);
			}
			else if (null != _scrollRectVertical)
			{
				_scrollRectVertical.OnDrag(eventData);
			}
		}
	}
}
