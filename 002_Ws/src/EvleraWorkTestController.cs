/*
 * A test screen whose two slider handlers round each value to an integer and show it in the TextGp
 * and TextMoney labels; the load and import handlers do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws.WorkData;
using Ws;

public class EvleraWorkTestController : MonoBehaviour {
	private int gp = 0;
	private int money = 0;
	private Text textGp;
	private Text textMoney;

	// Use this for initialization
	void Start () {
		textGp = GameObject.Find("TextGp").GetComponent<Text> ();
		textMoney = GameObject.Find("TextMoney").GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickedLoad()
	{
	}

	public void UpdateGpValue(float value) {
		// Math.Round rounds halves to even, so 2.5 shows 2 and 3.5 shows 4.
		gp = (int)System.Math.Round (value);
		textGp.text = gp.ToString ();
	}
	public void UpdateMoneyValue(float value) {
		money = (int)System.Math.Round (value);
		textMoney.text = money.ToString ();
	}

	public void OnClickedImport() {
	}
}
