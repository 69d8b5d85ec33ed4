/*
 * Shows, or skips, the EP-bonus gacha panel after a Road to Glory match. init takes the bonus
 * count and the per-gacha requirement, preferring the match result over the values cached in
 * CRDataManager, and stores the last stage and rank there. When the count is below the requirement
 * it requests another scene; otherwise it makes the panel visible. The gacha button runs a guarded
 * coroutine that calls the server, prepares local play data and moves to the 3D gacha scene. The
 * reward button opens the CRHomePopupObj passed to init and waits until that popup's image closes,
 * so init must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws;
using Ws.Net;
using Ws.Net.Mode.Rtg;
using Ws.WorkData;
using AssetBundles;
using LWF;
using UnityEngine.UI;

public class CRAfterAddTotalEPBaseObj : MonoBehaviour
{
    /// <summary>
    /// Supplied by init; OnClickReward and createRewardData use its EP gacha image and its item
    /// loop coroutine.
    /// </summary>
    private CRHomePopupObj _objCRHomePopup = null;
    public GameObject _objPopupReward;
    public Text _objTextNeedEp;
    public Text _objTextHaveEpNum;
    public Text _objTextPlayGachaCnt;
    public Text _objTextHaveEpNumButton;

    /// <summary>
    /// Guard against repeated taps: set at the start of doRtgGacha and cleared only after the scene
    /// request, so a second tap during the server call starts nothing.
    /// </summary>
    bool b_run_gacha = false;

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
    }
    
    public void init(CRHomePopupObj objCRHomePopup)
    {
        _objCRHomePopup = objCRHomePopup;

        // The panel starts invisible so nothing flashes when the code below leaves for another
        // scene; alpha becomes 1 only when the bonus is sufficient.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;

        uint EpBonusCnt = CRDataManager.EpBonusCnt;
        uint NeedEpBonus = CRDataManager.NeedEpBonus;

        // Values from the match result override the cached CRDataManager values.
        if (Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.RtgGacha.Exists())
        {
            EpBonusCnt = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.RtgGacha.EpBonusCnt;
            NeedEpBonus = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.RtgGacha.EpBonusPerGacha;
        }

        CRDataManager.LastStageId = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.LastResult.StageId;
        CRDataManager.LastRank = Ws.WorkData.Work.Result.Mode.Rtg.EndMatch.LastResult.Rank;

        // Example: count 3 with need 5 leaves the scene; count 12 with need 5 shows the panel, and
        // the play text below gets 12 / 5 = 2.
        if (EpBonusCnt < NeedEpBonus)
        {
            MasterRgStage pStage = MasterData.RgStage[CRDataManager.LastStageId];
            // Counts stages whose UnlockRgStageId is the last played stage; when several exist,
            // only the first one found is checked below.
            int beforecnt = MasterData.RgStage.Where(r => r.UnlockRgStageId == CRDataManager.LastStageId).Count();

            if (beforecnt > 0)
            {
                MasterRgStage pBeforeStage = (MasterData.RgStage.Where(r => r.UnlockRgStageId == CRDataManager.LastStageId)).First();

                // CRGameOver is requested only when the last rank number is greater than that
                // stage's UnlockRankPrevStage and the player has no entry for it in
                // RoadToGlory.Stages; every other case goes to CRSelectLeague.
                if (CRDataManager.LastRank > pBeforeStage.UnlockRankPrevStage && !(Ws.WorkData.Work.Mode.RoadToGlory.Stages.ContainsKey(pBeforeStage.Id)))
                {
                    SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "CRGameOver");
                }
                else
                {
                    SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "CRSelectLeague");
                }
            }
            else
            {
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, "CRSelectLeague");
            }
        }
        else
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
        }


        // The texts are filled even when a scene change was just requested.
        _objTextNeedEp.text = string.Format(TextResources.GetText(CRDataManager.TXT_CR_0064), NeedEpBonus);
        _objTextHaveEpNum.text = EpBonusCnt.ToString();
        _objTextHaveEpNumButton.text = EpBonusCnt.ToString();
        // Unsigned integer division truncates, so only whole gacha plays are counted.
        _objTextPlayGachaCnt.text = string.Format(TextResources.GetText(CRDataManager.TXT_CR_0017), (int)(EpBonusCnt / NeedEpBonus));
    }

    public void onClickGacha()
    {
        StartCoroutine(doRtgGacha());
    }

    public IEnumerator doRtgGacha()
    {
        if (b_run_gacha) yield break;
        b_run_gacha = true;

        USnd.AudioManager.Play(SoundManager.SE_SELECT);

        // Waits for the server reply, because the GachaDisp read on the next step comes from that
        // reply's result data.
        yield return WebApiManager.Request(new Ws.Net.Mode.Rtg.DoRtgGacha());
        var local = GachaCommon.GetLocalPlayData();

        yield return local.Setup(Ws.WorkData.Work.Result.Mode.Rtg.DoRtgGacha.GachaDisp);
        // Names the scene to show after the gacha playback finishes.
        local.scenePlay2dAfter = "CRGachaResult";
        SoundManager.StopBgm();
        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "GachaPlay3d");

        b_run_gacha = false;
    }

    public void OnClickReward()
    {
        _objPopupReward.SetActive(true);

        _objCRHomePopup._imgPopUpEpGacha.gameObject.SetActive(true);
        StartCoroutine(createRewardData(CRDataManager.LastStageId));
    }
    
    private IEnumerator createRewardData(uint stageId)   
    {
        // First waits for the popup to fill its item list for the stage, then waits until its
        // image is deactivated before hiding the reward container.
        yield return StartCoroutine(_objCRHomePopup.loopItemEpGacha(stageId));

        yield return new WaitWhile(() =>
        {
            bool bExists = true;
            // bExists is always true, so the wait lasts exactly as long as the image stays active
            // in the hierarchy.
            return _objCRHomePopup._imgPopUpEpGacha.gameObject.activeInHierarchy == bExists;
        });

        _objPopupReward.SetActive(false);
    }
}
