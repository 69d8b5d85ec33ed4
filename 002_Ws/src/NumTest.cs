/*
 * Test harness for a NumberPlate. Each button parses the Text field with int.Parse, which throws
 * on empty or non-numeric text, then either shows the number directly or passes it to SetGoalNum
 * with 1.0f. Start displays the default 0.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 数値テスト用スクリプト
 */
public class NumTest : MonoBehaviour {

	[SerializeField] private Text _inNum;
	[SerializeField] private NumberPlate _outNum;

	//=============================================================================
	private int _numValue;
	private void Start () {
		_outNum.SetDispNum(_numValue);
	}
	private void updateNumValue()
	{
		_numValue = int.Parse(_inNum.text);
	}
	//=============================================================================
	public void OnButtonSetDispClicked()
	{
		updateNumValue();
		_outNum.SetDispNum(_numValue);
	}
	public void OnButtonSetGoalClicked()
	{
		updateNumValue();
		_outNum.SetGoalNum(_numValue, 1.0f);
	}
}
