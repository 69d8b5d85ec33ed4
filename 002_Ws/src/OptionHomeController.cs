/*
 * Runs the option home scene. Start marks the transition as loading, sets the background and loads
 * the sound samples; it then instantiates the home and popup prefabs from one bundle and wires the
 * popup images and option panels together before clearing the loading flag. The sample routine
 * loads the label XML once and stops the last registered sample. It then loads each announcer clip
 * and the whistle effect, registering each clip under its own label. _opBusy is shared by these
 * coroutines, so an entry made while another step runs returns at once; when the scene starts to
 * disappear, the sample bundle and its audio data are released.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using AssetBundles;
using USnd;

/// <summary>
/// 制御に関するコード
/// 実システムの動作フローにあたる
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class OptionHomeController : MonoBehaviour, ISceneInfo.BackKey
{
    // OPオプションで使用する定数
    /// <summary>
    /// 試合終了の笛
    /// </summary>
    public static readonly string OP_SOUND_STADIUM_SAMPLE = "se_m_whistle_05_end_option";

    /// <summary>
    /// _root is the parent for the home prefab and _rootPopup the parent for the popup prefab.
    /// </summary>
    [SerializeField]
    private GameObject _root;

    public GameObject _rootPopup;

    /// <summary>
    /// Cached in Awake; RequireComponent keeps the component on this object, and Start uses
    /// IsLoading to mark the scene as busy until setup ends.
    /// </summary>
    private TransitionLeader _leader;

    // 全体Prefab
    private OptionHomeBaseObj _CROptionHomeBase;
    private OptionHomePopupObj _CROptionHomePopup;

    // 各オプション毎のPrefab
    private OptionNotificationBaseObj _OptionNotificationBase;
    private OptionSoundBaseObj _OptionSoundBase;
    private OptionLanguageBaseObj _OptionLanguageBase;
    private OptionGraphicsBaseObj _OptionGraphicsBase;
    private OptionGameBaseObj _OptionGameBase;

    /// <summary>
    /// OP音声の処理状況
    /// </summary>
    private bool _opBusy = false;
    /// <summary>
    /// _opLabelSetting becomes true only after the label XML has loaded, so the XML is not loaded
    /// again while this object lives.
    /// </summary>
    private bool _opLabelSetting = false;

    private const string LOG_CATEGORY = "OpSound";

    // OP音声のロードID
    private const int OP_SOUND_LOAD_ID = 76481412;

    // オプション画面のAssetbundle
    private readonly string CR_OPTION_MAIN_BUNDLE = "ws/menu/option/option_main";
    /// <summary>
    /// Both prefabs come from CR_OPTION_MAIN_BUNDLE, which Start unloads once they have been
    /// instantiated.
    /// </summary>
    private readonly string CR_OPTION_HOME_PREFAB_ASSET = "OptionHomeBaseObj";
    private readonly string CR_OPTION_HOME_POPUP_PREFAB_ASSET = "OptionHomePopupObj";

    // オプション項目
    private readonly string CR_OPTION_SOUND_SAMPLE = "ws/menu/option/option_sound_sample";
    /// <summary>
    /// Each string is both an asset name in the sound sample bundle and the label the loaded clip
    /// is registered under.
    /// </summary>
    private readonly string OP_SOUND_ANNOUNCE_JONKABIRA_JPN = "sd_voice_001_jonkabira_Jpn";
    private readonly string OP_SOUND_ANNOUNCE_HARRYSUGIYAMA_ENG = "sd_voice_001_harrysugiyama_Eng";
    private readonly string OP_SOUND_ANNOUNCE_KEYMAN_CHT = "sd_voice_001_keyman_Cht";
    private readonly string OP_SOUND_ANNOUNCE_SAICHUURYOU_CHS = "sd_voice_001_saichuuryou_Chs";
    private readonly string OP_SOUND_ANNOUNCE_LEEHONGBOK_KOR = "sd_voice_001_leehongbok_Kor";
    private readonly string OP_SOUND_ANNOUNCE_TONYCROSBIE_JPN = "sd_voice_001_tonycrosbie_Jpn";
    private readonly string OP_SOUND_ANNOUNCE_TONYCROSBIE_ENG = "sd_voice_001_tonycrosbie_Eng";

    /// <summary>
    /// Holds the label of the last clip that loaded successfully; empty means there is nothing for
    /// stopOpLabelsProc to stop.
    /// </summary>
    private string _currentOpLabel = string.Empty;

    // =================================== ISceneInfo.BackKey
    bool ISceneInfo.BackKey.Enable()
    {
        // The back key is allowed on this scene at all times.
        return true;
    }

    // =================================== private
    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        _leader.IsLoading = true;

        SingletonMonoBehaviour<BgManager>.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, false, true);
        // The sound samples load completely before either prefab load begins.
        yield return StartCoroutine(startOpSampleProc(CR_OPTION_SOUND_SAMPLE));

        AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(CR_OPTION_MAIN_BUNDLE, CR_OPTION_HOME_PREFAB_ASSET, typeof(GameObject));
        AssetBundleLoadAssetOperation asyncPopupObj = AsBundleManager.LoadAssetAsync(CR_OPTION_MAIN_BUNDLE, CR_OPTION_HOME_POPUP_PREFAB_ASSET, typeof(GameObject));

        // Both loads are started before either is awaited, so they run at the same time.
        yield return asyncObj;
        yield return asyncPopupObj;

        var prefab = asyncObj.GetAsset<GameObject>();
        var prefabPopup = asyncPopupObj.GetAsset<GameObject>();
        // If either prefab is missing, nothing is instantiated, but the bundle is still unloaded
        // and the loading flag is still cleared.
        if (prefab != null && prefabPopup != null)
        {
            // Passing false keeps the prefab's local layout under its new parent.
            GameObject clone = (GameObject)Object.Instantiate(prefab, _root.transform, false);
            _CROptionHomeBase = clone.GetComponent<OptionHomeBaseObj>();

            GameObject clonePopup = (GameObject)Object.Instantiate(prefabPopup, _rootPopup.transform, false);
            _CROptionHomePopup = clonePopup.GetComponent<OptionHomePopupObj>();

            if (_CROptionHomeBase != null)
            {
                // Passes the popup images to the home object so its buttons can open them.
                _CROptionHomeBase.init(_CROptionHomePopup);
            }
            if (_CROptionHomePopup != null)
            {
                // ポップアップに追加する項目を設定
                _OptionNotificationBase = _CROptionHomePopup._objPopUpPushSetting.GetComponent<OptionNotificationBaseObj>();
                if (_OptionNotificationBase != null)
                {
                    _OptionNotificationBase.init(_CROptionHomePopup._imgPopUpPushSetting);
                    // Only the notification and language panels get loopItem after init; the other
                    // panels get init alone.
                    _OptionNotificationBase.loopItem();
                }

                _OptionSoundBase = _CROptionHomePopup._objPopUpSoundSetting.GetComponent<OptionSoundBaseObj>();
                if (_OptionSoundBase != null)
                {
                    _OptionSoundBase.init(_CROptionHomePopup._imgPopUpSoundSetting);
                }

                _OptionLanguageBase = _CROptionHomePopup._objPopUpLanguageSetting.GetComponent<OptionLanguageBaseObj>();
                if (_OptionLanguageBase != null)
                {
                    _OptionLanguageBase.init(_CROptionHomePopup._imgPopUpLanguageSetting);
                    _OptionLanguageBase.loopItem();
                }

                _OptionGraphicsBase = _CROptionHomePopup._objPopUpGraphicSetting.GetComponent<OptionGraphicsBaseObj>();
                if (_OptionGraphicsBase != null)
                {
                    _OptionGraphicsBase.init(_CROptionHomePopup._imgPopUpGraphicSetting);
                }

                _OptionGameBase = _CROptionHomePopup._objPopUpGameSetting.GetComponent<OptionGameBaseObj>();
                if (_OptionGameBase != null)
                {
                    _OptionGameBase.init(_CROptionHomePopup._imgPopUpGameSetting);
                }
            }
        }

        // アンロード処理
        AsBundleManager.UnloadAssetBundle(CR_OPTION_MAIN_BUNDLE);

        // Cleared whether or not the prefabs loaded.
        _leader.IsLoading = false;
    }

    /// <summary>
    /// OP音声の設定
    /// </summary>
    /// <param name="asset"></param>
    /// <returns></returns>
    private IEnumerator startOpSampleProc(string asset)
    {
        // Returns without loading anything while another sound step is running.
        if ( _opBusy == true )
        {
            yield break;
        }

        // 事前準備
        yield return setupOpLabelsProc(asset);
        // Stops and removes the previously registered sample, if there is one, before new clips
        // are added.
        yield return stopOpLabelsProc();

        // 実況音声読み込み
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_JONKABIRA_JPN));
        // The clips load one after another; a failed load is only logged and the rest still load,
        // so _currentOpLabel ends up as the last clip that succeeded.
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_HARRYSUGIYAMA_ENG));
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_KEYMAN_CHT));
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_SAICHUURYOU_CHS));
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_LEEHONGBOK_KOR));
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_TONYCROSBIE_JPN));
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_ANNOUNCE_TONYCROSBIE_ENG));

        // 効果音読み込み
        yield return StartCoroutine(loadAsset(asset, OP_SOUND_STADIUM_SAMPLE));
    }

    /// <summary>
    /// OP音声の読み込みと設定を行います。
    /// </summary>
    /// <param name="asset"></param>
    /// <param name="op_a_label"></param>
    /// <returns></returns>
    private IEnumerator loadAsset(string asset, string op_a_label)
    {
        // Set without a check, and cleared at the end whether or not the clip loaded.
        _opBusy = true;

        AssetBundleLoadAssetOperation async = AsBundleManager.LoadAssetAsync(asset, op_a_label, typeof(AudioClip));

        yield return async;

        var clip = async.GetAsset<AudioClip>();
        if ( clip != null )
        {
            Log.Info(LOG_CATEGORY, "OPの読み込み成功、そのまま再生実行");
            // The clip is added first and then bound to the label that has the asset's name;
            // storing the label lets stopOpLabelsProc release it later.
            AudioManager.AddAudioClip(clip);
            AudioManager.SetAudioClipToLabel(op_a_label);
            _currentOpLabel = op_a_label;
        }
        else
        {
            Log.Info(LOG_CATEGORY, "OPの読み込み失敗");
        }

        _opBusy = false;
    }

    /// <summary>
    /// 他の画面で利用するオプション音声のラベルを設定します。
    /// </summary>
    /// <param name="asset"></param>
    /// <returns></returns>
    private IEnumerator setupOpLabelsProc(string asset)
    {
        // Skips the load if it is already done, or if another step holds the busy flag.
        if ( _opBusy == true || _opLabelSetting == true )
        {
            yield break;
        }

        _opBusy = true;

        AssetBundleLoadAssetOperation async = AsBundleManager.LoadAssetAsync(asset, "OPTION.xml", typeof(TextAsset));

        yield return async;

        var xml = async.GetAsset<TextAsset>();
        if ( xml != null )
        {
            using ( MemoryStream ms = new MemoryStream(xml.bytes) )
            {
                // Loaded under OP_SOUND_LOAD_ID, the same id that OnDisappearSceneStart passes to
                // UnloadAudioDataLoadId.
                AudioManager.LoadLabelXml(OP_SOUND_LOAD_ID, ms, null);

                // The wait sits inside the using block, so the stream stays open until the load
                // status reports FINISH.
                yield return new WaitWhile(() => AudioManager.GetLoadXmlStatus() != AudioDefine.LOAD_XML_STATUS.FINISH);
            }

            // Set only on success, so a missing XML is tried again on the next call.
            _opLabelSetting = true;
        }

        _opBusy = false;
    }

    /// <summary>
    /// OP音声を停止します。
    /// </summary>
    /// <returns></returns>
    private IEnumerator stopOpLabelsProc()
    {
        // Does nothing when no label is recorded, for example on the first run.
        if ( _opBusy == true || string.IsNullOrEmpty(_currentOpLabel) == true )
        {
            yield break;
        }

        _opBusy = true;

        Log.Info(LOG_CATEGORY, string.Format("再生中のBGM停止: [{0}]", _currentOpLabel));

        AudioManager.StopLabel(_currentOpLabel);

        // The clip is removed and unbound only after the audio manager reports that the label can
        // be removed.
        yield return new WaitWhile(() => AudioManager.CanRemoveLabel(_currentOpLabel) == false);

        AudioManager.RemoveAudioClip(_currentOpLabel);
        AudioManager.UnsetAudioClipToLabel(_currentOpLabel);

        // Cleared so that a second call does not try to stop the same label again.
        _currentOpLabel = string.Empty;

        _opBusy = false;

    }

    private void OnAppearSceneStart()
    {
        // Shows the shared header and footer when the scene starts to appear.
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive(true);
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive(true);
    }

    private void OnAppearSceneEnd()
    {
        
    }

    private void OnDisappearSceneStart()
    {
        // Releases the sample bundle and the label data loaded in setupOpLabelsProc.
        AsBundleManager.UnloadAssetBundle(CR_OPTION_SOUND_SAMPLE);
        AudioManager.UnloadAudioDataLoadId(OP_SOUND_LOAD_ID);
    }

    private void OnDisappearSceneEnd()
    {
        
    }

}
