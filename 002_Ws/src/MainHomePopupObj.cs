/*
 * Handles the main home screen's menu and popup buttons. Most click handlers share one guard:
 * _bTapButton blocks further taps, the handler plays a sound and requests a scene or opens a page,
 * and resetTapButtons clears the guard 0.2 seconds later. Returning to title and deleting data run
 * as coroutines with their own re-entry flags, and wait on a dialog or on _dataDeleteFlag, which
 * the OK and Cancel buttons set. startMovie copies a movie from an asset bundle to a temporary
 * file, plays it and deletes the file when playback ends. init must run before
 * OnClickFirstFlowTap.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using Ws;
using Ws.Net;
using UnityEngine.UI;
using AssetBundles;
using UnityEngine.Events;

using RenderHeads.Media.AVProVideo;

public class MainHomePopupObj : MonoBehaviour
{
    //============================
    public GameObject _objPopupMainMenu;   //  個別添付help以下
    public GameObject _objPopupMailBox;    //  やり直し・データ消去
    public GameObject _objPopupDataDelete; //  データ削除
    public GameObject _objPopupNormal;     //  ウィンドウ無
    public GameObject _objPopupTutorial;// ストア通知
    //--------------
    public GameObject _objBadgePbStore; //  PBストアバッジ
    public GameObject _objBadgeCoinStore;   //  コインストアバッジ
    public GameObject _objFirstFlowTap;//  メイン画面でのタップ箇所
    //--------------
    public GameObject _objMissionMessage;//  ミッション途中で止まってるとき
    public GameObject _objMissionButton;//  ミッション途中で止まってるとき
    public GameObject _objMissionArrow;//  ミッション途中で止まってるとき
    //--------------
    public Button _btnDataDeleteOk; //  データ削除-OKボタン
    public Toggle _tglDataDelete;   //  データ削除-チェックボタン
    //--------------
    [SerializeField] DisplayUGUI _dispAVPro = null;
    //============================

    MainHomeBaseObj _MainHomeBase = null;

    /// <summary>
    /// True from the start of playback in startMovie until stopMovie tears the player down.
    /// stopMovie does nothing while this is false.
    /// </summary>
    bool _moviePlay = false;

    //============================
    const string BUNDLE_PATH = "packdata/announce/movie/{0}";
    /// <summary>
    /// Prefix of the temporary movie file name. getDataPath appends an underscore and a GUID to it.
    /// </summary>
    const string LOCAL_NAME = "_homebinmov";
    //============================

    bool _bTapButton = false;

    /// <summary>
    /// Re-entry guard, so only one title confirmation dialog runs at a time.
    /// </summary>
    bool _bConfirmTitle = false;
    /// <summary>
    /// Re-entry guard that stops a second DoDataDelete while one is already waiting.
    /// </summary>
    bool _bDoDataDelete = false;
    /// <summary>
    /// -1 means no answer yet, 0 means cancel and 1 means OK. DoDataDelete waits while this is
    /// negative and sets it back to -1 on both of its exits after the wait.
    /// </summary>
    int _dataDeleteFlag = -1;

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
        
    }

    public void init( MainHomeBaseObj mainHomeBase )
    {
        _MainHomeBase = mainHomeBase;
    }

    //  共通-Xボタン
    public void OnClickCloseMenu()
    {
        // Shared tap guard: any further guarded tap within 0.2 seconds of an accepted one is
        // ignored.
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  キャンセルボタンSe
        USnd.AudioManager.Play(SoundManager.SE_CANCEL);
        _objPopupMainMenu.SetActive( false );

        StartCoroutine( resetTapButtons() );
    }

    //  ID設定
    public void OnClickIdSetting()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "DMTop");

        StartCoroutine( resetTapButtons() );
    }

    //  HELP
    public void OnClickHelp()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        // Opens the help page with no sound effect, unlike the scene buttons.
        WebViewManager.OpenWebViewWcSite("help/index.php");

        StartCoroutine( resetTapButtons() );
    }

    //  利用規約
    public void OnClickTOS()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        WebViewManager.OpenWebViewWcSite("other/index.php");

        StartCoroutine( resetTapButtons() );
    }

    //  アイテム一覧
    public void OnClickItemList()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, ddNextPage: "ItemListTop");

        StartCoroutine( resetTapButtons() );
    }

    //  PBストア
    public void OnClickPBStore()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "PBStoreTop");
        StartCoroutine( resetTapButtons() );
    }

    //  コインストア
    public void OnClickCoinStore()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "CoinStoreTop");
        StartCoroutine( resetTapButtons() );
    }

    //  応援サポーター
    public void OnClickSupporter()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "SupporterMain");
        StartCoroutine( resetTapButtons() );
    }

    //  オプション
    public void OnClickOption()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "OptionHome");
        StartCoroutine( resetTapButtons() );
    }

    //  ユーザー情報
    public void OnClickUserInfo()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "UserInfoMain");
        StartCoroutine( resetTapButtons() );
    }

    //  タイトル
    public void OnClickTitle()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        // checkGoTitle has its own guard, because its dialog can stay open longer than the
        // 0.2-second tap guard.
        StartCoroutine( checkGoTitle() );

        StartCoroutine( resetTapButtons() );
    }
    IEnumerator checkGoTitle()
    {
        if( _bConfirmTitle )
            yield break;
        _bConfirmTitle = true;

        int result = -1;
        string titleCheck = string.Empty;
        string massage = TextResources.GetText("TXT_MY__00060");
        // The callback stores the id of the pressed button. result stays -1 if no id is reported.
        DialogManager.Instance.ShowDialog(massage, DialogManager.TemplateType.CancelOk, titleCheck, (int id) => { result = id; });
        // Polls each frame until the dialog closes, by which time result holds the answer.
        yield return new WaitWhile( () => { return DialogManager.Instance.IsActive(); } );

        //  はい
        if( result != 1 )
        {
            _bConfirmTitle = false;
            yield break;
        }

        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "Initial");
        _bConfirmTitle = false;
        yield break;
    }

    //  運試し
    public void OnClickIchioshi()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);

        StartCoroutine( resetTapButtons() );
    }

    //  スタンプを集める
    public void OnClickStamp()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "SCTop");

        StartCoroutine( resetTapButtons() );
    }

    //  図鑑
    public void OnClickDirectory()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "DTTop");
        
        StartCoroutine( resetTapButtons() );
    }

    //  初期フラグ解除
    public void OnClickFirstFrow()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        // Only hides the tutorial popup; no scene change is requested.
        _objPopupTutorial.SetActive( false );

        StartCoroutine( resetTapButtons() );
    }

    //  やり直し・データ消去
    public void OnClickDataDelete()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);

        //  破棄チェック画面へ
        StartCoroutine( DoDataDelete() );

        StartCoroutine( resetTapButtons() );
    }

    //  OK
    public void OnClickDataDeleteOk()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  決定Se
        USnd.AudioManager.Play(SoundManager.SE_OK);
        // Releases the wait in DoDataDelete with an OK answer.
        _dataDeleteFlag = 1;

        StartCoroutine( resetTapButtons() );
    }

    //  キャンセル
    public void OnClickDataDeleteCancel()
    {
        if( _bTapButton )
            return;
        _bTapButton = true;

        //  キャンセルボタンSe
        USnd.AudioManager.Play(SoundManager.SE_CANCEL);
        // Releases the wait with a cancel answer, so DoDataDelete hides the popup and unticks the
        // toggle.
        _dataDeleteFlag = 0;

        StartCoroutine( resetTapButtons() );
    }

    //  チェックボタン操作
    public void OnValueChangeDataDelete( bool bFlag )
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH);
        // The OK button can be pressed only while the checkbox is ticked. The toggle's current
        // state is read directly.
        _btnDataDeleteOk.interactable = _tglDataDelete.isOn;
    }

    //  データ削除のコルーチン
    public IEnumerator DoDataDelete()
    {
        // Makes sure only one delete flow runs at a time.
        if( _bDoDataDelete )
            yield break;
        _bDoDataDelete = true;

        // Waits 0.2 seconds before the confirmation popup opens.
        yield return new WaitForSeconds( 0.2f );

        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
        _objPopupDataDelete.SetActive(true);

        //  はい・いいえ
        yield return new WaitWhile( () => { return _dataDeleteFlag < 0; } );

        //  はい・いいえ表示切る
        _objPopupNormal.SetActive(true);
        _objPopupDataDelete.SetActive( false );

        //  キャンセルとか、チェックボタンONじゃなきゃ
        if( _dataDeleteFlag == 0 || !_tglDataDelete.isOn )
        {
            _objPopupNormal.SetActive( false );
            _tglDataDelete.isOn = false;
            _dataDeleteFlag = -1;
            _bDoDataDelete = false;
            yield break;
        }

        //  新しいユーザーの作成
        yield return WebApiManager.Request<Ws.Net.User.DeleteClientData>(null);
        // After the server delete request finishes, the active user and all local save data are
        // cleared before the notice dialog is shown.
        UserSaveData.ClearActiveUser();
        LocalSaveData.ClearData();

        //  ウィンドウ出す
        string title = TextResources.GetText("TXT_DE__00006");
        string massage = TextResources.GetText("TXT_DE__00007");
        DialogManager.Instance.ShowDialog(massage, DialogManager.TemplateType.OkOnly, ddTitle : title );
        yield return new WaitWhile( () => { return DialogManager.Instance.IsActive(); } );

        //  InitialScene
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "Initial");

        // Flag and guard are reset after the scene request, so a later delete starts from the same
        // state.
        _dataDeleteFlag = -1;
        _bDoDataDelete = false;
        yield break;
    }

    //------------------------------

    //  main flg?
    public void OnClickFirstFlowTap()
    {
        // _MainHomeBase must already be set by init, or this line throws a NullReferenceException.
        _MainHomeBase.FirstFlowTapCnt++;
    }
    
    /// <summary>
    /// Clears the tap guard after 0.2 seconds. Each guarded handler starts one of these after it
    /// accepts a tap.
    /// </summary>
    IEnumerator resetTapButtons()
    {
        yield return new WaitForSeconds( 0.2f );
        _bTapButton = false;
        yield break;
    }

    public void OnClickViewBrowser(string url)
    {
        // Blank urls are rejected before the tap guard is taken, so they do not block other
        // buttons.
        if (WSCCommon.IsNullOrWhiteSpace(url))
        {
            return;
        }
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        if (!url.StartsWith("https://")) 
        {
            url = WebViewManager.CreateUrl(url);
            url += ((url.IndexOf('?') == -1) ? "?" : "&") + "pid=" + TitleCommon.PlayerId;
        }
        USnd.AudioManager.Play(SoundManager.SE_OK);
        Application.OpenURL(url);

        StartCoroutine(resetTapButtons());
    }

    public void OnClickViewBrowserQuestant()
    {
        if (_bTapButton)
        {
            return;
        }
        _bTapButton = true;
        var url = string.Empty;
        // Chooses the page from the saved language. Japanese gets one page, traditional and
        // simplified Chinese share a second, and every other language gets the default.
        switch (LocalSaveData.LoadLanguage())
        {
            case CSDEF.OPTION.LANGUAGE.JPN:
            url = "https://questant.jp/q/wecc_cbt_ja";
            break;
            case CSDEF.OPTION.LANGUAGE.CHT:
            case CSDEF.OPTION.LANGUAGE.CHS:
            url = "https://questant.jp/q/wecc_cbt_tc";
            break;
            default:
            url = "https://questant.jp/q/wecc_cbt_en";
            break;
        }
        // None of the three addresses contains '?', so this always appends ?id= followed by the
        // player id.
        url += ((url.IndexOf('?') == -1) ? "?" : "&") + "id=" + TitleCommon.PlayerId;
        USnd.AudioManager.Play(SoundManager.SE_OK);
        Application.OpenURL(url);

        StartCoroutine(resetTapButtons());
    }


    string getDataPath()
    {
        // A fresh GUID with its dashes removed gives each movie file a unique name in the
        // temporary cache folder.
        string path = Application.temporaryCachePath + "/" + LOCAL_NAME + "_" + Guid.NewGuid().ToString().Replace("-", string.Empty);
        return path;
    }

    // 再生
    public IEnumerator startMovie(string movieName)
    {
        SpinnerManager.Instance.StartSpinner(0, 0, false);
        // The bundle path and the asset name both come from movieName, and the movie bytes are
        // read as a TextAsset.
        var asyncOperation = AsBundleManager.LoadAssetAsync(string.Format(BUNDLE_PATH, movieName), movieName, typeof(TextAsset));
        yield return asyncOperation;
        TextAsset ta = asyncOperation.GetAsset<TextAsset>();
        bool isSuccess = false;
        string path = getDataPath();
        Debug.Log("MoviePath:" + path);
        if( ta != null )
        {
            try
            {
                Byte[] data = ta.bytes;
                // A missing asset or zero-length data writes no file and leaves isSuccess false,
                // so nothing plays.
                if (data.Length > 0) 
                {
                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) 
                    {
                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    isSuccess = true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        // The bundle is unloaded whether or not the write succeeded, because the bytes are no
        // longer needed.
        AsBundleManager.UnloadAssetBundle(string.Format(BUNDLE_PATH, movieName));
        SpinnerManager.Instance.StopSpinner();
        // This also runs on failure, so BGM stops and the screen fades in even when no movie
        // plays.
        SoundManager.StopBgm();
        FadeManager.FadeIn(0.5f);
        if (isSuccess)
        {
            _moviePlay = true;
            var media = _dispAVPro._mediaPlayer;
            // The display component is enabled only once the player reports that the first frame
            // is ready.
            media.Events.AddListener((mp, et, ec) => 
            {
                Debug.LogFormat("Movie Event Type=[{0}]", et.ToString());
                if (et == MediaPlayerEvent.EventType.FirstFrameReady)
                {
                    _dispAVPro.enabled = true;
                }
            });
            // Opens the temporary file by its absolute path with autoplay on.
            media.OpenVideoFromFile( MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
            media.enabled = true;
            // Polls each frame until playback reports finished, then stops the player and deletes
            // the temporary file.
            yield return new WaitWhile( () => { return !media.Control.IsFinished(); } );
            disposeMovie(path);
        }
    }

    void stopMovie()
    {
        // Does nothing unless a movie was started, so repeated calls are harmless.
        if (_moviePlay)
        {
            _dispAVPro._mediaPlayer.Stop();
            _dispAVPro._mediaPlayer.CloseVideo();
            _dispAVPro._mediaPlayer.enabled = false;
            _dispAVPro.enabled = false;
            _moviePlay = false;
        }
    }
    void disposeMovie(string path)
    {
        stopMovie();
        // A dev config switch keeps the temporary file. Otherwise any error from the delete is
        // ignored.
        if (ConfigManager.Dev().IsBulkMovieNoDispose == false)
        {
            try {
                File.Delete(path);
            }
            catch (Exception) {}
        }
    }
}
