/*
 * A ScrollRect that, after a drag, glides to the nearest page of a MaxPageH by MaxPageV grid.
 * During a drag the base class moves the content freely. OnEndDrag turns the release velocity into
 * page indices and a target normalized position, and Update approaches that target each frame.
 * SetPageIndex sets pages from code, either jumping straight there or gliding.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SnapScrollRect : ScrollRect
{
	private const float VELOCITY_NORMALIZE_RATIO = 0.7f;
	private const float FORCE_SNAP_UPDATE_DISTANCE = 0.002f;
	private const float SMOOTH_RATE = 10f;

	public delegate void OnPageIndexChangedHandler(int index);
	public event OnPageIndexChangedHandler	OnPageIndexChanged;

	private bool isDrag;
	private Vector2 targetNormalizedPosition = Vector2.zero;

	/// <summary>
	/// 横移動の最大数
	/// </summary>
	public int MaxPageH = 1;
	/// <summary>
	/// 縦移動の最大数
	/// </summary>
	public int MaxPageV = 1;

	/// <summary>
	/// 横移動の位置
	/// </summary>
	public int PageIndexH { get; private set; }
	/// <summary>
	/// 縦移動の位置
	/// </summary>
	public int PageIndexV { get; private set; }

	protected override void Start ()
	{
		base.Start ();
				
		// The target comes from the current page indices, which are 0 unless SetPageIndex ran
		// earlier, so Update moves the content to that page.
		targetNormalizedPosition = getTargetNormalizedPosition();
	}

	private void Update ()
	{
		// スワイプ中は通常のスクロール位置を更新
		// スワイプ終了後は目的のスクロール位置に近づける
		if (!isDrag && normalizedPosition != targetNormalizedPosition)
		{
			// 近づける距離を条件にして必ず目的位置に到着するように強制する
			if (Vector2.Distance(normalizedPosition, targetNormalizedPosition) > FORCE_SNAP_UPDATE_DISTANCE)
			{
				// The factor 10*deltaTime is the share of the remaining gap covered per frame,
				// about 0.17 at 60 fps, so the glide slows as it closes in.
				normalizedPosition = Vector2.Lerp(normalizedPosition, targetNormalizedPosition, SMOOTH_RATE * Time.deltaTime);
			}
			else
			{
				normalizedPosition = targetNormalizedPosition;
			}
		}
	}

	/// <summary>
	/// ドラッグ開始時に呼ばれる
	/// </summary>
	public override void OnBeginDrag(PointerEventData data)
	{
		base.OnBeginDrag(data);
						
		// While isDrag is set, Update stops steering and the base ScrollRect moves the content
		// freely.
		isDrag = true;
	}
	
	/// <summary>
	/// ドラッグ終了時に呼ばれる
	/// </summary>
	public override void OnEndDrag(PointerEventData data)
	{
		base.OnEndDrag(data);
				
		// ドラッグ終了時のスクロールスピードからページ数を計算する
		updatePageIndex(velocity);
		
		// The target is set before isDrag clears, so the first Update after release already steers
		// toward the new page.
		targetNormalizedPosition = getTargetNormalizedPosition();
		isDrag = false;
	}
	
	/// <summary>
	/// スワイプの移動量（velocity）からページ数を計算する
	/// </summary>
	private void updatePageIndex(Vector2 vec)
	{
		int oldPageIndexH = PageIndexH;
		int oldPageIndexV = PageIndexV;

		RectTransform contentRect = content.GetComponent<RectTransform>();

		// 縦、横の移動
		if (horizontal && MaxPageH > 0)
		{
			// 最低値、最高値を（-1, 1）にして扱いやすくする
			float clampX = Mathf.Clamp(vec.x / contentRect.rect.width, -1, 1);
			// 移動量と移動した下限から今の値を取る
			float move = clampX * VELOCITY_NORMALIZE_RATIO / MaxPageH;
			// 横移動の最大ページ位置
			int maxIndexH = MaxPageH - 1;
			// The release position is pushed against the swipe by up to 0.7/MaxPageH of the range,
			// then rounded to a page. With MaxPageH 5, x at 0.4 and velocity.x at least the
			// content width, move is 0.14 and (0.4 - 0.14) * 4 = 1.04 rounds to page 1. With no
			// velocity, 0.4 * 4 = 1.6 rounds to page 2.
			PageIndexH = Mathf.RoundToInt((normalizedPosition.x - move) * maxIndexH);
			// 最高値を超えないように丸める
			PageIndexH = Mathf.Clamp(PageIndexH, 0, maxIndexH);
		}
		else
		{
			// On an axis that does not scroll, or that has no pages, the index resets to 0.
			PageIndexH = 0;
		}
		if (vertical && MaxPageV > 0)
		{
			// 最低値、最高値を（-1, 1）にして扱いやすくする
			float clampY = Mathf.Clamp(vec.y / contentRect.rect.height, -1, 1);
			// 移動量と移動した下限から今の値を取る
			float move = clampY * VELOCITY_NORMALIZE_RATIO / MaxPageV;
			// 縦移動の最大ページ位置
			int maxIndexV = MaxPageV - 1;
			PageIndexV = Mathf.RoundToInt((normalizedPosition.y - move) * maxIndexV);
			// 最高値を超えないように丸める
			PageIndexV = Mathf.Clamp(PageIndexV, 0, maxIndexV);
		}
		else
		{
			PageIndexV = 0;
		}
		
		// The event is raised only for a real change, horizontal before vertical. It carries just
		// the index, so both axes share one handler signature.
		if (OnPageIndexChanged != null)
		{
			// 横移動位置の変更が発生した
			if (horizontal && oldPageIndexH != PageIndexH)
			{
				OnPageIndexChanged(PageIndexH);
			}
			// 縦移動位置の変更が発生した
			if (vertical && oldPageIndexV != PageIndexV)
			{
				OnPageIndexChanged(PageIndexV);
			}
		}
	}
	
	/// <summary>
	/// 目標座標を取得
	/// </summary>
	private Vector2 getTargetNormalizedPosition()
	{
		float posX = 0f, posY = 0f;
		if (horizontal)
		{
			// Pages are spread evenly over 0..1, so page 2 of 5 targets 2/4 = 0.5, and a single
			// page targets 0. An axis that does not scroll keeps its current position, so Update
			// leaves it alone.
			posX = MaxPageH > 1 ? (float)PageIndexH / (MaxPageH-1) : 0f;
		}
		else
		{
			posX = normalizedPosition.x;
		}
		if (vertical)
		{
			posY = MaxPageV > 1 ? (float)PageIndexV / (MaxPageV - 1) : 0f;
		}
		else
		{
			posY = normalizedPosition.y;
		}
		return new Vector2(posX, posY);
	}
	
	/// <summary>
	/// スナップする位置を直接指定する。
	/// </summary>
	public void SetPageIndex(int pageH, int pageV, bool force = true)
	{
		// A negative value leaves that axis unchanged, which is how SetPageIndexH and
		// SetPageIndexV skip the other axis. Unlike a drag, this path raises no
		// OnPageIndexChanged.
		if (pageH >= 0)
		{
			PageIndexH = pageH;
		}
		if (pageV >= 0)
		{
			PageIndexV = pageV;
		}

		targetNormalizedPosition = getTargetNormalizedPosition();
		
		// スナップの位置まで強制的にスクロールする
		if (force)
		{
			// Without force, only the target changes and Update glides there over the following
			// frames.
			normalizedPosition = targetNormalizedPosition;
		}
	}
	/// <summary>
	/// スナップする位置を直接指定する。
	/// </summary>
	public void SetPageIndexH(int pageH, bool force = true)
	{
		SetPageIndex(pageH, -1, force);
	}
	/// <summary>
	/// スナップする位置を直接指定する。
	/// </summary>
	public void SetPageIndexV(int pageV, bool force = true)
	{
		SetPageIndex(-1, pageV, force);
	}
}
