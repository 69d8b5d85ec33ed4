/*
 * Scene shown after a Road to Glory section ends. Start loads the season popup and picks the
 * normal or event stage data according to EventFlag, once from the pre-match snapshot
 * (Work.Before) and once from the current data, and finds the player's team in each. If sections
 * remain, and this was section 1 or the player's rank changed, it loads the stage background and a
 * rank animation showing the old rank, the new rank and an up or down arrow. It then waits until
 * the animation object is deactivated. Afterwards it shows the win-point and scoreless reward
 * dialogs one after the other, waiting for each to close, and finally calls the popup's onClickOk
 * to choose the next scene. The back key is disabled throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws;

using UnityEngine.UI;

using Ws.WorkData;
using Ws.WorkData.Result.Common;

using AssetBundles;
using LWF;

[RequireComponent(typeof(TransitionLeader))]
public class CRAfterSeasonController : MonoBehaviour, ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject _root = null;
    /// <summary>
    /// Parent for the instantiated season popup.
    /// </summary>
    public GameObject _rootPopup = null;

    private TransitionLeader _leader;
    readonly string CR_AFTER_SEASON_POPUP_PREFAB_ASSET = "CRAfterSeasonPopupObj";
    readonly string CR_RANK_LWF_FILE = "Match_ani_road_rank_lwf";
    readonly string CR_RANK_LWF_INFO = "Match_ani_road_rank_info";

    private CRAfterSeasonPopupObj _CRAfterSeasonPopup = null;

    // 戻るボタン
    bool ISceneInfo.BackKey.Enable()
    {
        // Disables the back key so this flow can only be left through the popup.
        return false;
    }

    // Use this for initialization
    void Awake()
    {
        _leader = GetComponent<TransitionLeader>();
    }

    IEnumerator Start()
    {
        // Loading stays on while assets load; it is cleared while the rank animation waits for the
        // player and again before the reward dialogs.
        _leader.IsLoading = true;

        SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

        WSCCommon wscCom = new WSCCommon();

        var asyncPopupObj = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, CR_AFTER_SEASON_POPUP_PREFAB_ASSET, typeof(GameObject));
        if (asyncPopupObj != null)
        {
            yield return StartCoroutine(asyncPopupObj);
            var prefabPopup = asyncPopupObj.GetAsset<GameObject>();
            if (prefabPopup != null)
            {
                var goPopup = Instantiate(prefabPopup, _rootPopup.transform, false) as GameObject;
                _CRAfterSeasonPopup = goPopup.GetComponent<CRAfterSeasonPopupObj>();
            }
            // The bundle is unloaded as soon as the popup asset is taken; the background load
            // below loads it again.
            AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);

            if (_CRAfterSeasonPopup != null)
            {
                // The pre-match snapshot holds the section number and rank from before this
                // result; EventFlag selects the event stage instead of the normal one.
                Ws.WorkData.Mode.RoadToGlory.CurrentStageWork currentStageDataPrev = Ws.WorkData.Work.Before.Mode.RoadToGlory.CurrentStage;
                if( CRDataManager.EventFlag == true )
                {
                    currentStageDataPrev = Ws.WorkData.Work.Before.Mode.RoadToGlory.CurrentStageEvent;
                }
                Ws.WorkData.Mode.RoadToGlory.TeamWork myTeamPrev = null;
                // Takes the first team flagged IsPlayer; myTeamPrev stays null if there is none.
                foreach (Ws.WorkData.Mode.RoadToGlory.TeamWork team in currentStageDataPrev.Teams)
                {
                    if (team.IsPlayer == true)
                    {
                        myTeamPrev = team;
                        break;
                    }
                }

                // Example: SecNo 3 of 3 sections skips the animation; onClickOk then sends the
                // player to CRSeasonResult.
                if (currentStageDataPrev.SecNo < currentStageDataPrev.Secs.Count)
                {
                    Ws.WorkData.Mode.RoadToGlory.CurrentStageWork currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
                    if (CRDataManager.EventFlag == true)
                    {
                        currentStageData = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
                    }

                    Ws.WorkData.Mode.RoadToGlory.TeamWork myTeam = null;
                    foreach (Ws.WorkData.Mode.RoadToGlory.TeamWork team in currentStageData.Teams)
                    {
                        if (team.IsPlayer == true)
                        {
                            myTeam = team;
                            break;
                        }
                    }

                    // Shown for the first section, where there is no earlier rank to compare, or
                    // when the rank changed. Example: previous rank 5 and current rank 3 plays it
                    // with the up arrow.
                    if (currentStageDataPrev.SecNo == 1 || myTeamPrev.Rank != myTeam.Rank)
                    {
                        Sprite spriteStageBg = null;
                        // The format pads the stage id to four digits, so stage 12 gives
                        // "Rtgl_bg_stage_0012_etc".
                        AssetBundleLoadAssetOperation asyncStageBg = AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE, string.Format(CRDataManager.CR_STAGE_BG_ASSET, currentStageData.StageId), typeof(Sprite));
                        if (asyncStageBg != null)
                        {
                            yield return StartCoroutine(asyncStageBg);
                            spriteStageBg = asyncStageBg.GetAssetSprite();
                            _CRAfterSeasonPopup._imgStageBg.SetSpriteAndEnabled(spriteStageBg);
                            AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
                        }

                        WSCCommon animeRank = new WSCCommon();
                        // The animation is loaded from a separate bundle whose name is the main
                        // bundle name plus "_sub".
                        yield return StartCoroutine(animeRank.loadAnimeLwf(CRDataManager.CR_MAIN_BUNDLE + "_sub", CR_RANK_LWF_FILE, CR_RANK_LWF_INFO));

                        _CRAfterSeasonPopup._imgStageBg.gameObject.SetActive(true);

                        _CRAfterSeasonPopup._objRankLwf.SetActive(true);

                        {
                            LWFObject lwf = animeRank.startAnimeLwf(CR_RANK_LWF_FILE, _CRAfterSeasonPopup._objRankLwf, 1280);
                            // The named clips are set in the postLoad handler, after the animation
                            // has finished loading.
                            lwf.lwf.rootMovie.AddEventHandler("postLoad", movie => {
                                LWF.Movie mcNumBefore = lwf.lwf.rootMovie["mc_num_before"];
                                if (currentStageDataPrev.SecNo == 1)
                                {
                                    // For the first section no previous rank is shown; a fixed
                                    // frame is used instead.
                                    mcNumBefore.GotoAndStop(22);
                                }
                                else
                                {
                                    // The frame is the rank plus one, so rank 3 shows frame 4.
                                    mcNumBefore.GotoAndStop((int)myTeamPrev.Rank + 1);
                                }
                                LWF.Movie mcNumAfter = lwf.lwf.rootMovie["mc_num_after"];
                                mcNumAfter.GotoAndStop((int)myTeam.Rank + 1);
                                LWF.Movie mcRank = lwf.lwf.rootMovie["mc_updown"];
                                // A smaller rank number counts as a rise, so 5 to 3 shows
                                // "yaji_up". Equal ranks only get here on the first section, which
                                // also shows up, so "yaji_down" always means the rank number grew.
                                if (currentStageDataPrev.SecNo == 1 || myTeamPrev.Rank > myTeam.Rank)
                                {
                                    mcRank.GotoAndStop("yaji_up");
                                }
                                else
                                {
                                    mcRank.GotoAndStop("yaji_down");
                                }
                            });
                            lwf.AddEventHandler("seRankhit01", (movie, button) => USnd.AudioManager.Play(SoundManager.SE_RTG_RANK_HIT01));
                            lwf.AddEventHandler("seNumber01", (movie, button) => USnd.AudioManager.Play(SoundManager.SE_LB_NUMBER));
                            // The sound choice follows the same condition as the arrow choice.
                            if (currentStageDataPrev.SecNo == 1 || myTeamPrev.Rank > myTeam.Rank)
                            {
                                lwf.AddEventHandler("seRankup", (movie, button) => USnd.AudioManager.Play(SoundManager.SE_LEVEL_UP));
                            } else
                            {
                                lwf.AddEventHandler("seRankdown", (movie, button) => USnd.AudioManager.Play(SoundManager.SE_RM_CHALLENGE_FAIL01));
                            }
                            // The OK button appears only when the animation raises rankEnd.
                            // Deactivating _objRankLwf, for example through
                            // CRAfterSeasonPopupObj.onClickOkNext, ends the wait below.
                            lwf.AddEventHandler("rankEnd", (movie, button) => _CRAfterSeasonPopup._objOkButton.SetActive(true));
                        }

                        // Loading is cleared so the player can use the OK button while the
                        // animation plays, and set again once the wait ends.
                        _leader.IsLoading = false;

                        yield return new WaitWhile(() =>
                        {
                            bool bExists = true;
                            return _CRAfterSeasonPopup._objRankLwf.activeInHierarchy == bExists;
                        });

                        _leader.IsLoading = true;
                    }
                }
                _leader.IsLoading = false;

                // do { } while (false) runs its body exactly once. Each reward dialog is shown
                // only if its popup data exists, and the wait on DialogManager keeps the two
                // dialogs from overlapping.
                do
                {
                    if (Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.WinPtRewardPopup.Exists())
                    {
                        CommonRewardPopupWork wdReward = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.WinPtRewardPopup;

                        string title = wdReward.Title;
                        string message = wdReward.Message;

                        SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(wdReward.Rewards.ToArray(), message, title, null);

                        yield return new WaitWhile(() =>
                        {
                            return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
                        });
                    }
                } while (false);
                do
                {
                    if (Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.ScorelessRewardPopup.Exists())
                    {
                        CommonRewardPopupWork wdReward = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.ScorelessRewardPopup;

                        string title = wdReward.Title;
                        string message = wdReward.Message;

                        SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(wdReward.Rewards.ToArray(), message, title, null);

                        yield return new WaitWhile(() =>
                        {
                            return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
                        });
                    }
                } while (false);
            }
        }
        // Reached on every path, including when the animation was skipped; the popup decides which
        // scene comes next.
        _CRAfterSeasonPopup.onClickOk();
    }

    void OnAppearSceneStart()
    {
        // Footer Off
        SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
        // The header and footer are hidden as this scene starts to appear.
        SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
    }

    void OnAppearSceneEnd()
    {
    }

    void OnDisappearSceneStart()
    {
    }

    void OnDisappearSceneEnd()
    {
    }
}
