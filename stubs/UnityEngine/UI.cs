// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.UI.
// The components keep their values and fire their events as Unity's do when a value is set through its
// property or when they are clicked (see EventSystem.SimulateClick); nothing is drawn and no layout is computed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public enum TextAlignment
	{
		Left, Center, Right
	}

	public class Font : Object { }

	public sealed class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>Where the ray from the camera through the screen point meets the rect's plane, in the rect's space.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
			Vector3 dir = Vector3.forward;
			if (cam != null)
			{
				origin = cam.orthographic ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : cam.transform.position;
				dir = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - origin;
			}
			Vector3 normal = rect.rotation * Vector3.forward;
			float along = Vector3.Dot(dir, normal);
			if (Mathf.Abs(along) < 1e-6f)
				return false;
			float t = Vector3.Dot(rect.position - origin, normal) / along;
			if (t < 0f)
				return false;
			localPoint = rect.InverseTransformPoint(origin + dir * t);
			return true;
		}
	}

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}
}

namespace UnityEngine.UI
{
	// What Unity's default controls (the GameObject > UI menu) carry and a placeholder's blank control gets too
	// (EngineLoop.Placeholder): an Image on the control's object, or on the object its field names.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = true)]
	internal sealed class DefaultImageAttribute : Attribute { }

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;
	}

	// Meshes are never built (nothing is drawn), so there are no vertices to hold.
	public class VertexHelper
	{
		public void Clear() { }
	}

	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		private Color m_Color = Color.white;
		private Material m_Material;
		private bool m_RaycastTarget = true;
		private int m_FadeId;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}

		/// <summary>Fades the CanvasRenderer's alpha to <paramref name="alpha"/> over <paramref name="duration"/> seconds, as Unity's tween does.</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			// A new fade ends the one running.
			m_FadeId++;
			if (duration <= 0f || !isActiveAndEnabled)
			{
				canvasRenderer.SetAlpha(alpha);
				return;
			}
			StartCoroutine(Fade(m_FadeId, canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
		}

		private IEnumerator Fade(int id, float from, float to, float duration, bool ignoreTimeScale)
		{
			for (float t = 0f; t < duration && id == m_FadeId; )
			{
				t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetAlpha(Mathf.Lerp(from, to, Mathf.Clamp01(t / duration)));
				yield return null;
			}
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		private float m_FillAmount = 1f;

		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public bool fillCenter { get; set; } = true;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Text : MaskableGraphic
	{
		private string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public float lineSpacing { get; set; } = 1f;

		// No font is rasterised: a character is taken as one em wide, a line as one em times the line spacing.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (var line in m_Text.Split('\n'))
					longest = Math.Max(longest, line.Length);
				return longest * fontSize;
			}
		}

		public virtual float preferredHeight
		{
			get { return m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * fontSize * lineSpacing; }
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		private bool m_Interactable = true;

		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = new ColorBlock
		{
			normalColor = Color.white,
			highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
			disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5f),
			colorMultiplier = 1f,
			fadeDuration = 0.1f
		};
		public Graphic targetGraphic { get; set; }

		protected override void Awake()
		{
			if (targetGraphic == null)
				targetGraphic = GetComponent<Graphic>();
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>Interactable itself and not switched off by a CanvasGroup above it, as in Unity.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.interactable)
						return false;
				}
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	[DefaultImage]
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		private bool m_IsOn;
		internal ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value); }
		}

		private void Set(bool value)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			// A group does not let its last toggle that is on be switched off (allowSwitchOff is false).
			if (m_Group != null && m_Group.IsActive() && IsActive())
			{
				if (m_IsOn || !m_Group.AnyTogglesOn())
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
			}
			onValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		/// <summary>
		/// Turns off the group's other toggles. A prefab would have put its toggles in the group; that wiring is not
		/// here, so a toggle the code names to its group is taken in as a member.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				if (toggle.m_Group != null)
					toggle.m_Group.m_Toggles.Remove(toggle);
				toggle.m_Group = this;
				m_Toggles.Add(toggle);
			}
			foreach (var t in m_Toggles.ToArray())
			{
				if (t != toggle)
					t.isOn = false;
			}
		}

		internal bool AnyTogglesOn()
		{
			return m_Toggles.Exists(t => t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return m_Toggles.FindAll(t => t.isOn);
		}
	}

	[DefaultImage]
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		private string m_Text = "";
		// the Text that shows the field's text (Unity's textComponent: UpdateLabel writes the text into it)
		[SerializeField] private Text m_TextComponent;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public Graphic placeholder { get; set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value)
					return;
				m_Text = value;
				UpdateLabel();
				onValueChanged.Invoke(m_Text);
			}
		}

		private void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = m_Text;
		}

		/// <summary>
		/// What the host program calls for a user who selects the field, types <paramref name="text"/> in place of its
		/// contents and leaves it: onValueChanged, then onEndEdit, as Unity sends them. A field that cannot be
		/// selected (inactive or not interactable) takes nothing.
		/// </summary>
		public void SimulateTyping(string text)
		{
			if (!IsActive() || !IsInteractable())
				return;
			this.text = text;
			onEndEdit.Invoke(m_Text);
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		// the range and value as the prefab saves them (inspector values); a new slider's are Unity's defaults, 0..1
		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public float value { get { return m_Value; } set { Set(value); } }

		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			onValueChanged.Invoke(newValue);
		}
	}

	[DefaultImage]
	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }

		private float m_Value;
		[SerializeField, DefaultImage] private RectTransform m_HandleRect;

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }

		public float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp01(value);
				if (m_Value == newValue)
					return;
				m_Value = newValue;
				onValueChanged.Invoke(newValue);
			}
		}
	}

	[DefaultImage]
	public class Dropdown : Selectable
	{
		public class DropdownEvent : UnityEvent<int> { }

		public class OptionData
		{
			public string text { get; set; }

			public OptionData() { }

			public OptionData(string text) { this.text = text; }
		}

		private List<OptionData> m_Options = new List<OptionData>();
		private int m_Value;
		[SerializeField] private Text m_CaptionText;

		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}

		public void AddOptions(List<string> options)
		{
			foreach (var s in options)
				m_Options.Add(new OptionData(s));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	[DefaultImage]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		// The parts a ScrollRect of a prefab is wired to.
		[SerializeField] private RectTransform m_Content;
		[SerializeField, DefaultImage] private RectTransform m_Viewport;
		[SerializeField] private Scrollbar m_HorizontalScrollbar;
		[SerializeField] private Scrollbar m_VerticalScrollbar;
		private Vector2 m_Velocity;

		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		private RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		public void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		// Content and view bounds in the view's space (content is a child of the view, unscaled), as Unity measures them.
		private static float Axis(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }
		private static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : v.y; }
		private static float Min(Rect r, int axis) { return axis == 0 ? r.x : r.y; }

		private float ContentMin(int axis) { return Axis(content.localPosition, axis) + Min(content.rect, axis); }

		private float Hidden(int axis) { return Axis(content.rect.size, axis) - Axis(viewRect.rect.size, axis); }

		private float NormalizedPosition(int axis)
		{
			if (content == null)
				return 0f;
			float viewMin = Min(viewRect.rect, axis);
			if (Hidden(axis) <= 0f)
				return viewMin > ContentMin(axis) ? 1f : 0f;
			return (viewMin - ContentMin(axis)) / Hidden(axis);
		}

		private void SetNormalizedPosition(float value, int axis)
		{
			if (content == null)
				return;
			float newMin = Min(viewRect.rect, axis) - value * Hidden(axis);
			Vector2 pos = content.anchoredPosition;
			float shift = newMin - ContentMin(axis);
			if (Mathf.Abs(shift) > 0.01f)
			{
				if (axis == 0)
				{
					pos.x += shift;
					m_Velocity.x = 0f;
				}
				else
				{
					pos.y += shift;
					m_Velocity.y = 0f;
				}
				content.anchoredPosition = pos;
				onValueChanged.Invoke(normalizedPosition);
			}
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(NormalizedPosition(0), NormalizedPosition(1)); }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}

		public float verticalNormalizedPosition { get { return NormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			m_Velocity = Vector2.zero;
		}

		/// <summary>Moves the content with the pointer along the axes that scroll.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null)
				return;
			Vector2 pos = content.anchoredPosition;
			if (horizontal)
				pos.x += eventData.delta.x;
			if (vertical)
				pos.y += eventData.delta.y;
			content.anchoredPosition = pos;
			onValueChanged.Invoke(normalizedPosition);
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor childAlignment { get; set; }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
		public int constraintCount { get; set; } = 2;
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour { }

	public static class LayoutRebuilder
	{
		// Layout is not computed here (nothing is drawn), so a rebuild leaves the rects as they are.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }

		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour { }

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster { }
}
