/*
 * Turns pointer events on a UI object into click, long-touch and repeat messages sent through
 * ExecuteEvents to NotifyTarget. A pointer down resets both timers and marks the press, and Update
 * advances them each frame while the press lasts. A long touch fires once, ends the press and
 * suppresses the click that follows. Repeats fire after a delay and then at a fixed interval until
 * the pointer is released or leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchEx : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	//------------------------------
	// EventSystemMessage Interface
	//------------------------------

	public interface IClickMessage : IEventSystemHandler
	{
		void OnClicked(GameObject sender);
	}
	public interface ILongTouchMessage : IEventSystemHandler
	{
		void OnLongTouched(GameObject sender);
	}
	public interface IRepeatMessage : IEventSystemHandler
	{
		void OnRepeated(GameObject sender, ulong count);
	}

	//------------------
	// インナークラス
	//------------------
	public class LongtouchInfo
	{
		public const float DEFALUT_LONGTOUCH_SEC = 0.5f;	// 長押しとみなす秒数

		private float pressedSec;
		private bool notified;

		public bool Enable { get; set; }
		public float LongtouchSec { get; set; }

		public LongtouchInfo(bool enable, float longtouchSec = DEFALUT_LONGTOUCH_SEC)
		{
			Enable = enable;
			LongtouchSec = longtouchSec;
		}

		public void Set(bool enable, float longtouchSec = DEFALUT_LONGTOUCH_SEC)
		{
			Enable = enable;
			LongtouchSec = longtouchSec;
		}

		public void Reset()
		{
			pressedSec = 0f;
			notified = false;
		}

		/// <summary>
		/// Returns true at most once per press, because notified stays set until Reset. Nothing is
		/// counted while Enable is false.
		/// </summary>
		public bool Update(float deltaTime)
		{
			bool ret = false;
			if (Enable && !notified)
			{
				pressedSec += deltaTime;
				if (pressedSec >= LongtouchSec)
				{
					notified = true;
					ret = true;
				}
			}
			return ret;
		}
	}

	//------------------
	// インナークラス
	//------------------
	public class RepeatInfo
	{
		public const float DEFAULT_DELAY_SEC = 0.25f;	// リピート開始までの秒数
		public const float DEFAULT_REPEAT_SEC = 0.065f;	// リピートの間隔

		private float pressedSec;
		private float limitSec;

		public bool Enable { get; set; }
		public float DelaySec { get; set; }
		public float RepeatSec { get; set; }
		public ulong Count { get; private set; }

		public RepeatInfo(bool enable, float delaySec = DEFAULT_DELAY_SEC, float repeatSec = DEFAULT_REPEAT_SEC)
		{
			Enable = enable;
			DelaySec = delaySec;
			RepeatSec = repeatSec;
		}

		public void Set(bool enable, float delaySec = DEFAULT_DELAY_SEC, float repeatSec = DEFAULT_REPEAT_SEC)
		{
			Enable = enable;
			DelaySec = delaySec;
			RepeatSec = repeatSec;
		}

		/// <summary>
		/// Must run before Update, since limitSec is otherwise 0; pressStart calls it on every
		/// pointer down.
		/// </summary>
		public void Reset()
		{
			Count = 0;
			pressedSec = 0f;
			limitSec = DelaySec;
		}

		public bool Update(float deltaTime)
		{
			bool ret = false;
			if (Enable)
			{
				pressedSec += deltaTime;
				if (pressedSec >= limitSec)
				{
					// Subtracting the limit keeps the overshoot, so timing does not drift. With
					// the defaults, repeats fire at 0.25 s, 0.315 s, 0.38 s and so on, at most one
					// per call, and Count numbers them from 1.
					pressedSec -= limitSec;
					limitSec = RepeatSec;
					Count++;
					ret = true;
				}
			}
			return ret;
		}
	}

	//------------------
	// フィールド変数
	//------------------

	[SerializeField]
	private GameObject _notifyTarget;

	/// <summary>
	/// Both timers start disabled and stay inert until enabled through Longtouch.Set or Repeat.Set.
	/// </summary>
	private LongtouchInfo _longtouch = new LongtouchInfo(false);
	private RepeatInfo _repeat = new RepeatInfo(false);

	//------------------
	// メソッド
	//------------------

	private bool _notified { get; set; }

	/// <summary>長押しの設定</summary>
	public LongtouchInfo Longtouch
	{
		get { return _longtouch; }
	}

	/// <summary>リピートの設定</summary>
	public RepeatInfo Repeat
	{
		get { return _repeat; }
	}

	/// <summary>通知先を取得または設定します</summary>
	public GameObject NotifyTarget
	{
		get { return _notifyTarget; }
		set { _notifyTarget = value; }
	}

	/// <summary>押されてる時はtrue</summary>
	public bool Pressed { get; private set; }


	private void Update()
	{
		if (Pressed)
		{
			// On the long-touch frame the press ends and _notified is set. The repeat check below
			// is then skipped, and no timing runs until the next pointer down.
			if (_longtouch.Update(Time.deltaTime))
			{
				notifyLongtouchEvent();
				_notified = true;
				pressEnd();
			}

			// Repeats do not set _notified, so a click can still follow a press that produced
			// repeats.
			if (!_notified && _repeat.Update(Time.deltaTime))
			{
				notifyRepeatEvent(_repeat.Count);
			}
		}
	}

	private void notifyLongtouchEvent()
	{
		// Nothing is sent when NotifyTarget is null or has no handler for the interface. eventData
		// is passed as null, and the sender is this GameObject.
		if (NotifyTarget != null && ExecuteEvents.CanHandleEvent<ILongTouchMessage>(NotifyTarget))
		{
			ExecuteEvents.Execute<ILongTouchMessage>(
				NotifyTarget,
				null,
				(x, y) => x.OnLongTouched(gameObject)
			);
		}
	}

	private void notifyClickEvent()
	{
		if (NotifyTarget != null && ExecuteEvents.CanHandleEvent<IClickMessage>(NotifyTarget))
		{
			ExecuteEvents.Execute<IClickMessage>(
				NotifyTarget,
				null,
				(x, y) => x.OnClicked(gameObject)
			);
		}
	}

	private void notifyRepeatEvent(ulong count)
	{
		if (NotifyTarget != null && ExecuteEvents.CanHandleEvent<IRepeatMessage>(NotifyTarget))
		{
			ExecuteEvents.Execute<IRepeatMessage>(
				NotifyTarget,
				null,
				(x, y) => x.OnRepeated(gameObject, count)
			);
		}
	}

	//------------------
	// EventTrigger
	//------------------

	private void pressStart()
	{
		_notified = false;
		Pressed = true;
		_longtouch.Reset();
		_repeat.Reset();
	}

	private void pressEnd()
	{
		Pressed = false;
	}

	// 押して離された
	public void OnPointerClick(PointerEventData eventData)
	{
		// _notified is cleared on each pointer down and set only by a long touch.
		if (!_notified)
		{
			notifyClickEvent();
		}
	}

	// 押された
	public void OnPointerDown(PointerEventData eventData)
	{
		pressStart();
	}
	
	// 離された
	public void OnPointerUp(PointerEventData eventData)
	{
		pressEnd();
	}
	
	// UIの外に移動した
	public void OnPointerExit(PointerEventData eventData)
	{
		// Leaving the object ends the press, so no long touch or repeat fires while the pointer is
		// outside.
		pressEnd();
	}
}
