/*
 * Drives the option home menu: Start fills seven Text labels with localized strings, and each
 * setting button plays the OK sound and then either opens one settings popup or requests the
 * download scene. OptionHomeController calls init with the popup object, which gives the handlers
 * the popup images to activate. A single busy flag lets only one popup or download run at a time.
 * The coroutine that opened it clears the flag once the popup's GameObject is inactive again or
 * the download flag has been cleared. The back key and the back button both return to the menu.
 */
using System.Collections;
using UnityEngine;
using Ws;
using USnd;

/// <summary>
/// Implements IBackKeyMessage so that the hardware back key takes the same path as the on-screen
/// back button.
/// </summary>
public class OptionHomeBaseObj : PopupBase, IBackKeyMessage
{
    // ポップアップ
    private UnityEngine.UI.Image _imgPopUpPushSetting;
    /// <summary>
    /// These stay null until init copies them from the popup object, and every click handler
    /// dereferences one of them.
    /// </summary>
    private UnityEngine.UI.Image _imgPopUpSoundSetting;
    private UnityEngine.UI.Image _imgPopUpLanguageSetting;
    private UnityEngine.UI.Image _imgPopUpGraphicSetting;
    private UnityEngine.UI.Image _imgPopUpGameSetting;
    private UnityEngine.UI.Image _imgPopUpNormalSetting;

    // 文字列
    public UnityEngine.UI.Text _txtTitle;
    /// <summary>
    /// Public fields, so they are expected to be set on the prefab; Start looks each one up by text
    /// ID and writes to it, so an unset one fails at that point.
    /// </summary>
    public UnityEngine.UI.Text _txtPushSetting;
    public UnityEngine.UI.Text _txtSoundSetting;
    public UnityEngine.UI.Text _txtLanguageSetting;
    public UnityEngine.UI.Text _txtGraphicSetting;
    public UnityEngine.UI.Text _txtGameSetting;
    public UnityEngine.UI.Text _txtDataDownloadSetting;

    // 重複アクセス防止フラグ
    private bool _isCommonBusy;

    // テキスト固定ID
    private const string TEXT_ID_0001 = "TXT_TEMP_0001";
    /// <summary>
    /// Used only as keys that pair each loaded string with its Text component in Start.
    /// </summary>
    private const string TEXT_ID_0002 = "TXT_TEMP_0002";
    private const string TEXT_ID_0003 = "TXT_TEMP_0003";
    private const string TEXT_ID_0004 = "TXT_TEMP_0004";
    private const string TEXT_ID_0005 = "TXT_TEMP_0005";
    private const string TEXT_ID_0006 = "TXT_TEMP_0006";
    private const string TEXT_ID_0007 = "TXT_TEMP_0007";

    // 対応するテキストリスト
    private System.Collections.Generic.Dictionary<string, string> _textIdList;
    /// <summary>
    /// Uses the same keys as _textIdList; Start indexes this dictionary with every key from that
    /// one, so a key missing here throws.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, UnityEngine.UI.Text> _textListAll;

    // ダウンロード画面がAddSceneされているか
    bool _isDownloadSceneAdded = true;

