/*
 * Implements a scratch-off cover over a white texture the size of the mask image, holding
 * per-pixel alpha. Pointer down and drag events convert the pointer to pixel coordinates and clear
 * to alpha 0 a circle around it and, for longer moves, the band along the stroke from the previous
 * point. After each stroke it recomputes whether the cleared share of a target rectangle reaches
 * the open rate. The scratch sound plays while pixels are being cleared and stops on release, on
 * strokes that clear nothing, or after the pointer rests. _AlphaField mirrors the texture's alpha,
 * so counting never reads pixels back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI
{
//****************************************************************
//スクラッチUI
//****************************************************************
	public class Scratch : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerUpHandler, IPointerDownHandler
	{
		//インスペクタの変数
		[SerializeField] float _Radius = 30f;									//指でなぞった時に隠す大きさ
		[SerializeField, Range(0, 100)] float _RateOpen = 60f;					//ゲージを開く割合、領域内でこの割合を削ったらOpenにする、Range(0, 100)
		[SerializeField] OpenTarget _RateOpenTargetX = new OpenTarget();		//ゲージを開く割合を求める対象Xの最小と最大
		[SerializeField] OpenTarget _RateOpenTargetY = new OpenTarget();		//ゲージを開く割合を求める対象Yの最小と最大
		[SerializeField] string _SELable = string.Empty;						//なぞっている間にならすSE
		[SerializeField] UnityEngine.UI.Image _ImageMask;						//マスク用UIイメージ

		//変数
		RectTransform _RectMask;				//マスク用RectTransform
		Texture2D _Tex2D;						//なぞって隠す用の2Dテクスチャ
		Camera _Camera;							//カメラ
		bool _IsOpen;							//判定用フラグ、テクスチャの計算結果を格納
		Vector2 _PosCanvasBefore = Vector2.zero;//一つ前にタッチしていた座標を格納、Canvasの座標系
		/// <summary>
		/// Indexed [x, y]; 1 means covered, 0 means scratched, and any value below 0.5 counts as
		/// open.
		/// </summary>
		float[,] _AlphaField = new float[0, 0];	//テクスチャのAlpha値を格納
		float _Timer = 0f;						//タイマー
		const float TIME_LONG_TOUCH = 0.5f;		//無操作とみなすまでの時間
		List<int> _SEIds = new List<int>();		//サウンドID
		Vector3 _PosTouch = Vector3.zero;		//タッチされた座標

		void Start()
		{
			_RectMask = _ImageMask.GetComponent<RectTransform>();
			_Camera = GetComponentInParent<Canvas>().worldCamera;
			_IsOpen = false;
			// Size comes from the mask's sizeDelta truncated to int, with one pixel per local
			// canvas unit.
			_Tex2D = new Texture2D((int)_RectMask.sizeDelta.x, (int)_RectMask.sizeDelta.y, TextureFormat.ARGB32, false);
			_Tex2D.filterMode = FilterMode.Point;
			_AlphaField = new float[_Tex2D.width, _Tex2D.height];
			SetUpTex2D();
			StopSE();
		}

		void Update()
		{
			// If the mouse stays within 5 pixels for over 0.5 s the sound stops; any larger move
			// re-anchors the point and restarts the timer.
			if (5 >= Vector3.Distance(_PosTouch, Input.mousePosition))
			{
				_Timer += Time.deltaTime;
				if (TIME_LONG_TOUCH < _Timer)
				{
					_Timer = 0;
					StopSE();
				}
			}
			else
			{
				_PosTouch = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
				_Timer = 0;
			}
		}

		//テクスチャの初期化
		void SetUpTex2D()
		{
			SetColorTex2D(1, (x, y) => { return true; });
		}

		//テクスチャの描画を行う、指定したalpha値で指定したピクセルを書き換える
		//IsOverWrite真はそのピクセルを塗りつぶす
		void SetColorTex2D(float alpha, System.Func<int, int, bool> IsOverWrite)
		{
			if (null == _Tex2D)
			{
				return;
			}
			for (int x = 0; x < _Tex2D.width; x++)
			{
				for (int y = 0; y < _Tex2D.height; y++)
				{
					if (IsOverWrite(x, y))
					{
						_AlphaField[x, y] = alpha;
						_Tex2D.SetPixel(x, y, new Color(Color.white.r, Color.white.g, Color.white.b, alpha));
					}
				}
			}
			_Tex2D.Apply();
			// The sprite is created once for the texture; later repaints update it through Apply.
			if (null == _ImageMask.sprite || _ImageMask.sprite.texture != _Tex2D)
			{
				_ImageMask.sprite = Sprite.Create(_Tex2D, new Rect(0f, 0f, _Tex2D.width, _Tex2D.height), Vector2.zero);
			}
		}

		//テクスチャの更新を行う
		//posCanvas,posCanvasBeforeがRadius / 3の距離ならば軌道(posCanvasBefore,posCaanvas)は考慮しない
		void UpdateTex2D(Vector2 posCanvas, Vector2 posCanvasBefore)
		{
			bool isMove = true;
			if (null == _Tex2D)
			{
				StopSE();
				return;
			}
			// Shifts pivot-relative local coordinates to pixel indices: for a 200x100 mask with
			// pivot (0.5, 0.5), local (0, 0) becomes pixel (100, 50).
			Vector2 posInputCanvas = new Vector2(posCanvas.x + _RectMask.sizeDelta.x * _RectMask.pivot.x, posCanvas.y + _RectMask.sizeDelta.y * _RectMask.pivot.y);
			Vector2 bposInputCanvas = new Vector2(posCanvasBefore.x + _RectMask.sizeDelta.x * _RectMask.pivot.x, posCanvasBefore.y + _RectMask.sizeDelta.y * _RectMask.pivot.y);
			if (Vector2.zero == posInputCanvas && Vector2.zero == bposInputCanvas)
			{
				StopSE();
				return;
			}
			// A current point outside the texture clears nothing.
			if (0 > posInputCanvas.x || _Tex2D.width <= posInputCanvas.x || 0 > posInputCanvas.y || _Tex2D.height <= posInputCanvas.y)
			{
				StopSE();
				return;
			}
			// Short moves within a third of the radius, and previous points outside the texture,
			// clear only the circle. This also keeps a zero-length segment, whose a and b are both
			// 0, out of the distance formula below.
			if (_Radius / 3 >= Vector2.Distance(posInputCanvas, bposInputCanvas))
			{
				isMove = false;
			}
			if (0 > bposInputCanvas.x || _Tex2D.width <= bposInputCanvas.x || 0 > bposInputCanvas.y || _Tex2D.height <= bposInputCanvas.y)
			{
				isMove = false;
			}

			//ここから本格的に処理
			Vector2 P1 = new Vector2(posInputCanvas.x, posInputCanvas.y);
			Vector2 P2 = new Vector2(bposInputCanvas.x, bposInputCanvas.y);
			// a x + b y + c = 0 is the line through P1 and P2.
			float a = P2.y - P1.y;
			float b = -1 * P2.x + P1.x;
			float c = -1 * P1.x * P2.y + P2.x * P1.y;

			uint numOpenPixBefore = GetOpenPixelNum();
			SetColorTex2D(0, (x, y) =>
			{
				Vector2 P = new Vector2(x, y);
				if (_Radius >= Vector2.Distance(P1, P))
				{
					return true;
				}
				if (!isMove)
				{
					return false;
				}
				// Perpendicular distance from the pixel to that line; pixels farther away than the
				// radius lie outside the stroke band.
				float m = Mathf.Abs(a * P.x + b * P.y + c) / Mathf.Sqrt(a * a + b * b);
				if (_Radius < m)
				{
					return false;
				}
				Vector2 v = (P2 - P1).normalized;
				Vector2 cw = new Vector2(-1f * v.y, v.x);
				Vector2 ccw = new Vector2(v.y, -1f * v.x);
				// One of p1 and p2 is the foot of the perpendicular on the line; the pixel is in
				// the band when that foot falls inside the segment's bounding box.
				Vector2 p1 = P + cw * m;
				Vector2 p2 = P + ccw * m;
				if ((IsRange(p1.x, P1.x, P2.x) && IsRange(p1.y, P1.y, P2.y))
				 || (IsRange(p2.x, P1.x, P2.x) && IsRange(p2.y, P1.y, P2.y)))
				{
					return true;
				}
				return false;
			});
			CheckOpen();

			uint numOpenPix = GetOpenPixelNum();
			// The sound plays only while a stroke actually reveals new pixels.
			if (numOpenPixBefore != numOpenPix)
			{
				PlaySE();
			}
			else
			{
				StopSE();
			}
		}

		//targetの数値がa,bの範囲にあるか判定する
		bool IsRange(float target, float a, float b)
		{
			if (a <= b && a <= target && target <= b)
			{
				return true;
			}
			else if (b <= a && b <= target && target <= a)
			{
				return true;
			}
			return false;
		}

		//ポインタの座標からCanvasの座標を取得する
		Vector2 GetPosCanvas(Vector2 posPointer)
		{
			Vector2 posCanvas = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(_RectMask, posPointer, _Camera, out posCanvas);
			return posCanvas;
		}

		//ゲージが開く条件を満たしているか判定し_IsOpenを再計算する
		void CheckOpen()
		{
			if (null == _Tex2D)
			{
				return;
			}
			// Expected pixel count of the target rectangle. For example, 200x100 with X 0–100 and
			// Y 0–50 gives 10000, so with _RateOpen 60 the cover opens at 6000 revealed pixels
			// there.
			float pixNumAll = _Tex2D.width * ((_RateOpenTargetX.Max - _RateOpenTargetX.Min) / 100f) * _Tex2D.height * ((_RateOpenTargetY.Max - _RateOpenTargetY.Min) / 100f);
			float openpixNum = 0;

			for (int x = 0; x < _Tex2D.width; x++)
			{
				for (int y = 0; y < _Tex2D.height; y++)
				{
					// Bounds are inclusive percentages of width and height.
					float xRate = (((float)x / _Tex2D.width) * 100);
					float yRate = (((float)y / _Tex2D.height) * 100);
					if (xRate < _RateOpenTargetX.Min || _RateOpenTargetX.Max < xRate)
					{
						continue;
					}
					if (yRate < _RateOpenTargetY.Min || _RateOpenTargetY.Max < yRate)
					{
						continue;
					}
					if (0.5f > _AlphaField[x, y])
					{
						openpixNum++;
					}
				}
			}
			if ((openpixNum / pixNumAll * 100) >= _RateOpen)
			{
				_IsOpen = true;
				return;
			}
			_IsOpen = false;
		}

		//現在開いているピクセル数を取得する
		uint GetOpenPixelNum()
		{
			uint numOpenPix = 0;
			for (int x = 0; x < _Tex2D.width; x++)
			{
				for (int y = 0; y < _Tex2D.height; y++)
				{
					if (0.5f > _AlphaField[x, y])
					{
						numOpenPix++;
					}
				}
			}
			return numOpenPix;
		}

		//SE、スクラッチしている間ループ再生
		void PlaySE()
		{
			if (string.IsNullOrEmpty(_SELable))
			{
				return;
			}
			// Only one sound instance is kept, so repeated strokes do not stack sounds.
			if (0 < _SEIds.Count)
			{
				return;
			}
			int id = USnd.AudioManager.Play(_SELable, -1);
			_SEIds.Add(id);
		}

		void StopSE()
		{
			if (string.IsNullOrEmpty(_SELable))
			{
				return;
			}
			if (0 >= _SEIds.Count)
			{
				return;
			}
			foreach (int id in _SEIds)
			{
				USnd.AudioManager.Stop(id);
			}
			_SEIds.Clear();
		}

		//画面がクリックされた時
		public void OnPointerDown(PointerEventData data)
		{
			_PosCanvasBefore = Vector2.zero;
			Vector2 posCanvas = GetPosCanvas(data.position);
			// Passing the same point as both ends clears only the circle at the touch point, and
			// that point then starts the next stroke.
			UpdateTex2D(posCanvas, posCanvas);
			_PosCanvasBefore = new Vector2(posCanvas.x, posCanvas.y);
		}
		//画面クリックが終わった時
		public void OnPointerUp(PointerEventData data)
		{
			// Zeroing the previous point ends the stroke.
			_PosCanvasBefore = Vector2.zero;
			StopSE();
		}
		//ドラッグが開始された時
		public void OnBeginDrag(PointerEventData data)
		{
			Vector2 posCanvas = GetPosCanvas(data.position);
			UpdateTex2D(posCanvas, _PosCanvasBefore);
			_PosCanvasBefore = new Vector2(posCanvas.x, posCanvas.y);
		}
		//ドラッグされた時
		public void OnDrag(PointerEventData data)
		{
			Vector2 posCanvas = GetPosCanvas(data.position);
			UpdateTex2D(posCanvas, _PosCanvasBefore);
			_PosCanvasBefore = new Vector2(posCanvas.x, posCanvas.y);
		}

		//スクラッチを開いた?
		public bool IsOpen()
		{
			// Reports closed until Start has created the texture.
			if (null == _Tex2D)
			{
				return false;
			}
			return _IsOpen;
		}

		//マスクする
		public void OnMask()
		{
			// Refills every pixel to alpha 1 and recomputes the open state so IsOpen reflects the
			// fresh cover.
			SetUpTex2D();
			CheckOpen();
			StopSE();
		}

		//マスクを解除する
		public void OffMask()
		{
			// Reveals every pixel and recomputes the open state.
			SetColorTex2D(0, (x, y) => { return true; });
			CheckOpen();
			StopSE();
		}

		//スクラッチを開けるための条件を入れる側の指定
		[System.Serializable]
		public class OpenTarget
		{
			[Range(0,100)] public float Min;
			[Range(0, 100)] public float Max = 100;
		}
	}
}
