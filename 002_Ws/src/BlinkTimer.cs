/*
 * Flips BlinkEnable each time the configured interval elapses, for readers such as BlinkImage to
 * poll every frame.
 */
using UnityEngine;

/// <summary>
/// 点滅用タイマースクリプト
/// </summary>
//=============================================
public class BlinkTimer : MonoBehaviour
{
	//==== Member variable =============================

	[SerializeField]
	private float	_intervalSec;		//!< インターバル時間Sec

	private float	_timer;
	//==================================================


	//==================================================
	/// <summary>
	/// 点滅状態がON[true] / OFF[false]
	/// </summary>
	public bool BlinkEnable {
		get;
		private set;
	}

	/// <summary>
	/// 点滅する時間間隔
	/// </summary>
	public float IntervalSec {
		get {
			return _intervalSec;
		}
		set {
			_intervalSec = value;
			resetTimer();
		}
	}

	private void Start()
	{
		resetTimer();
	}

	private void Update()
	{
		//	0秒以上なら点滅計算する
		if(_intervalSec > 0) {
			_timer += Time.deltaTime;
			if(_timer >= _intervalSec) {
				BlinkEnable = !BlinkEnable;
				// Subtracting keeps the overshoot: with an interval of 0.5 and a timer of 0.52,
				// 0.02 remains. At most one flip happens per frame.
				_timer -= _intervalSec;
			}
		}
	}

	private void resetTimer()
	{
		_timer = 0.0f;
	}
}
