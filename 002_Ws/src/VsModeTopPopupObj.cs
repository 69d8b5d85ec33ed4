/*
 * Builds and shows the versus-stadium reward list popup, with two tabs: rank rewards per level and
 * one-time rewards for reaching a rank. createRewardList walks the stadium rank/level master data
 * and instantiates prefab rows under _objLoopTop and _objLoopAttainTop. It sums the reward master
 * data into those rows, flags the user's current and best-reached rank from the Vs work data,
 * writes the next-term text, and opens the rank tab. Both tab handlers hide the window through its
 * CanvasGroup alpha and start scrollNowRank, which scrolls and only then shows the list again.
 * init sets _bLoadItem around the build so this first tab switch plays no sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Ws;

public class VsModeTopPopupObj : MonoBehaviour {
    public GameObject _objRewardList;
    public GameObject _objPrevResultAnimeTop;
    public GameObject _objBgNormal;
    public GameObject _objRewardListWindow;

    public GameObject _objRankRewardListOn;
    public GameObject _objAttainRewardListOn;
    public GameObject _objLoopTop;
    public GameObject _objLoopItem;
    public GameObject _objLoopLvItem;
    public ScrollRect _scrRewardList;
    public GameObject _objLoopAttainTop;
    public GameObject _objLoopAttainItem;
    public Text _txtDescription;
    public Text _txtDescriptionAttain;

    public UnityEngine.UI.Button _btnRankRewardListOn;
    public UnityEngine.UI.Button _btnAttainRewardListOn;


    /// <summary>
    /// True only while init runs createRewardList, so the tab switch at the end of the build skips
    /// the switch sound.
    /// </summary>
    private bool _bLoadItem = false;


    void Awake() {
        // The list stays invisible until scrollNowRank has set the scroll position, so the user
        // never sees it jump.
        _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 0f;
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void init()
    {
        _bLoadItem = true;
        createRewardList();
        _bLoadItem = false;
    }

    public void createRewardList()
    {

        _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 0f;

        // Starts at 0, so the first record opens a header whenever its rank is not 0.
        uint oldRank = 0;

        VsModeRewardInfo vsModeRewardInfo = null;
        VsModeLvRewardInfo vsModeLvRewardInfo = null;
        VsModeAttainRewardInfo vsModeAttainRewardInfo = null;

        // Holds the previous record's DownStadiumRankLvId within the current rank. It is reset to
        // 0 on each new header, so the first level of a rank never writes the rank-down text.
        int downRankId = 0;

        // Highest rank first, levels ascending within a rank: ranks 3..1 with levels 1..3 give
        // (3,1),(3,2),(3,3),(2,1)… A header and attain row are created only when the rank changes;
        // every record may add a level row.
        foreach (var temp in MasterData.VsStadiumRankLv.OrderByDescending(a => a.VsStadiumRank).ThenBy(b => b.VsStadiumLv))
        {
            if(oldRank != temp.VsStadiumRank)
            {
                downRankId = 0;
                // ヘッダー
                vsModeRewardInfo = Instantiate(_objLoopItem, _objLoopTop.transform, false).GetComponent<VsModeRewardInfo>();

                // Rank 1 gets no attain row, and later attain-row updates are guarded by the same
                // rank != 1 check.
                if(temp.VsStadiumRank != 1)
                {
                    vsModeAttainRewardInfo = Instantiate(_objLoopAttainItem, _objLoopAttainTop.transform, false).GetComponent<VsModeAttainRewardInfo>();
                    vsModeAttainRewardInfo._objGetItem.SetActive(false);
                }

                vsModeRewardInfo._objNowRank.SetActive(false);
                vsModeRewardInfo._objNotAttain.SetActive(true);

                // ランク報酬
                var masterGroupRank = MasterData.Reward.Where(a => a.RewardGroupId == temp.RankRewardGroupId).OrderBy(a => a.Id).GroupBy(c => new {
                        g1 = c.RewardCat1Id,
                        g2 = c.RewardCat2Id,
                        g3 = c.RewardCat3Id
                    }).ToArray();
                // Rewards of the group are sorted by Id and grouped by their three category ids,
                // so repeated items add up. Only the first two groups are shown. Example:
                // (coin,100),(coin,50),(gem,5) show "x150" in slot 1 and "x5" in slot 2.
                if(masterGroupRank.Length > 0)
                {
                    var masterFirst = masterGroupRank[0].First();
                    var masterSum = masterGroupRank[0].Sum(a => a.RewardNum);
                    vsModeRewardInfo._txtRankRewardNum.text = string.Format("x{0}", masterSum);
                    var targetImage = vsModeRewardInfo._objRankRewardIcon1.GetComponent<UnityEngine.UI.Image>();
                    vsModeRewardInfo._objRankRewardIcon1.SetActive(true);
                    // The icon is set in a callback, which captures this row's Image through a
                    // local.
                    TextureLoader.IconAgent.ExecSprite(tex =>
                    {
                        ExtImage.SetSpriteAndEnabled(targetImage, tex);
                    }, masterFirst.RewardCat1Id, masterFirst.RewardCat2Id, masterFirst.RewardCat3Id);

                    if(masterGroupRank.Length > 1)
                    {
                        var masterFirst2 = masterGroupRank[1].First();
                        var masterSum2 = masterGroupRank[1].Sum(a => a.RewardNum);
                        vsModeRewardInfo._txtRankRewardNum2.text = string.Format("x{0}", masterSum2);
                        var targetImage2 = vsModeRewardInfo._objRankRewardIcon2.GetComponent<UnityEngine.UI.Image>();
                        vsModeRewardInfo._objRankRewardIcon2.SetActive(true);
                        TextureLoader.IconAgent.ExecSprite(tex =>
                        {
                            ExtImage.SetSpriteAndEnabled(targetImage2, tex);
                        }, masterFirst2.RewardCat1Id, masterFirst2.RewardCat2Id,masterFirst2.RewardCat3Id);
                    }
                    else
                    {
                        vsModeRewardInfo._txtRankRewardNum2.text = string.Empty;
                        vsModeRewardInfo._objRankRewardIcon2.SetActive(false);
                    }
                }
                else
                {
                    vsModeRewardInfo._txtRankRewardNum.text = string.Empty;
                    vsModeRewardInfo._txtRankRewardNum2.text = string.Empty;
                    vsModeRewardInfo._objRankRewardIcon1.SetActive(false);
                    vsModeRewardInfo._objRankRewardIcon2.SetActive(false);
                }


                // 達成報酬
                Image imageIconAttain = null;
                // Reached-rank rewards come from BestRankRewardGroupId, grouped the same way. Only
                // the first group is shown, with its name and summed count.
                var masterGroupAttain = MasterData.Reward.Where(a => a.RewardGroupId == temp.BestRankRewardGroupId).OrderBy(a => a.Id).GroupBy(c => new {
                    g1 = c.RewardCat1Id,
                    g2 = c.RewardCat2Id,
                    g3 = c.RewardCat3Id
                }).ToArray();
                if(masterGroupAttain.Length > 0)
                {
                    var masterFirst = masterGroupAttain[0].First();
                    var masterSum = masterGroupAttain[0].Sum(a => a.RewardNum);
                    var targetImage = vsModeAttainRewardInfo._imgItemIcon;
                    TextureLoader.IconAgent.ExecSprite(tex =>
                    {
                        ExtImage.SetSpriteAndEnabled(targetImage, tex);
                    }, masterFirst.RewardCat1Id, masterFirst.RewardCat2Id, masterFirst.RewardCat3Id);

                    vsModeAttainRewardInfo._txtRewardName.text = ItemUtil.GetRewardName(masterFirst.RewardCat1Id, masterFirst.RewardCat2Id, masterFirst.RewardCat3Id, 0ul, 0);
                    vsModeAttainRewardInfo._txtRewardNum.text = string.Format("x{0}", masterSum);

                    // Set only when a reached-rank reward exists, so the rank icon callback below
                    // also fills the attain row only in that case.
                    imageIconAttain = vsModeAttainRewardInfo._imgStadiumRankIcon;
                }

                // スタジアムランク
                var imageIcon = vsModeRewardInfo._imgStadiumRankIcon;

                // A single stadium-rank icon load fills the header icon and, when set, the attain
                // row icon.
                TextureLoader.StadiumRankIconAgent.ExecSprite(tex =>
                {
                    ExtImage.SetSpriteAndEnabled(imageIcon, tex);

                    if (imageIconAttain != null)
                    {
                        ExtImage.SetSpriteAndEnabled(imageIconAttain, tex);
                    }
                },temp.VsStadiumRank);

                // The rank-down block is hidden for rank 1 and shown for every other rank.
                if(temp.VsStadiumRank == 1)
                {
                    vsModeRewardInfo._objRankDownTop.SetActive(false);
                }
                else
                {
                    vsModeRewardInfo._objRankDownTop.SetActive(true);
                }
            }

            // Lvシート
            var masterGroupLv = MasterData.Reward.Where(a => a.RewardGroupId == temp.LvRewardGroupId).OrderBy(a => a.Id).GroupBy(c => new {
                g1 = c.RewardCat1Id,
                g2 = c.RewardCat2Id,
                g3 = c.RewardCat3Id
            }).ToArray();


            // A level row is made only when the level has rewards. It goes in as the first child,
            // so levels read highest first under each header.
            if(masterGroupLv.Length > 0)
            {
                var obj = Instantiate(_objLoopLvItem, vsModeRewardInfo._objLvRewardTop.transform, false);
                obj.transform.SetAsFirstSibling();
                vsModeLvRewardInfo = obj.GetComponent<VsModeLvRewardInfo>();

                uint vsStadiumLv = temp.VsStadiumLv;


                var masterFirst = masterGroupLv[0].First();
                uint masterSum = (uint)masterGroupLv[0].Sum(a => a.RewardNum);
                vsModeLvRewardInfo._txtLv.text = string.Format(TextResources.GetText("TXT_VM__00008"), vsStadiumLv);
                // Slot choice: with one reward group it goes to slot 2 and slot 1 is hidden. With
                // two groups, the first fills slot 1 and the second fills slot 2.
                var targetImage1 = vsModeLvRewardInfo._imgLvRewardIcon2;
                var targetText = vsModeLvRewardInfo._txtLvRewardNum2;

                uint masterSum2 = 0;

                if(masterGroupLv.Length > 1)
                {
                    vsModeLvRewardInfo._imgLvRewardIcon1.gameObject.SetActive(true);
                    vsModeLvRewardInfo._txtLvRewardNum1.gameObject.SetActive(true);

                    targetImage1 = vsModeLvRewardInfo._imgLvRewardIcon1;
                    targetText = vsModeLvRewardInfo._txtLvRewardNum1;

                    var masterFirst2 = masterGroupLv[1].First();
                    masterSum2 = (uint)masterGroupLv[1].Sum(a => a.RewardNum);

                    vsModeLvRewardInfo._txtLvRewardNum2.text = string.Format("x{0}", masterSum2.ToString());

                    var targetImage2 = vsModeLvRewardInfo._imgLvRewardIcon2;

                    TextureLoader.IconAgent.ExecSprite(tex =>
                    {
                        ExtImage.SetSpriteAndEnabled(targetImage2, tex);
                    }, masterFirst2.RewardCat1Id, masterFirst2.RewardCat2Id, masterFirst2.RewardCat3Id);
                }
                else
                {
                    vsModeLvRewardInfo._imgLvRewardIcon1.gameObject.SetActive(false);
                    vsModeLvRewardInfo._txtLvRewardNum1.gameObject.SetActive(false);

                }
                // Writes the first group's total into whichever slot was picked above.
                targetText.text = string.Format("x{0}", masterSum.ToString());

                TextureLoader.IconAgent.ExecSprite(tex =>
                {
                    ExtImage.SetSpriteAndEnabled(targetImage1, tex);
                }, masterFirst.RewardCat1Id, masterFirst.RewardCat2Id, masterFirst.RewardCat3Id);
            }


            // Fires when this level's drop-down target differs from the previous level's in the
            // same rank. The text names this rank and level minus one. Example: levels 1,2 share
            // target A and level 3 has B, so the text cites level 2. A later change in the same
            // rank overwrites it.
            if(downRankId > 0 && downRankId != temp.DownStadiumRankLvId)
            {
                vsModeRewardInfo._txtRankDown.text = string.Format(TextResources.GetText("TXT_VM__00067"), VsModeDataManager.getStadiumRankName(temp.VsStadiumRank), temp.VsStadiumLv - 1);
            }

            // Marks the header holding the user's current rank and level.
            if(temp.VsStadiumRank == Ws.WorkData.Work.Mode.Vs.User.VsStadiumRank && temp.VsStadiumLv == Ws.WorkData.Work.Mode.Vs.User.VsStadiumLv)
            {
                vsModeRewardInfo._objNowRank.SetActive(true);
            }

            // Ranks numbered at or below the user's best count as reached. Those clear the
            // not-reached mark and show the got-item mark on the attain row.
            if (temp.VsStadiumRank <= Ws.WorkData.Work.Mode.Vs.User.BestVsStadiumRank)
            {
                vsModeRewardInfo._objNotAttain.SetActive(false);

                if(temp.VsStadiumRank != 1)
                {
                    vsModeAttainRewardInfo._objGetItem.SetActive(true);
                }
            }


            // Remembered for the next record, to spot a new rank and a change of drop-down target.
            oldRank = temp.VsStadiumRank;
            downRankId = temp.DownStadiumRankLvId;
        }

        // 更新周期
        System.DateTime dt = WTTime.TransLocal(Ws.WorkData.Work.Mode.Vs.NextTermStartDt);
        string strDayOfWeek = string.Empty;
        switch(dt.DayOfWeek)
        {
            case DayOfWeek.Sunday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00063");
                break;
            case DayOfWeek.Monday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00057");
                break;
            case DayOfWeek.Tuesday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00058");
                break;
            case DayOfWeek.Wednesday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00059");
                break;
            case DayOfWeek.Thursday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00060");
                break;
            case DayOfWeek.Friday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00061");
                break;
            case DayOfWeek.Saturday:
                strDayOfWeek = TextResources.GetText("TXT_CM__00062");
                break;
        }

        _txtDescription.text = string.Format(TextResources.GetText("TXT_VM__00041"), strDayOfWeek, dt.ToShortTimeString()) + " " + TextResources.GetText("TXT_VM__00019");

        // 表示先
        onClickRankRewardOn();
    }

    /// <summary>
    /// Coroutine; the window is hidden at the start and made visible (alpha 1) at each exit.
    /// </summary>
    public IEnumerator scrollNowRank()
    {
        _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 0f;

        // Rect sizes are read only after this delay and after checkScrollSize has run.
        yield return new WaitForSeconds(0.1f);

        // 画面内スクロールコンポーネント作成
        WSCCommon wscCom = new WSCCommon();

        // 到達報酬のときは決め打ち
        if(_objLoopAttainTop.activeInHierarchy)
        {
            yield return StartCoroutine( wscCom.checkScrollSize(_scrRewardList) );
            _scrRewardList.verticalNormalizedPosition = 0f;
            _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 1f;
            yield break;
        }


        // Headers run from the highest rank down, so the user's rank header is at index childCount
        // - (rank - 1). Example: 5 headers, user rank 3 gives secNo 3, the third from the top.
        uint secNo = (uint)_objLoopTop.transform.childCount - (Ws.WorkData.Work.Mode.Vs.User.VsStadiumRank - 1);

        // スクロールの高さ
        float height = this._scrRewardList.transform.GetComponent<RectTransform>().rect.height;

        // コンテンツの高さ
        float contentsHeight = _objLoopTop.transform.GetComponent<RectTransform>().rect.height;

        // 各グループの初期Y位置
        float y = ((float)(secNo - 1) + 0.5f) / _objLoopTop.transform.childCount;

        // 画面上、下端
        float ScrollY = y - 0.5f * height / contentsHeight;

        // スクロールできる領域の高さに対する位置
        float ny = ScrollY / (1.0f - height / contentsHeight);

        // The math treats every header as equal height. Example: 5 headers, secNo 3, viewport 400
        // and content 2000 give y = 2.5/5 = 0.5, ScrollY = 0.5 - 0.1 = 0.4 and ny = 0.4/0.8 = 0.5,
        // so the position is 1 - 0.5 = 0.5. The header is centred, clamped to 0..1.
        yield return StartCoroutine(wscCom.checkScrollSize(_scrRewardList));
        // スクロール設定
        _scrRewardList.verticalNormalizedPosition = Mathf.Clamp(1.0f - ny,0,1);
        _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Plays the close sound and hides the whole popup object.
    /// </summary>
    public void onClickCloseRewardList()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE);
        _objRewardList.SetActive(false);
    }

    /// <summary>
    /// Shows the rank list and its text. It disables this tab's button and ButtonAction so it can't
    /// be pressed again, and enables the other tab.
    /// </summary>
    public void onClickRankRewardOn()
    {
        _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 0f;

        if(!_bLoadItem)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
        }

        _txtDescription.gameObject.SetActive(true);
        _txtDescriptionAttain.gameObject.SetActive(false);
        _objRankRewardListOn.SetActive(true);
        _objAttainRewardListOn.SetActive(false);

        _objLoopAttainTop.SetActive(false);
        _objLoopTop.SetActive(true);

        // ボタン
        _btnRankRewardListOn.enabled = false;
        _btnRankRewardListOn.GetComponent<ButtonAction>().enabled = false;

        _btnAttainRewardListOn.enabled = true;
        _btnAttainRewardListOn.GetComponent<ButtonAction>().enabled = true;

        StartCoroutine(scrollNowRank());
    }

    /// <summary>
    /// Mirror of onClickRankRewardOn for the reached-rank list: it swaps the texts, lists and
    /// button states the other way and scrolls again.
    /// </summary>
    public void onClickAttainRewardOn()
    {
        _objRewardListWindow.GetComponent<CanvasGroup>().alpha = 0f;

        if (!_bLoadItem)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
        }

        _txtDescription.gameObject.SetActive(false);
        _txtDescriptionAttain.gameObject.SetActive(true);
        _objRankRewardListOn.SetActive(false);
        _objAttainRewardListOn.SetActive(true);

        _objLoopTop.SetActive(false);
        _objLoopAttainTop.SetActive(true);

        // ボタン
        _btnRankRewardListOn.enabled = true;
        _btnRankRewardListOn.GetComponent<ButtonAction>().enabled = true;

        _btnAttainRewardListOn.enabled = false;
        _btnAttainRewardListOn.GetComponent<ButtonAction>().enabled = false;
        
        StartCoroutine(scrollNowRank());
        
    }
}
