/*
 * Eases numbers, sizes, scales, positions and alpha values on uGUI objects from coroutines, and
 * can play labelled sound effects around each animation. Each public method waits for its delay
 * and plays the START and ANIM sounds. It then passes start and end values as double arrays to
 * CalcAnim, which blends them each frame through Easing and hands the result to a lambda that
 * writes the target. When the blend ends, the ANIM sounds are stopped and the END sounds are
 * played. Every played label is also kept in a static list so that StopSEAll can stop them all
 * later.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleAnimation
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
	}

	/// <summary>
	/// SE発声タイミング
	/// </summary>
	public enum SE_TIMING
	{
		NONE = 0,			// 再生しない
		START = 1,			// アニメ開始直後
		ANIM = 2,			// アニメ中
		END = 3,			// アニメ終了時
	}

	/// <summary>
	/// レベルアップ・アニメ用SE指定の初期値（固定）
	/// </summary>
	public static readonly Dictionary<SE_TIMING, string[]> dicSEAnimLevelDefault = new Dictionary<SE_TIMING, string[]>() { { SE_TIMING.ANIM, new string[] { Ws.SoundManager.SE_LEVEL_GUAGE_LOOP } } };
	/// <summary>
	/// 閃きアップ・アニメ用SE指定の初期値（固定）
	/// </summary>
	public static readonly Dictionary<SE_TIMING, string[]> dicSEAnimEpDefault = new Dictionary<SE_TIMING, string[]>() { { SE_TIMING.ANIM, new string[] { Ws.SoundManager.SE_EP_GAUGE_LOOP } } };

	/// <summary>
	/// PlaySE adds labels here from every animation, without duplicates. StopSEAll stops and
	/// empties the list, and it is the only path in this class that stops START and END sounds.
	/// </summary>
	static List<string> _SELabels = new List<string>();

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="timing"></param>
	/// <param name="dicSE"></param>
	private static void PlaySE(SE_TIMING timing, Dictionary<SE_TIMING, string[]> dicSE)
	{
		// キーが存在し配列が空でなければ連続再生
		if (dicSE != null && dicSE.ContainsKey(timing))
		{
			foreach(string label in dicSE[timing])
			{
				USnd.AudioManager.Play(label);
				if (!_SELabels.Contains(label)) _SELabels.Add(label);
			}
		}
	}

	/// <summary>
	/// SE停止
	/// </summary>
	/// <param name="timing"></param>
	/// <param name="dicSE"></param>
	private static void StopSE(SE_TIMING timing, Dictionary<SE_TIMING, string[]> dicSE)
	{
		// キーが存在し配列が空でなければ連続停止
		if (dicSE != null && dicSE.ContainsKey(timing))
		{
			foreach(string label in dicSE[timing])
			{
				// Only the labels for the given timing are stopped. They stay in _SELabels until
				// StopSEAll clears the list.
				USnd.AudioManager.StopLabel(label);
			}
		}
	}

	/// <summary>
	/// SE全停止
	/// </summary>
	public static void StopSEAll()
	{
		if (_SELabels != null)
		{
			foreach (string label in _SELabels)
			{
				USnd.AudioManager.StopLabel(label);
			}
			_SELabels.Clear();
		}
	}

	/// <summary>
	/// 整数カウントアップ
	/// </summary>
	public static IEnumerator CountUpNumber(EaseType type, Text text, float timeAnim, uint valueStart, uint valueEnd, string format = null, float delay = 0f, bool canSkip = true, Dictionary<SE_TIMING, string[]> dicSE = null)
	{
		// The delay runs before any sound plays. A click during the delay does not skip anything,
		// because skipping is only checked inside CalcAnim.
		yield return new WaitForSeconds(delay);
		PlaySE(SE_TIMING.START, dicSE);
		PlaySE(SE_TIMING.ANIM, dicSE);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart }, new double[] { valueEnd }, (value) =>
		{
			// With a null or empty format the bare number is shown. Otherwise the number is passed
			// to the format as argument {0}.
			if (string.IsNullOrEmpty(format))
			{
				// The double is cast to uint each frame, which truncates. For example, an eased
				// 49.9 on the way from 0 to 100 shows as 49. The final frame receives valueEnd
				// exactly, so the last number shown is valueEnd.
				text.text = ((uint)value[0]).ToString();
			}
			else
			{
				text.text = string.Format(format, (uint)value[0]);
			}
		}, canSkip);
		StopSE(SE_TIMING.ANIM, dicSE);
		PlaySE(SE_TIMING.END, dicSE);
	}

	/// <summary>
	/// 整数アップ（ナンバープレート）
	/// </summary>
	public static IEnumerator CountUpNumber(EaseType type, NumberPlate numberPlate, float timeAnim, uint valueStart, uint valueEnd, float delay = 0f, bool canSkip = true, Dictionary<SE_TIMING, string[]> dicSE = null)
	{
		yield return new WaitForSeconds(delay);
		PlaySE(SE_TIMING.START, dicSE);
		PlaySE(SE_TIMING.ANIM, dicSE);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart }, new double[] { valueEnd }, (value) =>
		{
				numberPlate.SetDispNum((uint)value[0]);
		}, canSkip);
		StopSE(SE_TIMING.ANIM, dicSE);
		PlaySE(SE_TIMING.END, dicSE);
	}

		/// <summary>
		/// サイズ変更
		/// </summary>
		public static IEnumerator ChangeSize(EaseType type, RectTransform rect, float timeAnim, Vector2 valueStart, Vector2 valueEnd, float delay = 0f, bool canSkip = true, Dictionary<SE_TIMING, string[]> dicSE = null)
		{
			yield return new WaitForSeconds(delay);
			PlaySE(SE_TIMING.START, dicSE);
			PlaySE(SE_TIMING.ANIM, dicSE);
			yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart.x, valueStart.y }, new double[] { valueEnd.x, valueEnd.y }, (value) =>
			{
					rect.sizeDelta = new Vector2((float)value[0], (float)value[1]);
			}, canSkip);
			StopSE(SE_TIMING.ANIM, dicSE);
			PlaySE(SE_TIMING.END, dicSE);
		}

	/// <summary>
	/// スケール変更
	/// </summary>
	public static IEnumerator ChangeScale(EaseType type, RectTransform rect, float timeAnim, Vector3 valueStart, Vector3 valueEnd, float delay = 0f, bool canSkip = true)
	{
		// Unlike most overloads, this one takes no sound dictionary and plays nothing.
		yield return new WaitForSeconds(delay);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart.x, valueStart.y, valueStart.z }, new double[] { valueEnd.x, valueEnd.y, valueEnd.z }, (value) =>
		{
			rect.localScale = new Vector3((float)value[0], (float)value[1], (float)value[2]);
		}, canSkip);
	}

	/// <summary>
	/// 座標移動
	/// </summary>
	public static IEnumerator Move(EaseType type, RectTransform rect, float timeAnim, Vector3 valueStart, Vector3 valueEnd, float delay = 0f, bool canSkip = true, Dictionary<SE_TIMING, string[]> dicSE = null)
	{
		yield return new WaitForSeconds(delay);
		PlaySE(SE_TIMING.START, dicSE);
		PlaySE(SE_TIMING.ANIM, dicSE);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] {valueStart.x, valueStart.y, valueStart.z}, new double[] { valueEnd.x, valueEnd.y, valueEnd.z }, (value) =>
		{
			rect.localPosition = new Vector3((float)value[0], (float)value[1], (float)value[2]);
		}, canSkip);
		StopSE(SE_TIMING.ANIM, dicSE);
		PlaySE(SE_TIMING.END, dicSE);
	}

	// 画像色透明度変更
	public static IEnumerator AlphaFade(EaseType type, Image image, float timeAnim, float valueStart, float valueEnd, float delay = 0f, bool canSkip = true, Dictionary<SE_TIMING, string[]> dicSE = null)
	{
		yield return new WaitForSeconds(delay);
		PlaySE(SE_TIMING.START, dicSE);
		PlaySE(SE_TIMING.ANIM, dicSE);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart }, new double[] { valueEnd }, (value) =>
		{
			// Only alpha is eased. r, g and b are re-read from image.color each frame, so colour
			// changes made elsewhere during the fade are kept.
			image.color = new Color(image.color.r, image.color.g, image.color.b, (float)value[0]);
		}, canSkip);
		StopSE(SE_TIMING.ANIM, dicSE);
		PlaySE(SE_TIMING.END, dicSE);
	}

	// 画像色透明度変更
	public static IEnumerator AlphaFade(EaseType type, Color color, float timeAnim, float valueStart, float valueEnd, float delay = 0f, bool canSkip = true)
	{
		yield return new WaitForSeconds(delay);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart }, new double[] { valueEnd }, (value) =>
		{
			color = new Color(color.r, color.g, color.b, (float)value[0]);
		}, canSkip);
	}

	// 色透明度変更
	public static IEnumerator AlphaFade(EaseType type, CanvasGroup canvasGroup, float timeAnim, float valueStart, float valueEnd, float delay = 0f, bool canSkip = true)
	{
		yield return new WaitForSeconds(delay);
		yield return SimpleAnimation.CalcAnim(type, timeAnim, new double[] { valueStart }, new double[] { valueEnd }, (value) =>
		{
			canvasGroup.alpha = (float)value[0];
		}, canSkip);
	}

	// アニメーション計算
	private static double Easing(EaseType type, double t, double d)
	{
		// Returns progress as a fraction of d for elapsed time t, from 0 at t=0 to 1 at t=d, and
		// CalcAnim scales the start-to-end difference by it. Only linear and the Quad and Cubic
		// families have cases; every other EaseType falls to the default and is linear.
		double v = 0;
		switch (type)
		{
			case EaseType.easeInQuad:
				t /= d;
				v = t * t;
				break;
			case EaseType.easeOutQuad:
				t /= d;
				v = -1 * t * (t - 2);
				break;
			case EaseType.easeInOutQuad:
				// The InOut variants measure t in half-durations. With d=1 and t=0.75, t becomes
				// 1.5 and takes the second branch; t-- gives 0.5, so v = -0.5*(0.5*-1.5 - 1) =
				// 0.875.
				t /= d / 2;
				if (t < 1)
				{
					v = 0.5 * t * t;
				}
				else
				{
					t--;
					v = -0.5 * ((t) * (t - 2) - 1);
				}
				break;
			case EaseType.easeInCubic:
				t /= d;
				v = t * t * t;
				break;
			case EaseType.easeOutCubic:
				// easeOutCubic shifts t to t/d - 1, so the cubic runs from -1 to 0. At t/d = 0.5,
				// t is -0.5 and v = -0.125 + 1 = 0.875.
				t /= d; t--;
				v = t * t * t + 1;
				break;
			case EaseType.easeInOutCubic:
				t /= d / 2;
				if (t < 1)
				{
					v = 0.5 * t * t * t;
				}
				else
				{
					t -= 2;
					v = 0.5 * (t * t * t + 2);
				}
				break;
			default:
			case EaseType.linear:
				v = t / d;
				break;
		}
		// The result is not clamped. When t passes d, CalcAnim replaces that frame's value with
		// valueEnd.
		return v;
	}

	/// <summary>
	/// アニメーション計算
	/// </summary>
	/// <param name="type">計算タイプ</param>
	/// <param name="timeAnim">アニメーション時間</param>
	/// <param name="valueStart">アニメーション開始値</param>
	/// <param name="valueEnd">アニメーション終了値</param>
	/// <param name="callback">値更新後のコールバック</param>
	/// <param name="canSkip">スキップフラグ</param>
	private static IEnumerator CalcAnim(EaseType type, float timeAnim, double[] valueStart, double[] valueEnd, Action<double[]> callback, bool canSkip = true)
	{
		// timer already includes the first frame's delta before any value is computed, so the
		// exact start value reaches the callback only if that delta is zero.
		var timer = 0f;
		var isPlay = true;
		// One buffer is reused every frame, so a callback must copy what it keeps rather than hold
		// on to the array.
		double[] value = new double[valueStart.Length];
		while (isPlay)
		{
			timer += Time.deltaTime;

			// 値計算
			for (var i = 0; i < valueStart.Length; i++)
			{
				// Each component is start + (end - start) * eased fraction. For example, going
				// from 10 to 20 at fraction 0.875 gives 18.75.
				value[i] = valueStart[i] + ((valueEnd[i]- valueStart[i]) * Easing(type, timer, timeAnim));
			}
			// 完了
			if ((timer > timeAnim) || (canSkip && Input.GetMouseButtonDown(0)))
			{
				// On completion the array becomes valueEnd itself. The final callback therefore
				// gets the exact end values, whether time ran out or a left mouse click cut the
				// animation short. With timeAnim 0 this happens on the first frame.
				value = valueEnd;
				isPlay = false;
			}
			// コールバック処理
			callback(value);

			yield return null;
		}
	}
}
