/*
 * Inspector-driven test. Ticking ExecFadeTest starts a half-second fade to FadeColor once no fade
 * is running: opaque if the current fade color is clear, clear otherwise. Ticking
 * ExecNumberPlateTest sends NumberPlateValue to the NumberPlate found by name when it isn't busy.
 * Each flag resets after it fires.
 */
using UnityEngine;
using Ws;

public class TestObj : MonoBehaviour {

	//フェードを確認するためのメンバ
	public	bool	ExecFadeTest = false;
	public Color	FadeColor;

	//ナンバープレート確認用
	public	bool	ExecNumberPlateTest = false;
	public int		NumberPlateValue;
	private NumberPlate	NumberPlateObj;

	void Start () {
		ExecFadeTest = false;
		ExecNumberPlateTest = false;

		GameObject obj = GameObject.Find("NumberPlate");
		if ( obj != null )
			NumberPlateObj = obj.GetComponent<NumberPlate>();
	}
	
	void Update () {
		//フェード開始
		if (ExecFadeTest == true && FadeManager.IsFade() == false )
		{
			ExecFadeTest = false;
			
			Color	curColor = FadeManager.GetFadeColor();
			Color	fadeColor = FadeColor;
			fadeColor.a = curColor.a > 0 ? 0.0f:1.0f;
			FadeManager.StartFade( fadeColor, 0.5f);
		}

		if( ExecNumberPlateTest && NumberPlateObj != null && !NumberPlateObj.IsBusy)
		{
			ExecNumberPlateTest = false;
			NumberPlateObj.SetGoalNum( NumberPlateValue, 3.0f);
			NumberPlateObj.StartExpandAnime ( false );
		}
	}
}
