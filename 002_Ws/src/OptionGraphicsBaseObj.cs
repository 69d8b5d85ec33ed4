/*
 * Shows a popup that chooses a NORMAL or LOW graphics level separately for the match view and the
 * card view. Start fills the labels by pairing two dictionaries through shared keys. init sets
 * both toggles from local save data. The click handlers keep the two fields, option.GraphicMatch
 * and option.GraphicCard, and the button/image visibility in step. OK closes the popup at once if
 * nothing changed. Otherwise graphicChange copies the other user options into option, refreshes
 * the card cache when the card level changed, sends a SetOption request and then saves both levels
 * locally. Cancel restores the saved levels.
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

public class OptionGraphicsBaseObj : PopupBase ,Ws.IBackKeyMessage{

    #region //カードグラフィック
    /// <summary>
    /// These keys serve only to join _textIdList to _textListAll. Normal and low each have one key
    /// for their button state and one for their image state.
    /// </summary>
    private const string TEXT_ID_0001 = "TXT_TEMP_0001";//グラフィックスをカスタマイズしよう
    private const string TEXT_ID_0002 = "TXT_TEMP_0002";//OK
    private const string TEXT_ID_0003 = "TXT_TEMP_0003";//キャンセル
    private const string TEXT_ID_0004 = "TXT_TEMP_0004";//標準
    private const string TEXT_ID_0005 = "TXT_TEMP_0005";//標準
    private const string TEXT_ID_0006 = "TXT_TEMP_0006";//簡易 
    private const string TEXT_ID_0007 = "TXT_TEMP_0007";//簡易
    private const string TEXT_ID_0008 = "TXT_TEMP_0008";//マッチビュー
    private const string TEXT_ID_0009 = "TXT_TEMP_0009";//標準
    private const string TEXT_ID_0010= "TXT_TEMP_0010";//標準
    private const string TEXT_ID_0011 = "TXT_TEMP_0011";//簡易
    private const string TEXT_ID_0012 = "TXT_TEMP_0012";//簡易
    private const string TEXT_ID_0013 = "TXT_TEMP_0013";//カードビュー
    #endregion

    /// <summary>
    /// The selection being edited. It is compared with local save data when OK is pressed.
    /// </summary>
    private CSDEF.OPTION.GRAPHIC _matchGraphic;          //マッチビュー
    private CSDEF.OPTION.GRAPHIC _cardGraphic;           //カードビュー
    Image _imgPopUpParent;

	/// <summary>
	/// Reused across OK presses. The graphics handlers set GraphicMatch and GraphicCard, and
	/// graphicChange copies in the remaining fields.
	/// </summary>
	SetOption option = new SetOption();
    
    public Button _btnMatchViewNormalOff;
    public Image _imgMatchViewNormalOn;

    public Button _btnMatchViewLowOff;
    public Image _imgMatchViewLowOn;

    public Button _btnCardViewNormalOff;
    public Image _imgCardViewNormalOn;

    public Button _btnCardViewLowOff;
    public Image _imgCardViewLowOn;

    public Text _txtTitle;               //グラフィックカスタマイズ

    public Text _txtOk;                  //Ok

    public Text _txtCancel;              //キャンセル

    public Text _txtMatchViewNormalOff;      //標準

    public Text _txtMatchViewNormalOn;       //標準
    
    public Text _txtMatchViewLowOff;         //簡易

    public Text _txtMatchViewLowOn;          //簡易

    public Text _txtMatchView;           //マッチビュー

    public Text _txtCardViewNormalOff;       //標準

    public Text _txtCardViewNormalOn;        //標準
    
    public Text _txtCardViewLowOff;          //簡易

    public Text _txtCardViewLowOn;           //簡易

    public Text _txtCardView;            //カードビュー

    Dictionary<string, string> _textIdList;
    Dictionary<string, Text> _textListAll;

    void Start()
    {
        // Both dictionaries must share the same keys, or the lookup in the loop below throws a
        // KeyNotFoundException.
        _textIdList = new Dictionary<string, string>()
        {
            { TEXT_ID_0001,TextResources.GetText("TXT_OP__00005")}, 
            {TEXT_ID_0002,TextResources.GetText("TXT_OP__00028")},
            {TEXT_ID_0003,TextResources.GetText("TXT_OP__00027")},
            {TEXT_ID_0004,TextResources.GetText("TXT_OP__00030")},
            {TEXT_ID_0005,TextResources.GetText("TXT_OP__00030")},
            {TEXT_ID_0006,TextResources.GetText("TXT_OP__00029")},
            {TEXT_ID_0007,TextResources.GetText("TXT_OP__00029")},
            {TEXT_ID_0008,TextResources.GetText("TXT_OP__00031")},
            {TEXT_ID_0009,TextResources.GetText("TXT_OP__00030")},
            {TEXT_ID_0010,TextResources.GetText("TXT_OP__00030")},
            {TEXT_ID_0011,TextResources.GetText("TXT_OP__00029")},
            {TEXT_ID_0012,TextResources.GetText("TXT_OP__00029")},
            {TEXT_ID_0013,TextResources.GetText("TXT_OP__00033")}
        };

        _textListAll = new Dictionary<string, Text>()
        {
            { TEXT_ID_0001,_txtTitle}, 
            {TEXT_ID_0002,_txtOk},
            {TEXT_ID_0003,_txtCancel},
            {TEXT_ID_0004,_txtMatchViewNormalOff},
            {TEXT_ID_0005,_txtMatchViewNormalOn},
            {TEXT_ID_0006,_txtMatchViewLowOff},
            {TEXT_ID_0007,_txtMatchViewLowOn},
            {TEXT_ID_0008,_txtMatchView},
            {TEXT_ID_0009,_txtCardViewNormalOff},
            {TEXT_ID_0010,_txtCardViewNormalOn},
            {TEXT_ID_0011,_txtCardViewLowOff},
            {TEXT_ID_0012,_txtCardViewLowOn},
            {TEXT_ID_0013,_txtCardView}
        };

        string temp = null;
        // Writes each localized text to the Text registered under the same key.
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

        _btnMatchViewNormalOff.gameObject.SetActive(false);
        _imgMatchViewLowOn.gameObject.SetActive(false);
        _btnCardViewNormalOff.gameObject.SetActive(false);
        _imgCardViewLowOn.gameObject.SetActive(false);
        // Applies both saved levels through the click handlers, so the fields, option and visuals
        // agree from the start.
        initialButton();

        /*
         * SePlayer再生をストップする
         */
        USnd.AudioManager.StopLabel(SoundManager.SE_SWITCH);
    }

    void initialButton()
    {
        _matchGraphic = LocalSaveData.LoadMatchGraphic();//マッチビュー

        // Only NORMAL selects the normal toggle. Any other saved value is treated as LOW.
        if (_matchGraphic == CSDEF.OPTION.GRAPHIC.NORMAL)//マッチビュー//標準
        {
            this.onClickMatchViewNormalOff();
        }
        else//マッチビュー//簡易、
        {
            this.onClickMatchViewLowOff();
        }

        _cardGraphic = LocalSaveData.LoadCardGraphic();//カードビュー

        if (_cardGraphic == CSDEF.OPTION.GRAPHIC.NORMAL)//カードビュー//標準
        {
            this.onClickCardViewNormalOff();
        }
        else//カードビュー//簡易、
        {
            this.onClickCardViewLowOff();
        }
    }

    public void onClickOk()
    {
        //決定ボタン一回だけ反応させる
        USnd.AudioManager.Play(SoundManager.SE_OK);
        // A request is sent if either level differs from its saved value. If both match, the popup
        // just closes.
        if (LocalSaveData.LoadMatchGraphic() != _matchGraphic || LocalSaveData.LoadCardGraphic() != _cardGraphic)
        {
            StartCoroutine(graphicChange());
        }
        else
        {
            this._imgPopUpParent.gameObject.SetActive(false);
        }
    }

    public IEnumerator graphicChange()
    {
      // Copies every non-graphics option from the current user data, so only the two graphics
      // values change in the request.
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

        // CardLock comes from the user data and not from this popup, so the card-lock setting is
        // sent back unchanged.
        option.CardLock = optionInfo.CardLock;

        // This comparison has to run before SaveCardGraphic below. After saving, the two values
        // would always match and the cache would never be refreshed.
        if (LocalSaveData.LoadCardGraphic() != _cardGraphic)
        {
            // The card cache is cleared and then refreshed, so cards are rebuilt for the new
            // card-view level.
            SingletonMonoBehaviour<CardManager>.Instance.CleanAllCardCache();
            SingletonMonoBehaviour<CardManager>.Instance.RefreshCardCache();
        }
			        
		yield return  WebApiManager.Request<SetOption>(option, true, true);
        // Both levels are saved locally only after the request coroutine has finished.
        LocalSaveData.SaveMatchGraphic(_matchGraphic);
        LocalSaveData.SaveCardGraphic(_cardGraphic);
        this._imgPopUpParent.gameObject.SetActive(false);
        yield break;
    }

    public void onClickCancel()
    {
        USnd.AudioManager.Play(SoundManager.SE_CANCEL);
        // Restores both saved levels, which also resets option.GraphicMatch, option.GraphicCard
        // and the visuals.
        initialButton();//以前の設定を読み込む
        /*
         * SePlayer再生をストップする
         */
        USnd.AudioManager.StopLabel(SoundManager.SE_SWITCH);
        this._imgPopUpParent.gameObject.SetActive(false);
    }

    //マッチビュー標準
    public void onClickMatchViewNormalOff()
    {
        // Each handler plays the switch sound, stores its level and shows the chosen state as an
        // image with the other state as a button.
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);

        _matchGraphic = CSDEF.OPTION.GRAPHIC.NORMAL;

        _btnMatchViewNormalOff.gameObject.SetActive(false);
        _imgMatchViewNormalOn.gameObject.SetActive(true);
        _btnMatchViewLowOff.gameObject.SetActive(true);
        _imgMatchViewLowOn.gameObject.SetActive(false);

        // Convert.ToInt32 turns the enum into its underlying integer for the request field.
        option.GraphicMatch = System.Convert.ToInt32(_matchGraphic);
    }
    //マッチビュー簡易
    public void onClickMatchViewLowOff()
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);

        _matchGraphic = CSDEF.OPTION.GRAPHIC.LOW;

        _btnMatchViewNormalOff.gameObject.SetActive(true);
        _imgMatchViewNormalOn.gameObject.SetActive(false);
        _btnMatchViewLowOff.gameObject.SetActive(false);
        _imgMatchViewLowOn.gameObject.SetActive(true);

        // Same as the normal handler, but stores LOW and swaps which match-view state is the image
        // and which is the button.
        option.GraphicMatch = System.Convert.ToInt32(_matchGraphic);
    }
    //カードビュー標準
    public void onClickCardViewNormalOff()
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);

        _cardGraphic = CSDEF.OPTION.GRAPHIC.NORMAL;

        _btnCardViewNormalOff.gameObject.SetActive(false);
        _imgCardViewNormalOn.gameObject.SetActive(true);
        _btnCardViewLowOff.gameObject.SetActive(true);
        _imgCardViewLowOn.gameObject.SetActive(false);

        // The card-view handlers mirror the match-view ones and write GraphicCard instead.
        option.GraphicCard = System.Convert.ToInt32(_cardGraphic);
    }
    //カードビュー簡易
    public void onClickCardViewLowOff()
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);

        _cardGraphic = CSDEF.OPTION.GRAPHIC.LOW;

        _btnCardViewNormalOff.gameObject.SetActive(true);
        _imgCardViewNormalOn.gameObject.SetActive(false);
        _btnCardViewLowOff.gameObject.SetActive(false);
        _imgCardViewLowOn.gameObject.SetActive(true);

       option.GraphicCard = System.Convert.ToInt32(_cardGraphic);

    }

    /// <summary>
    /// The back key behaves exactly like Cancel.
    /// </summary>
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        this.onClickCancel();
    }
}
