/*
 * Builds the player (card) ranking scene in Start while the TransitionLeader is held in its
 * loading state. It fetches card ranking data, then picks a background from the shared league
 * category and a title sprite from the shared ranking category. Both sprites are loaded from the
 * league main bundle into LeagueDataManager fields. The title sprite must be stored before the
 * base object's init runs, because that init reads it. After the prefab is instantiated, the
 * scroll view's size is checked once the rows are built.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using Ws;

using System.Collections;

/// <summary>
/// 選手ランキングシーンのコントローラ.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class LeaguePlayerRankingController : MonoBehaviour, ISceneInfo.BackKey
{

    /// <summary>Prefab格納ルート</summary>
    [SerializeField] private GameObject _root;

    /// <summary>遷移担当</summary>
    private TransitionLeader _leader;
    /// <summary>選手ランキング ベースオブジェクト</summary>
    private LeaguePlayerRankingBaseObj _LeaguePlayerRankingBaseObj;
    /// <summary>選手ランキング 使用Prefab群AssetBundle名</summary>
    private readonly string LEAGUE_PLAYER_RANKING_PREFAB_ASSET     = "LeaguePlayerRankingBaseObj";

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
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start()
    {
        // The loading state is held until the end of Start.
        _leader.IsLoading = true;

        // リーグカードランキング取得
        yield return StartCoroutine(
            LeagueDataManager.getLeagueCardRankingData());

        // カテゴリに応じたBG背景を用意する
        string bgName    = string.Empty;
        string titleName = string.Empty;

        // The league category is only read here and not set. A special league's NONE falls to the
        // default, which is the normal league background.
        switch(LeagueDataManager._targetLeagueCategory)
        {
            case CSDEF.LEAGUE.CAT.NORMAL :
                bgName = LeagueDataManager.LEAGUE_MAIN_LEAGUE_BG;
                break;
            case CSDEF.LEAGUE.CAT.GP:
                bgName = LeagueDataManager.LEAGUE_MAIN_GRANDPRIX_BG;
                break;
            case CSDEF.LEAGUE.CAT.OPEN:
                bgName = LeagueDataManager.LEAGUE_MAIN_OPEN_LEAGUE_BG;
                break;
            default:
                bgName = LeagueDataManager.LEAGUE_MAIN_LEAGUE_BG;
                break;
        }

        // タイトルも決定する
        switch(LeagueDataManager._targetRankingCategory)
        {
            case CSDEF.LEAGUE.CARD_RANKING_CAT.SCORER :
                titleName = LeagueDataManager.LEAGUE_RANKING_SCORER_TITLE;
                break;

            case CSDEF.LEAGUE.CARD_RANKING_CAT.ASSIST :
                titleName = LeagueDataManager.LEAGUE_RANKING_ASSIST_TITLE;
                break;

            case CSDEF.LEAGUE.CARD_RANKING_CAT.MVP :
                titleName = LeagueDataManager.LEAGUE_RANKING_MVP_TITLE;
                break;

            // An unknown ranking category uses the scorer title sprite.
            default:
                titleName = LeagueDataManager.LEAGUE_RANKING_SCORER_TITLE;
                break;
        }

        // 背景
        var asyncMainBg = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            bgName,
            typeof(Sprite)

        );

        // When the request is null, the background is left unchanged and the shared sprite keeps
        // its previous value.
        if (asyncMainBg != null)
        {
            yield return StartCoroutine(asyncMainBg);

            LeagueDataManager._spriteMainBg = asyncMainBg.GetAssetSprite();

            // BG画像を適用
            BgManager.Instance.SetBg(LeagueDataManager._spriteMainBg);

            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );
        }

        // ランキング内容に応じたタイトル変更
        var asyncMainTitle = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            titleName,
            typeof(Sprite)

        );

        if (asyncMainTitle != null)
        {
            yield return StartCoroutine(asyncMainTitle);

            // LeaguePlayerRankingBaseObj.init applies this field as its title background, so it
            // has to be loaded before the init call below.
            LeagueDataManager._spriteMainRankingTitle = asyncMainTitle.GetAssetSprite();

            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );
        }

        // The prefab request is issued only after both sprite requests have finished and the
        // bundle has been unloaded.
        var asyncObj = AsBundleManager.LoadAssetAsync(
            LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            LEAGUE_PLAYER_RANKING_PREFAB_ASSET,
            typeof(GameObject)

        );

        if (asyncObj != null)
        {
            yield return StartCoroutine(asyncObj);

            var prefab = asyncObj.GetAsset<GameObject>();

            // When the prefab is missing, nothing is instantiated, but the bundle is still
            // unloaded and loading is still cleared.
            if (prefab != null)
            {
                var go = Instantiate(
                    prefab,
                    _root.transform,
                    false);

                _LeaguePlayerRankingBaseObj = go.GetComponent<LeaguePlayerRankingBaseObj>();

                if (_LeaguePlayerRankingBaseObj != null)
                {
                    // init rebuilds the rows and restores the view's alpha before the scroll check
                    // runs.
                    yield return StartCoroutine(_LeaguePlayerRankingBaseObj.init());

                    // スクロール幅チェック
                    WSCCommon wscCom = new WSCCommon();
                    // The scroll size is measured after the rows exist, so it reflects this data.
                    yield return StartCoroutine(wscCom.checkScrollSize(_LeaguePlayerRankingBaseObj._scrRanking));
                }
            }

            AsBundleManager.UnloadAssetBundle(
                LeagueDataManager.LEAGUE_MAIN_BUNDLE
            );
        }

        // Loading is cleared on every path, whether or not the prefab loaded.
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
