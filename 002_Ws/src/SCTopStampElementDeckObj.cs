/*
 * Runs one deck slot in a stamp deck screen: it shows a stamp icon that loads asynchronously,
 * accepts drops from owned-stamp items or from other deck slots, and can itself be dragged. Init
 * must run first: it sets up the 0.3 second long touch, stores the two callbacks, loads the icon
 * and only then registers the DropBase and DragBase handlers. A drag is started by a long touch or
 * a drag begin, whichever comes first. It clones this slot under baseObj as a floating copy that
 * follows the pointer. Drop targets read the source's IsDragObj flag to tell a live drag from a
 * plain tap. While a live drag hovers over the slot, its icon is dimmed to half brightness; a
 * drop, a pointer exit or Update restores it.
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

public class SCTopStampElementDeckObj : MonoBehaviour, TouchEx.ILongTouchMessage
{

	/// <summary>
	/// Image that shows the stamp; the drop handlers also swap its sprite and scale its colour.
	/// </summary>
	public Image icon;
	/// <summary>
	/// Parent transform that receives the floating drag copy.
	/// </summary>
	public GameObject baseObj;

	private uint _stampId = 0;
	private uint _deckIndex = 0;

	/// <summary>
	/// Called as (deckIndex, droppedStampId) when the dropped item is an owned stamp;
	/// _callbackFromDeck gets the same arguments when the source is another deck slot.
	/// </summary>
	private System.Action<uint, uint> _callbackFromOwn;
	private System.Action<uint, uint> _callbackFromDeck;

	/// <summary>
	/// True while this slot has a floating copy out. It stops a long touch and a drag begin, which
	/// can both fire for one gesture, from creating two copies.
	/// </summary>
	private bool _isDrag = false;
	private GameObject _dragObj = null;
	/// <summary>
	/// Saved on pointer down because a long touch passes no event data, and CreateDragObj needs a
	/// pointer position.
	/// </summary>
	private PointerEventData _eventData = null;
	/// <summary>
	/// Read by drop targets through IsDragObj to decide whether a drop or hover from this object
	/// counts.
	/// </summary>
	private bool _isDragObj = false;
	
	/// <summary>
	/// The handlers are registered only after the icon coroutine finishes, so nothing is routed to
	/// this slot's drag and drop handlers during the load.
	/// </summary>
	public IEnumerator Init(uint deckIndex, uint stampId, System.Action<uint, uint> callbackFromOwn, System.Action<uint, uint> callbackFromDeck)
	{
		gameObject.GetComponent<TouchEx>().NotifyTarget = gameObject;
		gameObject.GetComponent<TouchEx>().Longtouch.Enable = true;
		gameObject.GetComponent<TouchEx>().Longtouch.LongtouchSec = 0.3f;

		_deckIndex = deckIndex;
		_stampId = stampId;

		_callbackFromOwn = callbackFromOwn;
		_callbackFromDeck = callbackFromDeck;

		yield return StartCoroutine(UpdateObj(stampId));

		SetCallbacks();
	}

	/// <summary>
	/// Reuses an initialised slot for another index and stamp without registering the handlers
	/// again.
	/// </summary>
	public IEnumerator Reset(uint deckIndex, uint stampId)
	{
		_deckIndex = deckIndex;
		_stampId = stampId;

		yield return StartCoroutine(UpdateObj(stampId));
	}

	/// <summary>
	/// The slot stays invisible (alpha 0) while the icon loads. A given sprite is applied at once
	/// with no load, but the id is stored in both cases.
	/// </summary>
	public IEnumerator UpdateObj(uint id, Sprite sprite = null)
	{
		GetComponent<CanvasGroup>().alpha = 0;

		_stampId = id;
		if (sprite == null)
		{
			yield return StartCoroutine(SetIcon(id));
		}
		else
		{
			icon.sprite = sprite;
		}

		GetComponent<CanvasGroup>().alpha = 1;
	}

	/// <summary>
	/// Waits frame by frame until the loader callback sets isLoadEnd; the sprite is applied only
	/// after that callback has run.
	/// </summary>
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

	public Sprite GetSpriteIcon()
	{
		return icon.GetComponent<Image>().sprite;
	}

	private void SetCallbacks()
	{
		DropBase drop = base.gameObject.GetComponent<DropBase>();
		if (drop != null)
		{
			drop.SetCallback(DropBase.EVENT_TYPE.DROP_ON, (eventData) =>
			{
				OnDrop(eventData);
			});
			drop.SetCallback(DropBase.EVENT_TYPE.POINTER_ENTER, (eventData) =>
			{
				OnPointerEnter(eventData);
			});
			drop.SetCallback(DropBase.EVENT_TYPE.POINTER_EXIT, (eventData) =>
			{
				OnPointerExit(eventData);
			});
		}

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
	/// The two checks are independent and depend only on the type of the dragged source. In each
	/// case the source must report IsDragObj, and the slot's index plus the source's stamp id go to
	/// the matching callback.
	/// </summary>
	private void OnDrop(PointerEventData eventData)
	{
		if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>() != null && eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().IsDragObj())
		{
			_callbackFromOwn(_deckIndex, eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().GetStampId());
			// The dropped sprite is shown at once, before the callback's owner refreshes the slot.
			icon.GetComponent<Image>().sprite = eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().GetSpriteIcon();
			// Doubling undoes the halving from OnPointerEnter; a channel at 0.5 returns to 1.0.
			// Alpha is left as it is. Clearing _isPointerOn afterwards stops Update from doubling
			// it again.
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2.0f, icon.GetComponent<Image>().color.g * 2.0f, icon.GetComponent<Image>().color.b * 2.0f, icon.GetComponent<Image>().color.a * 1.0f);
			AudioManager.Play(SoundManager.SE_OK);
			_isPointerOn = false;
		}
		if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>() != null && eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().IsDragObj())
		{
			_callbackFromDeck(_deckIndex, eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().GetStampId());
			icon.GetComponent<Image>().sprite = eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().GetSpriteIcon();
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2.0f, icon.GetComponent<Image>().color.g * 2.0f, icon.GetComponent<Image>().color.b * 2.0f, icon.GetComponent<Image>().color.a * 1.0f);
			AudioManager.Play(SoundManager.SE_OK);
			_isPointerOn = false;
		}
	}

	/// <summary>
	/// True while the icon is dimmed by a hover, so that brightness is restored exactly once.
	/// </summary>
	private bool _isPointerOn = false;
	private void OnPointerEnter(PointerEventData eventData)
	{
		if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>() != null && eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().IsDragObj())
		{
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 0.5f, icon.GetComponent<Image>().color.g * 0.5f, icon.GetComponent<Image>().color.b * 0.5f, icon.GetComponent<Image>().color.a * 1.0f);
			_isPointerOn = true;
		}
		// !_isDrag keeps this slot from dimming itself while it is the one being dragged. Its copy
		// does not block raycasts, so the pointer is still over the original.
		if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>() != null && eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().IsDragObj() && !_isDrag)
		{
			// Halves RGB and keeps alpha, e.g. (1, 1, 1, 1) becomes (0.5, 0.5, 0.5, 1).
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 0.5f, icon.GetComponent<Image>().color.g * 0.5f, icon.GetComponent<Image>().color.b * 0.5f, icon.GetComponent<Image>().color.a * 1.0f);
			_isPointerOn = true;
		}
	}

	/// <summary>
	/// Uses the same conditions as OnPointerEnter, so each dimming is matched by one doubling back.
	/// </summary>
	private void OnPointerExit(PointerEventData eventData)
	{
		if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>() != null && eventData.pointerDrag.GetComponent<SCTopStampElementOwnObj>().IsDragObj())
		{
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2.0f, icon.GetComponent<Image>().color.g * 2.0f, icon.GetComponent<Image>().color.b * 2.0f, icon.GetComponent<Image>().color.a * 1.0f);
			_isPointerOn = false;
		}
		if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>() != null && eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().IsDragObj() && !_isDrag)
		{
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2.0f, icon.GetComponent<Image>().color.g * 2.0f, icon.GetComponent<Image>().color.b * 2.0f, icon.GetComponent<Image>().color.a * 1.0f);
			_isPointerOn = false;
		}
	}

	/// <summary>
	/// Matches the first block of OnBeginDrag; _isDrag makes whichever of the two runs second a
	/// no-op.
	/// </summary>
	void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender)
	{
		if (!_isDrag && WSCCommon.GetTouchCount() <= 1)
		{ // ドラッグ開始
			_isDrag = true;
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
			this.CreateDragObj();
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
		}
	}

	/// <summary>
	/// Starts the drag here if a long touch has not already done so, then moves the copy. It marks
	/// the dragged source as a live drag only when a copy exists.
	/// </summary>
	private void OnBeginDrag(PointerEventData eventData)
	{
		if (!_isDrag && WSCCommon.GetTouchCount() <= 1)
		{ // ドラッグ開始
			_isDrag = true;
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
			this.CreateDragObj();
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(false);
		}

		if (_isDrag && _dragObj != null)
		{
			// Converts the pointer's screen position to world space at depth 10 in front of the
			// camera.
			_dragObj.GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));
			eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().SetFlagDragObj(true);
		}
		else
		{
			eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().SetFlagDragObj(false);
		}
	}
	private void OnDrag(PointerEventData eventData)
	{
		if (_isDrag && _dragObj != null)
		{
			_dragObj.GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));
			eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().SetFlagDragObj(true);
		}
		else
		{
			eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().SetFlagDragObj(false);
		}
	}
	/// <summary>
	/// Destroys the copy and clears _isDrag, but leaves the source flag true. The flag is cleared
	/// only by a later drag event that runs when no copy exists.
	/// </summary>
	private void OnEndDrag(PointerEventData eventData)
	{
		if (_isDrag && _dragObj != null)
		{
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			UnityEngine.Object.Destroy(_dragObj);
			_isDrag = false;

			eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().SetFlagDragObj(true);
		}
		else
		{
			eventData.pointerDrag.GetComponent<SCTopStampElementDeckObj>().SetFlagDragObj(false);
		}
	}
	/// <summary>
	/// Cleans up when the finger is lifted without a drag end, e.g. a long touch followed by a
	/// release without moving. A multi-touch release leaves the copy in place.
	/// </summary>
	private void OnPointerUp(PointerEventData eventData)
	{
		if (_dragObj != null && WSCCommon.GetTouchCount() <= 1)
		{
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			UnityEngine.Object.Destroy(_dragObj);
			_isDrag = false;
		}
	}
	private void OnPointerDown(PointerEventData eventData)
	{
		_eventData = eventData;
	}
	
	/// <summary>
	/// DestroyImmediate removes the copy now instead of at the end of the frame, so nothing is left
	/// floating when the app resumes.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused && _dragObj != null)
		{
			gameObject.GetComponent<ButtonAction>().SetEnableRepeat(true);
			gameObject.GetComponent<ButtonAction>().SetPushScale(false);
			UnityEngine.Object.DestroyImmediate(_dragObj);
			_isDrag = false;
		}
	}

	/// <summary>
	/// Clones the whole slot, including this component, at 160x160. Turning off blocksRaycasts on
	/// the copy lets pointer and drop events reach the slot underneath. Position comes from the
	/// event data saved in OnPointerDown.
	/// </summary>
	private void CreateDragObj()
	{
		_dragObj = Instantiate(this.gameObject, baseObj.transform, false);
		PointerEventData eventData = gameObject.GetComponent<SCTopStampElementDeckObj>().GetEventData();
		_dragObj.GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));
		_dragObj.GetComponent<RectTransform>().sizeDelta = new Vector2(160,160);
		_dragObj.GetComponent<ButtonAction>().SetPushScale(false);
		_dragObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
		
		SetFlagDragObj(true);
	}

	public uint GetStampId()
	{
		return _stampId;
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

	/// <summary>
	/// Restores brightness when all touches have ended while the slot is still dimmed, e.g. a
	/// release without any exit or drop event.
	/// </summary>
	void Update()
	{
		if (_isPointerOn && WSCCommon.GetTouchCount() <= 0)
		{
			_isPointerOn = false;
			icon.GetComponent<Image>().color = new Color(icon.GetComponent<Image>().color.r * 2.0f, icon.GetComponent<Image>().color.g * 2.0f, icon.GetComponent<Image>().color.b * 2.0f, icon.GetComponent<Image>().color.a * 1.0f);
		}
	}
}
