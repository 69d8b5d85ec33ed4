/*
 * Runs a popup where the user picks a display-text language and a voice announcer, staging both in
 * a pending SetOption until OK or cancel. init must run first: it reads the saved text language
 * and the user's voice id into that option and fills the labels, and later handlers depend on the
 * language map it builds. onClickText or onClickVoice opens a selection sub-popup whose entries
 * loopItem creates; each entry's button maps its label back to an id in the pending option and
 * refreshes the highlight. On OK, a voice-only change is sent straight away and the popup closes,
 * while a text-language change shows a dialog, sends the request, saves the language locally and
 * resets to the "Initial" scene. Cancel and the back key restore the labels and pending values
 * from stored data, except that the back key is ignored while the sub-popup or the confirmation
 * dialog is showing.
 */
using static CSDEF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using Ws.Net.User;
using USnd;

/// <summary>
/// 言語設定ダイアログ
/// </summary>
public class OptionLanguageBaseObj : PopupBase, IBackKeyMessage
{
    // Loop Games Top
    public GameObject _objLoopTop;

    // Loop Games Top
    public GameObject _objLoopTopVoice;

    // Loop Items
    public GameObject _objLoopItem;

    public GameObject _objLoopItemVoice;

    private UnityEngine.UI.Text _txtSelectLanguage;

    private UnityEngine.UI.Image _imgPopUpParent;

    public UnityEngine.UI.Image _imgPopUpNormalSetting;

    public UnityEngine.UI.Image _imgBg;

    public UnityEngine.UI.Image _imgBgVoice;

    public UnityEngine.UI.Text _txtTitle;

    public UnityEngine.UI.Text _txtOk;

    public UnityEngine.UI.Text _txtCancel;

    public UnityEngine.UI.Text _txtLanguageText;

    public UnityEngine.UI.Text _txtText;

    public UnityEngine.UI.Text _txtLanguageVoice;

    public UnityEngine.UI.Text _txtVoice;

    public UnityEngine.UI.Text _txtPopupTitle;

    /// <summary>
    /// Tells loopItemSelected which list to highlight: KBN_TEXT (1) for text languages, KBN_VOICE
    /// (2) for voice announcers.
    /// </summary>
    private int _kbnSelect = 1;

    private const int KBN_TEXT = 1;
    private const int KBN_VOICE = 2;

    /// <summary>
    /// Keys that pair a localized string in _textIdList with its label in _textListAll, which Start
    /// matches by key.
    /// </summary>
    private const string TEXT_ID_0001 = "TXT_TEMP_0001";
    private const string TEXT_ID_0002 = "TXT_TEMP_0002";
    private const string TEXT_ID_0003 = "TXT_TEMP_0003";
    private const string TEXT_ID_0004 = "TXT_TEMP_0004";
    private const string TEXT_ID_0005 = "TXT_TEMP_0005";
    private const string TEXT_ID_0006 = "TXT_TEMP_0006";
    private const string TEXT_ID_0007 = "TXT_TEMP_0007";
    private const string TEXT_ID_0008 = "TXT_TEMP_0008";
    /// <summary>
    /// Set to LanguagePopUp while the selection sub-popup or the restart dialog is up, so the back
    /// key plays an error sound instead of cancelling.
    /// </summary>
    private Page _page = Page.None;

    private enum Page
    {
        None,
        LanguagePopUp,
    }

    private Dictionary<string, string> _textIdList;

    private Dictionary<string, Text> _textListAll;

    /// <summary>
    /// Supported text languages mapped to their localized names, built in init; selection is
    /// matched by name, so the names must be distinct.
    /// </summary>
    private Dictionary<OPTION.LANGUAGE, string> _languageList;

    /// <summary>
    /// Pending settings edited by the handlers; it is compared against stored values on OK and is
    /// also the payload passed to WebApiManager.Request.
    /// </summary>
    private SetOption option = new SetOption();

    private int DefaultAnnouncerId { get { return GetDefaultAnnouncerId(); } set { } }

