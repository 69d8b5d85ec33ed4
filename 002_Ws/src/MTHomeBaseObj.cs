/*
 * Builds and runs the match-type selection list. Init finds the parent TransitionLeader and the
 * MTListScrollViewObj. UpdateObj then clears the list and refills it for the shared
 * MTDataManager.typeDisp (general, special or all), and each Create method reads the current Work
 * data and MasterData to add elements with their campaign and schedule info. Every element carries
 * a click callback; the OnClick handlers share the _isBusy flag with IsEnableClick, re-check the
 * schedule at click time, and either request the next scene or run ChangeSchedule. ChangeSchedule
 * shows a notice and then resets to the Initial scene or rebuilds the list. UpdateObj and the
 * Create methods rely on _scrollView, which only Init assigns.
 */
using DateTime = System.DateTime;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws;
using Ws.WorkData;
using USnd;
using Replace = Ws.TextInfo.Replace;
using MTButtonAgent = Ws.TextureLoader.MTButtonAgent;
using StageWork = Ws.WorkData.Mode.RoadToGlory.StageWork;
using MatchWork = Ws.WorkData.Mode.Em.MatchWork;
using TaikaiWork = Ws.WorkData.Mode.Tm.TaikaiWork;
using SkillAndGuerrillaMatchGroupsWork = Ws.WorkData.Mode.SpMatch.SkillAndGuerrillaMatchGroupsWork;
using PresentMatchesWork = Ws.WorkData.Mode.SpMatch.PresentMatchesWork;
using ScheduleWork = Ws.WorkData.Mode.SpMatch.ScheduleWork;
using CampaignWork = Ws.WorkData.Common.CampaignWork;
using DatetimeRangeValueWork = Ws.WorkData.Common.DatetimeRangeValueWork;

