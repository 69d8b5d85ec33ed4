/*
 * Each frame, shows or hides this Image to match the BlinkEnable flag of the nearest BlinkTimer
 * from this object upward, so images under one timer blink together.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 親のBlinkTimerの情報通りにイメージを点滅(表示/非表示)させるスクリプト
/// </summary>
//=======================================================================
[RequireComponent(typeof(Image))]
public class BlinkImage : MonoBehaviour
{
	//==== Member variable =============================

	private Image		_image;
	private BlinkTimer	_timer;
	//==================================================

	//==================================================
	private void Start()
	{
		_image = GetComponent<Image>();
		_timer = GetComponentInParent<BlinkTimer>();
	}

	private void Update()
	{
		// If no timer was found, the image keeps whatever enabled state it had.
		if(_image != null && _timer != null) {
			_image.enabled = _timer.BlinkEnable;		//! 親に設定されたタイマーの情報で点滅
		}
	}

}