    // ***********************
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        // Returns to the menu without checking _isCommonBusy.
        onClickBackToMenu();
    }

    // Use this for initialization
    void Start()
    {
        // **************** 製品向けのテキストに更新する
        // 読み込んだデータセットを自分で用意した固定テキストと置き換える
        _textIdList =
            new System.Collections.Generic.Dictionary<string, string>
            {
                 { TEXT_ID_0001, TextResources.GetText("TXT_OP__00001", false) },
                 { TEXT_ID_0002, TextResources.GetText("TXT_OP__00002", false) },
                 { TEXT_ID_0003, TextResources.GetText("TXT_OP__00003", false) },
                 { TEXT_ID_0004, TextResources.GetText("TXT_OP__00004", false) },
                 { TEXT_ID_0005, TextResources.GetText("TXT_OP__00005", false) },
                 { TEXT_ID_0006, TextResources.GetText("TXT_OP__00006", false) },
                 { TEXT_ID_0007, TextResources.GetText("TXT_OP__00007", false) }
            };
        // For example, the string loaded for TXT_OP__00003 is stored under TXT_TEMP_0003 and ends
        // up in _txtSoundSetting.
        _textListAll =
            new System.Collections.Generic.Dictionary<string, UnityEngine.UI.Text>
            {
                { TEXT_ID_0001, _txtTitle },
                { TEXT_ID_0002, _txtPushSetting },
                { TEXT_ID_0003, _txtSoundSetting },
                { TEXT_ID_0004, _txtLanguageSetting },
                { TEXT_ID_0005, _txtGraphicSetting },
                { TEXT_ID_0006, _txtGameSetting },
                { TEXT_ID_0007, _txtDataDownloadSetting }
            };

        string jaFontAssetReference = null;

        // ディクショナリーをループして、固定テキストと置き換え作業する
        foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in _textIdList)
        {
            // jaFontAssetReference is set to null above and is not assigned inside the loop, so
            // each Text receives the string loaded for its ID.
            if (jaFontAssetReference == null)
            {
                _textListAll[kvp.Key].text = kvp.Value;
            }
            else
            {
                _textListAll[kvp.Key].text = jaFontAssetReference;
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init(OptionHomePopupObj popupObj)
    {
        // Must run before any button is pressed, since PopUpOpen activates these images.
        _imgPopUpPushSetting = popupObj._imgPopUpPushSetting;
        _imgPopUpSoundSetting = popupObj._imgPopUpSoundSetting;
        _imgPopUpLanguageSetting = popupObj._imgPopUpLanguageSetting;
        _imgPopUpGraphicSetting = popupObj._imgPopUpGraphicSetting;
        _imgPopUpGameSetting = popupObj._imgPopUpGameSetting;
        _imgPopUpNormalSetting = popupObj._imgPopUpNormalSetting;
    }

    /// <summary>
    /// プッシュ通知から
    /// </summary>
    public void onClickPushSetting()
    {
        // Taps made while another popup or the download is open are ignored; PopUpOpen clears the
        // flag once the popup closes.
        if (_isCommonBusy == false)
        {
            _isCommonBusy = true;

            AudioManager.Play(SoundManager.SE_OK);

            StartCoroutine(PopUpOpen(_imgPopUpPushSetting));
        }
    }

    /// <summary>
    /// サウンドから
    /// </summary>
    public void onClickSoundSetting()
    {
        if (_isCommonBusy == false)
        {
            _isCommonBusy = true;
            
            AudioManager.Play(SoundManager.SE_OK);

            // 実況サンプルのラベルを決める
            WorkData.User.OptionWork option = WorkData.Work.User.Option;
            // A stored id of 0 is replaced with the default announcer id before the master lookup
            // below.
            int announcerId = (int)option.LanguageVoiceId;
            string sampleLabel = string.Empty;
            if (announcerId == 0)
            {
                announcerId = OptionLanguageBaseObj.GetDefaultAnnouncerId();
            }
            // The indexer lookup needs the id to exist in the announcer master data.
            MasterSoundVoiceAnnouncer announcer = MasterData.SoundVoiceAnnouncer[announcerId];
            // Builds label_announcer_Variant with the variant's first letter upper-cased; with
            // Label "x", Announcer "a" and Variant "eng" the result is "x_a_Eng". Variant must be
            // non-empty, because its first character is read.
            sampleLabel = MasterData.SoundVoice[1].Label + "_" + announcer.Announcer + "_" + announcer.Variant[0].ToString().ToUpper() + announcer.Variant.Substring(1);
            Debug.Log(sampleLabel);
            // Published through a static on OptionSoundBaseObj and set before the sound popup is
            // activated below.
            OptionSoundBaseObj.opAnnounceSampleLabel = sampleLabel;
            
            StartCoroutine(PopUpOpen(_imgPopUpSoundSetting));
        }
    }

    /// <summary>
    /// 言語から
    /// </summary>
    public void onClickLanguageSetting()
    {
        if (_isCommonBusy == false)
        {
            _isCommonBusy = true;

            AudioManager.Play(SoundManager.SE_OK);

            StartCoroutine(PopUpOpen(_imgPopUpLanguageSetting));
        }
    }

    /// <summary>
    /// 画質から
    /// </summary>
    public void onClickGraphicSetting()
    {
        if (_isCommonBusy == false)
        {
            _isCommonBusy = true;

            AudioManager.Play(SoundManager.SE_OK);

            StartCoroutine(PopUpOpen(_imgPopUpGraphicSetting));
        }
    }

    /// <summary>
    /// ゲームから
    /// </summary>
    public void onClickGameSetting()
    {
        if (_isCommonBusy == false)
        {
            _isCommonBusy = true;

            AudioManager.Play(SoundManager.SE_OK);

            StartCoroutine(PopUpOpen(_imgPopUpGameSetting));
        }
    }

    /// <summary>
    /// データダウンロードから
    /// </summary>
    public void onClickDataDownloadSetting()
    {
        if (_isCommonBusy == false)
        {
            _isCommonBusy = true;

            // Set back to true on every press, so the wait in DownloadPopUpOpen cannot end at once
            // because of a clear left over from an earlier download.
            _isDownloadSceneAdded = true;

            AudioManager.Play(SoundManager.SE_OK);

            StartCoroutine(DownloadPopUpOpen());
        }
    }

    /// <summary>
    /// ポップアップを開く
    /// </summary>
    private IEnumerator PopUpOpen(UnityEngine.UI.Image _imgPopUpSetting)
    {
        // The same coroutine serves every settings popup; only the image passed in differs.
        _imgPopUpSetting.gameObject.SetActive(true);

        // WaitWhile checks once per frame until the popup's own GameObject is deactivated;
        // activeSelf ignores the state of its parents.
        yield return new WaitWhile(() => _imgPopUpSetting.gameObject.activeSelf == true);

        _isCommonBusy = false;
    }

    /// <summary>
    /// オプションのダウンロード
    /// </summary>
    private IEnumerator DownloadPopUpOpen()
    {
        // データダウンロード
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, null, "OptionDownloading", false);

        // Ends only when SetDownloadSceneActiveInfo clears the flag; until then _isCommonBusy
        // stays true and every setting button is blocked.
        yield return new WaitWhile(() => _isDownloadSceneAdded == true);

        _isCommonBusy = false;
    }

    /// <summary>
    /// AddSceneのフラグを畳む
    /// </summary>
    private void SetDownloadSceneActiveInfo()
    {
        // Clearing this flag lets DownloadPopUpOpen finish, which re-enables the setting buttons.
        _isDownloadSceneAdded = false;
    }

    /// <summary>
    /// メニューに戻る
    /// </summary>
    public void onClickBackToMenu()
    {
        MainHomeBaseObj.IsShowMenuDefault = true; //!< メニュー表示だけ戻ってほしい
        // IsShowMenuDefault is set on the line above, so it is already in place when the Back
        // transition is requested.
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back, null, null, false);
    }
}
