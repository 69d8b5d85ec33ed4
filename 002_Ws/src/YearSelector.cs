/*
 * Fills the year dropdown with every year from the current UTC year down to 1900, newest first.
 * StoreBase parses these option texts as the birth year.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/**
 * 年設定用Dropdownの初期設定
 */
public class YearSelector : MonoBehaviour {
    public Dropdown dropdown;

	// Use this for initialization
	void Start () {
        int nowYear = System.DateTime.UtcNow.Year;
        const int minYear = 1900;
        List<string> options = new List<string>(nowYear - minYear + 1);
        while (nowYear >= minYear)
        {
            options.Add(nowYear.ToString());
            nowYear--;
        }
        dropdown.AddOptions(options);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
