/*
 * Shows a held amount and a signed change to it in two Text fields, and tells whether the change
 * would drop below zero or reach MaxTotalNum. Each setter redraws both texts.
 */
using UnityEngine;
using UnityEngine.UI;
using static Constants;

public class CostCoinPanel : MonoBehaviour {
	[SerializeField]
	private Text _totalCoinText;
	[SerializeField]
	private Text _costCoinText;

	// 表示用数値
	private int _totalCoin;
	private int _costCoin;

	// カスタマイズ用数値
	public int MaxTotalNum = 99999999;



	public bool IsCoinShortage() {
		// Only a negative cost can cause a shortage, e.g. total 100 with cost -150 gives -50.
		return _costCoin<0 && _totalCoin+_costCoin<0;
	}

	public bool IsCoinCounterStop() {
		// Only a zero or positive cost can hit the cap, once the sum reaches MaxTotalNum or more.
		return _costCoin>=0 && !(_totalCoin+_costCoin < MaxTotalNum);
	}

	/// <summary>所持コイン数</summary>
	public int TotalCoinNum {
		get { return _totalCoin; }
		set {
			_totalCoin = value;
			updateCostText();
		}
	}

	/// <summary>消費コイン数(所持コインが不足していると赤く表示されます)</summary>
	public int CostCoinNum {
		get { return _costCoin; }
		set {
			_costCoin = value;
			updateCostText();
		}
	}

	public void SetCoinNum(int cost, int total) {
		_totalCoin = total;
		_costCoin = cost;
		updateCostText();
	}

	private void updateCostText() {
		_totalCoinText.text = _totalCoin.ToString();
		// Formats 5 as +5, -5 as -5 and 0 as 0.
		_costCoinText.text = _costCoin.ToString("+#;-#;0");

		_costCoinText.color = IsCoinShortage() ? Constants.Menu.Common.DEFAULT_MINUS_VALUE_COLOR : Color.white;
	}
}
