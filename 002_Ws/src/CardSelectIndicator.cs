/*
 * Drives a row of child toggles. The first MaxNum toggles are visible, and the last SelectNum of
 * those are switched on; the row is refreshed whenever either property is set.
 */
using Ws;
using UnityEngine;
using UnityEngine.UI;

public class CardSelectIndicator : MonoBehaviour
{
	public const int MAX_INDICATOR_NUM = 20;

	private int _selectNum;

	private Toggle[] _indicator;

	public int SelectNum
	{
		set
		{
			_selectNum = value;
			updateIndicator();
		}
		get{ return _selectNum; }
	}

	private int _maxNum = 20;

	public int MaxNum {
		get{ return _maxNum; }
		set{ 
			_maxNum = Mathf.Clamp(value, 0, MAX_INDICATOR_NUM);
			updateIndicator();
		}
	}

	void Awake ()
	{
		_indicator = gameObject.GetComponentsInChildren<Toggle> ();
	}

	private void updateIndicator() {

		if(_indicator == null) {
			return;
		}
		for (var i = 0; i < _indicator.Length; i++) {
			var toggle = _indicator[i];
			// With MaxNum 5 and SelectNum 2, toggles 3 and 4 are on, toggles 0 to 2 are off, and
			// toggles from index 5 up are hidden. Setting a value before Awake only stores it.
			toggle.isOn = ( i >= _maxNum - _selectNum );
			toggle.gameObject.SetActive ( i < _maxNum );
		}
	}
}
