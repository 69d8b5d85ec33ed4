/*
 * Shows one of two objects, each with its own value Text, depending on the saved language. Both
 * Texts always hold the same string, so whichever object is shown displays the value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SwitchRestValue : MonoBehaviour
{
	[SerializeField]
	GameObject _defaultObj;
	[SerializeField]
	GameObject _switchObj;
	[SerializeField]
	Text _defaultValueText;
	[SerializeField]
	Text _switchValueText;

	/// <summary>
	/// 切り替え対象の言語リスト
	/// </summary>
	[SerializeField]
	List<CSDEF.OPTION.LANGUAGE> _langList = new List<CSDEF.OPTION.LANGUAGE>() { CSDEF.OPTION.LANGUAGE.ENG };

	public string text
	{
		get { return _defaultValueText.text; }
		set
		{
			_defaultValueText.text = value;
			_switchValueText.text = value;
		}
	}
	public bool IsSwitch { get; private set; }

	private bool isSwitchLang(CSDEF.OPTION.LANGUAGE lang)
	{
		// Japanese and an empty list always select the default object. Otherwise the switch object
		// is used only for languages listed in _langList.
		return ((_langList.Count == 0) || (lang == CSDEF.OPTION.LANGUAGE.JPN)) ? false : _langList.Any(e => e == lang);
	}

	private void switchObject(bool isSwitch)
	{
		IsSwitch = isSwitch;
		_defaultObj.SetActive(!isSwitch);
		_switchObj.SetActive(isSwitch);
	}

	private void Awake()
	{
		switchObject(false);
	}
	
	private void OnEnable()
	{
		// The saved language is read on every enable, so a language change takes effect the next
		// time the object is enabled.
		var isSwitch = isSwitchLang(Ws.LocalSaveData.LoadLanguage());
		if (IsSwitch != isSwitch) switchObject(isSwitch);
	}
}
