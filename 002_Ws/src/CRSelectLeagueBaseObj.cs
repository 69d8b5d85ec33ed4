/*
 * Runs the league-selection screen. init links the shared popup objects and an optional campaign
 * banner, then loopItem fills the scroll list with one item per stage that fits the current event
 * mode and reveals the list. A stage tap goes through onClickSelectLeague to the doConfirm
 * coroutine, which asks for confirmation, sends EnterStage, fills the start popup with the next
 * rewards not yet reached, and requests the chosen scene. onClickNext can stop that coroutine
 * early. is_do_confirm and the two reward-complete flags are the state these paths share. New
 * stages grow into view through moveScroll, and the reward button opens a separate reward list
 * through createRewardData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using USnd;
using Ws;
using Ws.Net;
using Ws.Net.Mode.Rtg;
using Ws.WorkData;
using Ws.WorkData.Common;
using Ws.WorkData.Mode.RoadToGlory;

public class CRSelectLeagueBaseObj : MonoBehaviour
{
    // スクロールの上に表示するリスト.
    public GameObject _objLoopTop;
    // スクロールの上に表示するリストの右側に並びリストアイテム.
    public GameObject _objLoopItem;
    // ループテンプレート.
    public GameObject _objTemplateTop;
    // 「リーグ情報」.
    public GameObject _objCampaign;
    // 「期間限定」.
    public GameObject _objLimitTime;
    // 対象リーグのリーグ終了までの残り時間を計算して表示する.
    public Text _txtLimitTime;

    // キャンバスのBG画像1.
    private Image _imgPopUpNormal;
    // キャンバスのBG画像2.
    private Image _imgPopUpStartStage;
    // 起動したリーグ情報. 遷移時などの報酬ポップアップを表示するために必要.
    private CRSelectLeaguePopupObj _objCRSelectLeaguePopupObj;
    // コモンのクラス.
    private CRHomePopupObj _objCRHomePopup;

    // 外から設定する.
    public Image _imgMainTitle;
    public Text _objTextTitle;
    public CanvasGroup _cvgTop;

    /// <summary>
    /// Handle of the doConfirm coroutine, kept so onClickNext can stop it before changing scene.
    /// </summary>
    private Coroutine _corConfirm = null;
    /// <summary>
    /// Set once the confirm flow opens its popup and cleared when it is cancelled or ends. While it
    /// is set, doConfirm exits at once and OnClickHelp does nothing.
    /// </summary>
    private bool is_do_confirm = false;
    // 報酬フラグ.
    private bool _bWpRewardComp = false;
    /// <summary>
    /// Set when ChampionCnt already reaches the group's highest threshold. The start popup shows
    /// the leave-reward window unless both this flag and _bWpRewardComp are true.
    /// </summary>
    private bool _bVictoryRewardComp = false;

    // ==========
    private void Awake()
    {
        // The list stays invisible until loopItem has built every item. The template stays
        // inactive, because only _objLoopItem is instantiated.
        _cvgTop.alpha = 0;
        _objTemplateTop.SetActive(false);
    }


    private void Start()
    {
    }


    public void init(CRSelectLeaguePopupObj popupObj, CRHomePopupObj objCRHomePopup, GameObject prefabCampaign)
    {
        // Hidden again here so the screen can be re-initialised before loopItem runs.
        _cvgTop.alpha = 0;

        _objCRHomePopup = objCRHomePopup;
        _objCRSelectLeaguePopupObj = popupObj;

        // Cached from the popup object because doConfirm switches these backgrounds on and off.
        _imgPopUpNormal = popupObj._imgPopUpNormal;
        _imgPopUpStartStage = popupObj._imgPopUpStartStage;

        //----------
        // MEMO キャンペーン情報を作成.
        string campText = CRDataManager.getCampaignText();

        // The campaign panel stays hidden unless getCampaignText returns a non-empty string.
        _objCampaign.SetActive(false);

        if (campText != string.Empty)
        {
            var campWork = Work.Mode.RoadToGlory.Campaigns;
            // In event mode the banner reads the event campaign list instead of the normal one.
            if (CRDataManager.EventFlag)
            {
                campWork = Work.Mode.RoadToGlory.EventCampaigns;
            }

            // Passing false keeps the prefab's local layout under the parent instead of its world
            // position.
            var instCampObj = Instantiate(prefabCampaign, _objCampaign.transform, false);
            var comCamp = instCampObj.GetComponent<CommonCampaignInfo>();
            comCamp.setCampaignInfo(campWork.ToArray(), TextAnchor.MiddleCenter, true);
            _objCampaign.SetActive(true);
        }
    }


    /// <summary>
    /// ループの作成.
    /// </summary>
    /// <param name="wscCom"></param>
    public void loopItem(WSCCommon wscCom, Dictionary<UInt32, Sprite> spriteStegeEmb)
    {
        // Items from an earlier call are removed, so calling loopItem again does not stack
        // duplicates. Destroy takes effect at the end of the frame.
        foreach (Transform child in _objLoopTop.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        // 期間内のみ処理を実行する.
        var campWork = Work.Mode.RoadToGlory.Campaigns;
        if (CRDataManager.EventFlag) {
            campWork = Work.Mode.RoadToGlory.EventCampaigns;
        }

        // A campaign counts as active when StartDt <= now < EndDt in JST, so the end instant is
        // excluded.
        DateTime now = WTTime.GetNowJST();
        // This query is lazy, so FirstOrDefault re-runs it for each stage. Every active CampaignId
        // must exist in MasterData.Campaign.
        var mstCamp = campWork
                        .Where(campaign => campaign.StartDt <= now && now < campaign.EndDt)
                        .Select(campaign => MasterData.Campaign[campaign.CampaignId]);

        var maiuStage   = Work.Mode.RoadToGlory;
        // The highest StageId is listed first, which also makes it the first event stage checked
        // for the countdown.
        var orderStages = maiuStage.Stages.OrderByDescending(a => a.StageId);

        // 各ステージの表示
        bool timeFlag = false;
        // The timer stays hidden until an event stage is found.
        _objLimitTime.SetActive(false);
        _txtLimitTime.text = String.Empty;

        foreach (var sw in orderStages)
        {
            var msRgStage = MasterData.RgStage[sw.StageId];

            // Normal mode keeps only stages with RgEventId 0, and event mode keeps only stages
            // with RgEventId > 0. Every other stage is skipped entirely.
            if ((!CRDataManager.EventFlag && msRgStage.RgEventId == 0) ||
                (CRDataManager.EventFlag && msRgStage.RgEventId > 0))
            {
                WSCCommon wsc = new WSCCommon();

                if (msRgStage.RgEventId > 0)
                {
                    var ts = wsc.getTsNow(sw.StartDt);

                    // An event stage is left out while the span that getTsNow returns for its
                    // StartDt is positive.
                    if (ts.TotalSeconds > 0)
                    {
                        continue;
                    }
                }

                var instObj = Instantiate(_objLoopItem, _objLoopTop.transform, false);
                var comInfo = instObj.GetComponent<CRSelectLeagueStageInfo>();

                var comObjButton = comInfo._objSelectButton.GetComponent<ButtonScroll>();
                var scenesName = "CRHome";
                var stageId = sw.StageId;

                // Only the first event stage in descending order drives the countdown. timeFlag
                // stops a second coroutine from writing to the same text.
                if (!timeFlag && msRgStage.RgEventId > 0)
                {
                    _objLimitTime.SetActive(true);
                    var time = sw.EndDt;
                    string text = TextResources.GetText("TXT_CR__00039");
                    StartCoroutine(wsc.showLimitTime(_txtLimitTime, time, text));

                    timeFlag = true;
                }

                int enemyTeamCount = MasterData.RgNpc
                    .Where(n => n.RgStageId == sw.StageId)
                    .Count();
                // Each enemy team counts as two matches. For example, 3 NPC rows give 6 matches,
                // and the team count below shows 3 + 1 = 4 with the player's team included.
                int matchNum = enemyTeamCount * 2;
                comInfo._txtMatchNum.text  = matchNum.ToString();

                comInfo._txtVictoryCnt.text = sw.ChampionCnt.ToString();

                comInfo._imgChampionComplete.gameObject.SetActive(false);
                // The victory block appears once the stage has been won. The complete badge also
                // needs ChampionCnt to reach the largest RewardRangeStart of the group; with
                // thresholds 1, 3 and 5, a count of 5 shows it. Max throws if the group has no
                // reward rows.
                if (sw.ChampionCnt > 0)
                {
                    comInfo._objVictory.SetActive(true);

                    // 最大のリワードグループIDから取得.
                    var maxGroup = MasterData.Reward.Where(n => n.RewardGroupId == msRgStage.ChampionCntRewardGroupId)
                        .Select(b => b.RewardRangeStart)
                        .Max();
                    if (sw.ChampionCnt >= maxGroup)
                    {
                        comInfo._imgChampionComplete.gameObject.SetActive(true);
                    }
                }
                else
                {
                    comInfo._objVictory.SetActive(false);
                }

                uint needGp = msRgStage.ConsumeGp;
                // Only a campaign whose CampaignCat equals 3 changes the cost. The cost is scaled
                // by Value1 percent and rounded up; for example, 25 GP at 50 gives ceil(1250 /
                // 100) = 13.
                var gpCampaign = mstCamp.FirstOrDefault(msCampaign => msCampaign.CampaignCat == 3);
                if (gpCampaign != null)
                {
                    needGp = (uint)Math.Ceiling(needGp * gpCampaign.Value1 / 100f);
                }
                comInfo._txtNeedGp.text   = needGp.ToString();

                comInfo._txtTeamNum.text  = (enemyTeamCount + 1).ToString();

                // 最大のリワードグループIDから取得.
                var maxGroupWin = MasterData.Reward.Where(n => n.RewardGroupId == msRgStage.WinPtRewardGroupId)
                    .Select(b => b.RewardRangeStart)
                    .Max();
                // The same rule as the champion badge, applied to the best win points against the
                // win-point group's highest threshold.
                if (sw.BestRgWinPt >= maxGroupWin)
                {
                    comInfo._imgRewardComplete.gameObject.SetActive(true);
                }
                else
                {
                    comInfo._imgRewardComplete.gameObject.SetActive(false);
                }

                comInfo._txtStageName.text = msRgStage.StageName;
                string enemyPowerText = TextResources.GetText("TXT_CR__00123");
                comInfo._txtEnemyPower.text = String.Format(enemyPowerText, msRgStage.NpcAvgTeamTotal.ToString());

                if (sw.IsNew)
                {
                    comInfo._imgNew.gameObject.SetActive(true);

                    // A new stage with ScrollSecStage set starts hidden, with its button off and
                    // its open-effect background on. moveScroll grows it in and turns the button
                    // on mid-animation. Without the flag, a new stage only gets the New mark.
                    if (CRDataManager.ScrollSecStage)
                    {
                        instObj.SetActive(false);

                        comInfo._objSelectButton.SetActive(false);
                        comInfo._objLwfBgOpen.SetActive(true);
                        StartCoroutine(moveScroll(stageId, instObj, wscCom));
                    }
                    else
                    {
                        comInfo._objSelectButton.SetActive(true);
                        comInfo._objLwfBgOpen.SetActive(false);
                    }
                }
                else
                {
                    comInfo._imgNew.gameObject.SetActive(false);
                    comInfo._objSelectButton.SetActive(true);
                    comInfo._objLwfBgOpen.SetActive(false);
                }

                // Without an entry in the dictionary, the item keeps the icon its prefab already
                // has.
                if (spriteStegeEmb.ContainsKey(sw.StageId))
                {
                    comInfo._imgStageIcon.SetSpriteAndEnabled(spriteStegeEmb[sw.StageId]);
                }


                // ボタン処理
                uint targetStageId = sw.StageId;
                // The per-stage values are copied into locals that the listeners capture, so each
                // button opens its own stage.
                bool bNew = sw.IsNew;
                comObjButton.onClick.AddListener(() => { onClickSelectLeague(scenesName, targetStageId, bNew); });

                //----------
                // 報酬画面表示ボタン.
                var rewardGroup = comInfo._objRewardButton.GetComponent<ButtonScroll>();
                // The reward button opens that stage's reward list through OnClickReward.
                rewardGroup.onClick.AddListener(() => { OnClickReward(targetStageId); });
            }
        }
        // Shown only after every item has been created.
        _cvgTop.alpha = 1;
    }



    /// <summary>
    /// スクロール制御と演出再生. 新規がある場合のみ処理動く.
    /// </summary>
    /// <param name="stageId"><リーグの開始時に必要になるID</param>
    /// <param name="loopItem"><今出来ているリーグ項目のオブジェクト</param>
    /// <param name="wscCom"><Start演出の場合に使用する</param>
    /// <returns></returns>
    private IEnumerator moveScroll(uint stageId, GameObject loopItem, WSCCommon wscCom)
    {
        // The coroutine runs up to this yield while loopItem is still looping, so the list becomes
        // visible immediately.
        _cvgTop.alpha = 1;
        yield return new WaitForSeconds(0.1f);

        var objRT     = loopItem.GetComponent<RectTransform>();
        var objLE     = loopItem.GetComponent<LayoutElement>();
        // The item's full height is kept, then both minHeight and sizeDelta start at zero so the
        // layout group gives it no space at first.
        var targetSize = objRT.sizeDelta.y;

        objLE.minHeight = 0;
        objRT.sizeDelta = new Vector2(objRT.sizeDelta.x, 0);

        loopItem.SetActive(true);
        float height = 0;

        // The item grows 8 units every 0.01 s and the last step is clamped. For a height of 100,
        // it reaches 96 after 12 steps, and the 13th step would reach 104, so it is set to exactly
        // 100.
        while (height < targetSize)
        {
            height += 8;

            if (height < targetSize)
            {
                objLE.minHeight = height;
                objRT.sizeDelta = new Vector2(objRT.sizeDelta.x, height);
            }
            else
            {
                objLE.minHeight = targetSize;
                objRT.sizeDelta = new Vector2(objRT.sizeDelta.x, targetSize);
            }

            yield return new WaitForSeconds(0.01f);
        }

        var stageInfo = loopItem.GetComponent<CRSelectLeagueStageInfo>();

        // 演出を作る.
        LWFObject lwf = null;

        // The animation file name is the open-effect prefix followed by the stage id, and it plays
        // inside the item's open-effect background.
        lwf = wscCom.startAnimeLwf(CRDataManager.CR_MAIN_OPEN_LWF_FILE + stageId, stageInfo._objLwfBgOpen, 512);
        AudioManager.Play(SoundManager.SE_GC_FLASH1, -1f);

        // The playCenter event turns the select button back on; loopItem hid it for new stages.
        lwf.AddEventHandler("playCenter", (LWF.Movie arg1, LWF.Button arg2) =>
        {
            // 途中に出てくるボタン.
            stageInfo._objSelectButton.SetActive(true);
            AudioManager.Play(SoundManager.SE_GC_EXP1, -1f);
        });

        // The playEnd event hides the effect layer once the animation is over.
        lwf.AddEventHandler("playEnd", (LWF.Movie arg1, LWF.Button arg2) =>
        {
            // 演出終了
            stageInfo._objLwfBgOpen.SetActive(false);
        });


        // loopItem reads this flag before any coroutine reaches this line, so every new stage in
        // the same pass still animates. Later calls to loopItem do not animate.
        CRDataManager.ScrollSecStage = false;
    }


    /// <summary>
    /// リーグを選んでステージに移行する.
    /// </summary>
    /// <param name="sn">シーン名</param>
    /// <param name="league_id">リーグID</param>
    /// <param name="bNew">新規かどうか</param>
    public void onClickSelectLeague(string sn, uint league_id, bool bNew)
    {
        AudioManager.Play(SoundManager.SE_OK, -1f);
        // A second tap while a confirmation is running starts a coroutine that exits at the
        // is_do_confirm check.
        _corConfirm = StartCoroutine(doConfirm(sn, league_id, bNew));
    }


    /// <summary>
    /// 選択確認ダイアログ
    /// </summary>
    /// <returns></returns>
    private IEnumerator doConfirm(string sn, uint league_id, bool bNew)
    {
        // Re-entry is refused, and so is starting while a web view is open.
        if (is_do_confirm)
        {
            yield break;
        }

        if (WebViewManager.IsWebViewOpen())
        {
            yield break;
        }

        _imgPopUpNormal.gameObject.SetActive(true);
        is_do_confirm = true;

        // The value stays -1 until the dialog callback stores the chosen button id.
        int result = -1;

        var msRgStage = MasterData.RgStage[league_id];
        var stageData = Work.Mode.RoadToGlory.Stages[league_id];

        {
            string titleCheck = TextResources.GetText("TXT_CR__00028");
            string massage = string.Format(TextResources.GetText("TXT_CR__00067"),
                msRgStage.StageName);

            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                massage, DialogManager.TemplateType.CancelOk,
                titleCheck,
                (int id) => { result = id; },
                height: 300);
        }

        // The coroutine waits here until the dialog closes, and only then reads result.
        yield return new WaitWhile(() =>
        {
            return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
        });

        // Only button id 1 continues. Any other answer undoes the popup and the busy flag.
        if (result != 1)
        {
            _imgPopUpNormal.gameObject.SetActive(false);
            is_do_confirm = false;
            yield break;
        }

        // The stage setup waits until the EnterStage request finishes.
        yield return WebApiManager.Request<EnterStage>(new EnterStage()
        {
            StageId = league_id
        });

        CRDataManager.ScrollSec = true;


        // "Next" ボタンに機能をセット.
        _objCRSelectLeaguePopupObj._btnNext.onClick.AddListener(() => { onClickNext(sn); });

        // ----------
        // リソース生成.
        Sprite spriteStageBg = null;

        //　背景の画像.
        var asyncStageBg =
            Ws.AsBundleManager.LoadAssetAsync(CRDataManager.CR_MAIN_BUNDLE,
                string.Format(CRDataManager.CR_STAGE_BG_ASSET, league_id), typeof(Sprite));
        // When no load was started, the stage background keeps its current sprite. After a load,
        // the bundle is unloaded once the sprite has been taken from it.
        if (asyncStageBg != null)
        {
            yield return StartCoroutine(asyncStageBg);
            spriteStageBg = asyncStageBg.GetAssetSprite();
            _objCRSelectLeaguePopupObj._imgStageBg.SetSpriteAndEnabled(spriteStageBg);
            AsBundleManager.UnloadAssetBundle(CRDataManager.CR_MAIN_BUNDLE);
        }

        // リーグ名.
        _objCRSelectLeaguePopupObj._txtStageName.text = msRgStage.StageName;

        // これはステージのデータから見れる.
        var wComm = new WSCCommon();

        // 報酬：勝利ポイント.
        _objCRSelectLeaguePopupObj._objPopupRewardWpLabel.SetActive(false);
        // All three slots start hidden, and only the rewards not yet reached turn them on.
        _objCRSelectLeaguePopupObj._objPopupRewardWpItem1.SetActive(false);
        _objCRSelectLeaguePopupObj._objPopupRewardWpItem2.SetActive(false);
        _objCRSelectLeaguePopupObj._objPopupRewardWpItem3.SetActive(false);

        uint rewardDataWpCnt = MasterData.Reward.Where(n => n.RewardGroupId == msRgStage.WinPtRewardGroupId)
            .Select(b => b.RewardRangeStart)
            .Max();
        // The win-point rewards are listed only while the best score is below the group's top
        // threshold.
        if (stageData.BestRgWinPt < rewardDataWpCnt)
        {
            _objCRSelectLeaguePopupObj._objPopupRewardWpLabel.SetActive(true);
            var loopListWp = new List<GameObject>
            {
                _objCRSelectLeaguePopupObj._objPopupRewardWpItem1,
                _objCRSelectLeaguePopupObj._objPopupRewardWpItem2,
                _objCRSelectLeaguePopupObj._objPopupRewardWpItem3
            };
            var rewardData = MasterData.Reward.Where(n => n.RewardGroupId == msRgStage.WinPtRewardGroupId);

            int count = 0;
            // Rows whose threshold is above the best score fill the slots, in the order
            // MasterData.Reward yields them. For example, with thresholds 10, 20, 30 and 40 and a
            // best score of 15, the slots show 20, 30 and 40.
            foreach (var loopTx in rewardData)
            {
                if (loopTx.RewardRangeStart > stageData.BestRgWinPt)
                {
                    loopListWp[count].SetActive(true);
                    var loopWpRewardInfo = loopListWp[count].GetComponent<CRHomeWinPointItemData>();

                    // アイコン画像.
                    Ws.TextureLoader.IconAgent.ExecSprite(tex =>
                        {
                            loopWpRewardInfo._imgItemIcon.SetSpriteAndEnabled(tex);
                        }, loopTx.RewardCat1Id, loopTx.RewardCat2Id, loopTx.RewardCat3Id);

                    // アイテム名.
                    loopWpRewardInfo._txtItemNameWp.text = wComm.GetRewardName(loopTx.RewardCat1Id,
                        loopTx.RewardCat2Id, loopTx.RewardCat3Id, 0, 0);

                    // 勝利点数.
                    loopWpRewardInfo._txtWinPoint.text = loopTx.RewardRangeStart.ToString();

                    // アイテム数.
                    loopWpRewardInfo._txtItemNumWp.text = String.Format(TextResources.GetText("TXT_CR__00064"), loopTx.RewardNum);

                    count++;
                    // There are only three slots, so any further rows are ignored.
                    if (count >= loopListWp.Count)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            _bWpRewardComp = true;
        }

        // 報酬：勝利数.
        _objCRSelectLeaguePopupObj._objPopupRewardVictoryLabel.SetActive(false);
        _objCRSelectLeaguePopupObj._objPopupRewardVictoryItem.SetActive(false);

        uint rewardDataWinMax = MasterData.Reward.Where(n => n.RewardGroupId == msRgStage.ChampionCntRewardGroupId)
            .Select(b => b.RewardRangeStart)
            .Max();
        if (stageData.ChampionCnt < rewardDataWinMax)
        {
            _objCRSelectLeaguePopupObj._objPopupRewardVictoryLabel.SetActive(true);

            // item.
            var rewardData = MasterData.Reward.Where(n => n.RewardGroupId == msRgStage.ChampionCntRewardGroupId);

            // Only the first row above the current win count is shown, because there is just one
            // victory slot.
            foreach (var loopTx in rewardData)
            {
                if (loopTx.RewardRangeStart > stageData.ChampionCnt)
                {
                    _objCRSelectLeaguePopupObj._objPopupRewardVictoryItem.SetActive(true);
                    var loopVictoryRewardInfo =
                        _objCRSelectLeaguePopupObj._objPopupRewardVictoryItem.GetComponent<CRHomeLeagueItemData>();

                    // アイコン画像.
                    Ws.TextureLoader.IconAgent.ExecSprite(tex =>
                    {
                        loopVictoryRewardInfo._imgItemIcon.SetSpriteAndEnabled(tex);
                    }, loopTx.RewardCat1Id, loopTx.RewardCat2Id, loopTx.RewardCat3Id);

                    // アイテム名.
                    loopVictoryRewardInfo._txtItemName.text = wComm.GetRewardName(loopTx.RewardCat1Id,
                        loopTx.RewardCat2Id, loopTx.RewardCat3Id, 0, 0);

                    // 勝利回数.
                    loopVictoryRewardInfo._txtVictoryNum.text =
                        string.Format(TextResources.GetText("TXT_CR__00001"), loopTx.RewardRangeStart);

                    // アイテム数.
                    loopVictoryRewardInfo._txtItemNum.text =
                        string.Format(TextResources.GetText("TXT_CR__00064"), loopTx.RewardNum);

                    break;
                }
            }
        }
        else
        {
            _bVictoryRewardComp = true;
        }

        // A new stage hides Next, so the flow continues through the waits below instead of the
        // button.
        if (bNew)
        {
            _objCRSelectLeaguePopupObj._btnNext.gameObject.SetActive(false);
        }
        else
        {
            _objCRSelectLeaguePopupObj._btnNext.gameObject.SetActive(true);
        }

        _imgPopUpStartStage.gameObject.SetActive(true);
        _objCRSelectLeaguePopupObj._imgStageBg.GetComponent<TweenManager>().Run(true);
        AudioManager.Play(SoundManager.SE_RTG_STAGE_START, -1f);

        // The coroutine waits until the background tween stops or the leave-reward window becomes
        // active, for example when onClickNext opens it.
        yield return new WaitWhile(() =>
        {
            return _objCRSelectLeaguePopupObj._imgStageBg.GetComponent<TweenManager>().bMoving &&
                   !_objCRSelectLeaguePopupObj._objPopupRewardLeave.activeInHierarchy;
        });

        // If any reward is still unreached, the leave-reward window opens and the coroutine waits
        // until it is closed before changing scene.
        if (!_bWpRewardComp || !_bVictoryRewardComp)
        {
            _objCRSelectLeaguePopupObj._objPopupRewardLeave.GetComponent<CanvasGroup>().alpha = 1;
            AudioManager.Play(SoundManager.SE_WINDOW_OPEN, -1f);
            _objCRSelectLeaguePopupObj._objPopupRewardLeave.GetComponent<WindowAction>().Open();
            
            yield return new WaitWhile(() =>
            {
                bool flag = true;
                return _objCRSelectLeaguePopupObj._objPopupRewardLeave.activeInHierarchy == flag;
            });
        }
        
        // The start popup is hidden before the scene request. The busy flags are cleared only
        // after the scene manager stops being busy.
        _imgPopUpStartStage.gameObject.SetActive(false);
        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, sn);
        yield return new WaitWhile(() =>
        {
            return SingletonMonoBehaviour<Ws.SceneManager>.Instance.IsBusy;
        });
        is_do_confirm = false;
        _imgPopUpNormal.gameObject.SetActive(false);
    }


    /// <summary>
    /// ステージに行くボタン.
    /// </summary>
    public void onClickNext(string sn)
    {
        // While a reward is unreached, Next only reopens the leave-reward window and does not
        // change scene.
        if (!_bWpRewardComp || !_bVictoryRewardComp)
        {
            _objCRSelectLeaguePopupObj._objPopupRewardLeave.GetComponent<CanvasGroup>().alpha = 1;
            _objCRSelectLeaguePopupObj._objPopupRewardLeave.GetComponent<WindowAction>().Open();
            return;
        }

        AudioManager.StopLabel(SoundManager.SE_RTG_STAGE_START, 1.0f);

        // The confirm coroutine is stopped so it cannot request the scene a second time.
        if (_corConfirm != null)
        {
            StopCoroutine(_corConfirm);
        }

        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, sn);
        // This has to be cleared here, because the stopped coroutine never reaches its own reset.
        this.is_do_confirm = false;
    }


    /// <summary>
    /// Backボタンで「チーム編成」に戻る.
    /// </summary>
    public void onClickBackScene()
    {
        AudioManager.Play(SoundManager.SE_CANCEL, -1f);
        // Going back resets the scene stack to MTHome instead of moving ahead.
        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Reset, "MTHome");
    }


    public void OnClickHelp()
    {
        // Help opens only when no dialog is showing and no stage confirmation is running.
        if (SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == false)
        {
            if (is_do_confirm == false)
            {
                WebViewManager.OpenWebViewWcSite(Constants.Menu.Common.GetDetailHelpUrl(56), false, new string[0]);
            }
        }
    }

    public void OnClickReward(uint stageId)
    {
        AudioManager.Play(SoundManager.SE_WINDOW_OPEN, -1f);

        _objCRSelectLeaguePopupObj._objPopupReward.SetActive(true);
        _objCRHomePopup._imgPopUpRewardWp.gameObject.SetActive(true);
        // The container and the popup are switched on before filling, and createRewardData
        // switches the container off again afterwards.
        StartCoroutine(createRewardData(stageId));
    }


    private IEnumerator createRewardData(uint stageId)
    {
        // The popup is filled with the stage's win-point rewards first, then the coroutine waits
        // until the player closes it.
        yield return StartCoroutine(_objCRHomePopup.loopItemRewardWp(stageId));
        yield return new WaitWhile(() =>
        {
            bool flag = true;
            return _objCRHomePopup._imgPopUpRewardWp.gameObject.activeInHierarchy == flag;
        });

        // The container is hidden once the reward popup is no longer active.
        _objCRSelectLeaguePopupObj._objPopupReward.SetActive(false);
    }
}
