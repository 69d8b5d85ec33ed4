/*
 * Shows six card stats and their sum as text, colours each one against an optional earlier set of
 * values, and hands the same array to a radar chart with a scale ceiling that depends on bSingle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FormationRadarChartBaseObj : MonoBehaviour {
	public GameObject _objRadarChart;
	public Text _txtLabelTextStamina;
	public Text _txtTextStamina;
	public Text _txtLabelTextTechnique;
	public Text _txtTextTechnique;
	public Text _txtLabelTextOffence;
	public Text _txtTextOffence;
	public Text _txtLabelTextDeffence;
	public Text _txtTextDeffence;
	public Text _txtLabelTextSpeed;
	public Text _txtTextSpeed;
	public Text _txtLabelTextPower;
	public Text _txtTextPower;
	public Text _txtTextTotal;

	void Start()
	{
	}
	
	
	public void init(uint[] cardParams, bool bSingle, uint[] beforeCardParams = null)
	{
		RadarChartScript radarChart = _objRadarChart.GetComponent<RadarChartScript>();

		// This order sets which cardParams index goes to which label; cnt moves once per enum
		// member other than NONE, so labels, cardParams and beforeCardParams are all read in this
		// order.
		List<Text> labels = new List<Text>(){_txtTextOffence, _txtTextTechnique, _txtTextStamina, _txtTextDeffence, _txtTextPower, _txtTextSpeed};
		
		
		// The ceiling is 2500 when bSingle is true and 2500 × 18 = 45000 otherwise.
		uint max = 5 * 500;
		if (!bSingle) {
			max *= 18;
		}

		int cnt = 0;
		uint countTotal = 0;
		uint beforeCountTotal = 0;
		foreach (CSDEF.CARD.PARAM e in Enum.GetValues(typeof(CSDEF.CARD.PARAM))) {
			if (e == CSDEF.CARD.PARAM.NONE) continue;
			labels[cnt].text = cardParams[cnt].ToString();

			countTotal += cardParams[cnt];
			// Reset to white first, so a reused label does not keep an earlier colour; equal
			// values stay white.
			labels[cnt].color= new UnityEngine.Color(1.0f, 1.0f, 1.0f);
			if (beforeCardParams != null)
			{
				// 上昇
				if (cardParams[cnt] > beforeCardParams[cnt])
				{
					labels[cnt].color= new UnityEngine.Color(70.0f/255.0f, 1.0f, 1.0f);
				}
				// 低下
				else if (cardParams[cnt] < beforeCardParams[cnt])
				{
					labels[cnt].color= new UnityEngine.Color(1.0f, 136.0f/255.0f, 109.0f/255.0f);
				}
				// beforeCountTotal grows only when beforeCardParams is given, so the total
				// comparison below happens only then.
				beforeCountTotal += beforeCardParams[cnt];
			}
			cnt++;
		}
		
		_txtTextTotal.text = countTotal.ToString();
		
		_txtTextTotal.color= new UnityEngine.Color(1.0f, 1.0f, 1.0f);
		// The total is coloured by comparing sums, so it can differ from the single stats; for
		// example one stat up 10 and another down 10 leaves the total white.
		if (beforeCardParams != null)
		{
			// 上昇
			if (beforeCountTotal < countTotal)
			{
				_txtTextTotal.color= new UnityEngine.Color(70.0f/255.0f, 1.0f, 1.0f);
			}
			// 低下
			else if (beforeCountTotal > countTotal)
			{
				_txtTextTotal.color= new UnityEngine.Color(1.0f, 136.0f/255.0f, 109.0f/255.0f);
			}
		}
		
		radarChart.setChartData(cardParams, max);
	}
}
