// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.EventSystems.
// ExecuteEvents calls the handlers of a GameObject's active components as Unity does.
// EventSystem.SimulateClick(GameObject) is what the host program calls for a tap on an object:
// pointer down, pointer up and click go to the handlers the way Unity's input module sends them.
// EventSystem.SimulateDrag(GameObject, GameObject) is a finger dragging one object onto another: enter, exit, down, up,
// begin drag, drag, drop and end drag in the order of Unity's touch input module, frames running while it is held.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public abstract class AbstractEventData { }

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public int pointerId;
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
		public GameObject pointerDrag;
		public GameObject lastPress;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnRectTransformDimensionsChange() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public abstract class BaseRaycaster : UIBehaviour { }

	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();
		private GameObject m_CurrentSelected;

		public static EventSystem current
		{
			get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
		}

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		public void SetSelectedGameObject(GameObject selected)
		{
			m_CurrentSelected = selected;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		/// <summary>
		/// A tap on <paramref name="target"/> as the standalone/touch input module gives it: pointer down goes to the
		/// first object up the hierarchy that handles it, pointer up to that object, and the click follows when the
		/// object that handles the click is the one that was pressed. An inactive object, or one under a CanvasGroup
		/// that lets no raycast through, is not hit. Called by the host program; returns whether an object took the press.
		/// </summary>
		public static bool SimulateClick(GameObject target)
		{
			Input.Click();
			if (target == null || !target.activeInHierarchy || !BlocksRaycasts(target.transform))
				return false;
			var data = new PointerEventData(current);
			var pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d));
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			ExecuteEvents.Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp((PointerEventData)d));
			if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
				ExecuteEvents.Execute<IPointerClickHandler>(pressed, data, (h, d) => h.OnPointerClick((PointerEventData)d));
			return pressed != null;
		}

		/// <summary>Frames a finger rests on the object it pressed before it moves (half a second: long enough for a long press)</summary>
		private const int HoldFrames = 15;

		/// <summary>
		/// A finger pressing <paramref name="from"/>, held still (frames run), moved onto <paramref name="to"/> and lifted there, as the
		/// touch input module gives it. The press: pointer enter on from and its parents, pointer down to the first object up the
		/// hierarchy that handles it (else the one that handles the click), and the one that handles a drag becomes pointerDrag.
		/// The move (one frame after the hold): pointer exit on from's chain and enter on to's, up to their common parent; begin
		/// drag on pointerDrag; the press is let go (pointer up) when it isn't on the dragged object; drag. The lift (one frame
		/// later): pointer up on the pressed object, drop to the first object up from to that takes it, end drag, pointer exit.
		/// Positions are the objects' screen points. An object hidden or under a CanvasGroup that lets no raycast through is not
		/// hit. Called by the host program; returns whether an object took the drag.
		/// </summary>
		public static bool SimulateDrag(GameObject from, GameObject to)
		{
			if (from == null || !from.activeInHierarchy || !BlocksRaycasts(from.transform) || to == null)
				return false;
			var data = new PointerEventData(current);
			data.position = data.pressPosition = ScreenPoint(from);
			Input.Press(data.position);
			Enter(null, from, data);
			var pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(from, data, (h, d) => h.OnPointerDown((PointerEventData)d));
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(from);
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
			EngineLoop.Frames(HoldFrames);

			// the finger moves onto to, where a hidden object or one under a CanvasGroup that lets raycasts through is not hit
			bool over = to.activeInHierarchy && BlocksRaycasts(to.transform);
			data.position = over ? ScreenPoint(to) : data.pressPosition;
			data.delta = data.position - data.pressPosition;
			Input.Move(data.position);
			Enter(from, over ? to : null, data);
			bool dragging = data.pointerDrag != null;
			if (dragging)
			{
				ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
				if (pressed != data.pointerDrag)
				{
					ExecuteEvents.Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp((PointerEventData)d));
					data.lastPress = pressed;
					pressed = null;
				}
				ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag((PointerEventData)d));
			}
			EngineLoop.Frame();

			data.delta = Vector2.zero;
			Input.Release();
			ExecuteEvents.Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp((PointerEventData)d));
			GameObject dropped = dragging && over ? ExecuteEvents.ExecuteHierarchy<IDropHandler>(to, data, (h, d) => h.OnDrop((PointerEventData)d)) : null;
			if (pressed != null)
				data.lastPress = pressed;
			if (dragging)
				ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag((PointerEventData)d));
			data.pointerDrag = null;
			ExecuteEvents.ExecuteHierarchy<IPointerExitHandler>(over ? to : from, data, (h, d) => h.OnPointerExit((PointerEventData)d));
			return dropped != null;
		}

		// The point on the screen over an object (a canvas that overlays the screen: its world position in pixels).
		private static Vector2 ScreenPoint(GameObject go)
		{
			return new Vector2(go.transform.position.x, go.transform.position.y);
		}

		// The pointer leaves the chain of "left" and enters that of "entered", up to the parent they share, as the input module
		// sends exit and enter when the object under the pointer changes.
		private static void Enter(GameObject left, GameObject entered, PointerEventData data)
		{
			Transform common = null;
			for (var t = left != null ? left.transform : null; t != null && common == null; t = t.parent)
			{
				for (var u = entered != null ? entered.transform : null; u != null; u = u.parent)
				{
					if (u == t)
					{
						common = t;
						break;
					}
				}
			}
			for (var t = left != null ? left.transform : null; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit((PointerEventData)d));
			for (var t = entered != null ? entered.transform : null; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
		}

		// As the GraphicRaycaster asks the CanvasGroups above a graphic.
		private static bool BlocksRaycasts(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				foreach (var group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.blocksRaycasts)
						return false;
				}
			}
			return true;
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		private static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return list;
			foreach (var c in go.GetComponents<Component>())
			{
				if (!(c is T))
					continue;
				var b = c as Behaviour;
				if (b == null || b.enabled)
					list.Add((T)(object)c);
			}
			return list;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handlers = GetEventList<T>(target);
			foreach (var h in handlers)
				functor(h, eventData);
			return handlers.Count > 0;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetEventList<T>(go).Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (var t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			}
			return null;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4
	}

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		private List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
			set { m_Delegates = value; }
		}

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke(eventData);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
	}
}
