using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using static TouchEx;
using UnityEngine.Profiling;
using Ws;

public class CommonController : MonoBehaviour, IClickMessage, ILongTouchMessage
{
    // 起動時にセットアップするマネージャー
    static Type[] PRE_INIT_CLASS_LIST = new Type[] {
        // 環境初期化
        typeof(ConfigManager),
        // リソース常駐制御
        typeof(ResidentManager),
        // AssetBundle管理
        typeof(AsBundleManager),
        // キャンバス管理
        typeof(CanvasManager),
        // サウンド
        typeof(SoundManager),
    };

    // 起動時にセットアップするマネージャー
    static Type[] INIT_CLASS_LIST = new Type[] {
        // タッチ管理
        typeof(InputManager),
        //// 背景管理
        typeof(BgManager),
        //// フェード管理
        typeof(FadeManager),
        //// くるくる管理
        typeof(SpinnerManager),
        //// DownloadingViewManager
        typeof(DownloadingViewManager),
        //// シーン管理
        typeof(SceneManager),
        //// メニュー管理
        typeof(MenuManager),
        //// ポップアップ管理
        typeof(PopupManager),
        //// ダイアログ管理
       typeof(DialogManager),
       // マスターデータ
       typeof(MasterData),
       // WebAPI管理
       typeof(global::Ws.Net.WebApiManager),
       // プッシュ通知
       typeof(PushManager),
       // ステージマネージャー
       typeof(Match3DManager),
       // カードマネージャー
       typeof(CardManager),
       // 初回説明
       typeof(FirstExplainManager),
       // TM用ビンゴ背景画面別管理
       typeof(TMBgManager),
       // マッチ前キャラアップ同期
       typeof(MatchSyncManager),
       // マッチの設定
       typeof(MatchConfigManager),
       // ビンゴ手前マッチブースト
       typeof(MatchStampManager),
       typeof(ReviewManager),
    };
    
    private DebugPerfMeter mDebugMeter;
    private Text m_InfoText;
    private GameObject mDebugButton;
    [SerializeField] private GameObject mDebugSettingPrefab;
    private GameObject mDebugSettingObj;
    

    /// <summary>
    /// IDをデバッグ表示
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowId()
    {
        string id = string.Empty;
        yield return StartCoroutine(AdManager.getGpsAdId(ret => id = ret));

        string allText = string.Empty;
        allText += "-------------------------------------\n";
        allText += "ADJUSTID :" + AdManager.getAdjustId() + "\n";
        allText += "ANDROIDID:" + AdManager.getAndroidId() + "\n";
        allText += "GPSADID  :" + id + "\n";
        allText += "IDFA     :" + AdManager.getIdfa() + "\n";
        allText += "IDFV     :" + AdManager.getIdfv() + "\n";
        allText += "-------------------------------------\n";

        Debug.LogWarning(allText);

    }

    void Awake()
    {
        // アプリケーション設定
        setupApplication();

        // ゲーム起動シークエンスで内部初期化を行うマネージャーのセットアップ
        SetupManager(PRE_INIT_CLASS_LIST);

        // ゲーム起動シークエンスで初期化するマネージャーのセットアップ
        SetupManager(INIT_CLASS_LIST);

        // デバッグ用オブジェクトの設定
        setupDebugObject();

        if(mDebugSettingPrefab != null)
        {
            mDebugSettingObj = Instantiate(mDebugSettingPrefab);
            if (mDebugSettingObj.activeSelf)
            {
                mDebugSettingObj.SetActive(false);
            }
        }
        AdManager.Launch(UserSaveData.LoadPlayerId(), IntentPlugin.Instance.GetInitializeUrl());
        StartCoroutine(Util.SetupAdId());
        if (UnityEngine.Debug.isDebugBuild)
        {
            StartCoroutine(ShowId());
        }
        Camera.main.backgroundColor = Color.black;
    }

