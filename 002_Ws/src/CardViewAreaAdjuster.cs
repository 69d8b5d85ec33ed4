/*
 * Moves a ScrollRect's content after Request is called, so the scrolled end of the content stays
 * inside the viewport. A request is picked up in the Idle step, and the position is checked and
 * corrected on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class CardViewAreaAdjuster : MonoBehaviour {
	private enum Step {
		Idle,
		Adjust,
	};


	/// <summary>
	/// Subtracted from the content height to get the scroll extent, e.g. height 1000 gives 800,
	/// while heights up to this margin give 0.
	/// </summary>
	float ADJUST_HEIGHT_MAERGIN = 200.0f;

	private ScrollRect _scrRect;

	private bool _request;
	private Step _step;
	private float _vh;
	private float _cy0;
	private float _ch0;


	void Start() {
		_scrRect = GetComponent<ScrollRect>();

	}


	void Update() {
		System.Func<RectTransform, float, float, float> fnFixPos =
				(crect, cx, cy) => {
					return crect.rect.height > ADJUST_HEIGHT_MAERGIN ? crect.rect.height - ADJUST_HEIGHT_MAERGIN : 0.0f;
				};

		if(_scrRect!=null) {

			// スクロールビューの可視範囲
			RectTransform vrect = _scrRect.viewport;

			// スクロールビューのアイテム格納位置(スクロール範囲)
			RectTransform crect = _scrRect.content;

			switch(_step) {
			case Step.Idle:
				if(_request) {
					_request = false;

					// 情報更新
					_vh = vrect.rect.height;
					_cy0 = crect.anchoredPosition.y;
					_ch0 = fnFixPos(crect, 0, 0);

					_step = Step.Adjust;
				}
				break;

			case Step.Adjust: {

					// Example: extent 800, viewport 600, y 300 gives 800 - 300 = 500 < 600, so y
					// moves to 800 - 600 = 200.
					var cy = crect.anchoredPosition.y;
					var ch = fnFixPos(crect, 0, 0);
					var cx = crect.anchoredPosition.x;

					if(ch <= _vh) {						// スクロール範囲が可視範囲より狭い場合
						crect.anchoredPosition = new Vector2( cx, 0);
					} else if(ch - cy < _vh) {		// アイテムがビューのはしに表示されている
						var ny = ch - _vh;	// 先頭に表示を移動
						crect.anchoredPosition = new Vector2( cx, ny);
					}

					_step = Step.Idle;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing if the ScrollRect has no adjuster on the same object.
	/// </summary>
	static public void Request(ScrollRect scroll) {
		var adjuster = scroll.GetComponent<CardViewAreaAdjuster>();
		if(adjuster!=null) {
			adjuster._request = true;
		}
	}

}