    void Start()
    {
        _textIdList = new Dictionary<string, string>
        {
            {TEXT_ID_0001,TextResources.GetText("TXT_OP__00004", false)},//言語
            {TEXT_ID_0002,TextResources.GetText("TXT_OP__00028", false)},//はい
            {TEXT_ID_0003,TextResources.GetText("TXT_OP__00027", false)},//いいえ
            {TEXT_ID_0004,TextResources.GetText("TXT_OP__00020", false)},//文字
            {TEXT_ID_0005,TextResources.GetText("TXT_OP__00021", false)},//音声
            {TEXT_ID_0006,TextResources.GetText("TXT_OP__00045", false)},//言語/Language
        };
        _textListAll = new Dictionary<string, Text>
        {
            {TEXT_ID_0001,_txtTitle},
            {TEXT_ID_0002,_txtOk},
            {TEXT_ID_0003,_txtCancel},
            {TEXT_ID_0004, _txtText},
            {TEXT_ID_0005, _txtVoice},
            {TEXT_ID_0006, _txtPopupTitle},
        };

        string language = null;

        // Looks up each label by the same key, so every key in _textIdList must also exist in
        // _textListAll or the indexer throws KeyNotFoundException.
        foreach (KeyValuePair<string, string> item in _textIdList)
        {
            if (language == null)
            {
                _textListAll[item.Key].text = item.Value;
            }
            else
            {
                _textListAll[item.Key].text = language;
            }
        }

    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init(UnityEngine.UI.Image parent)
    {
        _imgPopUpParent = parent;

        // The text language comes from local save data, while the voice id comes from the user's
        // option data.
        var optionInfo = WorkData.Work.User.Option;

        // 言語
        option.LanguageText = (int)LocalSaveData.LoadLanguage();
        option.LanguageVoiceId = optionInfo.LanguageVoiceId;

        _languageList = new Dictionary<OPTION.LANGUAGE, string> {
            { OPTION.LANGUAGE.JPN, TextResources.GetText("TXT_OP__00022", false) },//日本語
            { OPTION.LANGUAGE.ENG, TextResources.GetText("TXT_OP__00023", false) },//English
            { OPTION.LANGUAGE.KOR, TextResources.GetText("TXT_OP__00026", false) },//한글
            { OPTION.LANGUAGE.CHT, TextResources.GetText("TXT_OP__00024", false) },//繁体中文
        };

        // A saved language that is missing from the map, such as CHS, falls back to showing the
        // English name.
        if (_languageList.ContainsKey(LocalSaveData.LoadLanguage()))
        {
            _txtLanguageText.text = _languageList[LocalSaveData.LoadLanguage()];
        }
        else
        {
            _txtLanguageText.text = _languageList[OPTION.LANGUAGE.ENG];
        }

        // When the stored voice id is 0, this call also writes the default announcer id into
        // option.LanguageVoiceId.
        _txtLanguageVoice.text = onSelectedLanguageVoice(optionInfo.LanguageVoiceId);

    }

    /// <summary>
    /// OKボタン押下時
    /// </summary>
    public void onClickOk()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

        var optionInfo = WorkData.Work.User.Option;

        // Compares against the locally saved language, not the user's option data; if neither
        // value changed, the popup simply closes without a request.
        var oldLanguageText = (int)LocalSaveData.LoadLanguage();

        if (oldLanguageText != option.LanguageText || optionInfo.LanguageVoiceId != option.LanguageVoiceId)
        {
            StartCoroutine(languageChange());
        }
        else
        {
            _imgPopUpParent.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 言語変更
    /// </summary>
    public IEnumerator languageChange()
    {
        var optionInfo = WorkData.Work.User.Option;
        //文言のみ通ることはダメだから
        bool isOnlyVoice = false;
        Debug.Log("(int)LocalSaveData.LoadLanguage ()" + (int)LocalSaveData.LoadLanguage());
        // Only a voice change with the text language unchanged takes the quick route; any text
        // change goes through the restart dialog, even when the voice changed too.
        if (optionInfo.LanguageVoiceId != option.LanguageVoiceId && (int)LocalSaveData.LoadLanguage() == option.LanguageText)
        {
            isOnlyVoice = true;
        }
        Debug.Log("option.LanguageVoiceId>>>" + option.LanguageVoiceId);
        Debug.Log("optionInfo.LanguageVoiceId>>>" + optionInfo.LanguageVoiceId);

        // プッシュ通知
        option.PushBp = optionInfo.PushBp;
        // Copies the user's current push, sound, graphic and card-lock settings into the pending
        // option, so the request carries them along with the new language values.
        option.PushGp = optionInfo.PushGp;
        option.PushMatch = optionInfo.PushMatch;
        option.PushTm = optionInfo.PushTm;
        option.PushEvent = optionInfo.PushEvent;
        option.PushLeague = optionInfo.PushLeague;
        option.PushOther = optionInfo.PushOther;
        option.PushTimeEnabled = optionInfo.PushTimeEnabled;
        option.PushTimeStart = optionInfo.PushTimeStart;
        option.PushTimeEnd = optionInfo.PushTimeEnd;

        // サウンド
        option.SoundBgmVolume = optionInfo.SoundBgmVolume;
        option.SoundBgmMute = optionInfo.SoundBgmMute;
        option.SoundSystemVolume = optionInfo.SoundSystemVolume;
        option.SoundSystemMute = optionInfo.SoundSystemMute;
        option.SoundStadiumVolume = optionInfo.SoundStadiumVolume;
        option.SoundStadiumMute = optionInfo.SoundStadiumMute;
        option.SoundVoiceVolume = optionInfo.SoundVoiceVolume;
        option.SoundVoiceMute = optionInfo.SoundVoiceMute;

        // グラフィック
        option.GraphicCard = Convert.ToInt32(optionInfo.GraphicCard);
        option.GraphicMatch = Convert.ToInt32(optionInfo.GraphicMatch);

        // カード情報ロック
        option.CardLock = optionInfo.CardLock;

        if (!isOnlyVoice)
        {
            // Starts a separate coroutine and ends this one at once; the popup stays open until
            // the scene reset.
            StartCoroutine(showOkDialogAndTurnToTitle());
        }
        else
        {
            // Waits for the request to finish before hiding the popup.
            yield return WebApiManager.Request(option);
            _imgPopUpParent.gameObject.SetActive(false);
        }
    }

    private IEnumerator showOkDialogAndTurnToTitle()
    {
        string title = TextResources.GetText("TXT_OP__00053", false);
        string message = TextResources.GetText("TXT_OP__00054", false);
        // Blocks the back key while the dialog is open, because the scene reset follows.
        _page = Page.LanguagePopUp;
        DialogManager.Instance.ShowDialog(message, DialogManager.TemplateType.OkOnly, title);

        // ダイアログが出されるのを待つ
        yield return new WaitWhile(() => DialogManager.Instance.IsActive());

        // リクエスト
        yield return WebApiManager.Request(option);

        // 新言語に保存
        LocalSaveData.SaveLanguage(WorkData.Work.User.Option.LanguageText);

        // Game object ( Tutorial ) にいたまま、言語を変更する。
        SceneManager.Instance.RequestScene(SceneManager.Action.Reset, "Initial");
    }

    /// <summary>
    /// 言語画面説明OKボタン押下時
    /// </summary>
    public void onClickPopupOk()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        _page = Page.None;
        // Only the selection sub-popup is hidden; the main language popup stays open.
        _imgPopUpNormalSetting.gameObject.SetActive(false);
    }

    /// <summary>
    /// キャンセルボタン押下時
    /// </summary>
    public void onClickCancel()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);

