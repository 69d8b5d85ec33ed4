/*
 * Controls the league scene. It loads the shared background sprite into BgManager, then
 * instantiates the league base prefab under m_Root and asks it to build plates. The base object
 * calls the private onClickBackButton and onClickLeaguePlate methods through SendMessage.
 * TransitionLeader.IsLoading stays true for the whole of Start.
 */
using AssetBundles;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>
/// Awake reads TransitionLeader with GetComponent, and the attribute makes sure it exists.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class ChampRoadLeagueController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject m_Root;

    private ChampRoadLeagueBaseObj m_LeagueBase;
    private TransitionLeader m_Leader;

    private readonly string CHAMPROAD_COMMON_BUNDLE = "ws/menu/match/champroad/champroad_common";
    private readonly string CHAMPROAD_BG_ASSET = "Match_img_ChampionsLoad_BGDither";
    private readonly string CHAMPROAD_LEAGUE_BUNDLE = "ws/menu/match/champroad/champroad_league";
    private readonly string CHAMPROAD_PREFAB_ASSET = "BaseObj";

    bool ISceneInfo.BackKey.Enable() {
        return true;
    }

    void Awake()
    {
        this.m_Leader = this.GetComponent<TransitionLeader>();
    }

    // Use this for initialization
    IEnumerator Start ()
    {
        Log.Info ("ChampRoad", "Start() start", this.gameObject);
        this.m_Leader.IsLoading = true;

        // 背景
        AssetBundleLoadAssetOperation asyncBg = AsBundleManager.LoadAssetAsync(CHAMPROAD_COMMON_BUNDLE, CHAMPROAD_BG_ASSET, typeof(Sprite));
        // A null request skips the background and loading goes straight on to the prefab.
        if (asyncBg != null)
        {
            yield return StartCoroutine (asyncBg);
            Sprite sprite = asyncBg.GetAssetSprite ();
            if (sprite != null)
            {
                SingletonMonoBehaviour<BgManager>.Instance.SetBg(sprite, true, false);
            }

            // The common bundle is unloaded once the sprite has been handed to BgManager.
            AsBundleManager.UnloadAssetBundle (CHAMPROAD_COMMON_BUNDLE);
        }

        // プレハブ
        AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(CHAMPROAD_LEAGUE_BUNDLE, CHAMPROAD_PREFAB_ASSET, typeof(GameObject));
        if (asyncObj != null) {
            yield return StartCoroutine (asyncObj);

            GameObject prefab = asyncObj.GetAsset<GameObject>();

            if (prefab != null) {
                GameObject go = UnityEngine.Object.Instantiate(prefab, this.m_Root.transform, false) as GameObject;
                this.m_LeagueBase = go.GetComponent<ChampRoadLeagueBaseObj>();

                // セットアップ
                if (this.m_LeagueBase != null)
                {
                    // -1 is passed as selectedId.
                    m_LeagueBase.SetupLeaguePlate(-1);
                }
            }

            AsBundleManager.UnloadAssetBundle (CHAMPROAD_LEAGUE_BUNDLE);
        }

        // Cleared whether or not the prefab loaded.
        this.m_Leader.IsLoading = false;
        Log.Info ("ChampRoad", "Start() end", this.gameObject);
    }

    void OnAppearSceneStart()
    {
        Log.Info ("ChampRoad", "AppearStart", this.gameObject);
    }

    void OnAppearSceneEnd()
    {
        Log.Info ("ChampRoad", "AppearEnd", this.gameObject);
    }

    private void onClickBackButton()
    {
        // The basic background is restored before going back, because Start replaced it with the
        // league sprite.
        SingletonMonoBehaviour<BgManager>.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic, true, true);
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);

        return;
    }

    /// <summary>
    /// Reached through SendMessage from ChampRoadLeagueBaseObj; it only logs the id.
    /// </summary>
    private void onClickLeaguePlate(int id)
    {
        Debug.Log ("Recieved message from LeaguePlate: " + id);

        return;
    }
}
