/*
 * Fades the vertical and horizontal scrollbar images of a ScrollRect in and out on their own. Each
 * bar's background and handle are found once in Awake and hidden instantly in Start. They fade in
 * when a drag begins and fade out in the per-frame check once the drag has ended and that axis's
 * velocity drops below the threshold. Each bar keeps its own drag and scroll flags, and only an
 * axis enabled on the ScrollRect is touched.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// スクロールバーでフェードの制御を行うとmaskも影響を受けるので
/// スクロールバー単独でフェードを行う
/// </summary>
public class ScrollRectEx :  ScrollRect
{
	/// <summary>
	/// Speed in ScrollRect velocity units below which a scrolled bar starts to fade out; the
	/// absolute value is compared, so either direction counts.
	/// </summary>
	private const float ERASE_VELOCITY = 20.0f;
	// スクロールバーのフェード時間
	private const float FADE_SEC = 0.25f;

	private class BarInfo
	{
		private Scrollbar   scrollbar;

		public Image        bg;
		public Image        handler;
		public bool         isScroll;
		public bool         isDrag;

		public BarInfo()
		{
			scrollbar = null;

			bg = null;
			handler = null;
			isScroll = false;
			isDrag = false;
		}

		public void setup(Scrollbar bar)
		{
			scrollbar = bar;

			if (scrollbar != null)
			{
				bg = scrollbar.GetComponent<Image>();

				// Expects the scrollbar to have at least one child; the first Image at or under
				// that child is treated as the handle.
				handler = scrollbar.gameObject.transform.GetChild(0).GetComponentInChildren<Image>();
			}
		}

		public void crossFadeAlpha(bool disp, float sec)
		{
			if (scrollbar != null)
			{
				float alpha_bg = disp ? 1.0f : 0.0f;
				// When shown, the background goes fully opaque while the handle stays at half
				// alpha.
				float alpha_handler = disp ? 0.5f : 0.0f;

				bg.CrossFadeAlpha(alpha_bg, sec, true);
				handler.CrossFadeAlpha(alpha_handler, sec, true);
			}
		}

		public void update(float velocity)
		{
			if (Mathf.Abs(velocity) < ERASE_VELOCITY)
			{
				if (!isDrag)
				{
					if (isScroll)
					{
						crossFadeAlpha(false, FADE_SEC);

						// Clearing the flag makes the fade-out run once per drag instead of on
						// every slow frame.
						isScroll = false;
					}
				}
			}
		}

		public void onBeginDrag()
		{
			isDrag = true;
			isScroll = true;

			crossFadeAlpha(true, FADE_SEC);
		}

		public void onEndDrag()
		{
			isDrag = false;
		}
	}

	private BarInfo m_BarV = new BarInfo();
	private BarInfo m_BarH = new BarInfo();
		
	//========================================================================
	/// <summary>
    /// 初期化
	/// </summary>
    protected override void Awake()
    {
        base.Awake();

		m_BarV.setup(this.verticalScrollbar);
		m_BarH.setup(this.horizontalScrollbar);
    }

	protected override void Start()
	{
		base.Start();

		m_BarV.crossFadeAlpha(false, 0.0f);
		m_BarH.crossFadeAlpha(false, 0.0f);
	}

	//========================================================================
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		if (this.vertical)
		{
			m_BarV.update(this.velocity.y);
		}

		if (this.horizontal)
		{
			m_BarH.update(this.velocity.x);
		}
	}

	//========================================================================
	/// <summary>
	/// ドラッグ開始
	/// </summary>
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);

		if (this.vertical)
		{
			m_BarV.onBeginDrag();
		}
		if (this.horizontal)
		{
			m_BarH.onBeginDrag();
		}
	}

	//========================================================================
	/// <summary>
	/// ドラッグ終了時
	/// </summary>
	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);

		if (this.vertical)
		{
			m_BarV.onEndDrag();
		}
		if (this.horizontal)
		{
			m_BarH.onEndDrag();
		}
	}
}