        var optionInfo = WorkData.Work.User.Option;

        // リセット
        if (_languageList.ContainsKey(LocalSaveData.LoadLanguage()))
        {
            _txtLanguageText.text = _languageList[LocalSaveData.LoadLanguage()];
        }
        else
        {
            _txtLanguageText.text = _languageList[OPTION.LANGUAGE.ENG];
        }
        _txtLanguageVoice.text = onSelectedLanguageVoice(optionInfo.LanguageVoiceId);
        // Restores the text language from the user's option data, whereas init read it from local
        // save data.
        option.LanguageText = Convert.ToInt32(optionInfo.LanguageText);
        option.LanguageVoiceId = optionInfo.LanguageVoiceId;

        _imgPopUpParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 言語ボタン押下時
    /// </summary>
    public void onClickText()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        _page = Page.LanguagePopUp;
        _kbnSelect = 1;
        // Later picks write into this label, and loopItemSelected highlights the entry whose text
        // equals it.
        _txtSelectLanguage = _txtLanguageText;

        loopItemSelected();

        _imgPopUpNormalSetting.gameObject.SetActive(true);
        _imgBg.gameObject.SetActive(true);
        _imgBgVoice.gameObject.SetActive(false);
    }

    /// <summary>
    /// 音声ボタン押下時
    /// </summary>
    public void onClickVoice()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        _page = Page.LanguagePopUp;
        _kbnSelect = 2;
        // Later picks write into the voice label, and the highlight is matched against the voice
        // list.
        _txtSelectLanguage = _txtLanguageVoice;

        loopItemSelected();

        _imgPopUpNormalSetting.gameObject.SetActive(true);
        _imgBg.gameObject.SetActive(false);
        _imgBgVoice.gameObject.SetActive(true);
    }

    /// <summary>
    /// 選択言語文字ボタンを押した場合
    /// </summary>
    /// <param name="language">language.</param>
    public void onClickSelectLanguage(string language)
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
        _txtSelectLanguage.text = language;

        // Finds the enum by reverse lookup on the localized name; if nothing matches, the value
        // stays NONE and that is what is stored.
        OPTION.LANGUAGE languageKbn = OPTION.LANGUAGE.NONE;

        foreach (KeyValuePair<OPTION.LANGUAGE, string> item in _languageList)
        {
            if (item.Value == language)
            {
                languageKbn = item.Key;
                break;
            }
        }

        // For example, choosing the entry labelled with _languageList[KOR] stores
        // (int)OPTION.LANGUAGE.KOR.
        option.LanguageText = Convert.ToInt32(languageKbn);
        Debug.Log("LanguageText->>>" + option.LanguageText);
        loopItemSelected();
    }

    /// <summary>
    /// 選択音声言語ボタンを押した場合
    /// </summary>
    /// <param name="language">language.</param>
    public void onClickSelectLanguageVoice(string language)
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
        _txtSelectLanguage.text = language;

        // Matches the announcer by its localized name; if none matches, the id stays 0, which
        // onSelectedLanguageVoice treats as unset.
        uint languageKbn = 0;

        foreach (var item in MasterData.SoundVoiceAnnouncer)
        {
            if (TextResources.GetText(item.Name, false) == language)
            {
                languageKbn = (uint)item.Id;
                break;
            }
        }

        option.LanguageVoiceId = Convert.ToUInt32(languageKbn);
        Debug.Log("LanguageVoiceId->>>" + option.LanguageVoiceId);
        loopItemSelected();
    }

    /// <summary>
    /// ループ処理
    /// </summary>
    public void loopItem()
    {
        // Removes earlier entries first, so repeated calls do not pile up duplicates.
        foreach (Transform child in _objLoopTop.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (Transform child in _objLoopTopVoice.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        // Reads _languageList, so init must run before this method.
        foreach (var item in _languageList)
        {
            // 選択項目生成
            GameObject item_obj = Instantiate(_objLoopItem, _objLoopTop.transform, false) as GameObject;
            Text objText = item_obj.transform.FindChild("TextLanguage").GetComponent<Text>();
            Button btn = item_obj.GetComponent<Button>();
            objText.text = item.Value;
            // objText is declared inside the loop, so each lambda captures its own label and
            // passes that text to the handler.
            btn.onClick.AddListener(() => { onClickSelectLanguage(objText.text); });
        }

        foreach (var item in MasterData.SoundVoiceAnnouncer)
        {
            // 選択項目生成
            GameObject item_obj = Instantiate(_objLoopItemVoice, _objLoopTopVoice.transform, false) as GameObject;
            Text objText = item_obj.transform.FindChild("TextLanguage").GetComponent<Text>();
            Button btn = item_obj.GetComponent<Button>();
            objText.text = TextResources.GetText(item.Name, false);
            // Voice entries show the localized announcer name, which onClickSelectLanguageVoice
            // then maps back to the announcer id.
            btn.onClick.AddListener(() => { onClickSelectLanguageVoice(objText.text); });
        }
    }

    /// <summary>
    /// 選択項目変更処理
    /// </summary>
    private void loopItemSelected()
    {
        // Any other value of _kbnSelect leaves both lists unchanged.
        if (_kbnSelect == KBN_TEXT)
        {
            foreach (Transform child in _objLoopTop.transform)
            {
                Text childText = child.transform.FindChild("TextLanguage").GetComponent<Text>();
                // Highlights by comparing display strings; entries whose name differs from the
                // current label are un-highlighted.
                if (childText.text == _txtSelectLanguage.text)
                {
                    child.transform.FindChild("ImageLanguage").gameObject.SetActive(true);
                }
                else
                {
                    child.transform.FindChild("ImageLanguage").gameObject.SetActive(false);
                }
            }
        }
        else if (_kbnSelect == KBN_VOICE)
        {
            foreach (Transform child in _objLoopTopVoice.transform)
            {
                Text childText = child.transform.FindChild("TextLanguage").GetComponent<Text>();
                if (childText.text == _txtSelectLanguage.text)
                {
                    child.transform.FindChild("ImageLanguage").gameObject.SetActive(true);
                }
                else
                {
                    child.transform.FindChild("ImageLanguage").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 選択言語音声を返却するメソッド
    /// </summary>
    /// <returns>The set language voice.</returns>
    /// <param name="announcerId">Announcer id.</param>
    private string onSelectedLanguageVoice(uint announcerId)
    {
        var selectName = string.Empty;

        // Returns an empty string when no announcer matches.
        foreach (var item in MasterData.SoundVoiceAnnouncer)
        {
            // An id of 0 stands for unset: it resolves to DefaultAnnouncerId, which runs
            // GetDefaultAnnouncerId on every access, and the resolved id is written into the
            // pending option.
            if (announcerId == 0 && item.Id == DefaultAnnouncerId)
            {
                selectName = TextResources.GetText(item.Name, false);
                option.LanguageVoiceId = (uint)DefaultAnnouncerId;
                break;
            }
            else if (item.Id == announcerId)
            {
                selectName = TextResources.GetText(item.Name, false);
                break;
            }
        }
        return selectName;
    }


    /// <summary>日本語:1 英語:2 繁体中文:3 簡体中文:4 韓国語:5</summary>
    public static int GetDefaultAnnouncerId()
    {
        // Starts at 2 and keeps it for any language the switch does not list.
        var voiceId = 2;
        var optionWork = WorkData.Work.User.Option;
        // Uses the user's stored voice id only when option data exists and the id is a key in the
        // announcer master.
        if (optionWork.Exists() && MasterData.SoundVoiceAnnouncer.GetKeys().Contains((int)optionWork.LanguageVoiceId))
        {
            voiceId = (int)optionWork.LanguageVoiceId;
        }
        else
        {
            // Otherwise maps the saved text language to an id; for example, with no option data
            // and KOR saved, this returns 5.
            switch (LocalSaveData.LoadLanguage())
            {
                case OPTION.LANGUAGE.JPN:
                    voiceId = 1;
                    break;
                case OPTION.LANGUAGE.ENG:
                    voiceId = 2;
                    break;
                case OPTION.LANGUAGE.CHT:
                    voiceId = 3;
                    break;
                case OPTION.LANGUAGE.CHS:
                    voiceId = 4;
                    break;
                case OPTION.LANGUAGE.KOR:
                    voiceId = 5;
                    break;
                default:
                    break;
            }
        }

        return voiceId;
    }

    void IBackKeyMessage.OnBackKeyRecieved()
    {
        // While the sub-popup or the dialog is up, the key only plays a sound and returns.
        switch (_page)
        {
            case Page.LanguagePopUp:
                USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
                return;

            default:
                break;
        }

        // Otherwise it acts like the cancel button: pending edits are reset and the popup closes.
        onClickCancel();
    }
}
