/*
 * Builds the special match screen in one coroutine. It loads a shared campaign bar prefab, then
 * the main content prefab under _root, then two LWF opening animations from the main bundle, hands
 * them to SPMatchBaseObj and waits for its init. The TransitionLeader's IsLoading flag covers the
 * whole load. Interaction is switched off as soon as the main content exists and is switched back
 * on only when the first-time explanation, started once the scene finishes appearing, has ended.
 * While that explanation runs, _bBusyFirst makes the back key play an NG sound instead of reaching
 * the main content.
 */
using static CSDEF;
using System.Collections;
using UnityEngine;
using USnd;
using Ws;

/// <summary>
/// スペシャルマッチメイン処理を行うクラスです。
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class SPMatchController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
    /// <summary>SPスキルマッチメインベースバンドル.</summary>
    public static readonly string SP_MATCH_MAIN_BUNDLE = "ws/menu/match/sp/sp_match_main";

    /// <summary>
    /// カテゴリ背景アセット名
    /// </summary>
    public static readonly string SP_MATCH_MAIN_BG_IMG_ASSET = "skill_bg_TAB_0001_etc";

    /// <summary> キャンペーン用情報画面のオープン演出：レイアウトファイル .</summary>
    public static readonly string SP_MATCH_MAIN_OPEN_LWF_FILE = "Match_eff_skill_unlock02_lwf";

    /// <summary> キャンペーン用情報画面のオープン演出：インフォファイル .</summary>
    public static readonly string SP_MATCH_MAIN_OPEN_INFO_FILE = "Match_eff_skill_unlock02_info";

    /// <summary> キャンペーンアイテム用情報画面のオープン演出：レイアウトファイル .</summary>
    public static readonly string SP_MATCH_MAIN_OPEN_ITEM_LWF_FILE = "Match_eff_skill_unlock01_lwf";

    /// <summary> キャンペーンアイテム用情報画面のオープン演出：インフォファイル .</summary>
    public static readonly string SP_MATCH_MAIN_OPEN_ITEM_INFO_FILE = "Match_eff_skill_unlock01_info";

    /// <summary>Rootオブジェクト　ここにスペシャルマッチ系のオブジェが乗る.</summary>
    [SerializeField]
    private GameObject _root;

    /// <summary>シーン遷移を管理するコンポーネント.</summary>
    private TransitionLeader _leader;

    /// <summary>プレハブ名　Mainコンテント用.</summary>
    private readonly string SP_MATCH_MAIN_PREFAB_ASSET = "SPMatchBaseObj";

    /// <summary>Mainコンテント.</summary>
    private SPMatchBaseObj _SpSkillMatchMainBase;

    /// <summary>初回案内中のフラグ</summary>
    private bool _bBusyFirst = false;

    /// <summary>
    /// バックキーが押下されても常に有効
    /// </summary>
    /// <returns>true 戻る</returns>
    bool ISceneInfo.BackKey.Enable()
    {
        // The back key is accepted in every state; OnBackKeyRecieved decides whether it is refused
        // or forwarded.
        return true;
    }
#region unity event.    
    /// <summary>
    /// インスタンス生成時に呼ばれます。
    /// </summary>
    private void Awake()
    {
        // Cached once because both Start and firstExplainProc use it; RequireComponent makes Unity
        // add a TransitionLeader alongside this component.
        _leader = GetComponent<TransitionLeader>();
    }

    /// <summary>
    /// フレームが更新される直前に呼ばれます.
    /// </summary>
    /// <returns>コルーチン用</returns>
    private IEnumerator Start()
    {
        // Loading is flagged until the last line of Start, which is reached on every path,
        // including when a load operation comes back null.
        _leader.IsLoading = true;

        // BGM再生
        SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);
#region コモンパーツの取得
        // スペシャルマッチ用キャンペーン情報
        AssetBundles.AssetBundleLoadAssetOperation asyncCampaignObj = AsBundleManager.LoadAssetAsync("ws/menu/menu_common", "CommonCampaignBar", typeof(GameObject));

        // Stays null if the common bundle or its prefab could not be loaded, and that null is
        // passed on to setAnimeObject unchanged.
        GameObject prefabCampaign = null;

        if (asyncCampaignObj != null)
        {
            yield return StartCoroutine(asyncCampaignObj);
            GameObject prefab = asyncCampaignObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                prefabCampaign = prefab;
            }
            // The common bundle is unloaded only after the prefab reference has been taken, and
            // only when the load operation existed.
            AsBundleManager.UnloadAssetBundle( "ws/menu/menu_common" );
        }
