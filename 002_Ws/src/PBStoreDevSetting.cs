/*
 * Debug panel for the purchase dev flags in PBStorePurchase.DevSetting. OnEnable sets each of its
 * four toggles from its flag without firing toggle events. OnDisable combines the checked toggles
 * into one flag value and writes it back. The clear button resets the saved campaign display date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [DEV] アプリ内決済の設定
/// </summary>
public class PBStoreDevSetting : MonoBehaviour
{
	[SerializeField]
	private Toggle _tglNoConsume;
	[SerializeField]
	private Toggle _tglForceRegistAge;
	[SerializeField]
	private Toggle _tglSkipPayableCheck;
	[SerializeField]
	private Toggle _tglSkipPaymentRegist;

	void Start()
	{
	}

	public void DevSettingSwitch()
	{
	}

	void OnEnable()
	{
		_tglNoConsume.SetValueNoEvent( PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.NoConsume));
		_tglForceRegistAge.SetValueNoEvent( PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.ForceRegistAge));
		_tglSkipPayableCheck.SetValueNoEvent( PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.SkipPayableCheck));
		_tglSkipPaymentRegist.SetValueNoEvent( PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.SkipPaymentRegist));
	}

	void OnDisable()
	{
		// Starts from no flags, so an unchecked toggle clears its flag.
		PBStorePurchase.DEV_SETTING setting = 0;
		
		setting |= ( _tglNoConsume.isOn ? PBStorePurchase.DEV_SETTING.NoConsume : 0);
		setting |= ( _tglForceRegistAge.isOn ? PBStorePurchase.DEV_SETTING.ForceRegistAge : 0);
		setting |= ( _tglSkipPayableCheck.isOn ? PBStorePurchase.DEV_SETTING.SkipPayableCheck : 0);
		setting |= ( _tglSkipPaymentRegist.isOn ? PBStorePurchase.DEV_SETTING.SkipPaymentRegist : 0);

		PBStorePurchase.DevSetting = setting;
	}

	public void OnClickClearCampaignDateButton()
	{
		// With DateTime.MinValue, the saved-date check in IsUnderCampaign passes for every
		// campaign.
		PBStoreCommon.SetPBStoreDispDateTime( DateTime.MinValue);
	}
}
