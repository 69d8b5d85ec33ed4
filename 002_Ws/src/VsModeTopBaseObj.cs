/*
 * Drives the top screen of the VS mode. A coroutine, init, fetches VS info from the server and,
 * when a previous result exists, plays that result's LWF animation, its reward dialogs and an
 * optional rank-drop sequence before filling in rank, AP, coin, bonus challenge and term countdown
 * displays. Update then re-evaluates the match and heal buttons every frame from current BP and
 * the entry deadline, but only after init sets _bGetVsInfo. Tap handlers share the _bTapButton
 * flag to ignore repeated taps for 0.2 seconds, and the scarf toggle feeds
 * MatchDataManager.useScarfNum when a match is started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using Ws.Net.Mode.Vs;

/// <summary>
/// Awake must run before init, because init indexes the rank gauge list that Awake builds.
/// </summary>
public class VsModeTopBaseObj : MonoBehaviour
{
    /// <summary>
    /// The canvas stays at alpha 0 from the start until every display is filled, so the player
    /// never sees half-initialised values; the previous-result animation is shown through the popup
    /// object and the leader's loading flag in the meantime.
    /// </summary>
    public IEnumerator init(VsModeTopPopupObj vsModeTopPopupObj, TransitionLeader leader)
    {
        // 画面非表示
        this.GetComponent<CanvasGroup>().alpha = 0;

        // Both references are kept so that later button handlers and the previous-result sequence
        // can reach the popup's children and toggle the loading overlay.
        _VsModeTopPopupObj = vsModeTopPopupObj;
        _leader = leader;

        // VS情報の取得
        yield return WebApiManager.Request<Ws.Net.Mode.Vs.GetVsInfo>(null);

        // コインストアID
        CSDEF.COIN_STORE.STORE_ID eStoreId = CSDEF.COIN_STORE.STORE_ID.VS;

        // The whole previous-result sequence, including its rewards, animations and rank-drop
        // message, runs only when the work data holds a last result; otherwise init goes straight
        // to building the screen.
        if (Ws.WorkData.Work.Mode.Vs.LastResult.Exists())
        {
            // 前回リザルト演出
            Ws.WorkData.Mode.Vs.LastResultWork lastResult = Ws.WorkData.Work.Mode.Vs.LastResult;
            // First throws if no master row matches the stored rank and level pair, so the last
            // result must name a rank and level that exist in master data.
            MasterVsStadiumRankLv msVsStadiumRankLvPrev = MasterData.VsStadiumRankLv.First(ms => ms.VsStadiumRank == lastResult.VsStadiumRank && ms.VsStadiumLv == lastResult.VsStadiumLv);

            // Reward rows for the group are put in Id order and then grouped by their three
            // category ids; GroupBy keeps the order in which each key first appears, so group 0 is
            // the category of the lowest-Id row.
            var dataRank = MasterData.Reward.Where(a => a.RewardGroupId == msVsStadiumRankLvPrev.RankRewardGroupId).OrderBy(b => b.Id).GroupBy(c => new { c.RewardCat1Id, c.RewardCat2Id, c.RewardCat3Id }).ToArray();
            var dataLv = MasterData.Reward.Where(a => a.RewardGroupId == msVsStadiumRankLvPrev.LvRewardGroupId).OrderBy(b => b.Id).GroupBy(c => new { c.RewardCat1Id, c.RewardCat2Id, c.RewardCat3Id }).ToArray();

            uint stadiumRankPrev = lastResult.VsStadiumRank;
            uint stadiumLvPrev = lastResult.VsStadiumLv;

            // Each list holds at most two items, one per leading category group; any third or
            // later group is not shown.
            List<ItemGetDialog.RewardItem> rewardItemsRank = new List<ItemGetDialog.RewardItem>();
            List<ItemGetDialog.RewardItem> rewardItemsLv = new List<ItemGetDialog.RewardItem>();
            if (dataRank.Length > 0)
            {
                // The first row of the group supplies the categories and the mail flag, while the
                // value is the sum over the group, e.g. rows of 100 and 50 with the same
                // categories become one item worth 150.
                var report = dataRank[0].First();
                var value = dataRank[0].Sum(a => a.RewardNum);
                var item = new ItemGetDialog.RewardItem
                {
                    RewardCat1 = report.RewardCat1Id,
                    RewardCat2 = report.RewardCat2Id,
                    RewardCat3 = report.RewardCat3Id,
                    RewardValue = (uint)value,
                    RewardIsMail = report.IsMail,
                };

                rewardItemsRank.Add(item);

                // A second item is added only when a second distinct category triple exists for
                // the same reward group.
                if (dataRank.Length > 1)
                {
                    var report2 = dataRank[1].First();
                    var value2 = dataRank[1].Sum(a => a.RewardNum);
                    var item2 = new ItemGetDialog.RewardItem
                    {
                        RewardCat1 = report2.RewardCat1Id,
                        RewardCat2 = report2.RewardCat2Id,
                        RewardCat3 = report2.RewardCat3Id,
                        RewardValue = (uint)value2,
                        RewardIsMail = report2.IsMail,
                    };
                    rewardItemsRank.Add(item2);
                }
            }
            // Level rewards are built the same way as the rank rewards above, from the level
            // reward group id of the same master row.
            if (dataLv.Length > 0)
            {
                var report = dataLv[0].First();
                var value = dataLv[0].Sum(a => a.RewardNum);
                var item = new ItemGetDialog.RewardItem
                {
                    RewardCat1 = report.RewardCat1Id,
                    RewardCat2 = report.RewardCat2Id,
                    RewardCat3 = report.RewardCat3Id,
                    RewardValue = (uint)value,
                    RewardIsMail = report.IsMail,
                };

                rewardItemsLv.Add(item);

                if (dataLv.Length > 1)
                {
                    var report2 = dataLv[1].First();
                    var value2 = dataLv[1].Sum(a => a.RewardNum);
                    var item2 = new ItemGetDialog.RewardItem
                    {
                        RewardCat1 = report2.RewardCat1Id,
                        RewardCat2 = report2.RewardCat2Id,
                        RewardCat3 = report2.RewardCat3Id,
                        RewardValue = (uint)value2,
                        RewardIsMail = report2.IsMail,
                    };
                    rewardItemsLv.Add(item2);
                }
            }

            // The main result animation is always loaded from the sub bundle before anything is
            // shown, so startAnimeLwf below can start it at once.
            WSCCommon comm1 = new WSCCommon();
            yield return this.StartCoroutine(comm1.loadAnimeLwf(VsModeDataManager.VS_MODE_MAIN_BUNDLE + "_sub", VS_MODE_PREV_RESULT1_LWF, VS_MODE_PREV_RESULT1_INFO));

            // ランクが下がったときの演出の読み込み
            WSCCommon comm2 = null;
            // The drop animation is loaded only for a normal (not forced) drop; comm2 stays null
            // otherwise, and the later rank-drop branch uses it only under the same condition.
            if (!msVsStadiumRankLvPrev.IsForcedDown &&
                stadiumRankPrev > WorkData.Work.Mode.Vs.User.VsStadiumRank)
            {
                comm2 = new WSCCommon();
                yield return this.StartCoroutine(comm2.loadAnimeLwf(VsModeDataManager.VS_MODE_MAIN_BUNDLE + "_sub", VS_MODE_PREV_RESULT2_LWF, VS_MODE_PREV_RESULT2_INFO));
            }

            // ローディング画像を非表示
            _leader.IsLoading = false;

            // The loading image is hidden just before this sound, so the previous-result animation
            // plays over a visible screen while the canvas itself is still transparent.
            USnd.AudioManager.Play(SoundManager.SE_GAME_CLEAR);

            // The shared animation parent in the popup is enabled for the sequence and disabled
            // again once every dialog and animation below has finished.
            _VsModeTopPopupObj._objPrevResultAnimeTop.SetActive(true);

            bool bOpenDialog = false;
            bool bEndAnime = false;
            LWFObject lwfPrev = null;
            // The animation is started under the popup's parent with the value 1280 passed through
            // as given.
            lwfPrev = comm1.startAnimeLwf(VS_MODE_PREV_RESULT1_LWF, vsModeTopPopupObj._objPrevResultAnimeTop, 1280);
            // Frames are chosen only after the movie has loaded, so the rank and level sub-movies
            // show the values from before the result.
            lwfPrev.lwf.rootMovie.AddEventHandler("postLoad", (movie) =>
            {
                LWF.Movie m = lwfPrev.lwf.rootMovie["rank"];
                m.GotoAndStop((int)stadiumRankPrev);
                LWF.Movie m2 = lwfPrev.lwf.rootMovie["rank_lv"];
                m2.GotoAndStop((int)stadiumLvPrev + 1); // stadiumLvは0始まりのためプラス1体勢で
            });
            // The animation raises this event when the reward dialogs should open; the coroutine
            // waits on bOpenDialog below.
            lwfPrev.AddEventHandler("stlvup1Pop", (arg1, arg2) =>
            {
                bOpenDialog = true;
            });
            lwfPrev.AddEventHandler("stlvup1End", (arg1, arg2) =>
            {
                bEndAnime = true;
            });
            // The coroutine pauses here until the animation reaches its pop event, so the dialogs
            // appear on top of the running animation.
            yield return new WaitWhile(() => bOpenDialog == false);

            // 前回報酬ダイアログ表示
            string dialogTitleText = string.Empty;
            string dialogTitleTextSub = string.Empty;
            // Rank rewards are shown first and level rewards second, each waiting until the dialog
            // manager reports no active dialog before continuing.
            if (rewardItemsRank.Count > 0)
            {
                dialogTitleText = TextResources.GetText("TXT_VM__00020");
                dialogTitleTextSub = VsModeDataManager.getStadiumRankName(stadiumRankPrev) + "\n" + TextResources.GetText("TXT_VM__00040");
                SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(rewardItemsRank.ToArray(), dialogTitleTextSub, dialogTitleText);
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            }
            // The level dialog subtitle combines the previous rank name with the previous level
            // formatted through TXT_VM__00008.
            if (rewardItemsLv.Count > 0)
            {
                dialogTitleText = TextResources.GetText("TXT_VM__00079");
                dialogTitleTextSub = VsModeDataManager.getStadiumRankName(stadiumRankPrev) + string.Format(TextResources.GetText("TXT_VM__00008"), stadiumLvPrev) +
                    "\n" + TextResources.GetText("TXT_VM__00040");
                SingletonMonoBehaviour<DialogManager>.Instance.ShowItemGet(rewardItemsLv.ToArray(), dialogTitleTextSub, dialogTitleText);
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            }
            // The rank-drop part does not start until the first animation reports its end event.
            yield return new WaitWhile(() => bEndAnime == false);

            // ランクが下がったときのメッセージ表示・演出
            if (stadiumRankPrev > WorkData.Work.Mode.Vs.User.VsStadiumRank)
            {
                bool bOpenDialogDown = false;
                bool bEndAnimeDown = false;
                string categoryText;
                string messageText;
                // A normal drop plays the second animation and waits for its pop event before the
                // message; a forced drop marks the animation as already ended and uses a different
                // pair of texts.
                if (!msVsStadiumRankLvPrev.IsForcedDown)
                {
                    LWFObject lwfDown = null;
                    USnd.AudioManager.Play(SoundManager.SE_RM_CHALLENGE_FAIL01);
                    // comm2 is non-null here because it was loaded under the same forced-down and
                    // rank conditions.
                    lwfDown = comm2.startAnimeLwf(VS_MODE_PREV_RESULT2_LWF, vsModeTopPopupObj._objPrevResultAnimeTop, 1280);
                    lwfDown.lwf.rootMovie.AddEventHandler("postLoad", (movie) =>
                    {
                        LWF.Movie mDown = lwfDown.lwf.rootMovie["rank"];
                        mDown.GotoAndStop((int)WorkData.Work.Mode.Vs.User.VsStadiumRank);
                        LWF.Movie m2Down = lwfDown.lwf.rootMovie["rank_lv"];
                        m2Down.GotoAndStop((int)WorkData.Work.Mode.Vs.User.VsStadiumLv + 1); // stadiumLvは0始まりのためプラス1体勢で
                    });

                    lwfDown.AddEventHandler("stlvup2Pop", (arg1, arg2) =>
                    {
                        bOpenDialogDown = true;
                    });
                    lwfDown.AddEventHandler("stlvup2End", (arg1, arg2) =>
                    {
                        bEndAnimeDown = true;
                    });

                    // The drop message is built only after the drop animation reaches its pop
                    // event, so the dialog opens in step with it.
                    yield return new WaitWhile(() => bOpenDialogDown == false);

                    categoryText = TextResources.GetText("TXT_VM__00046");
                    messageText = string.Format(TextResources.GetText("TXT_VM__00047"), VsModeDataManager.getStadiumRankName(stadiumRankPrev), VsModeDataManager.getStadiumRankName(WorkData.Work.Mode.Vs.User.VsStadiumRank));
                }
                else
                {
                    // 強制降格時は演出なし
                    bEndAnimeDown = true;
                    categoryText = TextResources.GetText("TXT_VM__00058");
                    messageText = string.Format(TextResources.GetText("TXT_VM__00059"), VsModeDataManager.getStadiumRankName(stadiumRankPrev), VsModeDataManager.getStadiumRankName(WorkData.Work.Mode.Vs.User.VsStadiumRank));
                }
                // Both kinds of drop end with one OK-only dialog whose message names the old and
                // the new rank.
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(messageText,
                                                                            DialogManager.TemplateType.OkOnly,
                                                                            categoryText);
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
                // Waiting on bEndAnimeDown after the dialog closes lets the drop animation finish;
                // for a forced drop the flag is already true, so this returns at once.
                yield return new WaitWhile(() => bEndAnimeDown == false);
            }

            // 前回リザルト演出終了
            _VsModeTopPopupObj._objPrevResultAnimeTop.SetActive(false);

            // The loading overlay comes back while the rest of init builds the screen.
            _leader.IsLoading = true;//前回リザルト演出終了後よりローディング画面を表示
        }

        // コイン数の表示
        _txtCoinNum.text = WorkData.Work.User.StoreCoins[(int)eStoreId].Coin.ToString();

        // ランクとレベルの取得
        uint stadiumRank = WorkData.Work.Mode.Vs.User.VsStadiumRank;
        Ws.TextureLoader.StadiumRankIconAgent.ExecSprite((tex) => { ExtImage.SetSpriteAndEnabled(_imgStadiumRank, tex); }, stadiumRank);
        uint stadiumLv = WorkData.Work.Mode.Vs.User.VsStadiumLv;
        _txtStadiumLv.text = string.Format(TextResources.GetText("TXT_VM__00008"), stadiumLv);

        // 勝利AP負けAPの処理
        MasterVsStadiumRankLv msVsStadiumRankLv = MasterData.VsStadiumRankLv.First(ms => ms.VsStadiumRank == stadiumRank && ms.VsStadiumLv == stadiumLv);
        // A positive win AP gets a leading plus; zero or negative values are shown as they are.
        _txtWinApNum.text = msVsStadiumRankLv.MatchWinAp.ToString();
        if (msVsStadiumRankLv.MatchWinAp > 0) _txtWinApNum.text = "+" + _txtWinApNum.text;
        _txtLoseApNum.text = msVsStadiumRankLv.MatchLoseAp.ToString();
        // Lose AP is held as a positive number and shown with a minus, e.g. 3 becomes "-3", while
        // 0 stays "0".
        if (msVsStadiumRankLv.MatchLoseAp > 0) _txtLoseApNum.text = "-" + _txtLoseApNum.text;

        // AP数の取得
        uint nowAp = WorkData.Work.Mode.Vs.User.Ap;
        _txtNowAp.text = nowAp.ToString();

        // 次のランクの必要AP数を取得
        uint nextAp = msVsStadiumRankLv.NextAp;
        _txtNextAp.text = string.Format(TextResources.GetText("TXT_VM__00002"), nextAp.ToString());

        // ランク/レベルが上がったか
        bool isLvUp = WorkData.Work.Mode.Vs.User.IsLvUp;

        // 更新されたランクのレベル数 と現在のスタジアムレベルの比較を行い、昇格警告
        int maxLv = MasterData.VsStadiumRankLv.Count(ms => ms.VsStadiumRank == stadiumRank);
        _objRankDown.SetActive(false);
        // When the level equals the number of master rows for the rank, the code looks for a row
        // at the next rank with the same level; if none exists, the rank-down object is shown with
        // warning TXT_VM__00045.
        if (maxLv == stadiumLv)
        {
            // 昇格手前で昇格条件未達成時の格下げ警告
            int count = MasterData.VsStadiumRankLv.Count(ms => ms.VsStadiumRank == stadiumRank + 1 && ms.VsStadiumLv == stadiumLv);
            // Count is never negative, so this branch is taken exactly when no such row exists.
            if (count <= 0)
            {
                _txtWarning.text = TextResources.GetText("TXT_VM__00045");
                _txtWarning.color = new Color(255f / 255f, 220f / 255f, 75f / 255f);
                _objRankDown.SetActive(true);
            }
        }
        else if (isLvUp == false && stadiumRank > 1)
        {
            // 昇格未達成且格下げ警告が出ていないときの格下げ警告
            _txtWarning.text = TextResources.GetText("TXT_VM__00023");
            _txtWarning.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
            _objRankDown.SetActive(true);
        }

        // ボーナスチャレンジの取得
        _objBonusChallengeMain.SetActive(false);
        // The challenge master is looked up by the user's challenge id; the stamp, the bonus AP
        // text and the challenge name all come from it.
        MasterVsChallenge msVsChallenge = MasterData.VsChallenge[WorkData.Work.Mode.Vs.User.VsChallengeId];

        // Every stamp-effect object and the stamp itself start hidden; playNewBonusAnime reveals
        // them according to the seal id, either after its animation or straight away.
        _objNijiHousha.SetActive(false);
        _objNijiBubble.SetActive(false);
        _objMedalKiraSilver.SetActive(false);
        _objMedalKiraGold.SetActive(false);
        _objMedalKiraGoldTween1.SetActive(false);
        _objMedalKiraGoldTween2.SetActive(false);
        _objMedalKiraGoldTween3.SetActive(false);
        _imgSealingStamp.gameObject.SetActive(false);
        int sealSealId = (int)msVsChallenge.VsSealId;
        int SealSize = 105;
        // The switch sets the display size in pixels for each seal id; an unknown id keeps the
        // default of 105.
        switch (sealSealId)
        {
            case 4: //ブロンズ
                SealSize = 105;
                break;
            case 3: //シルバー
                SealSize = 120;
                break;
            case 2: //ゴールド
                SealSize = 135;
                break;
            case 1: //レインボー
                SealSize = 150;
                break;
        }
        // 新しい印の画像に変更
        Ws.TextureLoader.SealingStampIconAgent.ExecSprite((tex) =>
        {
            _imgSealingStamp.GetComponent<SpriteRenderer>().sprite = tex;
            // The scale maps the sprite's width onto SealSize, e.g. SealSize 150, a 300-pixel-wide
            // texture and 100 pixels per unit give 150 / 300 * 100 = 50.
            float scale = SealSize / tex.rect.width * tex.pixelsPerUnit;
            RectTransform rectTransform = _imgSealingStamp.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(scale, scale, rectTransform.localScale.z);
        }, (uint)sealSealId, LocalSaveData.LoadLanguage());
        _txtBonusAp.text = "+" + WorkData.Work.Mode.Vs.User.VsChallengeAp.ToString();
        int normaValue = msVsChallenge.NormaValue;
        // The challenge name is a format string that receives the challenge's target value.
        _txtBonusChallenge.text = string.Format(msVsChallenge.Name, normaValue);

        // スカーフ数の取得
        uint nowScarfNum = WorkData.Work.Mode.Vs.User.Scarf;
        _txtBonusItemNum.text = nowScarfNum.ToString();
        // With no scarves left the use button is made non-interactive; nothing shown here enables
        // it again.
        if (nowScarfNum <= 0)
        {
            _btnUseBonusItem.interactable = false;
        }

        // エントリー期間の取得
        DateTime termStartDt = WorkData.Work.Mode.Vs.NextTermStartDt;
        DateTime termEndDt = WorkData.Work.Mode.Vs.MatchEntryEndDt;
        DateTime nowDt = WTTime.GetNowJST();
        // Once the entry end time has passed, the countdown targets the next term start with one
        // label; otherwise it counts down to the entry end with another. Either countdown runs as
        // its own coroutine that init does not wait for.
        if (WorkData.Work.Mode.Vs.MatchEntryEndDt.CompareTo(nowDt) <= 0)//ResultTerm
        {
            string categoryText = TextResources.GetText("TXT_VM__00025");
            WSCCommon comm = new WSCCommon();
            this.StartCoroutine(comm.showLimitTime(_txtLimitTime, termStartDt, categoryText));
        }
        else
        {
            string categoryText = TextResources.GetText("TXT_VM__00033");
            WSCCommon comm = new WSCCommon();
            this.StartCoroutine(comm.showLimitTime(_txtLimitTime, termEndDt, categoryText));
        }

        // APメーターを作成
        List<VsModeDataManager.ApMater> lstApMaterData = new List<VsModeDataManager.ApMater>()
        {
            new VsModeDataManager.ApMater(_imgMaterLeft1, _imgMaterRight1),
            new VsModeDataManager.ApMater(_imgMaterLeft2, _imgMaterRight2),
            new VsModeDataManager.ApMater(_imgMaterLeft3, _imgMaterRight3),
            new VsModeDataManager.ApMater(_imgMaterLeft4, _imgMaterRight4),
            new VsModeDataManager.ApMater(_imgMaterLeft5, _imgMaterRight5),
            new VsModeDataManager.ApMater(_imgMaterLeft6, _imgMaterRight6),
            new VsModeDataManager.ApMater(_imgMaterLeft7, _imgMaterRight7),
            new VsModeDataManager.ApMater(_imgMaterLeft8, _imgMaterRight8),
            new VsModeDataManager.ApMater(_imgMaterLeft9, _imgMaterRight9),
            new VsModeDataManager.ApMater(_imgMaterLeft10, _imgMaterRight10),
        };
        // Ten left and right image pairs form the meter, and createApMater receives them with the
        // AP needed for the next step and the current AP.
        VsModeDataManager.createApMater(nextAp, nowAp, lstApMaterData);

        // NewBonusの状況を見て演出を読み込み
        DateTime displayedLastVsChallengeDate = LocalSaveData.LoadVsModeNowBonusChallengeDate();
        _animeNewBonus = new WSCCommon();
        // The new-bonus animation is loaded only when the server's last process date differs from
        // the date saved locally, i.e. a new challenge has not been displayed yet.
        if (WorkData.Work.Mode.Vs.User.LastProcDt.CompareTo(displayedLastVsChallengeDate) != 0)
        {
            // 新ボーナス
            yield return this.StartCoroutine(_animeNewBonus.loadAnimeLwf(VsModeDataManager.VS_MODE_MAIN_BUNDLE + "_sub", VS_MODE_NEW_BONUS_LWF, VS_MODE_NEW_BONUS_INFO));
        }

        // スタジアムレベルの棒の位置調整
        uint gaugePosition = ((WorkData.Work.Mode.Vs.User.VsStadiumRank * STADIUM_LV_NUM) - (STADIUM_LV_NUM - WorkData.Work.Mode.Vs.User.VsStadiumLv) - 1) * GAUGE_HEIGHT_BASE;
        // The marker moves up by a number of gauge steps, e.g. rank 2, level 3: (2 * 9 - (9 - 3) -
        // 1) * 5 = 55 units added to its current y.
        _objNowRankPosition.transform.localPosition = new Vector3(_objNowRankPosition.transform.localPosition.x, _objNowRankPosition.transform.localPosition.y + gaugePosition, _objNowRankPosition.transform.localPosition.z);

        // スタジアムレベルの棒のアニメを光らせる
        _lstRankGaugeAnime[(int)WorkData.Work.Mode.Vs.User.VsStadiumRank - 1].Shadow.SetActive(false);
        // The list index is rank minus one, so ranks 1 to 7 map onto the seven entries that Awake
        // built.
        _lstRankGaugeAnime[(int)WorkData.Work.Mode.Vs.User.VsStadiumRank - 1].Anime1.SetActive(true);
        _lstRankGaugeAnime[(int)WorkData.Work.Mode.Vs.User.VsStadiumRank - 1].Anime2.SetActive(true);

        // 画面表示
        this.GetComponent<CanvasGroup>().alpha = 1;

        // From here on Update may change the match and heal buttons.
        _bGetVsInfo = true;

        // With a previous result, the bonus animation is started here after the screen becomes
        // visible.
        if (Ws.WorkData.Work.Mode.Vs.LastResult.Exists())
        {
            this.StartCoroutine(playNewBonusAnime());
        }
    }

    /// <summary>
    /// Swapping the shader on the shared materials changes every renderer that uses those
    /// materials, not only these four objects; if the shader cannot be found, the materials are
    /// left as they are.
    /// </summary>
    private void Awake()
    {
        // マテリアル変更
        Shader shader = Shader.Find("Mobile/Particles/Additive");
        if (shader != null)
        {
            // This runs once when the component wakes, before init can reveal any of these effect
            // objects.
            _objMedalKiraGold.GetComponent<Renderer>().sharedMaterial.shader = shader;
            _objMedalKiraSilver.GetComponent<Renderer>().sharedMaterial.shader = shader;
            _objNijiHousha.GetComponent<Renderer>().sharedMaterial.shader = shader;
            _objNijiBubble.GetComponent<Renderer>().sharedMaterial.shader = shader;
        }

        // スタジアムランクの棒アニメ用のリスト
        _lstRankGaugeAnime = new List<RankGaugeAnime>() { new RankGaugeAnime(_objRank1Anime1, _objRank1Anime2, _objRank1Shadow),
                                                                new RankGaugeAnime(_objRank2Anime1, _objRank2Anime2, _objRank2Shadow),
                                                                 new RankGaugeAnime(_objRank3Anime1, _objRank3Anime2, _objRank3Shadow),
                                                                 new RankGaugeAnime(_objRank4Anime1, _objRank4Anime2, _objRank4Shadow),
                                                                 new RankGaugeAnime(_objRank5Anime1, _objRank5Anime2, _objRank5Shadow),
                                                                 new RankGaugeAnime(_objRank6Anime1, _objRank6Anime2, _objRank6Shadow),
                                                                 new RankGaugeAnime(_objRank7Anime1, _objRank7Anime2, _objRank7Shadow),
        };
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The BP display is not refreshed while the object is inactive in the hierarchy.
        if (!this.gameObject.activeInHierarchy) { return; }

        DateTime nowDt = WTTime.GetNowJST();
        // BP is computed from the current time each frame, so the count and rate text follow BP
        // recovery.
        uint nowBp = ExUserWork.GetNowBp(WorkData.Work.User, nowDt);
        _txtAllBpNum.text = nowBp.ToString();
        _txtGetApRate.text = string.Format(TextResources.GetText("TXT_VM__00003"), nowBp.ToString());

        // Before init finishes, the buttons keep whatever state the scene gave them.
        if (_bGetVsInfo)
        {
            // At 0 or 1 BP the all-BP match is disabled and its text hidden; the single match
            // stays enabled only at 1 BP. At 2 or more, both are enabled.
            if (nowBp <= 1)
            {
                _btnAllBp.interactable = false;
                _objFullBpMatchText.SetActive(false);
                _btnSingleBp.interactable = nowBp > 0;
            }
            else
            {
                _btnSingleBp.interactable = true;
                _btnAllBp.interactable = true;
                _objFullBpMatchText.SetActive(true);
            }

            // エントリー期間中かどうか
            if (Ws.WorkData.Work.Mode.Vs.MatchEntryEndDt.CompareTo(nowDt) <= 0)
            {
                // After the entry deadline all three buttons are disabled, overriding the BP-based
                // state set just above.
                _btnSingleBp.interactable = false;
                _btnAllBp.interactable = false;
                _btnUseHealItem.interactable = false;
            }

            // BP回復
            if (nowBp >= Ws.WorkData.Work.User.BpMax)
            {
                // At or above maximum BP the heal button is disabled; this check runs after the
                // deadline check and can only disable it.
                _btnUseHealItem.interactable = false;
            }
        }
    }

    /// <summary>スタジアムランクに連動する棒のアニメ用情報</summary>
    private class RankGaugeAnime
    {
        /// <summary>
        /// Holds the two glow objects and the shadow for one rank on the gauge; init hides the
        /// shadow and enables both glows for the current rank.
        /// </summary>
        public RankGaugeAnime(GameObject anime1, GameObject anime2, GameObject shadow)
        {
            this.Anime1 = anime1;
            this.Anime2 = anime2;
            this.Shadow = shadow;
        }

        public GameObject Anime1 { get; private set; }

        public GameObject Anime2 { get; private set; }

        public GameObject Shadow { get; private set; }
    }

    /// <summary>新ボーナスアニメ演出</summary>
    public IEnumerator playNewBonusAnime()
    {
        // Nothing plays when init has not yet created the animation holder.
        if (_animeNewBonus == null)
        {
            yield break;
        }
        // The animation waits until the first-explanation overlay is no longer active.
        yield return new WaitWhile(()=> { return SingletonMonoBehaviour<FirstExplainManager>.Instance.IsActive == true; });

        DateTime displayedLastVsChallengeDate = LocalSaveData.LoadVsModeNowBonusChallengeDate();
        MasterVsChallenge msVsChallenge = MasterData.VsChallenge[WorkData.Work.Mode.Vs.User.VsChallengeId];

        // NewBonusの状況を見て表示状態・チャレンジ状態を決定
        if (WorkData.Work.Mode.Vs.User.LastProcDt.CompareTo(displayedLastVsChallengeDate) != 0)
        {
            // The saved date is read again and compared with the server date; a mismatch plays the
            // animation, a match shows the final state at once.
            USnd.AudioManager.Play(SoundManager.SE_ITEM_GET);

            // NewBonus演出ON
            _objNewBonusLwfTop.SetActive(true);
            LWFObject lwf = null;
            // The animation is started with the value 256 passed as given, under its own parent
            // object.
            lwf = _animeNewBonus.startAnimeLwf(VS_MODE_NEW_BONUS_LWF, _objNewBonusLwfTop, 256);
            USnd.AudioManager.Play(SoundManager.SE_RM_PAPER01);

            // ボーナスチャレンジ表示
            lwf.AddEventHandler("chalClear", (arg1, arg2) =>
            {
                _objBonusChallengeMain.SetActive(true);
            });
            // NewBonus演出の紙が捲れる音
            lwf.AddEventHandler("seStmpIn", (arg1, arg2) =>
            {
                USnd.AudioManager.Play(SoundManager.SE_RM_WHOOSH01);
            });
            // ボーナスチャレンジ時にスタンプ押す演出
            lwf.AddEventHandler("chalEnd", (arg1, arg2) =>
            {
                _imgSealingStamp.gameObject.SetActive(true);
                _objNewBonusLwfTop.SetActive(false);


                // Seal id 1 turns on the rainbow effects, 2 the gold effects and 3 the silver
                // effect; any other id shows the stamp alone.
                if (msVsChallenge.VsSealId == 1)
                {
                    _objNijiHousha.SetActive(true);
                    _objNijiBubble.SetActive(true);
                }
                else if (msVsChallenge.VsSealId == 2)
                {
                    _objMedalKiraGold.SetActive(true);
                    _objMedalKiraGoldTween1.SetActive(true);
                    _objMedalKiraGoldTween2.SetActive(true);
                    _objMedalKiraGoldTween3.SetActive(true);
                }
                else if (msVsChallenge.VsSealId == 3)
                {
                    _objMedalKiraSilver.SetActive(true);
                }
            });
            // The stamp sub-movie frame is the seal id plus one, chosen after the movie loads.
            lwf.lwf.rootMovie.AddEventHandler("postLoad", (movie) =>
            {
                LWF.Movie m = lwf.lwf.rootMovie["stamp"];
                m.GotoAndStop(msVsChallenge.VsSealId + 1);
            });
            // The date is saved when the animation starts, not when it ends, so the animation
            // plays only once for a given process date.
            LocalSaveData.SaveVsModeNowBonusChallengeDate(WorkData.Work.Mode.Vs.User.LastProcDt);
        }
        else
        {
            // NewBonus演出OFF
            // 新ボーナスの状態を表示
            _imgSealingStamp.gameObject.SetActive(true);
            // Without a new bonus, the challenge panel, the stamp and its effects are shown at
            // once with the same seal id mapping as the animated path.
            _objBonusChallengeMain.SetActive(true);

            if (msVsChallenge.VsSealId == 1)
            {
                _objNijiHousha.SetActive(true);
                _objNijiBubble.SetActive(true);
            }
            else if (msVsChallenge.VsSealId == 2)
            {
                _objMedalKiraGold.SetActive(true);
                _objMedalKiraGoldTween1.SetActive(true);
                _objMedalKiraGoldTween2.SetActive(true);
                _objMedalKiraGoldTween3.SetActive(true);
            }
            else if (msVsChallenge.VsSealId == 3)
            {
                _objMedalKiraSilver.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Help opens only when no dialog is active and the heal dialog flag is clear.
    /// </summary>
    public void onClickHelp()
    {
        // Every guarded handler sets the flag and releases it through resetTapButtons, so a second
        // tap within 0.2 seconds is ignored.
        if (_bTapButton == true) { return; }
        _bTapButton = true;

        // ダイアログが表示されてたら押下不可
        if (SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == false && !_bShowHealDialog)
        {
            WebViewManager.OpenWebViewWcSite(Constants.Menu.Common.GetDetailHelpUrl(79));
        }

        this.StartCoroutine(resetTapButtons());
    }

    public void onClickCoinStore()
    {
        if (_bTapButton == true) { return; }
        _bTapButton = true;

        USnd.AudioManager.Play(SoundManager.SE_OK);

        // The VS store id is set before the scene request, so the coin store scene opens on the VS
        // store.
        CoinStoreCommon.ActiveStoreId = CSDEF.COIN_STORE.STORE_ID.VS;
        SceneManager instance = SingletonMonoBehaviour<SceneManager>.Instance;
        instance.RequestScene(SceneManager.Action.Ahead, "CoinStorePurchase");

        this.StartCoroutine(resetTapButtons());
    }


    public void onClickRewardList()
    {
        if (_bTapButton == true) { return; }
        _bTapButton = true;

        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

        // 全員表示
        _VsModeTopPopupObj._objRewardList.SetActive(true);

        // 現在のランクが全員表示部分の中央にくるように位置を移動
        this.StartCoroutine(_VsModeTopPopupObj.scrollNowRank());

        // The reward list is enabled and scrolled by the popup's coroutine, which this handler
        // does not wait for.
        this.StartCoroutine(resetTapButtons());
    }

    public void onClickHealItem()
    {
        // Taps are ignored while a web view is open, even before the tap flag is checked.
        if (WebViewManager.IsWebViewOpen()) { return; }
        if (_bTapButton == true) { return; }
        _bTapButton = true;
        _bShowHealDialog = true;

        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

        // BP満タン、BPx1、BP回復、小回復
        var tyRev = new List<NBDialogHealManager.TYPE_HEAL_SELECT>{
            NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL,
            NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1,
            NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL,
            NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1,
        };
        // The heal dialog gets four BP heal options, a cost of 1 and the user's maximum BP; its
        // callback is empty, so this screen reacts to the heal only through Update's per-frame BP
        // checks.
        base.StartCoroutine(
            NBDialogHealManager.ShowHealDialog(
                Constants.Menu.Match.CostType.BP,// CostType
                tyRev,// List<TYPE_HEAL_SELECT>
                1,                        // uint coneIvalue
                WorkData.Work.User.BpMax,
                //callback
                (bool res) =>
                {
                },
                false, true, true, true, false
            )
        );
        _bShowHealDialog = false;
        this.StartCoroutine(resetTapButtons());
    }

    public void onClickUseBonusItem()
    {
        // Each tap flips the scarf choice; this handler has no tap guard, so every tap toggles it.
        _bUseBonusItem = !_bUseBonusItem;

        _objUseBonusItem.SetActive(_bUseBonusItem);
        _objUseBonusItemLight.SetActive(_bUseBonusItem);
        _objUseBonusItemArrow.SetActive(_bUseBonusItem);

        if (_bUseBonusItem)
        {
            USnd.AudioManager.Play(SoundManager.SE_OK);

            // Example: with challenge AP 20 and a bonus rate of 50, the text becomes "+30";
            // integer division drops any remainder.
            _txtBonusAp.color = new Color(56f / 255f, 230f / 255f, 72f / 255f);
            // The shown AP is raised by ScarfApBonusRate percent.
            _txtBonusAp.text = "+" + (WorkData.Work.Mode.Vs.User.VsChallengeAp * (100 + WorkData.Work.Mode.Vs.ScarfApBonusRate) / 100).ToString();
        }
        else
        {
            USnd.AudioManager.Play(SoundManager.SE_CANCEL);

            _txtBonusAp.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
            _txtBonusAp.text = "+" + WorkData.Work.Mode.Vs.User.VsChallengeAp.ToString();
        }
    }

    public void onClickKickOff()
    {
        if (_bTapButton == true) { return; }
        _bTapButton = true;

        USnd.AudioManager.Play(SoundManager.SE_OK);

        // スカーフ使用
        MatchDataManager.useScarfNum = 0;
        // The scarf count sent to the match is 1 when the toggle is on and 0 otherwise.
        if (_bUseBonusItem)
        {
            MatchDataManager.useScarfNum = 1;
        }

        // The single match passes 1 as the last argument, where the all-BP handler passes the
        // current BP.
        MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.VS_MODE, 0, 0, 1);
        SceneManager instance = SingletonMonoBehaviour<SceneManager>.Instance;
        instance.RequestScene(SceneManager.Action.Ahead, "MatchBefore");

        this.StartCoroutine(resetTapButtons());
    }

    public void onClickKickOffAll()
    {
        if (_bTapButton == true) { return; }
        _bTapButton = true;

        USnd.AudioManager.Play(SoundManager.SE_OK);


        // スカーフ使用
        MatchDataManager.useScarfNum = 0;
        if (_bUseBonusItem)
        {
            MatchDataManager.useScarfNum = 1;
        }

        var nowDt = WTTime.GetNowJST();
        // BP is recomputed at tap time, so the value sent is current even if Update has not run
        // since BP changed.
        MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.VS_MODE, 0, 0, ExUserWork.GetNowBp(WorkData.Work.User, nowDt));
        SceneManager instance = SingletonMonoBehaviour<SceneManager>.Instance;
        instance.RequestScene(SceneManager.Action.Ahead, "MatchBefore");

        this.StartCoroutine(resetTapButtons());
    }

    public void OnClickBack()
    {
        if (_bTapButton == true) { return; }
        _bTapButton = true;

        USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);

        SceneManager instance = SingletonMonoBehaviour<SceneManager>.Instance;
        // Back returns through the scene manager and plays the cancel sound beforehand.
        instance.RequestScene(SceneManager.Action.Back);
        this.StartCoroutine(resetTapButtons());
    }

    /// <summary>
    /// Releases the tap guard after 0.2 seconds; each guarded handler starts its own copy.
    /// </summary>
    IEnumerator resetTapButtons()
    {
        yield return new WaitForSeconds(0.2f);

        _bTapButton = false;
    }

    /*
     * 定数
     **/
    private const uint GAUGE_HEIGHT_BASE = 5; // スタジアムランクの1レベルの高さ
    /// <summary>
    /// Used with GAUGE_HEIGHT_BASE in init's marker position formula as the number of levels per
    /// rank.
    /// </summary>
    private const uint STADIUM_LV_NUM = 9;    // スタジアムランクのレベル数
    /// <summary>
    /// These names pick the LWF assets loaded from the sub bundle; both result animations share one
    /// info asset.
    /// </summary>
    private readonly string VS_MODE_NEW_BONUS_LWF = "Match_ani_vsmd_msclr_lwf";
    private readonly string VS_MODE_NEW_BONUS_INFO = "Match_ani_vsmd_msclr_info";
    private readonly string VS_MODE_PREV_RESULT1_LWF = "Match_ani_vsmd_stlvup1_lwf";
    private readonly string VS_MODE_PREV_RESULT1_INFO = "Match_ani_vsmd_stlvup_info";
    // スタジアムランクが下がった時
    private readonly string VS_MODE_PREV_RESULT2_LWF = "Match_ani_vsmd_stlvup2_lwf";
    private readonly string VS_MODE_PREV_RESULT2_INFO = "Match_ani_vsmd_stlvup_info";

    /*
     * 変数
     **/
    public GameObject _objRankDown;
    // ボーナスアイテム使用用
    public GameObject _objUseBonusItem;
    public GameObject _objUseBonusItemLight;
    public GameObject _objUseBonusItemArrow;
    public GameObject _objNewBonusLwfTop;
    public GameObject _objBonusChallengeMain;
    public GameObject _objFullBpMatchText;

    /// <summary>
    /// Its y position is raised by init according to rank and level, starting from the position set
    /// in the scene.
    /// </summary>
    public GameObject _objNowRankPosition;

    // Image
    public Image _imgStadiumRank;
    /// <summary>
    /// The ten left and right pairs are handed together to createApMater as the AP meter.
    /// </summary>
    public Image _imgMaterLeft1;
    public Image _imgMaterLeft2;
    public Image _imgMaterLeft3;
    public Image _imgMaterLeft4;
    public Image _imgMaterLeft5;
    public Image _imgMaterLeft6;
    public Image _imgMaterLeft7;
    public Image _imgMaterLeft8;
    public Image _imgMaterLeft9;
    public Image _imgMaterLeft10;
    public Image _imgMaterRight1;
    public Image _imgMaterRight2;
    public Image _imgMaterRight3;
    public Image _imgMaterRight4;
    public Image _imgMaterRight5;
    public Image _imgMaterRight6;
    public Image _imgMaterRight7;
    public Image _imgMaterRight8;
    public Image _imgMaterRight9;
    public Image _imgMaterRight10;
    public Image _imgSealingStamp;

    // Button
    public Button _btnUseBonusItem;
    public Button _btnSingleBp;
    public Button _btnAllBp;
    public Button _btnUseHealItem;

    // Text
    public Text _txtStadiumLv;
    public Text _txtNowAp;
    public Text _txtNextAp;
    public Text _txtCoinNum;
    public Text _txtLimitTime;
    public Text _txtBonusChallenge;
    public Text _txtBonusAp;
    public Text _txtBonusItemNum;
    public Text _txtWinApNum;
    public Text _txtLoseApNum;
    public Text _txtAllBpNum;
    public Text _txtGetApRate;
    public Text _txtWarning;

    public GameObject _objNijiHousha;
    public GameObject _objNijiBubble;
    public GameObject _objMedalKiraGold;
    public GameObject _objMedalKiraGoldTween1;
    public GameObject _objMedalKiraGoldTween2;
    public GameObject _objMedalKiraGoldTween3;
    public GameObject _objMedalKiraSilver;
    public GameObject _objRank1Anime1;
    public GameObject _objRank1Anime2;
    public GameObject _objRank1Shadow;
    public GameObject _objRank2Anime1;
    public GameObject _objRank2Anime2;
    public GameObject _objRank2Shadow;
    public GameObject _objRank3Anime1;
    public GameObject _objRank3Anime2;
    public GameObject _objRank3Shadow;
    public GameObject _objRank4Anime1;
    public GameObject _objRank4Anime2;
    public GameObject _objRank4Shadow;
    public GameObject _objRank5Anime1;
    public GameObject _objRank5Anime2;
    public GameObject _objRank5Shadow;
    public GameObject _objRank6Anime1;
    public GameObject _objRank6Anime2;
    public GameObject _objRank6Shadow;
    public GameObject _objRank7Anime1;
    public GameObject _objRank7Anime2;
    public GameObject _objRank7Shadow;

    /*
     * Private変数
     **/
    private bool _bTapButton = false;
    /// <summary>
    /// Built in Awake with seven entries, one per rank, and indexed by rank minus one in init.
    /// </summary>
    private List<RankGaugeAnime> _lstRankGaugeAnime;
    private VsModeTopPopupObj _VsModeTopPopupObj;
    private bool _bUseBonusItem = false;
    /// <summary>
    /// Stays false until init has filled the screen; Update skips button logic while it is false.
    /// </summary>
    private bool _bGetVsInfo = false;
    private TransitionLeader _leader;
    /// <summary>
    /// Created in init on every run, loaded only when a new bonus exists, and used by
    /// playNewBonusAnime.
    /// </summary>
    private WSCCommon _animeNewBonus;
    /// <summary>
    /// Read by onClickHelp to block help while the heal handler has it set.
    /// </summary>
    private bool _bShowHealDialog = false;
}
