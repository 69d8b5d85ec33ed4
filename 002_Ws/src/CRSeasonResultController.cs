/*
 * Season result scene controller. Start loads the result and ranking prefabs from the main bundle
 * and places the result view under _root. It then loads the victory LWF, and if the player's team
 * is ranked 1, plays that animation with sound handlers and waits until the victory image is
 * hidden. After that it gets the team emblems, builds the ranking popup inside the result view and
 * unloads the bundle. Finally it loads the background LWF and passes it and the player's team to
 * the view's init. IsLoading is held true throughout except while the victory animation is
 * showing. The back key closes the ranking popup if it is open, and otherwise acts as the result
 * OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws.WorkData.Common;

[RequireComponent(typeof(TransitionLeader))]
public class CRSeasonResultController: MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage, IEventSystemHandler
{
    [SerializeField]
    private GameObject _root;

    private TransitionLeader _leader;

    // プレファブとワーク


    //以下シーズンデータをセットするワーク
    private CRSeasonResultBaseObj                           _CRSeasonResultBase         = null;
    private CRRankingBaseObj                                _CRRankingBase              = null;

    //プレファブアセット
    private readonly string CR_SEASON_RESULT_PREFAB_ASSET   = "CRSeasonResultBaseObj";
    private readonly string CR_COMMON_RANKING_PREFAB_ASSET  = "CRRankingBaseObj";

    //LWFアセット
    private readonly string CR_SEASON_RESULT_BG_LWF_FILE    = "Match_ani_road_light01_lwf";
    private readonly string CR_SEASON_RESULT_BG_LWF_INFO    = "Match_ani_road_light01_info";

    //勝利時のアニメ
    private readonly string CR_SEASON_RESULT_VICTORY_LWF_FILE = "Match_ani_road_prize01_lwf";
    private readonly string CR_SEASON_RESULT_VICTORY_LWF_INFO = "Match_ani_road_prize01_info";

    /// <summary>
    /// Back-key handling stays on here and is routed through OnBackKeyRecieved.
    /// </summary>
    bool Ws.ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    private void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    private IEnumerator Start()
    {
        _leader.IsLoading = true;
        WSCCommon wscCom = new WSCCommon();

        //ステージデータ取得
        Ws.WorkData.Mode.RoadToGlory.CurrentStageWork currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
        if (CRDataManager.EventFlag)
        {
            // This makes the same event-stage choice as CRRankingBaseObj, so the result and the
            // ranking list describe the same stage.
            currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
        }

        var asyncObj = Ws.AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_SEASON_RESULT_PREFAB_ASSET, typeof(GameObject));
        var rankingObj = Ws.AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_COMMON_RANKING_PREFAB_ASSET, typeof(GameObject));

        if (asyncObj != null && rankingObj != null)
        {
            // Both loads are awaited one after the other before either asset is read.
            yield return StartCoroutine(asyncObj);
            yield return StartCoroutine(rankingObj);

            var prefab = asyncObj.GetAsset<GameObject>();
            if (prefab != null)
            {
                var go = Instantiate(prefab, _root.transform, false);
                this._CRSeasonResultBase = go.GetComponent<CRSeasonResultBaseObj>();

                if (this._CRSeasonResultBase != null)
                {
                    LWFObject lwfVictory = null;        //勝利時
                    // The victory LWF is loaded for every rank and returned through the callback;
                    // it is only played for rank 1.
                    yield return StartCoroutine(wscCom.getAnimeLwf(CRDataManager.CR_MAIN_BUNDLE + "_sub", CR_SEASON_RESULT_VICTORY_LWF_FILE,
                                                        CR_SEASON_RESULT_VICTORY_LWF_INFO, this._CRSeasonResultBase._objLwfVictory, 1280, r => lwfVictory = r));


                    //シーズン用情報取得
                    Ws.WorkData.Mode.RoadToGlory.TeamWork myTeam = null;
                    // The first team with IsPlayer is used; a player team has to be present,
                    // because myTeam is dereferenced right after the loop.
                    foreach (var team in currentStageData.Teams)
                    {
                        if (team.IsPlayer)
                        {
                            myTeam = team;
                            break;
                        }
                    }

                    //勝利時の場合、勝利アニメ表示
                    if (myTeam.Rank == 1)
                    {
                        lwfVictory.AddEventHandler("prizeStrt",   (arg1, arg2) => { USnd.AudioManager.Play(Ws.SoundManager.SE_LB_RUN2); });

                        lwfVictory.AddEventHandler("whiteStrt",   (arg1, arg2) => 
                        {
                            USnd.AudioManager.Play(Ws.SoundManager.SE_GC_FLASH1);
                            USnd.AudioManager.Play(Ws.SoundManager.SE_GC_GHEER2);
                        });
                        lwfVictory.AddEventHandler("winnerStrt",  (arg1, arg2) => { USnd.AudioManager.Play(Ws.SoundManager.SE_GC_FLY1); });
                        lwfVictory.AddEventHandler("winnerRvrs",  (arg1, arg2) => { USnd.AudioManager.Play(Ws.SoundManager.SE_GC_MOVE1); });

                        lwfVictory.AddEventHandler("congStrt",    (arg1, arg2) =>
                        {
                            USnd.AudioManager.Play(Ws.SoundManager.SE_GC_ITEM_GET1);
                            USnd.AudioManager.Play(Ws.SoundManager.SE_GC_GHEER1_LOOP);
                        });
                        lwfVictory.AddEventHandler("prizeEnd",    (arg1, arg2) => 
                        {
                            //Finishボタン有効
                            this._CRSeasonResultBase._objButtonVictoryOk.SetActive(true);
                        });

                        Ws.SoundManager.PlayBgm(Ws.SoundManager.BGM_TYPE.RtgVictory);

                        this._CRSeasonResultBase._imgVictoryAnime.gameObject.SetActive(true);
                        // Loading is released so the animation can be seen; the wait ends when
                        // onClickLwfVictoryOk hides the image, and the button for that appears on
                        // prizeEnd.
                        _leader.IsLoading = false;

                        yield return new WaitWhile(() => this._CRSeasonResultBase._imgVictoryAnime.IsActive());

                        // The cheer loop started on congStrt is stopped here, and loading is
                        // raised again for the steps that follow.
                        USnd.AudioManager.StopLabel(Ws.SoundManager.SE_GC_GHEER1_LOOP);

                        _leader.IsLoading = true;

                    }

                    //ランキングポップアップのエンブレム用Dictionary
                    Dictionary<uint, Sprite> spriteTeamEmb = new Dictionary<uint, Sprite>();

                    // The callback replaces the empty dictionary with the one the helper builds.
                    yield return StartCoroutine(wscCom.getEmblemSprites(this.gameObject, currentStageData.Teams,
                                                        r => spriteTeamEmb = r));

                    //ランキングポップアップを生成しておく
                    var prefabRanking = rankingObj.GetAsset<GameObject>();
                    if (prefabRanking != null)
                    {
                        var goRanking = Instantiate(prefabRanking, this._CRSeasonResultBase._imgPopUpRanking.transform, false);
                        _CRRankingBase = goRanking.GetComponent<CRRankingBaseObj>();
                        // Giving the popup image to init makes the ranking's OK button, and the
                        // back key, hide that popup.
                        _CRRankingBase.init(this._CRSeasonResultBase._imgPopUpRanking);
                        _CRRankingBase.loopItemRanking(spriteTeamEmb);
                    }

                    // The main bundle is unloaded once both prefabs are instantiated; the
                    // background LWF below comes from the "_sub" bundle.
                    Ws.AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);

                    LWFObject lwf           = null; //背景用
                    yield return StartCoroutine(wscCom.getAnimeLwf(CRDataManager.CR_MAIN_BUNDLE + "_sub", CR_SEASON_RESULT_BG_LWF_FILE,       
                                                        CR_SEASON_RESULT_BG_LWF_INFO, this._CRSeasonResultBase._objLwfBg, 1280, r => lwf = r));

                    //シーズンにあわせて初期化
                    this._CRSeasonResultBase.init(lwf, myTeam);
                }
            }

            Ws.AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);

            _leader.IsLoading = false;
        }
    }

    /// <summary>
    /// Androidキー無効 okボタンで代用する
    /// </summary>
    public void OnBackKeyRecieved()
    {
        // An open ranking popup takes priority and is closed first; otherwise, if the background
        // is shown, the key works like the result OK button.
        if (this._CRSeasonResultBase._imgPopUpRanking.gameObject.activeInHierarchy)
        {
            this._CRRankingBase.onClickOk();
        }
        else if(this._CRSeasonResultBase._objLwfBg.activeInHierarchy)
        {
            this._CRSeasonResultBase.onClickOk();
        }
    }

    private void OnAppearSceneStart()
    {
        // The header and footer are hidden as soon as the scene starts to appear.
        Ws.MenuManager.Instance.SetHeaderActive(false);
        Ws.MenuManager.Instance.SetFooterActive(false);
    }

    private void OnAppearSceneEnd()
    {}

    private void OnDisappearSceneStart()
    {}

    private void OnDisappearSceneEnd()
    {}
}