#endregion
        // プレハブ取得
        AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(SP_MATCH_MAIN_BUNDLE, SP_MATCH_MAIN_PREFAB_ASSET, typeof(GameObject));

        if (asyncObj != null)
        {
            yield return StartCoroutine(asyncObj);
            GameObject prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
//メインコンテント
                GameObject go = Instantiate<GameObject>(prefab, this._root.transform, false);
                // Interaction stays disabled from here until firstExplainProc finishes.
                _leader.SetInteractable(false);
                _SpSkillMatchMainBase = go.GetComponent<SPMatchBaseObj>();
                
                if(_SpSkillMatchMainBase != null)
                {
                    // Two separate WSCCommon instances load their animations one after the other
                    // from SP_MATCH_MAIN_BUNDLE, before that bundle is unloaded below.
                    WSCCommon animeOpen = new WSCCommon();//キャンペーン演出 .
                    yield return StartCoroutine(animeOpen.loadAnimeLwf(SP_MATCH_MAIN_BUNDLE, 
                                                                       SP_MATCH_MAIN_OPEN_LWF_FILE, 
                                                                       SP_MATCH_MAIN_OPEN_INFO_FILE));

                    WSCCommon animeOpenItem = new WSCCommon();//アイテム演出 .
                    yield return StartCoroutine(animeOpenItem.loadAnimeLwf(SP_MATCH_MAIN_BUNDLE,
                                                                           SP_MATCH_MAIN_OPEN_ITEM_LWF_FILE,
                                                                           SP_MATCH_MAIN_OPEN_ITEM_INFO_FILE));
                    // The animations and the campaign prefab, possibly null, are handed over
                    // before init is started on the next line.
                    _SpSkillMatchMainBase.setAnimeObject(animeOpen, animeOpenItem, prefabCampaign);//パーツ郡の設定 .
                    yield return StartCoroutine(_SpSkillMatchMainBase.init());
                }
            }

            // The main bundle is unloaded even when the prefab was null or had no SPMatchBaseObj,
            // in which case no animations were loaded.
            AsBundleManager.UnloadAssetBundle( SP_MATCH_MAIN_BUNDLE );
        }
        _leader.IsLoading = false;
    }
#endregion
#region メッセージ通知.
    /// <summary>
    /// バックキーハンドラ登録
    /// </summary>
    public void OnBackKeyRecieved()
    {
        // _bBusyFirst is true from OnAppearSceneEnd until firstExplainProc completes.
        if( _bBusyFirst )
        {//初回起動演出中は遷移ボタン押させない
            AudioManager.Play( Ws.SoundManager.SE_NG , -1f);
            return;
        }
        _SpSkillMatchMainBase.OnClickBack();
    }

    /// <summary>
    /// シーンが出現を開始した際に呼ばれます.
    /// </summary>
    private void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
        BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic,false,true);
    }

    /// <summary>
    /// シーンが出現を終了した際に呼ばれます.
    /// </summary>
    /// <remarks>
    /// ヘッダーがない場合は呼ばれません
    /// </remarks>
    private void OnAppearSceneEnd()
    {
        // The flag is set before the coroutine starts, so the back key is refused from the very
        // first frame of the explanation.
        _bBusyFirst = true;
        StartCoroutine(firstExplainProc());//初回案内 .
    }

    /// <summary>
    /// シーンが消滅を開始した際に処理します.
    /// </summary>
    private void OnDisappearSceneStart()
    {
    }

    /// <summary>
    /// シーンが消滅を終了した際に呼ばれます.
    /// </summary>
    private void OnDisappearSceneEnd()
    {
    }
#endregion
#region 初回案内.
    private IEnumerator firstExplainProc()
    {
        // スキルマッチかアーマーマッチかによって案内を表示.
        if ( CSDEF.SP_MATCH.CAT.SKILL == SPMatchBaseObj._viewPageType )//スキルピース用初回案内 .
        {
            yield return Ws.FirstExplainManager.ShowExplain(6);
        }
        else//アーマーピース用初回案内 .
        {
            yield return Ws.FirstExplainManager.ShowExplain(7);
        }
        // Restores the interaction that Start disabled, then lets the back key through again.
        _leader.SetInteractable( true );
        _bBusyFirst = false;
    }
#endregion
}
