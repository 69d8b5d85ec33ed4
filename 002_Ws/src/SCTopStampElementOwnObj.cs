/*
 * Runs one owned-stamp item in a scrollable list: it loads the stamp icon, shows a frame when
 * asked (the isSetDeck flag) and can be dragged onto deck slots. Init registers the DragBase
 * handlers, sets up the 0.3 second long touch and the DragScroll settings, then calls Reset to
 * load the icon. A drag starts from a long touch or from IDragMessage.OnDrag and clones the item
 * under baseObj. ButtonScroll is turned off while the copy exists and on again when it is
 * destroyed. The item handles no drops itself: deck slots read GetStampId, GetSpriteIcon and
 * IsDragObj from it.
 */
using System;
using System.Collections;
using static DragScroll;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using USnd;
using Ws;
using Debug = UnityEngine.Debug;


public class SCTopStampElementOwnObj : MonoBehaviour, IDragMessage, TouchEx.ILongTouchMessage
{

	public Image icon;
	public GameObject frame;
	public GameObject baseObj;

	private uint _stampId = 0;
	private bool _isDrag = false;
	/// <summary>
	/// Set true when a copy is created, and checked by deck slots before they accept a hover or a
	/// drop.
	/// </summary>
	private bool _isDragObj = false;
	private GameObject _dragObj = null;
	private PointerEventData _eventData = null;

	public IEnumerator Init(uint stampId, bool isSetDeck)
	{
		SetCallbacks();
		gameObject.GetComponent<TouchEx>().NotifyTarget = gameObject;
		gameObject.GetComponent<TouchEx>().Longtouch.Enable = true;
		gameObject.GetComponent<TouchEx>().Longtouch.LongtouchSec = 0.3f;

		gameObject.GetComponent<DragScroll>().Set(true, 30, 0.1f);

		yield return StartCoroutine(Reset(stampId, isSetDeck));
	}

	/// <summary>
	/// A stamp id of 0 leaves the item invisible and the frame unchanged. A positive id sets the
	/// frame, loads the icon and then shows the item.
	/// </summary>
	public IEnumerator Reset(uint stampId, bool isSetDeck)
	{
		GetComponent<CanvasGroup>().alpha = 0;

		_stampId = stampId;
		if (stampId > 0)
		{
			SetFrame(isSetDeck);
			yield return StartCoroutine(SetIcon(stampId));
			GetComponent<CanvasGroup>().alpha = 1;
		}
	}

	private IEnumerator SetIcon(uint id)
	{
		Sprite sprite = null;
		var isLoadEnd = false;
		TextureLoader.StampAgent.ExecSprite(
			sp =>
			{
				sprite = sp;
				isLoadEnd = true;
			}, id);
		yield return new WaitWhile(() => !isLoadEnd);
		icon.sprite = sprite;
	}

	public uint GetStampId()
	{
		return _stampId;
	}

	/// <summary>
	/// Calls SetActive only when the requested state differs from the frame's current state in the
	/// hierarchy.
	/// </summary>
	public void SetFrame(bool isActive)
	{
		if (isActive && !frame.activeInHierarchy)
		{
			frame.SetActive(true);
		}
		if (!isActive && frame.activeInHierarchy)
		{
			frame.SetActive(false);
		}
	}

