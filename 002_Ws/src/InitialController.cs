/*
 * Runs the boot sequence when the scene starts to appear. OnAppearSceneStart starts
 * initializeProc, which resets the shared managers, loads master data and fetches the server URLs.
 * It may then show a splash notice, set up and start the asset bundle system, cache two menu
 * sprites and request the next scene. The cached sprites and s_noticeDisped are static, so they
 * keep their values across scene reloads. OnTouchScreen sets a flag that dispNoticeProc reads to
 * end the notice early.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ws;
using Ws.Net;
using Ws.Net.Account;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using AssetBundles;

public class InitialController : MonoBehaviour
{
    /// <summary>
    /// Static, so each sprite, and the bundle it came from, stays loaded across scene changes. A
    /// non-null value tells resetAll which bundle to unload on the next run.
    /// </summary>
    static UnityEngine.Sprite _cacheTexMenuCommon = null;
    static UnityEngine.Sprite _cacheTexMenuMatchCommon = null;

    TransitionLeader _leader = null;

    //  スプラッシュ画像
    [SerializeField]  GameObject _noticeRootObj = null;
    /// <summary>
    /// Static, so the notice shows at most once per app run, even if this scene is entered again.
    /// </summary>
    static bool s_noticeDisped = false;
    const float NOTICE_DISP_SEC = 3f;
    const float NOTICE_AFTER_SEC = 0.5f;

    /// <summary>
    /// dispNoticeProc clears this after its fade-in. Only a tap during the countdown cuts the
    /// notice short.
    /// </summary>
    bool _touchScreen = false;
    //=========================================================================
    //  起動時

    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
        _noticeRootObj.SetActive(false);
    }

    void OnAppearSceneStart()
    {
        FadeManager.FadeOut(0);
        StartCoroutine(initializeProc());
    }
    //=========================================================================

    void resetAll()
    {
        InputManager.Instance.Reset();
        SpinnerManager.Instance.Reset();
        DialogManager.Instance.Reset();
        ReviewManager.Instance.Reset();
        BgManager.Instance.ResetEffect();
        MenuManager.Instance.Release();
        // Unity's implicit bool on the sprite is false for null or destroyed objects. Only a
        // sprite cached by an earlier run causes the bundle unload.
        if (_cacheTexMenuMatchCommon)
        {
            _cacheTexMenuMatchCommon = null;
            AsBundleManager.UnloadAssetBundle("ws/menu/match/common/menu_match_common");
        }
        if (_cacheTexMenuCommon)
        {
            _cacheTexMenuCommon = null;
            AsBundleManager.UnloadAssetBundle("ws/menu/menu_common");
        }
        SoundManager.Reset();
    }
    
    public void OnTouchScreen()
    {
        if (!_touchScreen)
        {
            _touchScreen = true;
        }
    }

    IEnumerator dispNoticeProc()
    {
        _noticeRootObj.SetActive(true);
        FadeManager.FadeIn();
        yield return new WaitWhile(FadeManager.IsFade);
        _touchScreen = false;
        float timer = NOTICE_DISP_SEC;
        // Subtracts frame time from NOTICE_DISP_SEC on each frame, and a tap zeroes the timer so
        // the wait ends on that frame. For example, at 60 fps the notice holds for about 180
        // frames unless tapped.
        yield return new WaitWhile( () => {
            timer -= Time.deltaTime;
            if (_touchScreen)
            {
                timer = 0;
            }
            return timer > 0;
        });
        FadeManager.FadeOut();
        yield return new WaitWhile(FadeManager.IsFade);
        _noticeRootObj.SetActive(false);
        yield return new WaitForSeconds(NOTICE_AFTER_SEC);
    }

    //
    //  初期化処理ループ
    //
    IEnumerator initializeProc()
    {
        yield return null;

        resetAll();
        SpinnerManager.Instance.StartSpinner(SpinnerManager.PosType.RightBottom, true);
        // Waits for the BGM to stop, then clears the BGM label and waits until that clear is no
        // longer busy, all before any data loading starts.
        yield return new WaitWhile(SoundManager.IsBgmPlaying);
        SoundManager.ClearBgmLabel();
        yield return new WaitWhile(SoundManager.IsClearedBusy);

        LoadIndicator.Instance.ReserveNextDownloadingIsComplex(100);

        MasterData.Init();
        yield return MasterData.Manager.LoadPre();

        WorkData.Work.Init();

        BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.EmptyWhite);

        // ServerUrl is initialised and the URL request finishes before ServerUrl.IsJPN and the
        // asset URLs are read below.
        ServerUrl.Init();
        //  URLの取得
        yield return WebApiManager.Request<GetServerURL>(null);

        if( ServerUrl.IsJPN && !s_noticeDisped)
        {
            s_noticeDisped = true;
            yield return dispNoticeProc();
        }

        FadeManager.FadeIn(0);

        //  GETバンドルバージョン
        yield return WebApiManager.Request<Ws.Net.Systems.GetBundleBuildNo>(null);
        // If the bundle manager is still running, wait for it before changing its URL and build
        // number.
        if (AsBundleManager.Instance.IsExec)
        {
            yield return new WaitWhile( () => { return AsBundleManager.Instance.IsExec; });
        }
        {
            // Either the dev config switch or the system flag in WorkData selects the CDN asset
            // URL. Otherwise the plain asset URL is used.
            var useCdn = ConfigManager.Dev().AssetBundleCdnEnabled || WorkData.Work.Systems.UseCdn;
            var myURL = useCdn ? ServerUrl.AssetCdn : ServerUrl.Asset;
            AsBundleManager.Instance.SetAssetBundleURL(myURL);
        }

        // The build number is read from WorkData after the GetBundleBuildNo request. StartUp runs
        // only once the URL and build number are both set.
        AsBundleManager.Instance.SetBundleBuildNo(WorkData.Work.Systems.BundleBuildNo);
        AsBundleManager.Instance.StartUp();
        yield return new WaitUntil( () => { return AsBundleManager.Instance.IsDone; } );
        
        //  メニュー画面用テクスチャ読み込み(いつもの)
        var syncCommon = AsBundleManager.LoadAssetAsync("ws/menu/menu_common", "dummy_emblem", typeof(Sprite));
        yield return syncCommon;
        // Keeping the sprites in statics keeps both menu bundles referenced until the next
        // resetAll unloads them.
        _cacheTexMenuCommon = syncCommon.GetAssetSprite();
        var syncMatch = AsBundleManager.LoadAssetAsync("ws/menu/match/common/menu_match_common", "Match_img_frame_0001_player_name", typeof(Sprite));
        yield return syncMatch;
        _cacheTexMenuMatchCommon = syncMatch.GetAssetSprite();
        // The full master data load and the manager setup run only after the bundle system reports
        // done.
        yield return MasterData.Manager.Load();
        MenuManager.Instance.Setup();
        SpinnerManager.Instance.Setup();
        SpinnerManager.Instance.StopSpinner();

        FadeManager.FadeOut(0);

        //  移動
        var nextScene = ConfigManager.Dev().IsSceneSelecterStart ? "SceneSelecter" : "Title";
        // A dev config switch sends startup to the scene selector instead of Title.
        SceneManager.Instance.RequestScene( SceneManager.Action.Reset, nextScene);
    }
}
