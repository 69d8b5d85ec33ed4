/*
 * Runs the home screen scene. Start loads the home prefab from an asset bundle and instantiates it
 * hidden under _root. It waits for the prefab's Init, then reveals it and unloads the bundle, with
 * the TransitionLeader's IsLoading set for the whole time. When the appear sequence starts, the
 * header and footer are shown but menu input is locked. When it ends, a first-time explanation
 * runs, and only after it finishes are the leader and menu made interactable again. Until then,
 * the back key plays the NG sound instead of navigating back.
 */
using System.Collections;
using UnityEngine;
using USnd;
using Ws;

/// <summary>
/// マイトップ：ホームのコントローラー.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class MTHomeController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
    private MTHomeBaseObj _MTHome;

    // 親としてのゲームオブジェクト.
    [SerializeField]
    private GameObject _root;

    // 遷移リーダー.
    private TransitionLeader _leader;

    // 初回の説明チェック中フラグ.
    private bool _bBusyFirst = false;

    /// <summary>
    /// 遷移時のバックキーチェック.
    /// </summary>
    /// <returns>true = 続行 / false = キャンセル.</returns>
    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary>
    /// 開始処理.
    /// </summary>
    private IEnumerator Start()
    {
        // IsLoading stays true across every yield below and is cleared only at the end, including
        // when the asset or prefab fails to load.
        _leader.IsLoading = true;
        SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);
        BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);

        var asyncObj = AsBundleManager.LoadAssetAsync(MTDataManager.BUNDLE_PATH_MT_BASE, MTDataManager.ASSET_MT_HOME, typeof(GameObject));
        if (asyncObj != null)
        {
            yield return asyncObj;
            var prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                var canvasGroup = prefab.GetComponent<CanvasGroup>();
                if (!canvasGroup)
                {
                    prefab.AddComponent<CanvasGroup>();
                }
                // Alpha is set on the loaded prefab asset itself, so the instance created next
                // starts fully transparent while Init runs.
                prefab.GetComponent<CanvasGroup>().alpha = 0;
                
                var go = Instantiate(prefab, _root.transform, false);    // prefabを_rootの下にインスタンスして表示
                // Leader input stays disabled until firstExplainProc finishes, not just until
                // loading ends.
                _leader.SetInteractable(false);
                
                _MTHome = go.GetComponent<MTHomeBaseObj>();
                if (_MTHome != null)
                {
                    // If the instance has no MTHomeBaseObj, Init is skipped and the object is
                    // still revealed below.
                    yield return StartCoroutine(_MTHome.Init());
                }

                go.GetComponent<CanvasGroup>().alpha = 1;
            }

            // The bundle is unloaded once the instance exists; this also runs when the prefab came
            // back null.
            AsBundleManager.UnloadAssetBundle(MTDataManager.BUNDLE_PATH_MT_BASE);
        }
        _leader.IsLoading = false;
    }
    
    /// <summary>
    /// マイトップ　ホーム画面 出現シーケンス処理開始前処理.
    /// </summary>
    private void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
        MenuManager.Instance.UpdateFooterMarker();
        // Menu input is re-enabled only at the end of firstExplainProc, which OnAppearSceneEnd
        // starts.
        MenuManager.Instance.SetInteractable(false);

        //Initはbundleがロードされないと動かないので、
        //Startである程度済まさせて、出現シーケンス処理開始前で全部終わらせることにした。
    }
    
    /// <summary>
    /// マイトップ　ホーム画面 出現シーケンス処理終了後処理.
    /// </summary>
    private void OnAppearSceneEnd()
    {
        // 初回の説明をチェックする.
        _bBusyFirst = true;
        // The flag is set before the coroutine starts and cleared at its end, so back key presses
        // during the explanation are rejected.
        StartCoroutine(firstExplainProc());
    }

    /// <summary>
    /// 消滅シーケンス開始前処理.
    /// </summary>
    private void OnDisappearSceneStart()
    {
        // If the prefab failed to load or had no MTHomeBaseObj, _MTHome is null
        // here.
        if (_MTHome != null)
        {
            _MTHome.Dispose();
        }
    }
    
    /// <summary>
    /// 消滅シーケンス終了後処理.
    /// </summary>
    private void OnDisappearSceneEnd()
    {
    }

    /// <summary>
    /// 端末の「戻る」ボタン押下検知処理.
    /// </summary>
    public void OnBackKeyRecieved()
    {
        // The footer being shown with the menu locked is the state from OnAppearSceneStart until
        // firstExplainProc unlocks it, so the key is refused then.
        if (MenuManager.Instance.IsFooterActive() && !MenuManager.Instance.IsInteractable())
        {
            AudioManager.Play(SoundManager.SE_NG);
            return;
        }

        if (_bBusyFirst)
        {
            AudioManager.Play(SoundManager.SE_NG);
        }
        else
        {
            SceneManager.Instance.RequestScene(SceneManager.Action.Back);
        }
    }

    /// <summary>
    /// 初回説明チェック＆表示＆終了待ち.
    /// </summary>
    /// <returns>IEnumerator.</returns>
    private IEnumerator firstExplainProc()
    {
        // Both leader and menu stay locked until this wait completes, so the unlock order follows
        // the explanation.
        yield return FirstExplainManager.ShowExplain(26);
        _leader.SetInteractable(true);
        _bBusyFirst = false;
        
        MenuManager.Instance.SetInteractable(true);
    }
}
