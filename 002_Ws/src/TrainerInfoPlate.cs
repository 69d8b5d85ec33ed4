/*
 * Wraps a coin cost panel and a card-select indicator. The coin properties and SetCoinNum pass
 * straight through, and setting SelectNum also refreshes the count text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainerInfoPlate : MonoBehaviour {

	[SerializeField]
	private Text _selectCardText = null;
	[SerializeField]
	private CostCoinPanel _costPanel = null;
	[SerializeField]
	private CardSelectIndicator _indicator = null;

	public int TotalCoinNum{
		get{ return _costPanel.TotalCoinNum; }
		set{ _costPanel.TotalCoinNum = value; }
	}
	public int CostCoinNum{
		get{ return _costPanel.CostCoinNum; }
		set{ _costPanel.CostCoinNum = value; }
	}
	public int SelectNum{
		get{ return _indicator.SelectNum; }
		set{
			_indicator.SelectNum = value;
			updateSelectNum();
		}
	}

	public void SetCoinNum( int cost, int total ){
		_costPanel.SetCoinNum( cost, total );
	}

	private void updateSelectNum(){
		int selectNum = _indicator.SelectNum;
		int maxNum = _indicator.MaxNum;
		// Shows the selected count over the maximum, so 2 of 5 gives "2/5". Only the SelectNum
		// setter refreshes this text.
		_selectCardText.text = string.Format( "{0}/{1}", selectNum, maxNum );
	}

}
