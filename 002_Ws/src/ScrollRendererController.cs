/*
 * Hides particle, sprite and trail renderers under this object while the linked ScrollRect is
 * moving. Every value change resets a timer, and the first change deactivates their GameObjects.
 * Update counts up while they are off and reactivates them once the timer exceeds the interval, so
 * continuous scrolling keeps them hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロール中にSpriteRenderer,ParticleSystem,TrailRendererの動作を止める
/// アタッチしたObjの配下にあれば複数でもいい
/// 仕様
/// 初期:on
/// スクロールの値変化で:off
/// 指定時間経過:on
/// </summary>
public class ScrollRendererController : MonoBehaviour
{
	[SerializeField]
	private ScrollRect _scrollRect;

	/// <summary>
	/// Seconds since the last scroll change; it only advances while the renderers are off.
	/// </summary>
	float _timer;

	[SerializeField]
	private float _timeChangeInterval = 1.0f;

	[SerializeField]
	private bool _isSpriteRenderer = true;

	[SerializeField]
	private bool _isPaticleSystem = true;

	[SerializeField]
	private bool _isTrailRenderer = true;

	private List<Renderer> _renderes = new List<Renderer>();

	private bool _isEnable = true; // 有効化してある

	// Use this for initialization
	void Start()
	{
		_scrollRect.onValueChanged.AddListener(OnValueChanged);
	}

	/// <summary>
	/// 値が変わった
	/// </summary>
	/// <param name="value"></param>
	private void OnValueChanged(Vector2 value)
	{
		_timer = 0; // リセット

		if ( _isEnable ) // 有効化している場合は止める
		{
			_isEnable = false;
			SetActiveRenderer(false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!_isEnable)
		{
			_timer += Time.deltaTime;

			// With the default 1.0 s, a last change at time t brings them back on the first frame
			// after t + 1.0.
			if (_timer > _timeChangeInterval)
			{
				_isEnable = true;
				SetActiveRenderer(true);
			}
		}
	}

	/// <summary>
	/// オンオフの切り替え
	/// </summary>
	/// <param name="isEnable"></param>
	void SetActiveRenderer( bool isEnable )
	{
		if (!isEnable)
		{
			// The list is rebuilt only when hiding, so showing reactivates exactly the objects
			// that were hidden, including ones GetComponentsInChildren would now skip as inactive.
			_renderes.Clear();

			if ( _isPaticleSystem )
			{
				var ary = this.gameObject.GetComponentsInChildren<ParticleSystemRenderer>();

				if (ary.Length > 0)
				{
					foreach (var v in ary)
					{
						_renderes.Add(v);
					}
				}
			}

			if (_isSpriteRenderer)
			{
				var ary = this.gameObject.GetComponentsInChildren<SpriteRenderer>();

				if (ary.Length > 0)
				{
					foreach (var v in ary)
					{
						_renderes.Add(v);
					}
				}
			}

			if (_isTrailRenderer)
			{
				var ary = this.gameObject.GetComponentsInChildren<TrailRenderer>();

				if (ary.Length > 0)
				{
					foreach (var v in ary)
					{
						_renderes.Add(v);
					}
				}
			}
		}

		if (_renderes.Count > 0)
		{
			foreach (var r in _renderes)
			{
				r.transform.gameObject.SetActive(isEnable);
			}
		}
	}
}
