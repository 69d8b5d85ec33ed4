/*
 * Holds a requested local Y and applies it only on the next RectTransform dimension change,
 * keeping x and setting z to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ローカル座標Yを遅延で設定するContent用スクリプト
/// </summary>
//===============================================
[RequireComponent(typeof(RectTransform))]
public class DelaySettingVerticalScrollContent : UIBehaviour
{
	//==== Member variable =============================
	private RectTransform	_rect;			//!< 自分自身のRectTransform
	private bool			_request;		//!< Y描画更新要求
	private float			_pos_y;			//!< 設定座標
	//==================================================

	//==================================================
	protected override void Start()
	{
		base.Start();
		_rect = GetComponent<RectTransform>();
	}

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();

		//	指定時に設定する
		if(_request) {
			// If Start has not yet cached the RectTransform, the request stays pending until a
			// later size change.
			if(_rect != null) {
				_rect.localPosition = new Vector3(_rect.localPosition.x, _pos_y, 0.0f);
				_request = false;
			}
		}
	}

	public void SetDelayLocalPositionY(float posY)
	{
		_request = true;
		_pos_y = posY;
	}
}
