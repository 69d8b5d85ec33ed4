/*
 * Scrolls a RawImage's UV rect each frame. Its x sways as a sine with amplitude 0.02, driven by an
 * angle that advances 252 degrees per second. Its y falls 0.5 per second and wraps back by 1 when
 * it reaches -1.
 */
using UnityEngine;

public class auto_uv_scroll : MonoBehaviour {

	[SerializeField] private UnityEngine.UI.RawImage _img;
	//imgのr.y[-1, 1]
	private float _ry;
	//度
	private float _rx;

	void Update () {

		if( _img != null)
		{
			//X座標をなめらかにして求める。
			_rx += 360f * Time.deltaTime * 0.7f;
			if (_rx >= 360f)
			{
				_rx -= 360f;
			}

			
			//Xの位置を求める。
			//(_imgの横幅*2)：W　Sin：[-1, 0, 1]
			float ratex = Mathf.Sin(_rx * Mathf.Deg2Rad) * 0.02f/*画像解像度に合わせて調整★*/;
			
			//Y座標は直線にして求める
			_ry -= Time.deltaTime * 0.5f;
			if( _ry <= -1.0f)
			{
				_ry +=1.0f;
			}

			Rect r = _img.uvRect;
			r.x = ratex;
			r.y = _ry;
			_img.uvRect = r;
		}
	}
}
