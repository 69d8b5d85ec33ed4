/*
 * Shows coins just gained. Init hides the panel at scale 0 and sets the plate to the pre-gain
 * count. PlayAnimation grows the panel, counts down the gain while counting up the total, then
 * shrinks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TMTopHeaderCoinAddObj : MonoBehaviour, System.IDisposable
{
    public NumberPlate	numberPlateCoinNow;
	public Text			textCoinAdd;
	public CanvasGroup	canvasGroup;
	
	private uint			_coinNow;
	private uint			_coinAdd;
	private RectTransform			_rect;

	//-------------------------------------------------------------------------
	// 初期化.
	public void Init(uint coinNow, uint coinAdd)
	{
		_coinNow = coinNow;
		_coinAdd = coinAdd;

		canvasGroup.alpha = 0;
		_rect = gameObject.GetComponent<RectTransform>();
		_rect.localScale = new Vector3(0, 0, _rect.localScale.z);

		// With a gain, the plate starts at the old total: 500 coins with 120 added shows 380 and
		// counts up to 500.
		if (0 < _coinAdd)
		{
			numberPlateCoinNow.SetDispNum(coinNow - coinAdd);
		}else
		{
			numberPlateCoinNow.SetDispNum(coinNow);
		}
		textCoinAdd.text = "+" + _coinAdd.ToString();
	}

	//-------------------------------------------------------------------------
	// アニメーション.
	public void PlayAnimation()
	{
		// Nothing plays for a zero gain, so the panel stays at alpha 0 and scale 0.
		if (0 < _coinAdd)
		{
			float timeHoldmax = 1.5f;
			
			float timeAppear = 0.3f;
			float timeDisappear = 0.3f;

			// テキストエリアの拡大・縮小.
			StartCoroutine(SimpleAnimation.ChangeScale(SimpleAnimation.EaseType.linear, _rect, timeAppear, new Vector3(0, 0, _rect.localScale.z), new Vector3(1, 1, _rect.localScale.z)));

			// 加算コイン表示アニメ.
			StartCoroutine(SimpleAnimation.CountUpNumber(SimpleAnimation.EaseType.linear, textCoinAdd, timeHoldmax, _coinAdd, 0, "+{0}", timeAppear + timeDisappear));
			// Both count-ups run for 1.5 s and take 0.6 (0.3+0.3) as their trailing timing value;
			// the shrink below takes 2.4 (0.3+0.3+1.5+0.3).
			StartCoroutine(SimpleAnimation.CountUpNumber(SimpleAnimation.EaseType.linear, numberPlateCoinNow, timeHoldmax, _coinNow - _coinAdd, _coinNow, timeAppear + timeDisappear));

			// テキストエリアの拡大・縮小.
			StartCoroutine(SimpleAnimation.ChangeScale(SimpleAnimation.EaseType.linear, _rect, timeAppear, new Vector3(1, 1, _rect.localScale.z), new Vector3(0, 0, _rect.localScale.z), timeAppear + timeDisappear + timeHoldmax + timeDisappear));
			canvasGroup.alpha = 1;
		}
    }

	public void Dispose()
	{
		// Stops all sound effects started through SimpleAnimation.
		SimpleAnimation.StopSEAll();
	}
}
