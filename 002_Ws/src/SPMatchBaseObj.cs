/*
 * Builds a two-page screen for special matches of the category in _viewPageType: the first page
 * lists match groups as cards, and the second lists the difficulties of one chosen group. init
 * fills the first page from master data and the user's work data, then either shows it or, if
 * _viewPageNumber names a group that is open now, hands over to initDifficult. Tapping a locked
 * card runs doConfirm, which asks for confirmation, sends the unlock request, resyncs server time
 * and reruns init; init then plays startOpenAnime on the new card. _cvgTop.alpha is 0 while either
 * page is built, and the click handlers ignore taps until it is 1 and no animation runs. The two
 * static properties outlive this object, so they pick the page on the next init.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Mode.SpMatch;
using LWF;
using Ws.Net;
using Ws.Net.Mode.SpMatch;
using Ws.Net.Systems;
using USnd;


public class SPMatchBaseObj : MonoBehaviour
{
    /// <summary>
    /// Templates for string.Format. The first four take a match group id: group 12 gives
    /// "Skill_img_12_etc" for a card, and header names are loaded from the "_sub" bundle.
    /// </summary>
    private readonly string SP_MATCH_MAIN_SKILL_MATCH_IMG_ASSET = "Skill_img_{0}_etc";
    private readonly string SP_MATCH_MAIN_SKILL_MATCH_HEADER_IMG_ASSET = "skill_img_TAB_{0}_etc";
    private readonly string SP_MATCH_MAIN_GUERRILLA_MATCH_IMG_ASSET = "Guerrilla_img_{0}_etc";
    private readonly string SP_MATCH_MAIN_GUERRILLA_MATCH_HEADER_IMG_ASSET = "Guerrilla_img_TAB_{0}_etc";
    /// <summary>
    /// The difficulty is zero-padded to four digits, so difficulty 3 gives
    /// "skill_img_TAB_difficult_0003".
    /// </summary>
    private readonly string SP_MATCH_MAIN_SKILL_MATCH_DIFFICULT_IMG_ASSET = "skill_img_TAB_difficult_{0:D4}";

    public GameObject _objFirstView;
    public GameObject _objSecondView;
    public GameObject _objLoopTopFirst;
    public GameObject _objLoopItemFirst;
    public GameObject _objLoopTopSecond;
    public GameObject _objLoopItemSecond;
    public GameObject _objItemNum;
    public GameObject _objItemListTop;
    public GameObject _objItemListLoopTop;
    public GameObject _objItemListLoopItem;
    public GameObject _objOpenItemAnime;
    public GameObject _objCampaign;
    public Text _txtLimitTime;
    public Image _imgHeader;
    public Text _txtTitle;
    public Text _txtItemNum;
    public ScrollRect _scrFirst;
    public ScrollRect _scrSecond;
    public CanvasGroup _cvgTop;

    /// <summary>
    /// Templates stay inactive (see Awake); cards are cloned from the _objLoopItem fields instead.
    /// </summary>
    public GameObject _objMatchTemplate;
    public GameObject _objDifficultTemplate;

    /// <summary>
    /// Animation helpers supplied by setAnimeObject; startOpenAnime calls them, so they must be set
    /// before an unlock finishes.
    /// </summary>
    private WSCCommon _openAnime;
    private WSCCommon _openItemAnime;
    /// <summary>
    /// Card of the group just unlocked, found by createSpMatchInfo when its id equals
    /// _animeTargetId while _bStartAnime is set; startOpenAnime animates it and clears it.
    /// </summary>
    private GameObject _objAnimeTarget;
    private int _animeTargetId = 0;
    /// <summary>
    /// _bStartAnime is set by doConfirm after an unlock and tells the next init to play the open
    /// animation; _bRunAnime stays true while it plays and makes both click handlers return early.
    /// </summary>
    private bool _bStartAnime = false;
    private bool _bRunAnime = false;
    private GameObject _prefabCampaign = null;
    /// <summary>
    /// Set while doConfirm is running so a second tap cannot open another dialog or send another
    /// request.
    /// </summary>
    private bool is_do_confirm;
    /// <summary>
    /// Countdown coroutine of the second page, kept so a rebuild can stop it before starting a new
    /// one; two live countdowns would both write _txtLimitTime.
    /// </summary>
    private Coroutine corDifficultLimitTime;

    /// <summary>
    /// Static so the chosen group survives leaving the scene; 0 means no group, and init then stays
    /// on the card list.
    /// </summary>
    public static int _viewPageNumber { get; set; }
    public static CSDEF.SP_MATCH.CAT _viewPageType { get; set; }

    void Awake()
    {
        // Keeps the page invisible until init or initDifficult has built it and set alpha to 1.
        _cvgTop.alpha = 0f;
        _objMatchTemplate.SetActive(false);
        _objDifficultTemplate.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// The campaign prefab is instantiated for banners on both pages, so this must run before init
    /// builds cards with active campaigns.
    /// </summary>
    public void setAnimeObject(WSCCommon openAnime, WSCCommon openItemAnime, GameObject prefabCampaign)
    {
        _openAnime = openAnime;
        _openItemAnime = openItemAnime;
        _prefabCampaign = prefabCampaign;
    }

    public IEnumerator init()
    {
        _cvgTop.alpha = 0f;
        // Taken once so every schedule test in this pass compares against the same instant.
        DateTime now = WTTime.GetNowJST();

        string strTitle = string.Empty;
        if (_viewPageType == CSDEF.SP_MATCH.CAT.SKILL)
        {
            strTitle = TextResources.GetText("TXT_SM__00001");
        }
        else
        {
            strTitle = TextResources.GetText("TXT_GM__00001");
        }
        _txtTitle.text = strTitle;

        _objFirstView.SetActive(true);
        _objSecondView.SetActive(false);
        _objItemNum.SetActive(true);
        _objItemListTop.SetActive(false);

        // Sort order: IsUnlockable first, false before true. Within that, a group in work data
        // sorts by the seconds from getTsNow for the latest end of its open schedules; with none
        // open it uses the earliest future start; with neither it uses Int32.MaxValue - 1. Groups
        // missing from work data get Int32.MaxValue and sort last. The query is deferred and runs
        // again on each pass of the loop below.
        var skillMatches = from match in MasterData.SpMatchGroup
                           where match.SpMatchCat == _viewPageType
                           orderby match.IsUnlockable,
                           (WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey(match.Id) ? (from sche in WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[match.Id].Schedules
                            where sche.StartDt <= now && now < sche.EndDt
                            select (DateTime?)sche.EndDt).Max() != null ?

                            (int)new WSCCommon().getTsNow((from sche in WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[match.Id].Schedules
                             where sche.StartDt <= now && now < sche.EndDt
                             select (DateTime?)sche.EndDt).Max().Value).TotalSeconds

                             : ((from sche in WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[match.Id].Schedules
                                 where now < sche.StartDt
                                 select (DateTime?)sche.StartDt).Min() != null ?

                            (int)new WSCCommon().getTsNow((from sche in WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[match.Id].Schedules
                                                           where now < sche.StartDt
                                                           select (DateTime?)sche.StartDt).Min().Value).TotalSeconds : (Int32.MaxValue - 1))

                            : Int32.MaxValue)
                           select match;

        //Destroy
        foreach (Transform child in _objLoopTopFirst.transform)
        {
            // Unity destroys these at the end of the frame, so the old cards are still children
            // for the rest of this frame.
            GameObject.Destroy(child.gameObject);
        }

        //CampaignInfo
        for (int i = 0; i <= 2; i++)
        {
            // Three passes fix the card order, with i passed as kbn: pass 0 takes groups open now,
            // pass 1 takes unlockable groups in work data with no open schedule, and pass 2 takes
            // unlockable groups absent from work data. A group that is not unlockable and has no
            // open schedule gets no card.
            foreach(var msSpMatchGroup in skillMatches)
            {
                if (WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey(msSpMatchGroup.Id))
                {
                    // Groups that are in work data are never drawn in pass 2.
                    if (i!=2)
                    { 
                        var match = WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[msSpMatchGroup.Id];
                        var endDt = (from sche in match.Schedules
                                    where sche.StartDt <= now && now < sche.EndDt
                                    select (DateTime?)sche.EndDt).Max();
                        if (endDt != null || msSpMatchGroup.IsUnlockable)
                        {
                            if (endDt != null)
                            {
                                if (i == 0)
                                { 
                                    // Yielding waits for the card and its image to be made, so
                                    // cards are appended in sort order.
                                    yield return StartCoroutine(createSpMatchInfo(i, now, msSpMatchGroup, match, endDt));
                                }
                            }
                            else
                            {
                                if (msSpMatchGroup.IsUnlockable && i == 1)
                                {
                                    yield return StartCoroutine(createSpMatchInfo(i, now, msSpMatchGroup, match));
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (msSpMatchGroup.IsUnlockable && i == 2)
                    {
                        yield return StartCoroutine(createSpMatchInfo(i, now, msSpMatchGroup));
                    }
                }
            }
        }

        //ItemNum
        uint itemNum = 0;
        // Shows the held count for the reward category ITEM with ids 4 and 1, the same item read
        // from WorkData.Work.User.Items[4][1] when unlocks are gated.
        ItemUtil.GetRewardHaveNum(out itemNum,
                                    CSDEF.REWARD.CATE.ITEM,
                                    4u, 
                                    1u);
        _txtItemNum.text = itemNum.ToString();

        //ScrollCheck
        yield return StartCoroutine(checkScroll(_scrFirst));

        // Returns to the remembered group's difficulty page only while one of its schedules is
        // open. alpha stays 0 here because initDifficult sets it to 1, and a pending open
        // animation is not started on this path.
        if (_viewPageNumber > 0 && WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey(_viewPageNumber))
        {
            var selectedSpMatchGroup = WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[_viewPageNumber];
            if ((from sche in selectedSpMatchGroup.Schedules
             where sche.StartDt <= now && now < sche.EndDt
             select (DateTime?)sche.EndDt).Max() != null)
            {
                _objFirstView.SetActive(false);
                _objSecondView.SetActive(true);

                // Not yielded; init ends at once while initDifficult builds the second page.
                StartCoroutine(initDifficult(_viewPageNumber));

                yield break;
            }
        }
        
        _cvgTop.alpha = 1f;

        // The animation starts only after the list is visible. It needs _objAnimeTarget, which
        // createSpMatchInfo set if the unlocked group got a card.
        if (_bStartAnime)
        {
            _bRunAnime = true;
            StartCoroutine(startOpenAnime());
        }
    }

    /// <summary>
    /// Plays two LWF animations in turn, each awaited through its end event: first the item-use
    /// animation, then the open animation on the target card, whose shadow is hidden on the
    /// "playUnlock" event.
    /// </summary>
    public IEnumerator startOpenAnime()
    {
        SPMatchInfo objScript = _objAnimeTarget.GetComponent<SPMatchInfo>();
        LWFObject lwf = null;

        objScript._objShadow.SetActive(true);

        //Unlock
        _objOpenItemAnime.SetActive(true);
        // The handlers below capture bEnd, so setting it in "keyEnd" releases the WaitWhile.
        bool bEnd = false;
        lwf = _openItemAnime.startAnimeLwf(SPMatchController.SP_MATCH_MAIN_OPEN_ITEM_LWF_FILE,
                        _objOpenItemAnime,
                        128);
        lwf.AddEventHandler("seUnlock01", (movie, button) =>
        {
            AudioManager.Play(SoundManager.SE_LB_TAP);
        });
        lwf.AddEventHandler("keyEnd", (movie, button) =>
        {
            bEnd = true;
        });
        yield return new WaitWhile(() => !bEnd);
        // Reset so the second wait does not pass at once on the flag left by the first animation.
        bEnd = false;

        objScript._objOpenAnime.SetActive(true);
        lwf = _openAnime.startAnimeLwf(SPMatchController.SP_MATCH_MAIN_OPEN_LWF_FILE,
                        objScript._objOpenAnime,
                        148);
        lwf.AddEventHandler("seFlash", (movie, button) =>
        {
            AudioManager.Play(SoundManager.SE_GC_FLASH1);
        });
        lwf.AddEventHandler("playUnlock", (movie, button) =>
        {
            objScript._objShadow.SetActive(false);
        });
        lwf.AddEventHandler("seUnlock02", (movie, button) =>
        {
            AudioManager.Play(SoundManager.SE_GC_EXP1);
            AudioManager.Play(SoundManager.SE_SP_UNLOCK01);
        });
        lwf.AddEventHandler("unlockEnd", (movie, button) =>
        {
            bEnd = true;
        });
        yield return new WaitWhile(() => !bEnd);

        // Re-enables the button that createSpMatchInfo disabled for the animation target.
        objScript._btnSkillMatch.enabled = true;

        // Clearing these stops later init calls from treating this card as newly unlocked and lets
        // taps through again.
        _bStartAnime = false;
        _animeTargetId = 0;
        _objAnimeTarget = null;
        _bRunAnime = false;
    }

    public IEnumerator checkScroll(ScrollRect target)
    {
        // The short wait lets the items added this frame be laid out before the content height is
        // compared.
        yield return new WaitForSeconds(0.1f);

        // When the content fits (equal heights count as fitting), the bar images are hidden and
        // the ScrollRect is disabled; otherwise all three are turned back on.
        if (target.viewport.rect.height >= target.content.rect.height)
        {
            target.verticalScrollbar.GetComponent<Image>().enabled = false;
            target.verticalScrollbar.handleRect.GetComponent<Image>().enabled = false;
            target.enabled = false;
        }
        else
        {
            target.verticalScrollbar.GetComponent<Image>().enabled = true;
            target.verticalScrollbar.handleRect.GetComponent<Image>().enabled = true;
            target.enabled = true;
        }
    }

    /// <summary>
    /// Makes one card. kbn 0 means open now and needs endDt; kbn 1 means locked in work data and
    /// needs match; kbn 2 means not in work data, with match and endDt null.
    /// </summary>
    public IEnumerator createSpMatchInfo(int kbn, DateTime now, MasterSpMatchGroup msSpMatchGroup,
        SkillAndGuerrillaMatchGroupsWork match = null, DateTime? endDt = null)
    {
        GameObject loopItem = Instantiate(_objLoopItemFirst, _objLoopTopFirst.transform, false);
        SPMatchInfo objScript = loopItem.GetComponent<SPMatchInfo>();

        string name = msSpMatchGroup.SpMatchGroupName;

        objScript._txtTitle.text = name;

        int selectId = msSpMatchGroup.Id;
        // selectId is a local so the listener captures this card's id and not a later value.
        objScript._btnSkillMatch.gameObject.GetComponent<ButtonScroll>().onClick.AddListener(
            () => onClickSpMatch(selectId, loopItem));

        // The group unlocked by doConfirm is remembered here, and its button stays disabled until
        // startOpenAnime finishes.
        if (_bStartAnime && _animeTargetId == selectId)
        {
            _objAnimeTarget = loopItem;
            objScript._btnSkillMatch.enabled = false;
        }

        string strFileTemp = string.Empty;
        if (_viewPageType == CSDEF.SP_MATCH.CAT.SKILL)
        {
            strFileTemp = SP_MATCH_MAIN_SKILL_MATCH_IMG_ASSET;

            objScript._objSkillMatchImage.SetActive(true);
            objScript._objGuerrillaMatchImage.SetActive(false);
        }
        else
        {
            strFileTemp = SP_MATCH_MAIN_GUERRILLA_MATCH_IMG_ASSET;

            objScript._objSkillMatchImage.SetActive(false);
            objScript._objGuerrillaMatchImage.SetActive(true);
        }
        // The image name uses the group id, so group 7 in the skill category loads
        // "Skill_img_7_etc".
        yield return StartCoroutine(getSkillMatchImage(objScript._imgSkillMatch, string.Format(strFileTemp, selectId)));

        // Both markers start hidden; the branches below turn on the ones that apply.
        objScript._objLastOpenAnime.SetActive(false);
        objScript._objNextTime.SetActive(false);
        // An open card is clickable, has no shadow and counts down to endDt; the cast at 332
        // relies on kbn 0 always coming with an endDt.
        if (kbn == 0)
        {
            objScript._btnSkillMatch.gameObject.GetComponent<ButtonAction>().enabled = true;
            objScript._objShadow.SetActive(false);
            objScript._objLimitTime.SetActive(true);

            //LimitTime
            string strPrefix = TextResources.GetText("TXT_GM__00003");
            WSCCommon wscCom = new WSCCommon();
            StartCoroutine(wscCom.showLimitTime(objScript._txtLimitTime, (DateTime)endDt, strPrefix));

            // Marks the most recently unlocked group until LastUnlockEffectEndDt passes.
            if (WorkData.Work.Mode.SpMatch.LastUnlockSpMatchGroupId == msSpMatchGroup.Id && 
                now < WorkData.Work.Mode.SpMatch.LastUnlockEffectEndDt)
            {
                objScript._objLastOpenAnime.SetActive(true);
            }

        }
        else
        {
            //ItemNumCheck
            WorkData.Common.ItemWork itemWork = WorkData.Work.User.Items[4][1];

            // A locked card is clickable only if its group is unlockable and at least one unlock
            // item is held. The shadow shown below is what onClickSpMatch tests to tell a locked
            // card from an open one.
            if (msSpMatchGroup.IsUnlockable && itemWork.ItemNum > 0)
            {
                objScript._btnSkillMatch.gameObject.GetComponent<ButtonAction>().enabled = true;
            }
            else
            {
                objScript._btnSkillMatch.gameObject.GetComponent<ButtonAction>().enabled = false;
            }
            
            objScript._objShadow.SetActive(true);
            objScript._objLimitTime.SetActive(false);

            // Only kbn 1 has work data, so only it can show the countdown to the earliest future
            // start; with no future schedule the next-time label stays hidden.
            if (match != null)
            {
                //NextTime
                var startDt = (from sche in match.Schedules
                               where now < sche.StartDt
                               select (DateTime?)sche.StartDt).Min();

                if (startDt != null)
                {
                    objScript._objNextTime.SetActive(true);

                    //LimitTime
                    string strPrefix = TextResources.GetText("TXT_GM__00005");
                    WSCCommon wscCom = new WSCCommon();
                    StartCoroutine(wscCom.showLimitTime(objScript._txtNextTime, (DateTime)startDt, strPrefix));
                }
            }
        }

        // kbn 2 never has campaigns. Otherwise the names of campaigns active now are joined with
        // spaces, so active A and B give "A B"; the text only decides whether a banner is made.
        if (kbn == 2)
        {
            objScript._objCampaign.SetActive(false);
        }
        else {
            if (match != null)
            {
                string campaignText = string.Empty;
                string delimit = string.Empty;
                foreach (var campaign in match.Campaigns)
                {
                    MasterCampaign msCampaign = MasterData.Campaign[campaign.CampaignId];
                    if (campaign.StartDt <= now && campaign.EndDt > now)
                    {
                        campaignText = campaignText + delimit + msCampaign.CampaignName;
                        delimit = " ";
                    }
                }

                objScript._objCampaign.SetActive(false);
                if (campaignText != string.Empty)
                {
                    // Same time filter as the loop above (EndDt > now equals now < EndDt); the
                    // banner gets these campaign records, not the joined text.
                    var availableCampaigns = match.Campaigns
                        .Where(sche => sche.StartDt <= now && now < sche.EndDt);

                    GameObject objCampaign = Instantiate(_prefabCampaign, objScript._objCampaign.transform, false);

                    CommonCampaignInfo campaignInfo = objCampaign.GetComponent<CommonCampaignInfo>();
                    campaignInfo.setCampaignInfo(availableCampaigns.ToArray(), TextAnchor.MiddleLeft, false);

                    objScript._objCampaign.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Loads a sprite into target. bCommon overrides bSub, so passing both loads from
    /// "ws/menu/menu_common_sub". If LoadAssetAsync returns null the image is left unchanged, and
    /// the bundle is unloaded once the sprite has been taken.
    /// </summary>
    public IEnumerator getSkillMatchImage(Image target, string fileName, bool bCommon = false, bool bSub = false)
    {
        string strBundlePath = SPMatchController.SP_MATCH_MAIN_BUNDLE;
        if (bSub)
        {
            strBundlePath += "_sub";
        }
        if (bCommon)
        {
            strBundlePath = "ws/menu/menu_common_sub";
        }

        Sprite sprSkillMatchBg = null;
        var asyncImage = AsBundleManager.LoadAssetAsync(
            strBundlePath,
            fileName,
            typeof(Sprite));

        if (asyncImage != null)
        {
            yield return StartCoroutine(asyncImage);
            sprSkillMatchBg = asyncImage.GetAssetSprite();
            target.SetSpriteAndEnabled(sprSkillMatchBg);
            AsBundleManager.UnloadAssetBundle(strBundlePath);
        }
    }

    public void onClickSpMatch(int selectId, GameObject go)
    {
        // Ignores taps while a page is being built (alpha 0) or the open animation plays.
        if (_cvgTop.alpha == 0 || _bRunAnime)
        {
            return;
        }

        if (WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey(selectId))
        {
            DateTime now = WTTime.GetNowJST();
            var selectedSpMatchGroup = WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[selectId];
            // Open group: remember it and switch to its difficulty page. Otherwise a shadowed card
            // asks to unlock if an item is held, and a card without shadow means the group was
            // open when built but has since ended, so the list is rebuilt.
            if((from sche in selectedSpMatchGroup.Schedules
             where sche.StartDt <= now && now < sche.EndDt
             select (DateTime?)sche.EndDt).Max() != null)
            {
                AudioManager.Play(SoundManager.SE_OK);

                // Stored so that a later init reopens this difficulty page directly.
                _viewPageNumber = selectId;
                _objFirstView.SetActive(false);
                _objSecondView.SetActive(true);

                StartCoroutine(initDifficult(selectId));
            }
            else
            {
                SPMatchInfo objScript = go.GetComponent<SPMatchInfo>();
                if (objScript._objShadow.activeInHierarchy)
                {
                    //ItemNumCheck
                    WorkData.Common.ItemWork itemWork = WorkData.Work.User.Items[4][1];

                    if (itemWork.ItemNum > 0)
                    {
                        AudioManager.Play(SoundManager.SE_OK);

                        StartCoroutine(doConfirm(selectId, go));
                    }
                }
                else
                {
                    StartCoroutine(init());
                }
            }
        }
        else
        {
            // Groups not in work data react only when unlockable; a tap on any other such group
            // does nothing.
            MasterSpMatchGroup msSpMatchGroup = MasterData.SpMatchGroup[selectId];
            if (msSpMatchGroup.IsUnlockable)
            {
                //ItemNumCheck
                SPMatchInfo objScript = go.GetComponent<SPMatchInfo>();
                if (objScript._objShadow.activeInHierarchy)
                {
                    WorkData.Common.ItemWork itemWork = WorkData.Work.User.Items[4][1];

                    if (itemWork.ItemNum > 0)
                    {
                        AudioManager.Play(SoundManager.SE_OK);

                        StartCoroutine(doConfirm(selectId, go));
                    }
                }
                else
                {
                    StartCoroutine(init());
                }
            }
        }
    }

    private IEnumerator doConfirm(int selectId, GameObject go)
    {
        // Drops repeated calls while a confirmation or request is in progress.
        if (is_do_confirm) yield break;
        this.is_do_confirm = true;

        //Dialog
        {
            // Stays -1 unless the dialog callback sets it; any value other than 1 ends without
            // unlocking.
            int result = -1;
            // Blocks taps on the page during the dialog and the request; each exit path below
            // turns it back on.
            _cvgTop.interactable = false;

            //MasterData
            MasterSpMatchGroup msSpMatchGroup = MasterData.SpMatchGroup[selectId];

            string itemName = ItemUtil.GetRewardName(CSDEF.REWARD.CATE.ITEM, 4u, 0u, 0ul, 0u);
            // Used only to fill the confirmation text.
            int unlockMinutes = 30;

            string title = string.Empty;
            string massage = string.Format(TextResources.GetText("TXT_GM__00004"), itemName, unlockMinutes, msSpMatchGroup.SpMatchGroupName);

            DialogManager.Instance.ShowDialog(massage, DialogManager.TemplateType.CancelOk, title,
                (int id) =>
                {
                    result = id;
                },
                width: 300
            );

            // The callback sets result, so it is read only after the dialog closes.
            yield return new WaitWhile(() => DialogManager.Instance.IsActive());
            if (result != 1)
            {
                _cvgTop.interactable = true;
                this.is_do_confirm = false;
                yield break;
            }
        }

        //ItemNumCheck
        WorkData.Common.ItemWork itemWork = WorkData.Work.User.Items[4][1];

        // The held count is checked again after the dialog, and without an item nothing is sent.
        if (itemWork.ItemNum > 0)
        {
            //NetApi
            UseSpMatchUnlockItem spMatch = new UseSpMatchUnlockItem();
            spMatch.SpMatchGroupId = (uint)selectId;
            // After the unlock request, server time is fetched and applied, so the new schedule is
            // compared against synced time when init rebuilds.
            yield return (WebApiManager.Request(spMatch));

            //Time
            yield return (new WaitForSeconds(0.1f));
            yield return (StartCoroutine(WebApiManager.Request<SyncTime>(new SyncTime())));
            yield return (new WaitForSeconds(0.1f));
            WTTime.SyncServerTime();

            // Set before init so createSpMatchInfo tags the unlocked card and init starts
            // startOpenAnime.
            _animeTargetId = selectId;
            _bStartAnime = true;

            yield return (StartCoroutine(init()));
        }

        // Reached after a successful unlock and when no item was held.
        this.is_do_confirm = false;
        _cvgTop.interactable = true;
    }

    /// <summary>
    /// Builds the difficulty page for one group from work data. Callers check first that the group
    /// has an open schedule.
    /// </summary>
    public IEnumerator initDifficult(int selectId)
    {
        _cvgTop.alpha = 0f;

        _objItemNum.SetActive(false);

        var selectedSpMatchGroup = WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[selectId];
        DateTime now = WTTime.GetNowJST();
        // Latest end among the open schedules; the page counts down to it.
        DateTime endDt = (from sche in selectedSpMatchGroup.Schedules
                          where sche.StartDt <= now && now < sche.EndDt
                          select sche.EndDt).Max();

        string strFileTemp = string.Empty;
        if (_viewPageType == CSDEF.SP_MATCH.CAT.SKILL)
        {
            strFileTemp = SP_MATCH_MAIN_SKILL_MATCH_HEADER_IMG_ASSET;
        }
        else
        {
            strFileTemp = SP_MATCH_MAIN_GUERRILLA_MATCH_HEADER_IMG_ASSET;
        }
        // Header image comes from the "_sub" bundle (bSub true).
        yield return StartCoroutine(getSkillMatchImage(_imgHeader, string.Format(strFileTemp, selectId),false,true));

        //LimitTime
        string strPrefix = TextResources.GetText("TXT_GM__00003");
        WSCCommon wscCom = new WSCCommon();
        // Stops the countdown of a previously shown group before starting this one.
        if (this.corDifficultLimitTime != null)
        {
            StopCoroutine(this.corDifficultLimitTime);
        }
        this.corDifficultLimitTime = StartCoroutine(wscCom.showLimitTime(_txtLimitTime, endDt, strPrefix));

        // Both queries are deferred and are used again below: the master records give banner
        // names, the campaign ids for reward lookup and the GP discount.
        var campaigns = selectedSpMatchGroup.Campaigns
            .Where(campaign => campaign.StartDt <= now && now < campaign.EndDt);
        var availableMsCampaigns = campaigns
            .Select(campaign => MasterData.Campaign[campaign.CampaignId]);

        string campaignText = string.Empty;
        string delimit = string.Empty;
        foreach (var msCampaign in availableMsCampaigns)
        {
            campaignText = campaignText + delimit + msCampaign.CampaignName;
            delimit = " ";
        }

        // Clears any banner from a previous group before deciding whether to create a new one.
        _objCampaign.SetActive(false);
        foreach (Transform child in _objCampaign.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        if (campaignText != string.Empty)
        {
            GameObject objCampaign = Instantiate(_prefabCampaign, _objCampaign.transform, false);

            CommonCampaignInfo campaignInfo = objCampaign.GetComponent<CommonCampaignInfo>();
            campaignInfo.setCampaignInfo(campaigns.ToArray(), TextAnchor.MiddleCenter, true);

            _objCampaign.SetActive(true);
        }

        // Difficulties are listed highest first.
        var msSpMatches = MasterData.SpMatch.Where(msSpMatch => msSpMatch.SpMatchGroupId == selectedSpMatchGroup.SpMatchGroupId)
            .OrderByDescending(msSpMatch => msSpMatch.Difficulty);

        // Maps "cat1_cat2_cat3" to the held count for every reward icon shown on any difficulty.
        // Reward 4,2,15 gives key "4_2_15", and the same key from two difficulties is stored once.
        Dictionary<string, uint> dicItemList = new Dictionary<string, uint>();

        //Destroy
        foreach (Transform child in _objLoopTopSecond.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        //Difficult
        foreach (var msSpMatch in msSpMatches)
        {

            GameObject loopItem = Instantiate(_objLoopItemSecond, _objLoopTopSecond.transform, false);
            SPMatchDifficultInfo objScript = loopItem.GetComponent<SPMatchDifficultInfo>();
            List<Image> lstImageObject = objScript.getImageItemIcons();

            //下の表記のずれがどうにもならないので直接取得するようにしました。
            var difficulty = msSpMatch.Difficulty;
            // bCommon is true, so these images load from "ws/menu/menu_common_sub".
            yield return(StartCoroutine(getSkillMatchImage(objScript._imgDifficult,
                string.Format(SP_MATCH_MAIN_SKILL_MATCH_DIFFICULT_IMG_ASSET, difficulty),true)));

            var availableCampaignIds = availableMsCampaigns.Select(a => (uint)a.Id);
            // The reward group and its probability rows are chosen with the ids of the campaigns
            // active now.
            var targetEpReward = MasterDataUtil.Get(MasterData.EpReward, msSpMatch.EpRewardGroupId, availableCampaignIds);
            var itemList = MasterDataUtil.GetList(MasterData.RewardProb, targetEpReward.RewardProbGroupId, availableCampaignIds).OrderBy((MasterRewardProb c) => c.Id);
            var boxList = targetEpReward.GetRewardProbCols();

            List<MasterRewardProb> lstMsRewardProb = new 
                List<MasterRewardProb>();

            int cntItem = 0;
            // Only rows with category 4 and subcategory 2 or 3 are shown. A row is listed when
            // some index has both a positive probability and a positive box column; the scan stops
            // at the first such index whether or not the row was a duplicate.
            foreach (var rewardProb in itemList)
            {
                if (rewardProb.RewardCat1Id == 4u)
                {
                    if (rewardProb.RewardCat2Id == 2u ||
                        rewardProb.RewardCat2Id == 3u)
                    {
                        var rewards = rewardProb.GetRewardProbs();
                        // Reset for each row so probability indexes line up with boxList columns.
                        cntItem = 0;
                        foreach (var reward in rewards)
                        {
                            if (reward > 0 && boxList.Count > cntItem && boxList[cntItem] > 0)
                            {
                                bool bOverlap = false;
                                foreach (var msTempRewardProb in lstMsRewardProb)
                                {
                                    // A row with the same three ids as one already listed gets no
                                    // second icon.
                                    if (msTempRewardProb.RewardCat1Id == rewardProb.RewardCat1Id && 
                                        msTempRewardProb.RewardCat2Id == rewardProb.RewardCat2Id &&
                                        msTempRewardProb.RewardCat3Id == rewardProb.RewardCat3Id)
                                    {
                                        bOverlap = true;
                                        break;
                                    }
                                }

                                if (!bOverlap)
                                {
                                    lstMsRewardProb.Add(rewardProb);

                                    uint itemNum = 0;
                                    ItemUtil.GetRewardHaveNum(out itemNum,
                                                    (CSDEF.REWARD.CATE)(int)rewardProb.RewardCat1Id,
                                                    (uint)(int)rewardProb.RewardCat2Id,
                                                    (uint)(int)rewardProb.RewardCat3Id);
                                    string keyItemName = ((int)rewardProb.RewardCat1Id) + "_" +
                                        ((int)rewardProb.RewardCat2Id) + "_" + ((int)rewardProb.RewardCat3Id);
                                    // Indexer assignment, so a key seen on an earlier difficulty
                                    // is overwritten and no exception is raised.
                                    dicItemList[keyItemName] = itemNum;
                                }

                                break;
                            }
                            cntItem++;
                        }
                    }
                }
            }

            // All icon slots are hidden, then one is shown per listed reward in order; rewards
            // beyond the slot count get no icon.
            foreach (Image image in lstImageObject)
            {
                image.gameObject.SetActive(false);
            }
            int cntImage = 0;
            foreach (var msRewardProb in lstMsRewardProb)
            {
                if (lstImageObject.Count > cntImage)
                {
                    Image targetImage = lstImageObject[cntImage];
                    targetImage.gameObject.SetActive(true);
                    // targetImage is declared inside the loop, so each callback fills its own slot
                    // even if it runs later.
                    TextureLoader.IconAgent.ExecSprite((sprite) =>
                    {
                        targetImage.SetSpriteAndEnabled(sprite);
                    }, (CSDEF.REWARD.CATE)(int)msRewardProb.RewardCat1Id,
                        (uint)(int)msRewardProb.RewardCat2Id, (uint)(int)msRewardProb.RewardCat3Id);
                }
                cntImage++;
            }

            //難易度で水色・緑・黄色の線の出しわけ
            if (difficulty == 1)
            {
                objScript._objLineEasy.SetActive(true);
                objScript._objLineNormal.SetActive(false);
                objScript._objLineHard.SetActive(false);
            }
            else if (difficulty == 2)
            {
                objScript._objLineEasy.SetActive(false);
                objScript._objLineNormal.SetActive(true);
                objScript._objLineHard.SetActive(false);
            }
            else
            {
                objScript._objLineEasy.SetActive(false);
                objScript._objLineNormal.SetActive(false);
                objScript._objLineHard.SetActive(true);
            }

            var consumeGp = msSpMatch.ConsumeGp;
            // The first active campaign of category 3 scales the cost to Value1 percent, rounded
            // up. Cost 30 at 50 gives 15, and cost 25 at 50 gives 12.5, shown as 13.
            var gpCampaign = availableMsCampaigns.FirstOrDefault(msCampaign => msCampaign.CampaignCat == 3u);
            if (gpCampaign != null)
            {
                consumeGp = (uint)Math.Ceiling(consumeGp * gpCampaign.Value1 / 100f);
            }
            objScript._txtGcCost.text = consumeGp.ToString();

            var matchId = msSpMatch.Id;
            // matchId is a master SpMatch id, not a group id; OnClickSelectMatch looks up the
            // group from it.
            objScript._btnSelectDifficult.gameObject.GetComponent<ButtonScroll>().onClick.AddListener(
            () => OnClickSelectMatch(matchId, loopItem));
        }

        // The item list stays hidden unless the skill category has items below.
        _objItemListTop.SetActive(false);

        //Destroy
        foreach (Transform child in _objItemListLoopTop.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        //Item
        if (_viewPageType == CSDEF.SP_MATCH.CAT.SKILL)
        {
            if (dicItemList.Count > 0)
            {
                // Sorted numerically by the third id, so "4_2_9" comes before "4_2_15", which a
                // string sort would reverse.
                var lstItemList = from items in dicItemList orderby
                                uint.Parse(items.Key.Split('_')[2]) select items;

                _objItemListTop.SetActive(true);
                foreach (var items in lstItemList)
                {
                    GameObject loopItem = Instantiate(_objItemListLoopItem, _objItemListLoopTop.transform, false);
                    SPMatchItemInfo objScript = loopItem.GetComponent<SPMatchItemInfo>();

                    objScript._txtItemNum.text = items.Value.ToString();

                    Image targetImage = objScript._imgItemIcon;
                    // Splits the key back into the three ids used to fetch the icon.
                    string[] param = items.Key.Split('_');
                    TextureLoader.IconAgent.ExecSprite((sprite) =>
                    {
                        targetImage.SetSpriteAndEnabled(sprite);
                    }, (CSDEF.REWARD.CATE)(int)(Convert.ToUInt32(param[0])), Convert.ToUInt32(param[1]), Convert.ToUInt32(param[2]));
                }
            }
        }

        //ScrollCheck
        yield return StartCoroutine(checkScroll(_scrSecond));

        // Shown only after the scroll check, so the page does not appear with a stale scroll bar
        // state.
        _cvgTop.alpha = 1f;
    }

    /// <summary>
    /// selectId is an SpMatch id. The OK sound plays before the schedule check, so it also sounds
    /// when the group has ended.
    /// </summary>
    public void OnClickSelectMatch(int selectId, GameObject go)
    {
        if (_cvgTop.alpha == 0 || _bRunAnime)
        {
            return;
        }

        AudioManager.Play(SoundManager.SE_OK);

        var spMatchGroupId = MasterData.SpMatch[selectId].SpMatchGroupId;
        if (WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.ContainsKey(spMatchGroupId))
        {
            DateTime now = WTTime.GetNowJST();
            var selectedSpMatchGroup = WorkData.Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups[spMatchGroupId];
            // While the group is open, the match type is set and the pre-match scene is requested.
            // If it has closed since the page was built, the remembered group is cleared and the
            // card list rebuilt.
            if ((from sche in selectedSpMatchGroup.Schedules
                 where sche.StartDt <= now && now < sche.EndDt
                 select (DateTime?)sche.EndDt).Max() != null)
            {
                MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.SPECIAL_MATCH, (uint)selectId, 0);
                SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "MatchBefore");
            }
            else
            {
                _viewPageNumber = 0;
                StartCoroutine(init());
            }
        }
    }

    public void OnClickBack()
    {
        AudioManager.Play(SoundManager.SE_CANCEL);

        // On the card list, Back leaves the scene. On the difficulty page, it shows the card list
        // built by the last init again without rebuilding it, and clears _viewPageNumber so the
        // next init stays on the list.
        if (_objFirstView.activeInHierarchy)
        {
            SceneManager.Instance.RequestScene(SceneManager.Action.Back);
        }
        else if (_objSecondView.activeInHierarchy)
        {
            _viewPageNumber = 0;

            _objFirstView.SetActive(true);
            _objSecondView.SetActive(false);
            _objItemNum.SetActive(true);
            _objItemListTop.SetActive(false);
        }
    }

    public void OnClickItemList()
    {
        AudioManager.Play(SoundManager.SE_OK);

        // Opens the item list scene on its consumption tab.
        ItemListCommon.SetDefaultTab(ItemListCommon.TAB.Consumption);
        SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, null, "ItemListTop");
    }
}
