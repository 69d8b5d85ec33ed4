/*
 * Update advances a timer that starts at -_delay and passes time / _sec to apply, which lerps only
 * the enabled properties between their from and to values. Run starts or restarts the tween, Stop
 * ends it, and Pause and Resume hold the timer without ending it. A finished non-looping tween
 * leaves the end values applied.
 */
using UnityEngine;

/// <summary>
/// 簡易トゥイーン.
/// インスペクタで有効にした項目(位置, 拡大率, 透明度)を開始値から終了値へ指定秒数で変える.
/// ループ指定があれば止めるまで繰り返す.
/// </summary>
public class TweenManager : MonoBehaviour
{
	[SerializeField] float _sec = 0f;
	[SerializeField] float _delay = 0f;
	[SerializeField] bool _loop = false;

	[SerializeField] bool _usePosition = false;
	[SerializeField] Vector3 _positionFrom;
	[SerializeField] Vector3 _positionTo;

	[SerializeField] bool _useScale = false;
	[SerializeField] Vector3 _scaleFrom = Vector3.one;
	[SerializeField] Vector3 _scaleTo = Vector3.one;

	[SerializeField] bool _useAlpha = false;
	[SerializeField] float _alphaFrom = 1f;
	[SerializeField] float _alphaTo = 1f;

	float _time = 0f;
	bool _pause = false;

	/// <summary>
	/// 動作中.
	/// </summary>
	public bool bMoving { get; private set; }

	/// <summary>
	/// 動かす. isReset なら開始値から始める.
	/// </summary>
	public void Run( bool isReset = true )
	{
		if( isReset )
		{
			// Negative time is the delay. Update applies nothing until the timer passes zero,
			// while apply(0) shows the start values during the wait.
			_time = -_delay;
			apply( 0f );
		}
		_pause = false;
		bMoving = true;
	}

	public void Stop()
	{
		bMoving = false;
	}

	public void Pause()
	{
		_pause = true;
	}

	public void Resume()
	{
		_pause = false;
	}

	void Update()
	{
		if( !bMoving || _pause )
		{
			return;
		}
		_time += Time.deltaTime;
		if( _time < 0f )
		{
			return;
		}
		// Also covers _sec of 0, which snaps straight to the end values instead of dividing by
		// zero.
		if( _time >= _sec )
		{
			apply( 1f );
			if( _loop )
			{
				// Restarts at 0, not -_delay, so the delay happens only once.
				_time = 0f;
			}
			else
			{
				bMoving = false;
			}
			return;
		}
		apply( _time / _sec );
	}

	void apply( float rate )
	{
		if( _usePosition )
		{
			transform.localPosition = Vector3.LerpUnclamped( _positionFrom, _positionTo, rate );
		}
		if( _useScale )
		{
			transform.localScale = Vector3.LerpUnclamped( _scaleFrom, _scaleTo, rate );
		}
		if( _useAlpha )
		{
			// Without a CanvasGroup on the object, the alpha setting has no effect.
			CanvasGroup group = GetComponent<CanvasGroup>();
			if( group != null )
			{
				group.alpha = Mathf.LerpUnclamped( _alphaFrom, _alphaTo, rate );
			}
		}
	}
}