    /// <summary>
    /// アプリケーション設定
    /// </summary>
    private void setupApplication()
    {
        // アプリケーション設定
        Screen.fullScreen = true;      // フルスクリーン
    }

    private void setupDebugObject()
    {
        GameObject debug = GameObject.Find("CvDebug");
        if (debug)
        {
            debug.SetActive(false);
        }

        GameObject debugDisp = GameObject.Find("CvDebugDisp");
        if (debugDisp)
        {
            debugDisp.SetActive(false);
        }
    }

    /// <summary>
    /// デバッググ情報表示
    /// </summary>
    private void setDebugInfoText()
    {
        if (m_InfoText == null || m_InfoText.gameObject.activeInHierarchy == false)
        {
            return;
        }

        bool isEditor = false;

#if UNITY_EDITOR
        isEditor = true;
#endif

        uint sizeHeapUsed = Profiler.GetMonoUsedSize();
        uint sizeHeapAllocated = Profiler.GetMonoHeapSize();
        uint sizeAllocated = Profiler.GetTotalAllocatedMemory();
        uint sizeReserved = Profiler.GetTotalReservedMemory();
        int vramSize = SystemInfo.graphicsMemorySize;
        int systemSize = SystemInfo.systemMemorySize;

        Func<bool, string> BoolOnOff = val => val ? "ON" : "OFF";
        Func<uint, string> AsMbString = val => (val / 1024 / 1024f).ToString("f2");
        m_InfoText.text = string.Format("Platform: {0}\nEditor/Debug: [{1}] / [{2}]\nScreen: {3}x{4}\nHeap: {5} / {6} [MB]\nMem: {7} / {8} [MB]\nVRam/SRam: {9} / {10} [MB]\n{11}",
            Application.platform.ToString(),
            BoolOnOff(isEditor), BoolOnOff(Debug.isDebugBuild),
            Screen.width, Screen.height,
            AsMbString(sizeHeapUsed), AsMbString(sizeHeapAllocated),
            AsMbString(sizeAllocated), AsMbString(sizeReserved),
            vramSize, systemSize,
            AsBundleManager.Instance.NeedDownload ? "Downloading" : string.Empty            
            );

        m_InfoText.color = Color.red;
    }

    void Start()
    {
        FadeManager.StartFade(Color.white, 0);

        ApplicationChrome.navigationBarState = ApplicationChrome.States.Hidden;

        // Google PlayGamesに接続
        Ws.GooglePlayGamesManager.Instance.Initialize();
        Ws.GooglePlayGamesManager.Instance.SignIn(null, true);
        // 起動シークエンス実行
        StartCoroutine(startupProc());
    }

    /// <summary>
    /// 初期起動シークエンス
    /// </summary>
    /// <returns></returns>
    private IEnumerator startupProc()
    {
        yield return new WaitWhile(() => { return !SoundManager.IsInitialized(); });
        SceneManager.Instance.RequestScene(SceneManager.Action.Reset, "Initial", null);
    }

    void Update()
    {
        // デバッグ情報更新

        setDebugInfoText();
    }

    /// <summary>
    /// マネージャークラスの初期化
    /// </summary>
    private void SetupManager(Type[] table)
    {
        for (int i = 0; i < table.Length; ++i)
        {
            var obj = new GameObject(table[i].Name);
            obj.AddComponent(table[i]);
        }
    }

    public void OnBackKeyEmulate()
    {
    }

    public void OnDebugDispButtonClicked()
    {
    }

    void IClickMessage.OnClicked(GameObject sender)
    {
        if (sender == mDebugButton)
        {
            OnDebugDispButtonClicked();
        }
    }
    void ILongTouchMessage.OnLongTouched(GameObject sender)
    {

        if (sender == mDebugButton)
        {
            if (mDebugSettingObj != null)
            {
                mDebugSettingObj.SetActive(!mDebugSettingObj.activeSelf);
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {

        }
        else
        {
            FBDataManager.SetInviteCode();
        }
    }
}
