/*
 * Slides a UI page horizontally with iTween: PageIn moves it from off-screen (rate 1) to centre
 * (rate 0), and PageOut moves it from centre to the opposite side (rate -1). _state tracks the
 * motion, and cancelTween snaps any running slide to its end position. The iTween update and
 * complete handlers are named by string, so renaming them breaks the animation.
 */
using UnityEngine;

/// <summary>
/// TBnx ページ
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(CanvasGroup))]
public class TBnxPage : MonoBehaviour
{
	private const float PAGE_MOVE_SEC = 0.2f;

	private enum State
	{
		IdleOff,
		IdleOn,
		PageIn,
		PageOut,
	}

	//--------------------------------------------------
	private CanvasGroup _cvg;
	private RectTransform _rect;
	private float _inRate;
	private bool _inOver;
	private bool _isReverse;
	private State _state = State.IdleOff;

	//--------------------------------------------------

	public bool IsBusy()
	{
		return _state == State.PageIn;
	}

	public bool IsDisp()
	{
		return _state == State.IdleOn || _state == State.PageIn;
	}

	private void Awake()
	{
		_cvg = GetComponent<CanvasGroup>();
		_rect = GetComponent<RectTransform>();
		setPos(-1.0f);
		_cvg.interactable = false;
		_state = State.IdleOff;
	}

	/// <param name="rate">1.0fで画面外</param>
	private void setPos(float rate)
	{
		// x is the screen width measured against a 1280-unit height, plus 5% margin. For a
		// 1920x1080 screen: 1280/1080*1920 ≈ 2275.6, times 1.05 ≈ 2389.3.
		var x = 1280.0f / Screen.height * Screen.width;
		x *= 1.05f;
		if (_isReverse)
			x = -x;

		_rect.anchoredPosition = new Vector2(x * rate, 0.0f);
	}

	private void setPos(float rate, bool interactable)
	{
		_cvg.interactable = interactable;
		setPos(rate);
	}

	/// <summary>
	/// The elastic ease passes below 0. Negative values are damped to a quarter, so -0.2 gives
	/// -0.05. When the rate comes back to 0 or above after that overshoot, the page snaps to centre
	/// and the tween stops, which puts the page in IdleOn.
	/// </summary>
	private void onUpdatePageIn(float rate)
	{
		// 折り返し対応
		var canceled = false;
		if (_inOver)
		{
			if (_inRate < 0.0f && 0.0f <= rate)
			{
				rate = 0.0f;
				canceled = true;
			}
		}
		else
		{
			if (0.0f <= _inRate && rate < 0.0f)
				_inOver = true;
		}

		// オーバーシュート
		if (rate < 0.0f)
			rate *= 0.25f;

		_inRate = rate;
		setPos(rate);

		if (canceled)
			cancelTween();
	}

	private void onUpdatePageOut(float rate)
	{
		setPos(rate);
	}

	private void onCompletePageOut()
	{
		setPos(-1.0f, false);
		_state = State.IdleOff;
	}

	private void cancelTween()
	{
		switch (_state)
		{
			case State.PageIn:
				iTween.Stop(gameObject);
				setPos(0.0f, true);
				_state = State.IdleOn;
				break;
			case State.PageOut:
				iTween.Stop(gameObject);
				setPos(-1.0f, false);
				_state = State.IdleOff;
				break;
		}
	}

	//--------------------------------------------------

	public void PageIn(bool reverse)
	{
		_isReverse = reverse;
		// Finishes any slide still running before the new one reuses _isReverse and the tween.
		cancelTween();
		setPos(1.0f, true);
		// Draws the incoming page above its siblings.
		_rect.SetAsLastSibling();
		_inRate = 0.0f;
		_inOver = false;
		_state = State.PageIn;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", PAGE_MOVE_SEC,
			"onupdate", "onUpdatePageIn",
			"easeType", iTween.EaseType.easeOutElastic
			));
	}

	public void PageOut(bool reverse)
	{
		_isReverse = reverse;
		cancelTween();
		setPos(0.0f, true);
		_state = State.PageOut;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f,
			"to", -1.0f,
			"time", PAGE_MOVE_SEC,
			"onupdate", "onUpdatePageOut",
			"oncomplete", "onCompletePageOut",
			"easeType", iTween.EaseType.easeOutExpo
			));
	}
}
