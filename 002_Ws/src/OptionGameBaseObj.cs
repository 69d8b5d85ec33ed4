/*
 * Shows a popup that toggles a lock on rare-five cards. Start fills the labels by pairing two
 * dictionaries through shared keys. init stores the parent image and sets the toggle from the
 * locally saved value. The toggle handlers keep _rareFiveLock, option.CardLock and the visibility
 * of the button and image in step. OK either just closes the popup or sends a SetOption request
 * carrying all current user options, then saves the new value locally. Cancel restores the saved
 * value and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Ws;
using Ws.Net;
using Ws.Net.User;
using Ws.WorkData;

public class OptionGameBaseObj : PopupBase,Ws.IBackKeyMessage {

    /// <summary>
    /// These keys serve only to join _textIdList to _textListAll. The trailing comments give each
    /// label's meaning.
    /// </summary>
    private const string TEXT_ID_0001 = "TXT_TEMP_0001";//カードのレアをロックしよう
    private const string TEXT_ID_0002 = "TXT_TEMP_0002";//OK
    private const string TEXT_ID_0003 = "TXT_TEMP_0003";//キャンセル
    private const string TEXT_ID_0004 = "TXT_TEMP_0004";//オフ
    private const string TEXT_ID_0005 = "TXT_TEMP_0005";//オフ
    private const string TEXT_ID_0006 = "TXT_TEMP_0006";//オン
    private const string TEXT_ID_0007 = "TXT_TEMP_0007";//オン
    private const string TEXT_ID_0008 = "TXT_TEMP_0008";//カードロック
    

    /// <summary>
    /// Holds the selection being edited. It is compared with the saved value when OK is pressed.
    /// </summary>
    bool _rareFiveLock = true;                             //レア５カードロック
    Image _imgPopUpParent;


    public Button _btnLockFiveOnOff;
    public Image _imgLockFiveOnOn;

    public Button _btnLockFiveOffOff;
    public Image _imgLockFiveOffOn;

	/// <summary>
	/// Reused on each OK press. The toggles set CardLock, and gameSettingChange fills in every
	/// other field.
	/// </summary>
	SetOption option = new SetOption();

    public Text _txtTitle;               //カードをロックしよう

    public Text _txtOk;                  //Ok

    public Text _txtCancel;              //キャンセル

    public Text _txtLockFiveOnOff;       //オフ

    public Text _txtLockFiveOnOn;        //オフ
    
    public Text _txtLockFiveOffOff;      //オン

    public Text _txtLockFiveOffOn;       //オン

    public Text _txtLockFive;            //カードロック


    Dictionary<string, string> _textIdList;
    Dictionary<string, Text> _textListAll;


	void Start(){

        // Both dictionaries must hold the same keys, or the indexer in the loop below throws a
        // KeyNotFoundException.
        _textIdList = new Dictionary<string, string>()
        {
            { TEXT_ID_0001,TextResources.GetText("TXT_OP__00006")}, 
            {TEXT_ID_0002,TextResources.GetText("TXT_OP__00028")},
            {TEXT_ID_0003,TextResources.GetText("TXT_OP__00027")},
            {TEXT_ID_0004,TextResources.GetText("TXT_OP__00035")},
            {TEXT_ID_0005,TextResources.GetText("TXT_OP__00035")},
            {TEXT_ID_0006,TextResources.GetText("TXT_OP__00041")},
            {TEXT_ID_0007,TextResources.GetText("TXT_OP__00041")},
            {TEXT_ID_0008,TextResources.GetText("TXT_OP__00034")}
        };

        _textListAll = new Dictionary<string, Text>()
        {
            { TEXT_ID_0001,_txtTitle}, 
            {TEXT_ID_0002,_txtOk},
            {TEXT_ID_0003,_txtCancel},
            {TEXT_ID_0004,_txtLockFiveOnOff},
            {TEXT_ID_0005,_txtLockFiveOnOn},
            {TEXT_ID_0006,_txtLockFiveOffOff},
            {TEXT_ID_0007,_txtLockFiveOffOn},
            {TEXT_ID_0008,_txtLockFive}
        };

        string temp = null;
        // Each localized text is written to the Text registered under the same key.
        foreach (KeyValuePair<string, string> pair in _textIdList)
        {
            if (temp == null)
            {
                _textListAll[pair.Key].text = pair.Value;
            }
            else
            {
                _textListAll[pair.Key].text = temp;
            }
        }

	}


    //===============================================================
    // 親
    //===============================================================
    public void init(Image parent)
	{
        _imgPopUpParent = parent;

        _btnLockFiveOnOff.gameObject.SetActive(false);
        _imgLockFiveOffOn.gameObject.SetActive(false);

        // Applies the saved value through the click handlers, so the flag, option.CardLock and the
        // visuals all start in step.
        initialButton();

        // The handlers called by initialButton play the switch sound, so stopping it here keeps
        // opening the popup silent.
        USnd.AudioManager.StopLabel(SoundManager.SE_SWITCH);
    }
    void initialButton()
    {
        _rareFiveLock = Ws.LocalSaveData.LoadRareFiveLock();//カードのレアをロックしよう

        if (_rareFiveLock == true)//カードのレアをロックしよう//オン
        {
            this.onClickLockFiveOnOff();
        }
        else//カードのレアをロックしよう//オフ
        {
            this.onClickLockFiveOffOff();
        }
    }

    public void onClickOk()
    {
        //決定ボタン一回だけ反応させる
        USnd.AudioManager.Play(SoundManager.SE_OK);
        // If the choice matches the saved value, the popup only closes and no request is sent.
        if (LocalSaveData.LoadRareFiveLock() != _rareFiveLock)
        {
            StartCoroutine(gameSettingChange());
        }
        else
        {
            _imgPopUpParent.gameObject.SetActive(false);
        }
    }
        
    public IEnumerator gameSettingChange()
    {
        // Copies every other option from the current user data, so the request changes only
        // CardLock, which the toggles have already set.
        var optionInfo = Work.User.Option;
        option.PushBp = optionInfo.PushBp;
        option.PushGp = optionInfo.PushGp;
        option.PushMatch = optionInfo.PushMatch;
        option.PushTm = optionInfo.PushTm;
        option.PushEvent = optionInfo.PushEvent;
        option.PushLeague = optionInfo.PushLeague;
        option.PushOther = optionInfo.PushOther;
        option.PushTimeEnabled = optionInfo.PushTimeEnabled;
        option.PushTimeStart = optionInfo.PushTimeStart;
        option.PushTimeEnd = optionInfo.PushTimeEnd;

        option.SoundBgmVolume = optionInfo.SoundBgmVolume;
        option.SoundBgmMute = optionInfo.SoundBgmMute;
        option.SoundSystemVolume = optionInfo.SoundSystemVolume;
        option.SoundSystemMute = optionInfo.SoundSystemMute;
        option.SoundStadiumVolume = optionInfo.SoundStadiumVolume;
        option.SoundStadiumMute = optionInfo.SoundStadiumMute;
        option.SoundVoiceVolume = optionInfo.SoundVoiceVolume;
        option.SoundVoiceMute = optionInfo.SoundVoiceMute;

        option.LanguageText = System.Convert.ToInt32(optionInfo.LanguageText);
        option.LanguageVoiceId = optionInfo.LanguageVoiceId;
        
        option.GraphicCard = System.Convert.ToInt32(optionInfo.GraphicCard);
        option.GraphicMatch = System.Convert.ToInt32(optionInfo.GraphicMatch);

		// The local save and the closing of the popup happen only after the request coroutine
		// finishes.
		yield return  WebApiManager.Request<SetOption>(option, true, true);
        LocalSaveData.SaveRareFiveLock(_rareFiveLock);//カードのレアをロックしよう
        _imgPopUpParent.gameObject.SetActive(false);
        yield break;
    }
    public void onClickCancel()
    {
        USnd.AudioManager.Play(SoundManager.SE_CANCEL);
        // Reloading the saved value also resets option.CardLock and the toggle visuals to match
        // it.
        initialButton();//以前の設定を読み込む
        // Silences the switch sound that initialButton's handler has just played.
        USnd.AudioManager.StopLabel(SoundManager.SE_SWITCH);//SeのPlayer再生をストップする
        _imgPopUpParent.gameObject.SetActive(false);
    }

    //カード5レアロック
    public void onClickLockFiveOnOff()
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);

        _rareFiveLock = true;

        // A selected state is shown as a plain image and an unselected state as a pressable
        // button, so the two pairs are always opposite.
        _btnLockFiveOnOff.gameObject.SetActive(false);
        _imgLockFiveOnOn.gameObject.SetActive(true);
        _btnLockFiveOffOff.gameObject.SetActive(true);
        _imgLockFiveOffOn.gameObject.SetActive(false);
        option.CardLock = true;
    }
    public void onClickLockFiveOffOff()
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);

        _rareFiveLock = false;

        _btnLockFiveOnOff.gameObject.SetActive(true);
        _imgLockFiveOnOn.gameObject.SetActive(false);
        _btnLockFiveOffOff.gameObject.SetActive(false);
        _imgLockFiveOffOn.gameObject.SetActive(true);
        option.CardLock = false;
    }

    /// <summary>
    /// The back key behaves exactly like Cancel.
    /// </summary>
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        this.onClickCancel();
    }
}
