using Ws;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves this RectTransform around an ellipse, one lap per period, tilted about the X axis, with a
/// TrailRenderer that turns on after the first lap.
/// </summary>
public class TrailCircle : MonoBehaviour
{
	/// <summary> 中心 [pixel]</summary>
	public Vector3 posCenter;
	/// <summary> 移動開始度数 </summary>
	public float degDelay;
	/// <summary> 傾き </summary>
	public float degGrad;
	/// <summary> 移動距離係数（速度係数）、1秒間の周期 </summary>
	public float speed = 1f;
	/// <summary> 楕円の長軸 [pixel]</summary>
	public float a = 100f;
	/// <summary> 楕円の短軸  [pixel]</summary>
	public float b = 100f;
	/// <summary> 左右反転 </summary>
	public bool isReverse;

	private const float DEG_MAX = 360f;
	private const float SPEED_BASE = 1f;

	private float _time;
	private float _T;

	private RectTransform _rect;
	private TrailRenderer _trail;

	private bool _isStart;

	/// <summary>
	/// Needs a RectTransform and a TrailRenderer on the same object; a speed of zero or less is set
	/// to 1.
	/// </summary>
	private void Awake()
	{
		// 速度の検証
		if (speed <= 0) speed = SPEED_BASE;

		// コンポーネント取得
		_rect = gameObject.GetComponent<RectTransform>();
		_trail = gameObject.GetComponent<TrailRenderer>();

		// 周期算出
		_T = 1.0f / speed;

		// 初期化
		_trail.enabled = false;
		_trail.Clear();
		SetPos(0f);

		_isStart = true;
	}

	private void Update()
	{
		if (!_isStart) return;

		// 線の更新
		_time += Time.deltaTime;
		// The trail stays off during the first lap and is cleared before it turns on, so no line
		// is drawn from the starting position.
		if (_time > _T)
		{
			// Resets to zero instead of subtracting the period, so leftover time is dropped at
			// each lap.
			_time = 0f;
			if (!_trail.enabled)
			{
				_trail.Clear();
				_trail.enabled = true;
			}
		}

		// 座標の更新
		SetPos(_time);
	}

	/// <summary>
	/// 座標の更新
	/// </summary>
	/// <param name="time"></param>
	private void SetPos(float time)
	{
		// 移動処理
		float deg = degDelay + time / _T * DEG_MAX;
		if (isReverse)
		{
			// Negating the angle reverses the direction and also mirrors degDelay.
			deg *= -1;
		}
		var pos = new Vector3(a * Mathf.Cos(deg * Mathf.Deg2Rad), b * Mathf.Sin(deg * Mathf.Deg2Rad), 0f);

		// 座標の更新 + 中心の反映 + 傾き
		_rect.localPosition = new Vector3(pos.x, pos.y * Mathf.Cos(degGrad * Mathf.Deg2Rad) + pos.z * Mathf.Sin(degGrad * Mathf.Deg2Rad), -1f * pos.y * Mathf.Sin(degGrad * Mathf.Deg2Rad) + pos.z * Mathf.Cos(degGrad * Mathf.Deg2Rad));
		_rect.localPosition += posCenter;
	}
}
