/*
 * Drives three reels so together they show a number of up to three digits. Play stores the target
 * and runs one of three modes. _lastValue keeps the shown number so Step can count up from it, and
 * IsPlaying stays true until the mode finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class DrumReelsController : UnityEngine.MonoBehaviour {

	public enum PlayType {
		None, Step, Spin
	}

	[UnityEngine.SerializeField]
	private List<DrumReelComponent> _reels;

	private int _lastValue;
	private int _nextValue;

	public DrumReelsController(DrumReelComponent reel1, DrumReelComponent reel2, DrumReelComponent reel3) {
		_reels = new List<DrumReelComponent>() {
			reel1, reel2, reel3
		};
	}

	public bool IsPlaying {
		get; private set;
	}

	/// <summary>
	/// 表示を更新
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="duration">Duration.</param>
	public void Play(int value, float duration, PlayType playType) {
		IsPlaying = true;
		_nextValue = value;

		switch(playType) {
		case PlayType.None:
			doPlayTypeNone();
			break;

		case PlayType.Spin:
			StartCoroutine(doPlayTypeSpin(duration));
			break;

		case PlayType.Step:
			StartCoroutine(doPlayTypeStep(duration));
			break;
		}
	}

	private void doPlayTypeNone() {
		var kground = getKeta(_nextValue);
		for(int i = 0; i < 3; ++i) {
			// Stop is still needed because a reel within one unit of its digit returns without
			// moving and would keep scrolling.
			_reels[i].MoveBackwardShortest(kground[i], 0);
			_reels[i].Stop();
		}
		_lastValue = _nextValue;
		IsPlaying = false;
	}

	private IEnumerator doPlayTypeSpin(float duration) {
		// Reel 0 stops at half the duration, reels 1 and 2 at the end.
		_reels.ForEach(r => r.Play(false));

		yield return new UnityEngine.WaitForSeconds(duration / 2);

		var kground = getKeta(_nextValue);
		_reels[0].MoveBackwardShortest(kground[0], 0);
		_reels[0].Stop();

		yield return new UnityEngine.WaitForSeconds(duration / 2);
		_reels[1].MoveBackwardShortest(kground[1], 0);
		_reels[1].Stop();

		_reels[2].MoveBackwardShortest(kground[2], 0);
		_reels[2].Stop();

		_lastValue = _nextValue;
		IsPlaying = false;
	}

	private IEnumerator doPlayTypeStep(float duration) {
		var diff = _nextValue - _lastValue;
		// From 5 to 8 over 1.5 s, each of three 0.5 s steps shows 6, 7, 8. If the target is not
		// above the last value, nothing moves.
		var time = duration / diff;
		for(int i = 0; i < diff; ++i) {
			var value = _lastValue + i + 1;
			var kground = getKeta(value);

			for(int k = 0; k < 3; ++k) {
				_reels[k].MoveBackwardShortest(kground[k], time);
			}

			yield return new UnityEngine.WaitForSeconds(time);
		}
		_lastValue = _nextValue;
		IsPlaying = false;
	}

	/// <summary>
	///  一のくらい、十のくらい、百のくらい
	/// </summary>
	/// <returns>The keta.</returns>
	/// <param name="value">Value.</param>
	private string[] getKeta(int value) {
		// Ones, tens and hundreds, in reel order: 347 gives "7", "4", "3". The hundreds entry can
		// exceed one digit.
		return new string[] {
			(value % 10).ToString(),
			System.Math.Floor((float)(value % 100) / 10).ToString(),
			System.Math.Floor((float)value / 100).ToString()
		};
	}
}