	/// <summary>
	/// Disabling ButtonScroll keeps the list from scrolling while the copy is being moved.
	/// </summary>
	void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender)
	{
		if (!_isDrag && WSCCommon.GetTouchCount() <= 1)
		{ // ドラッグ開始
			_isDrag = true;
			gameObject.GetComponent<ButtonScroll>().SetEnable(false);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
			this.CreateDragObj();
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
		}
	}

	/// <summary>
	/// The same start as a long touch; _isDrag turns whichever arrives second into a no-op.
	/// </summary>
	void IDragMessage.OnDrag(GameObject sender)
	{
		if (!_isDrag && WSCCommon.GetTouchCount() <= 1)
		{ // ドラッグ開始
			_isDrag = true;
			gameObject.GetComponent<ButtonScroll>().SetEnable(false);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
			this.CreateDragObj();
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
		}
	}

	private void SetCallbacks()
	{
		DragBase drag = base.gameObject.GetComponent<DragBase>();
		if (drag != null)
		{
			drag.SetCallback(DragBase.EVENT_TYPE.DRAG_BEGIN, (eventData) =>
			{
				OnBeginDrag(eventData);
			});
			drag.SetCallback(DragBase.EVENT_TYPE.DRAG_ON, (eventData) =>
			{
				OnDrag(eventData);
			});
			drag.SetCallback(DragBase.EVENT_TYPE.DRAG_END, (eventData) =>
			{
				OnEndDrag(eventData);
			});
			drag.SetCallback(DragBase.EVENT_TYPE.POINTER_UP, (eventData) =>
			{
				OnPointerUp(eventData);
			});
			drag.SetCallback(DragBase.EVENT_TYPE.POINTER_DOWN, (eventData) =>
			{
				OnPointerDown(eventData);
			});
		}
	}

	/// <summary>
	/// Unlike a deck slot, this never creates the copy. It only moves a copy that a long touch or
	/// the drag message has already made.
	/// </summary>
	private void OnBeginDrag(PointerEventData eventData)
	{
		if (_isDrag && _dragObj != null)
		{
			_dragObj.GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));
			eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().SetFlagDragObj(true);
		}
		else
		{
			eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().SetFlagDragObj(false);
		}
	}
	private void OnDrag(PointerEventData eventData)
	{
		if (_isDrag && _dragObj != null)
		{
			_dragObj.GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));
			eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().SetFlagDragObj(true);
		}
		else
		{
			eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().SetFlagDragObj(false);
		}
	}
	/// <summary>
	/// Turns ButtonScroll back on before destroying the copy. The source flag stays true until a
	/// later drag event runs with no copy present.
	/// </summary>
	private void OnEndDrag(PointerEventData eventData)
	{
		if (_isDrag && _dragObj != null)
		{
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			gameObject.GetComponent<ButtonScroll>().SetEnable(true);
			UnityEngine.Object.Destroy(_dragObj);
			_isDrag = false;

			eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().SetFlagDragObj(true);
		}
		else
		{
			eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().SetFlagDragObj(false);
		}
	}
	/// <summary>
	/// Also turns list scrolling back on, but only for a single-touch release with a copy present.
	/// </summary>
	private void OnPointerUp(PointerEventData eventData)
	{
		if (_dragObj != null && WSCCommon.GetTouchCount() <= 1)
		{
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			UnityEngine.Object.Destroy(_dragObj);
			_isDrag = false;
			gameObject.GetComponent<ButtonScroll>().SetEnable(true);
		}
	}
	private void OnPointerDown(PointerEventData eventData)
	{
		_eventData = eventData;
	}
	
	/// <summary>
	/// Puts the buttons and the scroll back in their normal state and removes the copy at once when
	/// the app is paused mid-drag.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused && _dragObj != null)
		{
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			gameObject.GetComponent<ButtonScroll>().SetEnable(true);
			UnityEngine.Object.DestroyImmediate(_dragObj);
			_isDrag = false;
		}
	}

	/// <summary>
	/// The copy is 200x200 with its frame hidden and does not block raycasts, so the deck slot
	/// under the pointer gets the hover and drop events.
	/// </summary>
	private void CreateDragObj()
	{
		_dragObj = Instantiate(this.gameObject, baseObj.transform, false);
		PointerEventData eventData = gameObject.GetComponent<SCTopStampElementOwnObj>().GetEventData();
		_dragObj.GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));
		_dragObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
		_dragObj.GetComponent<SCTopStampElementOwnObj>().SetFrame(false);
		_dragObj.GetComponent<ButtonAction>().SetPushScale(false);
		_dragObj.GetComponent<CanvasGroup>().blocksRaycasts = false;

		SetFlagDragObj(true);
	}

	public Sprite GetSpriteIcon()
	{
		return icon.GetComponent<Image>().sprite;
	}

	public PointerEventData GetEventData()
	{
		return _eventData;
	}

	public void SetFlagDragObj(bool flag)
	{
		_isDragObj = flag;
	}

	public bool IsDragObj()
	{
		return _isDragObj;
	}
}