/// <summary>
/// Per-screen state lives on this component, while MTDataManager.typeDisp, TMDataManager's current
/// tournament id and the SPMatchBaseObj page fields are static and shared with other scenes.
/// </summary>
public class MTHomeBaseObj : UnityEngine.MonoBehaviour, System.IDisposable
{
    /// <summary>
    /// Found in the parent hierarchy by Init. Its IsLoading flag hides loading rebuilds and,
    /// through IsEnableClick, blocks clicks while true. While it is null, every handler guarded by
    /// IsEnableClick does nothing.
    /// </summary>
    private TransitionLeader _leader;
    public UnityEngine.GameObject titleGeneralObj;
    public UnityEngine.GameObject titleSpecialObj;
    /// <summary>
    /// Header text under the title: CreateGeneral and CreateAll fill it with the TXT_MT__00028
    /// entry, CreateSpecial with TXT_MT__00003.
    /// </summary>
    public UnityEngine.UI.Text TXT_MT__00028;
    /// <summary>
    /// Set by each guarded click handler before it starts a transition or coroutine. Paths that
    /// stay on this screen clear it again; paths that request another scene leave it set, so later
    /// clicks are ignored.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Shown in the general and all views and hidden in the special view.
    /// </summary>
    public UnityEngine.GameObject sectionCREM;
    public UnityEngine.GameObject scrollViewObj;
    /// <summary>
    /// Taken from scrollViewObj in Init. Every Create method adds elements to it, and UpdateObj
    /// clears it first.
    /// </summary>
    private MTListScrollViewObj _scrollView;
    private Ws.TextInfo.List _TextInfoList;
    /// <summary>
    /// Built on first read and cached in _TextInfoList, so every caller shares one dictionary keyed
    /// by text id. Create methods read .str from the entry for the label they show. A key missing
    /// from this table would throw KeyNotFoundException at the lookup.
    /// </summary>
    private Ws.TextInfo.List _textInfoList
    {
        get
        {
            if (_TextInfoList == null)
            {
                _TextInfoList = new Ws.TextInfo.List
                {
                    dic = new System.Collections.Generic.Dictionary<string, Replace>
                    {
                        {
                            "TXT_MT__00003",
                            new Replace { id = "TXT_MT__00003" }
                        },
                        {
                            "TXT_MT__00016",
                            new Replace { id = "TXT_MT__00016" }
                        },
                        {
                            "TXT_MT__00017",
                            new Replace { id = "TXT_MT__00017" }
                        },
                        {
                            "TXT_MT__00018",
                            new Replace { id = "TXT_MT__00018" }
                        },
                        {
                            "TXT_MT__00019",
                            new Replace { id = "TXT_MT__00019" }
                        },
                        {
                            "TXT_MT__00020",
                            new Replace { id = "TXT_MT__00020" }
                        },
                        {
                            "TXT_MT__00021",
                            new Replace { id = "TXT_MT__00021" }
                        },
                        {
                            "TXT_MT__00022",
                            new Replace { id = "TXT_MT__00022" }
                        },
                        {
                            "TXT_MT__00024",
                            new Replace { id = "TXT_MT__00024" }
                        },
                        {
                            "TXT_MT__00025",
                            new Replace { id = "TXT_MT__00025" }
                        },
                        {
                            "TXT_MT__00026",
                            new Replace { id = "TXT_MT__00026" }
                        },
                        {
                            "TXT_MT__00027",
                            new Replace { id = "TXT_MT__00027" }
                        },
                        {
                            "TXT_MT__00028",
                            new Replace { id = "TXT_MT__00028" }
                        },
                        {
                            "TXT_MT__00029",
                            new Replace { id = "TXT_MT__00029" }
                        },
                        {
                            "TXT_MT__00030",
                            new Replace { id = "TXT_MT__00030" }
                        },
                        {
                            "TXT_MT__00031",
                            new Replace { id = "TXT_MT__00031" }
                        },
                        {
                            "TXT_MT__00034",
                            new Replace { id = "TXT_MT__00034" }
                        },
                        {
                            "TXT_MT__00035",
                            new Replace { id = "TXT_MT__00035" }
                        },
                        {
                            "TXT_MT__00036",
                            new Replace { id = "TXT_MT__00036" }
                        }
                    }
                };
            }
            return _TextInfoList;
        }
        set
        {
        }
    }
    /// <summary>
    /// Snapshot of the SKILL match group ids that CraeteSPSkill found active when the list was last
    /// built. OnClickSPSkill compares a fresh list against it to detect a schedule change since
    /// then.
    /// </summary>
    private List<uint> _matchGroupIdListSPSkill = new System.Collections.Generic.List<uint>();
    /// <summary>
    /// Snapshot of the active GUERRILLA group ids taken by CreateSPGuerrilla, compared in
    /// OnClickSPGuerrilla.
    /// </summary>
    private List<uint> _matchGroupIdListSPGuerrilla = new System.Collections.Generic.List<uint>();
    /// <summary>
    /// Coroutine that must finish before the screen is usable. The scroll view is initialised
    /// before anything is created. The view is forced to TYPE_DISP.All on every Init, so a general
    /// or special choice left in MTDataManager is not kept.
    /// </summary>
    public System.Collections.IEnumerator Init()
    {
        _leader = gameObject.GetComponentInParent<TransitionLeader>();
        _scrollView = scrollViewObj.GetComponent<MTListScrollViewObj>();
        yield return StartCoroutine(_scrollView.Init());
        MTDataManager.typeDisp = MTDataManager.TYPE_DISP.All;
        System.Collections.Generic.List<UnityEngine.Coroutine> coroutineList = new System.Collections.Generic.List<UnityEngine.Coroutine>();
        // Only UpdateObj is started, so waiting on the list means waiting for the first build,
        // done without the loading overlay.
        coroutineList.Add(StartCoroutine(UpdateObj()));
        if ((coroutineList.Count) > 0)
        {
            foreach (UnityEngine.Coroutine coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }
    }
    /// <summary>
    /// Rebuilds the whole list for the current MTDataManager.typeDisp. With isDispLoad, the screen
    /// is made transparent through a CanvasGroup that must exist on this GameObject, and
    /// _leader.IsLoading stays raised until SetUpElement finishes, so no half-built list is seen or
    /// clicked. Unity runs a started coroutine synchronously up to its first yield, so both flags
    /// are already set when StartCoroutine(UpdateObj(true)) returns to a click handler.
    /// </summary>
    private System.Collections.IEnumerator UpdateObj(bool isDispLoad = false)
    {
        // Each rebuild starts empty because the Create methods only add elements.
        _scrollView.Clear();
        if (isDispLoad)
        {
            _leader.IsLoading = true;
            gameObject.GetComponent<UnityEngine.CanvasGroup>().alpha = 0;
        }
        switch (MTDataManager.typeDisp)
        {
            case MTDataManager.TYPE_DISP.GENERAL:
                CreateGeneral();
                break;
            case MTDataManager.TYPE_DISP.SPECIAL:
                CreateSpecial();
                break;
            case MTDataManager.TYPE_DISP.All:
                CreateAll();
                break;
        }
        // Elements are laid out only after every Create call for the view has added them.
        yield return StartCoroutine(_scrollView.SetUpElement());
        if (isDispLoad)
        {
            _leader.IsLoading = false;
            gameObject.GetComponent<UnityEngine.CanvasGroup>().alpha = 1;
        }
        // Runs after the alpha is restored, so the animation is visible.
        PlayAnimation();
    }
    /// <summary>
    /// Adds the RoadToGlory element or elements. The first stage whose master RgEventId is positive
    /// and whose own period includes now decides the event case. Its RgEventId becomes the event
    /// element's id and its EndDt the shown end time. With an event, two TYPE_2 elements are added:
    /// the regular one with Campaigns and the event one with EventCampaigns. Without an event, a
    /// single TYPE_1 regular element is added.
    /// </summary>
    private void CreateRtG()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        uint stageId = 0;
        bool isEvent = false;
        DateTime? eventDt = null;
        foreach (StageWork work in Work.Mode.RoadToGlory.Stages)
        {
            if (MasterData.RgStage[work.StageId].RgEventId > 0)
            {
                if (WSCCommon.IsWithinPeriod(work.StartDt, work.EndDt))
                {
                    stageId = MasterData.RgStage[work.StageId].RgEventId;
                    isEvent = true;
                    eventDt = work.EndDt;
                    // Stops at the first match, so later event stages that are also in period are
                    // ignored.
                    break;
                }
            }
        }
        if (isEvent)
        {
            _scrollView.CreateElement(CSDEF.MATCH.TYPE.CHAMP_ROAD, 0, 0, MTDataManager.TYPE_OBJECT.TYPE_2, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00016"].str,
                true, false, matchId => { OnClickCRRegularWithEvent(); }, GetCampaignInfoList(Work.Mode.RoadToGlory.Campaigns));
            _scrollView.CreateElement(CSDEF.MATCH.TYPE.CHAMP_ROAD, 0, stageId, MTDataManager.TYPE_OBJECT.TYPE_2, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00021"].str,
                true, false, matchId => { OnClickCREvent(); }, GetCampaignInfoList(Work.Mode.RoadToGlory.EventCampaigns), eventDt);
        } else
        {
            _scrollView.CreateElement(CSDEF.MATCH.TYPE.CHAMP_ROAD, 0, 0, MTDataManager.TYPE_OBJECT.TYPE_1, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00016"].str,
                true, false, matchId => { OnClickCRRegular(); }, GetCampaignInfoList(Work.Mode.RoadToGlory.Campaigns));
        }
    }
    /// <summary>
    /// Adds at most one Em element, chosen by scanning all matches in order. Each accepted entry
    /// replaces the previous pick and its campaigns, so the last accepted entry wins.
    /// </summary>
    private void CreateEM()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        if (Work.Mode.Em.Matches.Count > 0)
        {
            uint emId = 0;
            uint dispId = 0;
            foreach (MatchWork work in Work.Mode.Em.Matches)
            {
                // Once an entry with nonzero DispId is picked, entries with EmId 1 are skipped, so
                // an EmId 1 entry can only be taken before that.
                if (work.EmId == 1 && dispId > 0) continue;
                // The period check uses the EmId of the current pick, not of this entry. While
                // nothing is picked (emId 0), or while the pick's EmId is not 1, only in-period
                // entries are accepted; after an EmId 1 pick, the next entry is accepted without a
                // period check. Example: (EmId 2, in period, DispId 4), (EmId 1), (EmId 3, out of
                // period) keeps the first. The second is skipped, and the third fails the check
                // because emId is 2.
                if (emId != 1)
                {
                    if (!WSCCommon.IsWithinPeriod(work.StartDt, work.EndDt))
                    {
                        continue;
                    }
                }
                emId = work.EmId;
                dispId = work.DispId;
                // Each accepted entry starts a fresh list, so only the final pick's campaigns are
                // shown. Merging into an empty list through AddRangeCampaign just copies them.
                listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
                AddRangeCampaign(ref listCampaign, GetCampaignInfoList(work.Campaigns));
            }
            // dispId stays 0 when no entry was accepted, and then no element is added.
            if (dispId > 0)
            {
                // Gold when the final pick has EmId 1, silver otherwise.
                _scrollView.CreateElement(CSDEF.MATCH.TYPE.PLAY22, 0, dispId, MTDataManager.TYPE_OBJECT.TYPE_8, (emId == 1) ? MTButtonAgent.BUTTON_COLOR.GOLD : MTButtonAgent.BUTTON_COLOR.SILVER, _textInfoList.dic["TXT_MT__00017"].str,
                    true, false, matchId => { OnClickEM(); }, listCampaign);
            }
        }
    }
    /// <summary>
    /// Adds tournament elements for one of three modes. CreateGeneral and CreateAll call it three
    /// times at different points, so open tournaments, the closed element and the coming-soon
    /// element sit at different places in the list. listStateEnable is the set of server states in
    /// which a tournament counts as listed; ClickTMOpen checks the same set again at click time.
    /// </summary>
    private void CreateTM(MTDataManager.MODE_TM mode)
    {
        System.Collections.Generic.List<TMDataManager.STATE> listStateEnable = new System.Collections.Generic.List<TMDataManager.STATE>
        {
            TMDataManager.STATE.QUALIFIERS_PERIOD
            , TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL
            , TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT
            , TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT
            , TMDataManager.STATE.FINALS_PERIOD
            , TMDataManager.STATE.FINALS_PERIOD_INTERVAL
            , TMDataManager.STATE.FINALS_COLLECTING
            , TMDataManager.STATE.FINALS_END
        };
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();

        switch (mode)
        {
            case MTDataManager.MODE_TM.OPEN:
                listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
                if (Work.Mode.Tm.Exists() && Work.Mode.Tm.Taikais.Exists() && Work.Mode.Tm.Taikais.Count > 0)
                {
                    foreach (TaikaiWork work in Work.Mode.Tm.Taikais)
                    {
                        // SetId changes TMDataManager's current tournament, which GetStateServer
                        // then reads. After the loop the last taikai stays selected. OnClickTMOpen
                        // sets the id again before its own checks, so a click does not depend on
                        // this.
                        TMDataManager.SetId(work.TmId);
                        if (listStateEnable.Contains(TMDataManager.GetStateServer()))
                        {
                            // One gold element per listed taikai, with its TmId as the element id.
                            // The handler receives the matchId that the element's callback passes
                            // back.
                            _scrollView.CreateElement(CSDEF.MATCH.TYPE.TOURNAMENT, 0, work.TmId, MTDataManager.TYPE_OBJECT.TYPE_6, MTButtonAgent.BUTTON_COLOR.GOLD, _textInfoList.dic["TXT_MT__00020"].str,
                                true, false, matchId => { OnClickTMOpen(matchId); }, listCampaign);
                        }
                    }
                }
                break;
            case MTDataManager.MODE_TM.CLOSE:
                listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
                // These two checks run before the loop below calls SetId.
                if (Work.Mode.Tm.Exists() && !TMDataManager.IsCommingSoon() && !TMDataManager.IsPreOpen())
                {
                    bool isList = false;
                    if (Work.Mode.Tm.Taikais.Exists())
                    {
                        foreach (TaikaiWork work in Work.Mode.Tm.Taikais)
                        {
                            TMDataManager.SetId(work.TmId);

                            if (listStateEnable.Contains(TMDataManager.GetStateServer()))
                            {
                                isList = true;
                            }
                        }
                    }
                    // The sepia closed element is added only when no taikai is in a listed state,
                    // so it takes the place of the open elements when none would be listed.
                    if (!isList)
                    {
                        _scrollView.CreateElement(CSDEF.MATCH.TYPE.TOURNAMENT, 1, 0, MTDataManager.TYPE_OBJECT.TYPE_6, MTButtonAgent.BUTTON_COLOR.SEPIA, _textInfoList.dic["TXT_MT__00034"].str,
                            true, false, matchId => { OnClickTMClose(); }, listCampaign);
                    }
                }
                break;
            case MTDataManager.MODE_TM.COMMING_SOON:
                listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
                // The coming-soon element is added with a null callback, unlike the open and
                // closed ones.
                if (TMDataManager.IsCommingSoon() && !TMDataManager.IsPreOpen())
                {
                    _scrollView.CreateElement(CSDEF.MATCH.TYPE.TOURNAMENT, 2, 0, MTDataManager.TYPE_OBJECT.TYPE_6, MTButtonAgent.BUTTON_COLOR.GOLD, _textInfoList.dic["TXT_MT__00020"].str,
                        true, false, null, listCampaign);
                }
                break;
        }
    }
    /// <summary>
    /// Friend match element, always added, with an empty campaign list.
    /// </summary>
    private void CreateFM()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        _scrollView.CreateElement(CSDEF.MATCH.TYPE.FRIEND, 0, 0, MTDataManager.TYPE_OBJECT.TYPE_6, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00019"].str,
            true, false, matchId => { OnClickFM(); }, listCampaign);
    }
    /// <summary>
    /// Always adds the single special-match entry element. Its campaign list holds no real campaign
    /// data: it holds one text label per special-match category that has at least one group with
    /// campaigns.
    /// </summary>
    private void CreateSPAll()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        if (Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Count > 0)
        {
            System.Collections.Generic.List<CSDEF.SP_MATCH.CAT> listCat = new System.Collections.Generic.List<CSDEF.SP_MATCH.CAT>();
            foreach (SkillAndGuerrillaMatchGroupsWork work in Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups)
            {
                // A category already collected is skipped, so each appears at most once, in the
                // order its first group with campaigns is met. Example: groups (SKILL, no
                // campaigns), (GUERRILLA, campaigns), (SKILL, campaigns) give GUERRILLA, then
                // SKILL.
                if (listCat.Contains(MasterData.SpMatchGroup[work.SpMatchGroupId].SpMatchCat)) continue;
                System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaignWork = GetCampaignInfoList(work.Campaigns);
                if (listCampaignWork.Count > 0)
                {
                    listCat.Add(MasterData.SpMatchGroup[work.SpMatchGroupId].SpMatchCat);
                }
            }
            if (listCat.Count > 0)
            {
                foreach (CSDEF.SP_MATCH.CAT cat in listCat)
                {
                    switch (cat)
                    {
                        case CSDEF.SP_MATCH.CAT.GUERRILLA:
                            // Label-only entry: the label text is the first argument and both
                            // other arguments are null.
                            listCampaign.Add(new MTDataManager.CampaignInfo(_textInfoList.dic["TXT_MT__00030"].str, (string)null, (string)null));
                            break;
                        case CSDEF.SP_MATCH.CAT.SKILL:
                            listCampaign.Add(new MTDataManager.CampaignInfo(_textInfoList.dic["TXT_MT__00029"].str, (string)null, (string)null));
                            break;
                        case CSDEF.SP_MATCH.CAT.PRESENT:
                            listCampaign.Add(new MTDataManager.CampaignInfo(_textInfoList.dic["TXT_MT__00031"].str, (string)null, (string)null));
                            break;
                    }
                };
            }
        }
        _scrollView.CreateElement(CSDEF.MATCH.TYPE.SPECIAL_MATCH, 0, 0, MTDataManager.TYPE_OBJECT.TYPE_5, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00018"].str,
            true, false, matchId => { OnClickSPAll(); }, listCampaign);
    }
    /// <summary>
    /// Adds one element per present match whose schedule includes now, filtered by mode. ENABLE
    /// adds the clickable ones not yet completed, and DISABLE adds the completed ones without a
    /// callback. CreateAll calls it once per mode at different points, so completed matches are
    /// listed further down.
    /// </summary>
    private void CreateSPPresent(MTDataManager.MODE_SP_PRESENT mode)
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        System.Collections.Generic.List<MTDataManager.SPSchedule> listId = new System.Collections.Generic.List<MTDataManager.SPSchedule>();
        if (Work.Mode.SpMatch.PresentMatches.Count > 0)
        {
            foreach (PresentMatchesWork work in Work.Mode.SpMatch.PresentMatches)
            {
                DateTime startDt = new System.DateTime();
                DateTime endDt = new System.DateTime();
                // IsWithinSchedule assigns startDt and endDt through out, so the initial values
                // above never survive. Matches with no current schedule are dropped.
                if (WSCCommon.IsWithinSchedule(work.Schedules, out startDt, out endDt))
                {
                    listId.Add(new MTDataManager.SPSchedule { spMatchId = work.SpMatchId, startDt = startDt, endDt = endDt, isEnable = !work.Completed });
                }
            }
            if (listId.Count > 0)
            {
                // Orders by end time ascending, so the soonest-ending match comes first. List.Sort
                // is not stable, so matches with equal endDt can come out in any order.
                listId.Sort(delegate (MTDataManager.SPSchedule a, MTDataManager.SPSchedule b)
                {
                    if (a.endDt > b.endDt)
                    {
                        return 1;
                    } else if (a.endDt == b.endDt)
                    {
                        return 0;
                    }
                    return -1;
                });
            }
        }
        if (listId.Count > 0)
        {
            foreach (MTDataManager.SPSchedule work in listId)
            {
                // Each element gets its own empty campaign list.
                listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
                switch (mode)
                {
                    case MTDataManager.MODE_SP_PRESENT.ENABLE:
                        if (work.isEnable)
                        {
                            _scrollView.CreateElement(CSDEF.MATCH.TYPE.SPECIAL_MATCH, 3, work.spMatchId, MTDataManager.TYPE_OBJECT.TYPE_6, MTButtonAgent.BUTTON_COLOR.SILVER, _textInfoList.dic["TXT_MT__00025"].str,
                                true, false, matchId => { OnClickSPPresent(matchId); }, listCampaign, work.endDt);
                        }
                        break;
                    case MTDataManager.MODE_SP_PRESENT.DISABLE:
                        if (!work.isEnable)
                        {
                            // Completed matches pass false where clickable ones pass true, and
                            // they get no callback.
                            _scrollView.CreateElement(CSDEF.MATCH.TYPE.SPECIAL_MATCH, 3, work.spMatchId, MTDataManager.TYPE_OBJECT.TYPE_6, MTButtonAgent.BUTTON_COLOR.SILVER, _textInfoList.dic["TXT_MT__00025"].str,
                                false, false, null, listCampaign, work.endDt);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Adds the skill element. Campaigns of all SKILL groups are merged through AddRangeCampaign,
    /// and the ids of SKILL groups active now are stored for the click-time comparison. Every
    /// schedule of every SKILL group is passed as SPInfo.
    /// </summary>
    private void CraeteSPSkill()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        if (Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Count > 0)
        {
            foreach (SkillAndGuerrillaMatchGroupsWork work in Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups)
            {
                if (MasterData.SpMatchGroup[work.SpMatchGroupId].SpMatchCat == CSDEF.SP_MATCH.CAT.SKILL)
                {
                    AddRangeCampaign(ref listCampaign, GetCampaignInfoList(work.Campaigns));
                }
            }
        }
        _matchGroupIdListSPSkill = GetMatchIdListSP(CSDEF.SP_MATCH.CAT.SKILL);
        _scrollView.CreateElement(CSDEF.MATCH.TYPE.SPECIAL_MATCH, 2, 20000, MTDataManager.TYPE_OBJECT.TYPE_4, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00026"].str,
            true, false, matchId => { OnClickSPSkill(); }, listCampaign, null, GetMatchInfoListSP(CSDEF.SP_MATCH.CAT.SKILL));
    }
    /// <summary>
    /// Same steps as CraeteSPSkill for the GUERRILLA category, with its own snapshot field and
    /// element id.
    /// </summary>
    private void CreateSPGuerrilla()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        if (Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Count > 0)
        {
            foreach (SkillAndGuerrillaMatchGroupsWork work in Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups)
            {
                if (MasterData.SpMatchGroup[work.SpMatchGroupId].SpMatchCat == CSDEF.SP_MATCH.CAT.GUERRILLA)
                {
                    AddRangeCampaign(ref listCampaign, GetCampaignInfoList(work.Campaigns));
                }
            }
        }
        _matchGroupIdListSPGuerrilla = GetMatchIdListSP(CSDEF.SP_MATCH.CAT.GUERRILLA);
        _scrollView.CreateElement(CSDEF.MATCH.TYPE.SPECIAL_MATCH, 1, 10000, MTDataManager.TYPE_OBJECT.TYPE_4, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00027"].str,
            true, false, matchId => { OnClickSPGuerrilla(); }, listCampaign, null, GetMatchInfoListSP(CSDEF.SP_MATCH.CAT.GUERRILLA));
    }
    /// <summary>
    /// VS mode element, always added, with an empty campaign list.
    /// </summary>
    private void CreateVSMode()
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> listCampaign = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        _scrollView.CreateElement(CSDEF.MATCH.TYPE.VS_MODE, 0, 0, MTDataManager.TYPE_OBJECT.TYPE_3, MTButtonAgent.BUTTON_COLOR.BLUE, _textInfoList.dic["TXT_MT__00036"].str,
            true, false, matchId => { OnClickVSMode(); }, listCampaign);
    }
    /// <summary>
    /// General view. The order of the Create calls below is the order in which elements are handed
    /// to the scroll view. Present, skill and guerrilla elements are left out; they appear in the
    /// special view reached through the special-match entry element.
    /// </summary>
    private void CreateGeneral()
    {
        titleGeneralObj.SetActive(true);
        titleSpecialObj.SetActive(false);
        sectionCREM.SetActive(true);
        TXT_MT__00028.text = _textInfoList.dic["TXT_MT__00028"].str;
        CreateRtG();
        CreateVSMode();
        CreateTM(MTDataManager.MODE_TM.OPEN);
        CreateEM();
        CreateSPAll();
        CreateFM();
        CreateTM(MTDataManager.MODE_TM.CLOSE);
        CreateTM(MTDataManager.MODE_TM.COMMING_SOON);
    }
    /// <summary>
    /// Special view: only present matches not yet completed, plus the skill and guerrilla elements.
    /// The general title and section are hidden, and the header shows the TXT_MT__00003 text.
    /// </summary>
    private void CreateSpecial()
    {
        titleGeneralObj.SetActive(false);
        titleSpecialObj.SetActive(true);
        sectionCREM.SetActive(false);
        TXT_MT__00028.text = _textInfoList.dic["TXT_MT__00003"].str;
        CreateSPPresent(MTDataManager.MODE_SP_PRESENT.ENABLE);
        CraeteSPSkill();
        CreateSPGuerrilla();
    }
    /// <summary>
    /// All view, the one Init sets. It is the general list with the special-match entry replaced by
    /// the individual present, skill and guerrilla elements, and with completed present matches
    /// added near the end.
    /// </summary>
    private void CreateAll()
    {
        titleGeneralObj.SetActive(true);
        titleSpecialObj.SetActive(false);
        sectionCREM.SetActive(true);
        TXT_MT__00028.text = _textInfoList.dic["TXT_MT__00028"].str;
        CreateRtG();
        CreateVSMode();
        CreateTM(MTDataManager.MODE_TM.OPEN);
        CreateSPPresent(MTDataManager.MODE_SP_PRESENT.ENABLE);
        CreateEM();
        CraeteSPSkill();
        CreateSPGuerrilla();
        CreateFM();
        CreateTM(MTDataManager.MODE_TM.CLOSE);
        CreateSPPresent(MTDataManager.MODE_SP_PRESENT.DISABLE);
        CreateTM(MTDataManager.MODE_TM.COMMING_SOON);
    }
    /// <summary>
    /// Copies each campaign into a CampaignInfo with its id, start and end. An empty collection
    /// gives an empty list, not null.
    /// </summary>
    private System.Collections.Generic.List<MTDataManager.CampaignInfo> GetCampaignInfoList(WorkNodeDic<CampaignWork> campaign)
    {
        System.Collections.Generic.List<MTDataManager.CampaignInfo> list = new System.Collections.Generic.List<MTDataManager.CampaignInfo>();
        if (campaign.Count > 0)
        {
            foreach (CampaignWork work in campaign)
            {
                list.Add(new MTDataManager.CampaignInfo(work.CampaignId, work.StartDt, work.EndDt));
            }
        }
        return list;
    }
    /// <summary>
    /// Merges listAdd into listInfo. An added campaign is dropped when listInfo already holds one
    /// with the same id and both are in period now; the kept entry's end is then cut to the earlier
    /// of the two. Otherwise it is appended, so the same id can appear twice when either copy is
    /// outside its period. Example: existing id 5 ending 18:00 and new id 5 ending 12:00, both
    /// active, leave one entry ending 12:00.
    /// </summary>
    private void AddRangeCampaign(ref System.Collections.Generic.List<MTDataManager.CampaignInfo> listInfo, System.Collections.Generic.List<MTDataManager.CampaignInfo> listAdd)
    {
        if (listAdd.Count > 0)
        {
            bool isBreak = false;
            int i = 0;
            foreach (MTDataManager.CampaignInfo work1 in listAdd)
            {
                isBreak = false;
                if (listInfo.Count > 0)
                {
                    i = 0;
                    foreach (MTDataManager.CampaignInfo work2 in listInfo)
                    {
                        // timeStart and timeEnd are read with .Value, so both must be set on
                        // compared entries or InvalidOperationException is thrown. The id test
                        // comes first, so entries with other ids skip the period checks.
                        if (work2.id == work1.id
                            && WSCCommon.IsWithinPeriod(work1.timeStart.Value, work1.timeEnd.Value)
                            && WSCCommon.IsWithinPeriod(work2.timeStart.Value, work2.timeEnd.Value))
                        {
                            isBreak = true;
                            // i tracks the position of work2, so the kept entry is changed in
                            // place through the list indexer.
                            if (work2.timeEnd.Value > work1.timeEnd) listInfo[i].timeEnd = work1.timeEnd;
                            break;
                        }
                        i++;
                    }
                }
                if (!isBreak)
                {
                    listInfo.Add(work1);
                }
            }
        }
    }

    /// <summary>
    /// Returns one SPInfo per schedule of every group in the category, past and future alike;
    /// nothing here is filtered by the current time.
    /// </summary>
    private System.Collections.Generic.List<MTDataManager.SPInfo> GetMatchInfoListSP(CSDEF.SP_MATCH.CAT category)
    {
        System.Collections.Generic.List<MTDataManager.SPInfo> list = new System.Collections.Generic.List<MTDataManager.SPInfo>();
        if (Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Exists() && Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Count > 0)
        {
            foreach (SkillAndGuerrillaMatchGroupsWork work in Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups)
            {
                if (MasterData.SpMatchGroup[work.SpMatchGroupId].SpMatchCat == category
                    && work.Schedules.Count > 0)
                {
                    foreach (ScheduleWork work2 in work.Schedules)
                    {
                        list.Add(new MTDataManager.SPInfo(work.SpMatchGroupId, work2.StartDt, work2.EndDt));
                    }

                }
            }
        }
        return list;
    }
    /// <summary>
    /// Returns the ids of groups in the category with at least one schedule in period now. The
    /// inner break and the Contains check keep each id once, which the count comparison in
    /// OnClickSPSkill and OnClickSPGuerrilla relies on.
    /// </summary>
    private System.Collections.Generic.List<uint> GetMatchIdListSP(CSDEF.SP_MATCH.CAT category)
    {
        System.Collections.Generic.List<uint> list = new System.Collections.Generic.List<uint>();
        if (Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Exists() && Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Count > 0)
        {
            foreach (SkillAndGuerrillaMatchGroupsWork work in Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups)
            {
                if (MasterData.SpMatchGroup[work.SpMatchGroupId].SpMatchCat == category
                    && work.Schedules.Count > 0)
                {
                    foreach (ScheduleWork work2 in work.Schedules)
                    {
                        if (WSCCommon.IsWithinPeriod(work2.StartDt, work2.EndDt) && !list.Contains(work.SpMatchGroupId))
                        {
                            list.Add(work.SpMatchGroupId);
                            break;
                        }
                    }
                }
            }
        }
        return list;
    }
    private void PlayAnimation()
    {
        _scrollView.PlayAnimation();
    }
    /// <summary>
    /// Clicks are refused while a handler is busy, before Init has found a leader, or while the
    /// leader is loading, for example during a rebuild with isDispLoad.
    /// </summary>
    private bool IsEnableClick()
    {
        if (_isBusy || _leader == null || (_leader != null && _leader.IsLoading))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Public, so it can be wired to a back button. From the special view it returns to the general
    /// view, not the all view, and rebuilds with the loading overlay. Anywhere else it requests the
    /// previous scene and leaves _isBusy set.
    /// </summary>
    public void OnClickBack()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            if (MTDataManager.typeDisp == MTDataManager.TYPE_DISP.SPECIAL)
            {
                AudioManager.Play(SoundManager.SE_CANCEL);
                MTDataManager.typeDisp = MTDataManager.TYPE_DISP.GENERAL;
                StartCoroutine(UpdateObj(true));
                // Clearing _isBusy at once is enough because UpdateObj has already raised
                // _leader.IsLoading, which keeps IsEnableClick false until the rebuild ends.
                _isBusy = false;
            }
            else
            {
                SceneManager.Instance.RequestScene(SceneManager.Action.Back);
            }
        }
    }
    /// <summary>
    /// Regular RoadToGlory without an event: clears CRDataManager.EventFlag before moving on.
    /// </summary>
    private void OnClickCRRegular()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            CRDataManager.EventFlag = false;
            SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "CRSelectLeague");
        }
    }
    /// <summary>
    /// Same steps as OnClickCRRegular; it serves the regular element shown beside an event element.
    /// </summary>
    private void OnClickCRRegularWithEvent()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            CRDataManager.EventFlag = false;

            SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "CRSelectLeague");
        }
    }
    /// <summary>
    /// Repeats the event-stage scan from CreateRtG at click time, because the event shown may have
    /// ended since the list was built.
    /// </summary>
    private void OnClickCREvent()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);

            // 日付をまたいだか調べる
            bool isEvent = false;
            foreach (StageWork work in Work.Mode.RoadToGlory.Stages)
            {
                if (MasterData.RgStage[work.StageId].RgEventId > 0)
                {
                    if (WSCCommon.IsWithinPeriod(work.StartDt, work.EndDt))
                    {
                        isEvent = true;
                        break;
                    }
                }
            }

            // 日付をまたいだらスケジュール更新
            if (isEvent)
            {
                CRDataManager.EventFlag = true;

                SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "CRSelectLeague");
            } else
            {
                // Reached when no event stage is in period any more; ChangeSchedule then resets
                // the scenes or rebuilds the list.
                StartCoroutine(ChangeSchedule());
            }
        }
    }
    /// <summary>
    /// Any match in period is enough here, unlike the pick rules in CreateEM.
    /// </summary>
    private void OnClickEM()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            // 日付をまたいだか調べる
            bool isEMAvailable = false;
            foreach (MatchWork work in Work.Mode.Em.Matches)
            {
                if (WSCCommon.IsWithinPeriod(work.StartDt, work.EndDt))
                {
                    isEMAvailable = true;
                }
            }
            if (isEMAvailable)
            {
                // The game mode is set before the scene request.
                TBElevenMatch.WORK.Local.SetGameMode(TBElevenMatch.COMMON.GameMode.Normal, TBElevenMatch.COMMON.ViewType.None);
                SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "TBnxTop");
            } else
            {
                StartCoroutine(ChangeSchedule());
            }
        }
    }
    /// <summary>
    /// Selects the clicked tournament before ClickTMOpen runs its checks, since CreateTM may have
    /// left another id selected.
    /// </summary>
    private void OnClickTMOpen(uint TmId)
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            TMDataManager.SetId(TmId);
            StartCoroutine(ClickTMOpen());
        }
    }
    /// <summary>
    /// Click-time re-check against the same state list as CreateTM, plus the overall schedule
    /// period. If the checks pass and entry is allowed, it records the current scene as the return
    /// target and moves on. If entry is refused, it waits on the level-limit dialog and frees the
    /// screen. A failed state or period check falls through to ChangeSchedule.
    /// </summary>
    private System.Collections.IEnumerator ClickTMOpen()
    {
        System.Collections.Generic.List<TMDataManager.STATE> listStateEnable = new System.Collections.Generic.List<TMDataManager.STATE>
        {
            TMDataManager.STATE.QUALIFIERS_PERIOD
            , TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL
            , TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT
            , TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE
            , TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT
            , TMDataManager.STATE.FINALS_PERIOD
            , TMDataManager.STATE.FINALS_PERIOD_INTERVAL
            , TMDataManager.STATE.FINALS_COLLECTING
            , TMDataManager.STATE.FINALS_END
        };
        if (listStateEnable.Contains(TMDataManager.GetStateServer()))
        {
            if (WSCCommon.IsWithinPeriod(TMDataManager.work.AllSchedule.StartDt, TMDataManager.work.AllSchedule.EndDt))
            {
                if (TMDataManager.CanEnter())
                {
                    TMDataManager.sceneNameBack = SceneManager.Instance.GetNowScene();
                    SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "TMTop");
                }
                else
                {
                    yield return TMDataManager.ShowDialogLevelLimit(false);
                    _isBusy = false;
                }
                // Stops here so the level-limit path does not also run ChangeSchedule.
                yield break;
            }
        }
        StartCoroutine(ChangeSchedule());
    }
    /// <summary>
    /// Second guard for the closed-tournament element, kept set until the history dialogs have
    /// closed.
    /// </summary>
    private bool _isCLickTMClose = false;
    private void OnClickTMClose()
    {
        if (!_isCLickTMClose && IsEnableClick())
        {
            _isCLickTMClose = true;
            _isBusy = true;
            StartCoroutine(DispTMDialogHistory());
        }
    }
    /// <summary>
    /// When history is to be shown, waits first for the dialog to finish loading, then for each of
    /// the two history dialog types to close, in that order. Both flags are cleared afterwards, or
    /// at once when nothing is shown.
    /// </summary>
    private System.Collections.IEnumerator DispTMDialogHistory()
    {
        if (TMDataManager.IsDispHistory())
        {
            DialogManager.Instance.ShowDialogTMHistory(false);

            // ロード中
            yield return new UnityEngine.WaitWhile(() =>
            {
                // Comparing with the constant is the same as testing IsLoading() directly.
                const bool f = true;
                return DialogManager.Instance.IsLoading() == f;
            });

            // TMダイアログを閉じるのを待つ
            yield return new UnityEngine.WaitWhile(() =>
            {
                const bool f = true;
                return DialogManager.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogHistory) == f;
            });

            yield return new UnityEngine.WaitWhile(() =>
            {
                const bool f = true;
                return DialogManager.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogHistoryNormal) == f;
            });
        }
        _isCLickTMClose = false;
        _isBusy = false;
    }
    /// <summary>
    /// Friend match: requests the next scene and leaves _isBusy set.
    /// </summary>
    private void OnClickFM()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "FBHome");
        }
    }
    /// <summary>
    /// Plays the select sound only; it has no busy check and requests no scene.
    /// </summary>
    private void OnClickRM()
    {
        AudioManager.Play(SoundManager.SE_SELECT);
    }
    /// <summary>
    /// Switches the shared view to SPECIAL and rebuilds. _isBusy can be cleared at once for the
    /// reason noted in OnClickBack.
    /// </summary>
    private void OnClickSPAll()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            MTDataManager.typeDisp = MTDataManager.TYPE_DISP.SPECIAL;
            StartCoroutine(UpdateObj(true));
            _isBusy = false;
        }
    }
    /// <summary>
    /// Compares the guerrilla groups active now with the snapshot taken when the list was built.
    /// Both lists hold each id once, so equal counts plus every new id being in the snapshot means
    /// the same set. Example: snapshot [3, 7] and now [3, 8] have equal counts but 8 is new, so
    /// ChangeSchedule runs instead of the transition.
    /// </summary>
    private void OnClickSPGuerrilla()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            bool isChange = false;
            System.Collections.Generic.List<uint> listTempId = GetMatchIdListSP(CSDEF.SP_MATCH.CAT.GUERRILLA);
            if (listTempId.Count != _matchGroupIdListSPGuerrilla.Count)
            {
                isChange = true;
            }
            else if (listTempId.Count > 0 && _matchGroupIdListSPGuerrilla.Count > 0)
            {
                foreach (uint id in listTempId)
                {
                    if (!_matchGroupIdListSPGuerrilla.Contains(id))
                    {
                        isChange = true;
                        break;
                    }
                }
            }
            if (isChange)
            {
                StartCoroutine(ChangeSchedule());
            }
            else
            {
                // The static page fields are set before the scene request: the guerrilla category
                // and page 0.
                SPMatchBaseObj._viewPageType = CSDEF.SP_MATCH.CAT.GUERRILLA;
                SPMatchBaseObj._viewPageNumber = 0;
                SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "SPMatch");
            }
        }
    }
    /// <summary>
    /// Same comparison as OnClickSPGuerrilla, made against the skill snapshot, and it opens the
    /// skill page on success.
    /// </summary>
    private void OnClickSPSkill()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            bool isChange = false;
            System.Collections.Generic.List<uint> listTempId = GetMatchIdListSP(CSDEF.SP_MATCH.CAT.SKILL);
            if (listTempId.Count != _matchGroupIdListSPSkill.Count)
            {
                isChange = true;
            } else if (listTempId.Count > 0 && _matchGroupIdListSPSkill.Count > 0)
            {
                foreach (uint id in listTempId)
                {
                    if (!_matchGroupIdListSPSkill.Contains(id))
                    {
                        isChange = true;
                        break;
                    }
                }
            }
            if (isChange)
            {
                StartCoroutine(ChangeSchedule());
            } else
            {
                SPMatchBaseObj._viewPageType = CSDEF.SP_MATCH.CAT.SKILL;
                SPMatchBaseObj._viewPageNumber = 0;
                SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "SPMatch");
            }
        }
    }
    /// <summary>
    /// The clicked present match is available when any of its schedules includes now. A match no
    /// longer in PresentMatches counts as unavailable.
    /// </summary>
    private void OnClickSPPresent(uint matchId)
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            // 日付をまたいだか調べる
            bool isSPAvailable = false;
            if (Work.Mode.SpMatch.PresentMatches.Exists())
            {
                foreach (PresentMatchesWork work in Work.Mode.SpMatch.PresentMatches)
                {
                    if (work.SpMatchId == matchId)
                    {
                        foreach (DatetimeRangeValueWork sWork in work.Schedules)
                        {
                            if (WSCCommon.IsWithinPeriod(sWork.StartDt, sWork.EndDt))
                            {
                                isSPAvailable = true; ;
                            }
                        }
                    }
                }
            }
            if (isSPAvailable)
            {
                // Records the special match as the match type before moving on.
                MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.SPECIAL_MATCH, matchId, 0, 0);
                SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "MatchBefore");
            }
            else
            {
                StartCoroutine(ChangeSchedule());
            }
        }
    }
    private void OnClickVSMode()
    {
        if (IsEnableClick())
        {
            _isBusy = true;
            AudioManager.Play(SoundManager.SE_SELECT);
            SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "VsModeTop");
        }
    }
    /// <summary>
    /// Shows the schedule-change notice and waits until the dialog closes. If the dateline has
    /// passed, the scene stack is reset to Initial and _isBusy stays set. Otherwise the current
    /// view is rebuilt with the loading overlay and clicks are allowed again.
    /// </summary>
    private System.Collections.IEnumerator ChangeSchedule()
    {
        // スケジュール変更
        SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(Ws.TextResources.GetText("TXT_MT__00033"));
        yield return new UnityEngine.WaitWhile(() => { return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive(); });
        // ホームに飛んで遷移リセット
        if (IsChangeDay())
        {
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Reset, "Initial");
        } else
        {
            StartCoroutine(UpdateObj(true));
            _isBusy = false;
        }
    }
    /// <summary>
    /// True only when NextDatelineDt is strictly earlier than the current JST time; an equal time
    /// counts as the same day.
    /// </summary>
    private bool IsChangeDay()
    {
        System.DateTime Now = WTTime.GetNowJST();
        if (Work.Systems.NextDatelineDt < Now)
        {
            return true;
        }
        return false;
    }
    public void Dispose()
    {
    }
}
