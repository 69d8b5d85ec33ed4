/*
 * Presents a selection counter as "selected/max" text together with two CostCoinPanels, one for
 * coins and one for rare points, and passes their amounts and checks through. The selection
 * numbers live in the CardSelectIndicator, and setting either one rewrites the text from the
 * indicator's values. Setup shows or hides the plate, sets the maximum and chooses which panels
 * are visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectInfoPlate : MonoBehaviour {
	[SerializeField]
	private Text _selectCardText;
	[SerializeField]
	private CostCoinPanel _coinPanel;
	[SerializeField]
	private CostCoinPanel _rarePanel;

	[SerializeField]
	private CardSelectIndicator _indicator;


	void Awake() {
		// Sets the rare point panel's cap used by IsRarePtCounterStop.
		_rarePanel.MaxTotalNum = 99999999;
	}


	public bool CoinPanelActive {
		get { return _coinPanel.gameObject.activeSelf; }
		set { _coinPanel.gameObject.SetActive(value); }
	}

	public bool RarePtPanelActive {
		get { return _rarePanel.gameObject.activeSelf; }
		set { _rarePanel.gameObject.SetActive(value); }
	}

	/// <summary>所持コイン数</summary>
	public int TotalCoinNum {
		get { return _coinPanel.TotalCoinNum; }
		set { _coinPanel.TotalCoinNum = value; }
	}

	/// <summary>所持コイン数</summary>
	public int TotalRarePt {
		get { return _rarePanel.TotalCoinNum; }
		set { _rarePanel.TotalCoinNum = value; }
	}

	/// <summary>消費コイン数(所持コインが不足していると赤く表示されます)</summary>
	public int CostCoinNum {
		get { return _coinPanel.CostCoinNum; }
		set { _coinPanel.CostCoinNum = value;  }
	}

	/// <summary>消費コイン数(所持コインが不足していると赤く表示されます)</summary>
	public int CostRarePt {
		get { return _rarePanel.CostCoinNum; }
		set { _rarePanel.CostCoinNum = value; }
	}

	public int SelectNum {
		get { return _indicator.SelectNum; }
		set {
			_indicator.SelectNum = value;
			updateSelectNum();
		}
	}

	public int MaxSelectNum {
		get { return _indicator.MaxNum; }
		set {
			_indicator.MaxNum = value;
			updateSelectNum();
		}
	}

	public bool IsFullSelect {
		// True at or above the maximum, so it also holds once SelectNum goes past it.
		get { return SelectNum >= MaxSelectNum; }
	}

	public bool IsCoinShortage() {
		return _coinPanel.IsCoinShortage();
	}

	public bool IsRarePtShortage() {
		return _rarePanel.IsCoinShortage();
	}

	public bool IsCoinCounterStop() {
		return _coinPanel.IsCoinCounterStop();
	}

	public bool IsRarePtCounterStop() {
		return _rarePanel.IsCoinCounterStop();
	}

	private void updateSelectNum() {
		var selNum = _indicator.SelectNum;
		var maxNum = _indicator.MaxNum;
		// Example: 2 selected out of 5 shows 2/5.
		_selectCardText.text = string.Format("{0}/{1}", selNum, maxNum);

	}

	/// <summary>使用状態に合わせて必要な表示を初期化</summary>
	/// <param name="isActive">選択中フレームが使用状態かどうか</param>
	public void Setup(bool isActive, int maxNum = 1, bool enableCoin = false, bool enableRarePt = false) {
		gameObject.SetActive(isActive);
		// Set through the property so the counter text is redrawn.
		MaxSelectNum = maxNum;
		CoinPanelActive = enableCoin;
		RarePtPanelActive = enableRarePt;
	}

}
