/*
 * Builds the league main scene in Start as one coroutine, with the TransitionLeader held in its
 * loading state from the first line to the last. It fetches either normal or special league data
 * and then sets the shared league category. From that category it picks a background and title
 * sprite, loads both from one asset bundle, and stores them in LeagueDataManager's static fields.
 * It then loads, instantiates and initialises the base prefab and the popup prefab. The base is
 * initialised first and is given the popup, and the popup's reward list is measured while it is
 * invisible. Awake must cache the TransitionLeader before Start uses it.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using Ws;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグメインシーンのコントローラ.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class LeagueMainController : MonoBehaviour, ISceneInfo.BackKey
{
    /// <summary>Prefab格納ルート</summary>
    [SerializeField] private GameObject _root;
    /// <summary>ポップアップ格納ルート</summary>
    [SerializeField] private GameObject _rootPopup;

    /// <summary>遷移担当</summary>
    private TransitionLeader _leader;
    /// <summary>リーグメイン ベースオブジェクト</summary>
    private LeagueMainBaseObj _LeagueMainBaseObj;
    /// <summary>リーグメイン ポップアップオブジェクト</summary>
    private LeagueMainPopupObj _LeagueMainPopupObj;

    /// <summary>リーグメイン 使用Prefab群AssetBundle名</summary>
    private readonly string LEAGUE_MAIN_PREFAB_ASSET     = "LeagueMainBaseObj";

    /// <summary> シーン遷移時にシーン機能での戻る物理キーを有効にするかを監視するデリゲート用メソッド </summary>
    bool ISceneInfo.BackKey.Enable()
    {
        // Returning false reports the physical back key as not enabled for this scene.
        return false;
    }

    // ------------------------------------------

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        // RequireComponent guarantees a TransitionLeader on this object, so this lookup has
        // something to return.
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start()
    {
        // The scene stays in the loading state until the end of this coroutine.
        _leader.IsLoading = true;

        // リーグデータ取得
        if(LeagueDataManager._bSpLeague == false){
            // The category is copied from work data only after the fetch coroutine has finished.
            yield return StartCoroutine(
                LeagueDataManager.getLeagueData());
            LeagueDataManager._targetLeagueCategory = WorkData.Work.Mode.League.LeagueCat;
        }
        else{
            yield return StartCoroutine(
                LeagueDataManager.getSpLeagueData());

            // The special league uses NONE, which the switch below sends to its default branch.
            LeagueDataManager._targetLeagueCategory = CSDEF.LEAGUE.CAT.NONE;
        }

        // カテゴリに応じたBG背景・タイトルを用意する
        string bgName    = string.Empty;
        string titleName = string.Empty;

        // For example, GP selects the grand prix background and title, and NONE falls to default,
        // which uses the normal league background with the special league title.
        switch(LeagueDataManager._targetLeagueCategory)
        {
            case CSDEF.LEAGUE.CAT.NORMAL :
                bgName    = LeagueDataManager.LEAGUE_MAIN_LEAGUE_BG;
                titleName = LeagueDataManager.LEAGUE_MAIN_LEAGUE_TITLE;
                break;
            case CSDEF.LEAGUE.CAT.GP:
                bgName    = LeagueDataManager.LEAGUE_MAIN_GRANDPRIX_BG;
                titleName = LeagueDataManager.LEAGUE_MAIN_GRANDPRIX_TITLE;
                break;
            case CSDEF.LEAGUE.CAT.OPEN:
                bgName    = LeagueDataManager.LEAGUE_MAIN_OPEN_LEAGUE_BG;
                titleName = LeagueDataManager.LEAGUE_MAIN_OPEN_LEAGUE_TITLE;
                break;
            default:
                bgName    = LeagueDataManager.LEAGUE_MAIN_LEAGUE_BG;
                titleName = LeagueDataManager.LEAGUE_MAIN_SP_LEAGUE_TITLE;
                break;
        }

        // 背景
        var asyncMainBg = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            bgName,
            typeof(Sprite)

        );

        // A null request skips the background, so _spriteMainBg keeps whatever it held before and
        // the background manager is not updated.
        if (asyncMainBg != null)
        {
            yield return StartCoroutine(asyncMainBg);

            // The sprite goes into a shared static field, which LeaguePlayerRankingController also
            // writes.
            LeagueDataManager._spriteMainBg = asyncMainBg.GetAssetSprite();

            // BG画像を適用
            BgManager.Instance.SetBg(LeagueDataManager._spriteMainBg);

            // The bundle is unloaded right after each sprite is taken, and the next request names
            // the same bundle again.
            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );
        }

        // タイトル
        var asyncMainTitle = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            titleName,
            typeof(Sprite)

        );

        if (asyncMainTitle != null)
        {
            yield return StartCoroutine(asyncMainTitle);

            // The title sprite is only stored here and is not displayed by this method.
            LeagueDataManager._spriteMainTitle = asyncMainTitle.GetAssetSprite();

            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );
        }

        // Both prefab requests are issued before either is awaited.
        var asyncObj = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            LEAGUE_MAIN_PREFAB_ASSET,
            typeof(GameObject)
        );

        var asyncPopupObj = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            LeagueDataManager.LEAGUE_MAIN_POPUP_PREFAB_ASSET,
            typeof(GameObject)
        );

        // Both requests must be non-null, or the scene is left without its base or popup objects.
        if (asyncObj != null && asyncPopupObj != null)
        {
            // The two loads are awaited in turn, the base first and then the popup.
            yield return StartCoroutine(asyncObj);
            yield return StartCoroutine(asyncPopupObj);

            var prefab = asyncObj.GetAsset<GameObject>();
            var prefabPopup = asyncPopupObj.GetAsset<GameObject>();

            if (prefab != null && prefabPopup != null)
            {
                var go = Instantiate(prefab, _root.transform, false);
                _LeagueMainBaseObj = go.GetComponent<LeagueMainBaseObj>();
                // The base stays transparent while both init coroutines and the scroll measurement
                // run, and it is made visible again at the end of this block.
                _LeagueMainBaseObj.GetComponent<CanvasGroup>().alpha = 0.0f;

                var goPopup = Instantiate(prefabPopup, _rootPopup.transform, false);
                _LeagueMainPopupObj = goPopup.GetComponent<LeagueMainPopupObj>();

                if (_LeagueMainBaseObj != null && _LeagueMainPopupObj != null)
                {
                    // The base init runs to completion, holding the popup instance, before the
                    // popup builds its reward list.
                    yield return StartCoroutine(_LeagueMainBaseObj.init(_LeagueMainPopupObj));
                    yield return StartCoroutine(_LeagueMainPopupObj.init());

                    // 報酬内容のスクロール幅チェック待ち
                    _LeagueMainPopupObj._objPopupReward.GetComponent<CanvasGroup>().alpha = 0.0f;
                    // The reward popup is activated but transparent so that its scroll view can be
                    // measured without being seen.
                    _LeagueMainPopupObj._objPopupReward.SetActive(true);
                    WSCCommon wscCom = new WSCCommon();
                    yield return StartCoroutine(wscCom.changeScrollHeightAndSize(_LeagueMainPopupObj._scrReward, 900));
                    // The popup is hidden again and its alpha is restored, so a later
                    // SetActive(true) shows it fully opaque.
                    _LeagueMainPopupObj._objPopupReward.SetActive(false);
                    _LeagueMainPopupObj._objPopupReward.GetComponent<CanvasGroup>().alpha = 1.0f;
                }
                _LeagueMainBaseObj.GetComponent<CanvasGroup>().alpha = 1.0f;
            }

            // Two unload calls follow the two prefab load requests on the same bundle name.
            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );

            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );
        }

        // Loading is cleared on every path through the method, including when a request or prefab
        // was null.
        _leader.IsLoading = false;

        yield break;
    }

    // ---------------

    /// <summary>
    /// シーン出現開始 出現トランジション開始直前
    /// </summary>
    private void OnAppearSceneStart()
    {
        // Header and footer are switched on just before the appear transition starts.
        SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
        SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
    }

    /// <summary>
    /// シーン出現終了 出現トランジション終了直後
    /// </summary>
    private void OnAppearSceneEnd()
    {
    }

    /// <summary>
    /// シーン退去開始 退去トランジション開始直前 初回を除く
    /// </summary>
    private void OnDisappearSceneStart()
    {
    }

    /// <summary>
    /// シーン退去終了 退去トランジション終了直後 初回を除く
    /// </summary>
    private void OnDisappearSceneEnd()
    {
    }

}
