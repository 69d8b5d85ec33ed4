/*
 * Covers the whole Fade canvas with one Image and moves its color toward a target over a set time.
 * StartFade records the color shown now as the start. Update then interpolates once per frame
 * until the elapsed time reaches the duration. FadeIn and FadeOut are StartFade toward clear or
 * black. While the color has any alpha, the image blocks input to the screen below.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ws
{
	/// <summary>
	/// フェード管理.
	/// フェード用キャンバスの全面を覆う板の色を、指定の色へ指定秒数で変える.
	/// FadeIn は透明へ(画面が見える)、FadeOut は黒へ(画面が隠れる).
	/// </summary>
	public class FadeManager : SingletonMonoBehaviour<FadeManager>
	{
		const float DEFAULT_SEC = 0.5f;

		Image _image;
		Color _from = Color.clear;
		Color _to = Color.clear;
		float _sec = 0f;
		float _time = 0f;

		void Awake()
		{
			if( !SetupUniqueComponent() )
			{
				return;
			}
			// The anchors span the parent and sizeDelta is zero, so the rect stretches to fill the
			// Fade canvas; if that canvas is not found, the object stays unparented.
			GameObject go = new GameObject( "Fade", typeof( RectTransform ) );
			GameObject canvas = CanvasManager.Instance.GetCanvas( CanvasManager.CANVAS_ID.Fade );
			if( canvas != null )
			{
				go.transform.SetParent( canvas.transform, false );
			}
			RectTransform rt = (RectTransform)go.transform;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.sizeDelta = Vector2.zero;
			_image = go.AddComponent<Image>();
			_image.color = Color.clear;
			_image.raycastTarget = false;
		}

		void Update()
		{
			if( _time < _sec )
			{
				// Color.Lerp clamps its factor, so the last step lands exactly on _to: with 0.5 s
				// and 0.2 s frames the factor goes 0.4, 0.8, then 1.2 clamped to 1.
				_time += Time.deltaTime;
				setColor( Color.Lerp( _from, _to, _time / _sec ) );
			}
		}

		void setColor( Color color )
		{
			_image.color = color;
			// 色が付いている間は下の画面を触らせない.
			_image.raycastTarget = color.a > 0f;
		}

		/// <summary>
		/// 今の色から color へ sec 秒でフェードする. 0 秒なら即座に変わる.
		/// </summary>
		public static void StartFade( Color color, float sec )
		{
			FadeManager self = Instance;
			// Starting from the color shown now lets a new fade interrupt a running one without a
			// jump.
			self._from = self._image.color;
			self._to = color;
			self._sec = sec;
			self._time = 0f;
			// With zero or negative seconds Update never interpolates, because _time 0 is not
			// below _sec, so the final color is set here.
			if( sec <= 0f )
			{
				self.setColor( color );
			}
		}

		public static void FadeIn( float sec = DEFAULT_SEC )
		{
			StartFade( Color.clear, sec );
		}

		public static void FadeOut( float sec = DEFAULT_SEC )
		{
			StartFade( Color.black, sec );
		}

		public static bool IsFade()
		{
			return Instance._time < Instance._sec;
		}

		public static Color GetFadeColor()
		{
			return Instance._image.color;
		}
	}
}
