/// <summary>
/// Keeps static, shared mission state for the academy screens and rebuilds it from the user's work
/// data on demand. BuildLocalMissionDic first clears everything. It then picks the active normal
/// and tournament events from the event schedule. Next it turns each live mission into a
/// LocalMissionData keyed by a sequential local id, and tallies per-category totals and cleared
/// counts. Event missions depend on that first event pass, because their category and whether they
/// are shown come from the two stored EventInfo objects. Until a build has run, the lookups return
/// null, zero counts and event state None. Callers read results through the dictionary copy, the id
/// lookup, the count methods and the badge text, and can also set a separate championship flag.
/// </summary>
public static class AcademyCommon
{
    /// <summary>
    /// One displayable mission condition as built by BuildLocalMissionDic: progValue is capped at
    /// progTotal, progressBar stays within 0 to 1, and hintText is empty once the condition is
    /// cleared.
    /// </summary>
    [System.Serializable]
    public class LocalMissionData
    {
        public uint localId { get; set; }
        public bool deleted { get; set; }
        public MissionCategory category { get; set; }
        public uint missionId { get; set; }
        public uint normaNo { get; set; }
        public uint progValue { get; set; }
        public uint progTotal { get; set; }
        public float progressBar { get; set; }
        public bool gaugeVisible { get; set; }
        public uint order { get; set; }
        public bool cleared { get; set; }
        public System.DateTime startDt { get; set; }
        public System.DateTime endDt { get; set; }
        /// <summary>
        /// Deadline shown for the mission: the next dateline for Daily, the weekly end for Weekly,
        /// the stored EndDt of the matching event for event categories, otherwise the mission's own
        /// endDt.
        /// </summary>
        public System.DateTime boundaryDt { get; set; }
        public string sceneName { get; set; }
        public string explain { get; set; }
        public CSDEF.REWARD.CATE rewardCate1 { get; set; }
        public uint rewardCate2 { get; set; }
        public uint rewardCate3 { get; set; }
        public uint rewardNum { get; set; }
        public string plateName { get; set; }
        public string hintText { get; set; }
    }

    /// <summary>
    /// Per-category tally filled while building, reset through Clear at the start of each build.
    /// </summary>
    private class LocalCategoryData
    {
        public uint totalNum { get; set; }
        public uint clearedNum { get; set; }

        public void Clear()
        {
            totalNum = 0;
            clearedNum = 0;
        }
    }

    /// <summary>
    /// Active event of one kind, normal or tournament; Id 0 means no in-period event of that kind
    /// was chosen in the current build.
    /// </summary>
    public class EventInfo
    {
        public uint Id { get; set; }
        public EventState State { get; set; }
        public System.DateTime EndDt { get; set; }
        public uint BannerNo { get; set; }

        public void Clear()
        {
            Id = 0;
            State = EventState.None;
            EndDt = System.DateTime.MinValue;
            BannerNo = 0;
        }
    }

    //
    // イベント
    //
    public enum EventState
    {
        /// <summary>
        /// No in-period event of this kind was found, so event missions of the kind are skipped.
        /// </summary>
        None,
        /// <summary>
        /// Running: now is before the results start time, and EndDt holds that results start time.
        /// </summary>
        Event,
        /// <summary>
        /// Results period: now is at or past the results start, EndDt holds the event end, and only
        /// cleared event missions are listed.
        /// </summary>
        Reward,
    }

    /// <summary>
    /// Deriving from IEventSystemHandler lets these refresh receivers be targeted through Unity's
    /// ExecuteEvents.
    /// </summary>
    public interface IEventNotifyHome : UnityEngine.EventSystems.IEventSystemHandler
    {
        void OnRefleshMissionInfo();

        void OnRefleshAll();
    }

    public interface IEventNotifyOther : UnityEngine.EventSystems.IEventSystemHandler
    {
        void OnRefleshMissionInfo();
    }

    //
    // ミッション
    //
    public enum MissionCategory
    {
        /// <summary>
        /// None has no entry in the tally dictionary, so the count getters return 0 for it.
        /// </summary>
        None = 0,
        Beginner = 1,
        Normal = 2,
        Daily = 3,
        Weekly = 4,
        EventNormal = 5,
        EventChamp = 6,
    }
    /// <summary>
    /// Built missions keyed by local id, numbered from 1 in build order; cleared and refilled by
    /// each build.
    /// </summary>
    static System.Collections.Generic.Dictionary<uint, LocalMissionData> _localMissionDic = new System.Collections.Generic.Dictionary<uint, LocalMissionData>();
    /// <summary>
    /// Holds one tally per category except None; entries are reused across builds and only reset,
    /// never replaced.
    /// </summary>
    static System.Collections.Generic.Dictionary<MissionCategory, LocalCategoryData> _localCtegoryDic = new System.Collections.Generic.Dictionary<MissionCategory, LocalCategoryData>
    {
        {  MissionCategory.Beginner, new  LocalCategoryData() },
        {  MissionCategory.Normal, new  LocalCategoryData() },
        {  MissionCategory.Daily, new  LocalCategoryData() },
        {  MissionCategory.Weekly, new  LocalCategoryData() },
        {  MissionCategory.EventNormal, new  LocalCategoryData() },
        {  MissionCategory.EventChamp, new  LocalCategoryData() },
    };

    /// <summary>
    /// Largest count shown on a badge before the text switches to the capped form with a plus sign.
    /// </summary>
    private const uint MAX_BADGE_NUM = 99u;

    public static System.Collections.Generic.Dictionary<uint, LocalMissionData> GetLocalMissionDic()
    {
        // A new dictionary lets callers change its keys without touching the shared one, but its
        // values are the same LocalMissionData objects.
        return new System.Collections.Generic.Dictionary<uint, LocalMissionData>(_localMissionDic);
    }

    //
    // チャンピオンシップ情報
    //
    static bool _championshipMode = false;

    public static void SetChampionshipMode(bool isEnable)
    {
        // Flag is only stored and returned here; nothing in this class reads it during a build.
        _championshipMode = isEnable;
    }

    public static bool IsChampionshipMode()
    {
        return _championshipMode;
    }

    //
    // 開催中イベント情報を管理
    // 1度イベントが始まるとイベント終了を迎えてもアカデミーを操作出来る間は情報を持ち続ける為
    //
    static EventInfo _normalEvent = new EventInfo();
    static EventInfo _champEvent = new EventInfo();

    private static EventInfo GetEventInfo(bool isChamp)
    {
        // Selects the tournament EventInfo when isChamp is true, otherwise the normal one; the
        // getters below read whatever the last build stored.
        return isChamp ? _champEvent : _normalEvent;
    }

    public static EventState GetActiveEventState(bool isChamp)
    {
        return GetEventInfo(isChamp).State;
    }

    public static System.DateTime GetActiveEventEndDt(bool isChamp)
    {
        return GetEventInfo(isChamp).EndDt;
    }

    public static uint GetActiveEventBannerNo(bool isChamp)
    {
        return GetEventInfo(isChamp).BannerNo;
    }

    public static void BuildLocalMissionDic()
    {
        // Resetting the dictionary, the tallies and both events first means a repeated call
        // carries over no stale ids, counts or event states.
        _localMissionDic.Clear();

        foreach (var pair in _localCtegoryDic)
        {
            pair.Value.Clear();
        }

        //
        // イベント情報参照用初期化
        //
        _normalEvent.Clear();
        _champEvent.Clear();

        Ws.WorkData.User.MissionsWork work = Ws.WorkData.Work.User.Mission;
        // One timestamp serves every period check, so events and missions are judged against the
        // same instant.
        System.DateTime nowDt = Ws.WTTime.GetNowJST();

        //
        // イベント情報収集
        //
        foreach (Ws.WorkData.User.MissionEventScheduleWork info in work.EventSchedule)
        {
            // 現在日時がイベント期間外ならスキップ
            if (nowDt < info.EventStartDt || info.EventEndDt <= nowDt)
            {
                continue;
            }

            // 期間内ならイベント情報収集
            if (info.EventStartDt <= nowDt && nowDt < info.EventEndDt)
            {
                // Tournament schedules fill the champ EventInfo and every other match type fills
                // the normal one.
                bool isChamp = info.MatchType == CSDEF.MATCH.TYPE.TOURNAMENT;
                EventInfo evInfo = GetEventInfo(isChamp);

                // 各情報が未設定でかつ上映中なら適用する
                // ランキング発表開始日時は、それより前なら開催中
                if (evInfo.Id == 0)
                {
                    // Only the first in-period schedule of each kind is kept; later ones are
                    // ignored because Id is no longer 0.
                    evInfo.Id = info.EventId;
                    evInfo.BannerNo = info.BannerNo;

                    //
                    // ランキング発表開始日時が現在より
                    // 未来なら「開催中」、過去なら「開催終了（報酬受け取り期間中）」
                    //
                    if (nowDt < info.EventResultStartDt)
                    {
                        // Example: results start at 12:00 and now is 10:00, so the state is Event
                        // and the countdown ends at 12:00; at 13:00 it would be Reward, ending at
                        // EventEndDt.
                        evInfo.State = EventState.Event;
                        evInfo.EndDt = info.EventResultStartDt;
                    }
                    else
                    {
                        evInfo.State = EventState.Reward;
                        evInfo.EndDt = info.EventEndDt;
                    }
                }
            }
        }

        //
        // ミッション情報収集
        //
        uint localId = 1;
        foreach (Ws.WorkData.User.MissionWork missionWork in work.Missions)
        {
            // 削除済みは除外
            if (missionWork.IsDeleted())
            {
                continue;
            }

            uint id = missionWork.MissionId;
            uint normaNo = missionWork.NormaNo;
            uint prog = missionWork.Progress; // 表示用進捗は二重管理になるので現在操作しているページで作るのが正しい
            uint normaValue = 1;

            Ws.MasterMission masterMission = Ws.MasterData.Mission[id];

            // 掲載期間内でなければならない
            System.DateTime startDt = masterMission.NormalMissionStartDt;
            System.DateTime endDt = masterMission.NormalMissionEndDt;
            // Start is inclusive and end exclusive, the same rule as the event period check.
            if (nowDt < startDt || endDt <= nowDt)
            {
                continue;
            }

            MissionCategory category = MissionCategory.None;

            CSDEF.MISSION.CAT cat = masterMission.MissionCat;
            switch (cat)
            {
                case CSDEF.MISSION.CAT.BEGINNER: category = MissionCategory.Beginner; break;
                case CSDEF.MISSION.CAT.NORMAL: category = MissionCategory.Normal; break;
                case CSDEF.MISSION.CAT.DAILY: category = MissionCategory.Daily; break;
                case CSDEF.MISSION.CAT.WEEKLY: category = MissionCategory.Weekly; break;
                // An event mission counts as tournament only when its event id equals the chosen
                // tournament event's id; otherwise it is filed under the normal event.
                case CSDEF.MISSION.CAT.EVENT: category = masterMission.MissionEventId == _champEvent.Id ? MissionCategory.EventChamp : MissionCategory.EventNormal; break;
            }

            // イベントならイベント開催中が条件
            if (category == MissionCategory.EventNormal && _normalEvent.State == EventState.None ||
                category == MissionCategory.EventChamp && _champEvent.State == EventState.None)
            {
                continue;
            }

            // 基本的には全件あるので、見つかるまでループ
            Ws.MasterDataAccessor<Ws.MasterMissionNorma> normas = Ws.MasterData.MissionNorma;
            // Linear scan for the row matching both mission id and norma number; if no row
            // matches, the mission is not added.
            foreach (Ws.MasterMissionNorma masterMissionNorma in normas)
            {
                if (masterMissionNorma.MissionId != id || masterMissionNorma.NormaNo != normaNo)
                {
                    continue;
                }

                float progRate = 0.0f;
                bool cleared = false;

                // Progress example: prog 3 of 4 gives rate 0.75; prog 7 of 5 is cleared with prog
                // capped to 5 and rate 1; a NormaValue of 0 is shown as 0 of 1, not cleared.
                normaValue = masterMissionNorma.NormaValue;

                // 進捗バー情報算出
                if (normaValue == 0)
                {
                    prog = 0; // 誤って記録されていたら補正
                    normaValue = 1;
                }
                else
                {
                    if (prog >= normaValue)
                    {
                        progRate = 1.0f;
                        cleared = true;
                        prog = normaValue; // アニメーション向けに値補正
                    }
                    else
                    {
                        progRate = UnityEngine.Mathf.Clamp01((float)prog / (float)normaValue);
                    }
                }

                // 報酬受け取り期間中のイベントなら未クリアは除外（開催中は全条件表示）
                if (category == MissionCategory.EventNormal && _normalEvent.State == EventState.Reward ||
                    category == MissionCategory.EventChamp && _champEvent.State == EventState.Reward)
                {
                    if (!cleared)
                    {
                        // Leaving the scan here skips both the entry and its tally, so an
                        // uncleared mission of a Reward-state event is dropped entirely.
                        break;
                    }
                }

                System.DateTime boundaryDt;

                // 終了日時は何所を参考にするか
                switch (category)
                {
                    case MissionCategory.Daily: boundaryDt = Ws.WorkData.Work.Systems.NextDatelineDt; break;
                    case MissionCategory.Weekly: boundaryDt = Ws.WorkData.Work.User.Mission.WeeklyEndDt; break;
                    case MissionCategory.EventNormal: boundaryDt = GetActiveEventEndDt(false); break;
                    case MissionCategory.EventChamp: boundaryDt = GetActiveEventEndDt(true); break;
                    default: boundaryDt = endDt; break;
                }

                LocalMissionData localData = new LocalMissionData
                {
                    localId = localId,
                    category = category,
                    cleared = cleared,
                    gaugeVisible = masterMission.IsVisibleGauge,
                    missionId = id,
                    normaNo = normaNo,
                    order = masterMission.OrderNo,
                    progValue = prog,
                    progTotal = normaValue,
                    progressBar = progRate,
                    startDt = startDt,
                    endDt = endDt,
                    boundaryDt = boundaryDt,
                    sceneName = masterMission.TransitionSceneName,
                    explain = masterMissionNorma.Name,
                    rewardCate1 = masterMissionNorma.RewardCat1,
                    rewardCate2 = masterMissionNorma.RewardCat2,
                    rewardCate3 = masterMissionNorma.RewardCat3,
                    rewardNum = masterMissionNorma.RewardNum,
                    plateName = masterMissionNorma.PlateName,
                    hintText = cleared ? string.Empty : masterMissionNorma.Hint
                };

                // localId only increases within a build, so each Add gets a fresh key.
                _localMissionDic.Add(localId, localData);
                ++localId;

                // 集計処理
                ++_localCtegoryDic[category].totalNum;
                if (cleared)
                {
                    ++_localCtegoryDic[category].clearedNum;
                }

                Ws.Log.Info(Ws.Log.Category.Mission, string.Format("[{0}]MisId:{1} Cate:{2} NormaNo:{3} Name:{4}\n Prog:{5}/{6} Rate:{7:f1}[%] Plate:[{8}] BoundaryDt:[{9}]", cleared ? "O" : "X", id, category.ToString(), normaNo, masterMissionNorma.Name, prog, normaValue, progRate * 100.0f, string.IsNullOrEmpty(localData.plateName) ? "None" : localData.plateName, boundaryDt.ToString("yyyy/MM/dd hh:mm")), null);

                // Stops scanning once the matching norma is handled, so each mission yields at
                // most one entry.
                break;
            }
        }
    }

    public static LocalMissionData GetLocalMissionData(uint localId)
    {
        // Id 0 and unknown ids return null rather than throwing.
        if (localId == 0 || !_localMissionDic.ContainsKey(localId))
        {
            return null;
        }

        return _localMissionDic[localId];
    }

    public static uint GetCategoryTotalNum(MissionCategory cate)
    {
        // A category without an entry, including None, reports 0.
        LocalCategoryData data;
        if (_localCtegoryDic.TryGetValue(cate, out data))
        {
            return data.totalNum;
        }

        return 0;
    }

    public static uint GetCategoryClearedNum(MissionCategory cate)
    {
        LocalCategoryData data;
        if (_localCtegoryDic.TryGetValue(cate, out data))
        {
            return data.clearedNum;
        }

        return 0;
    }

    public static uint GetCategorysClearedNum(params MissionCategory[] cateAry)
    {
        // Sums the cleared counts of the given categories: an empty argument list gives 0, and a
        // repeated category is counted again.
        uint clearedNum = 0;

        foreach (MissionCategory cate in cateAry)
        {
            clearedNum += GetCategoryClearedNum(cate);
        }

        return clearedNum;
    }

    public static uint GetAllClearedNum()
    {
        uint clearedNum = 0;

        // Adds every category's cleared tally except None.
        foreach (MissionCategory cate in System.Enum.GetValues(typeof(MissionCategory)))
        {
            if (cate == MissionCategory.None)
            {
                continue;
            }

            clearedNum += GetCategoryClearedNum(cate);
        }

        return clearedNum;
    }

    public static string GetBadgeNumText(uint num)
    {
        // Returns empty for 0 so no badge number shows; 42 gives 42, and 150 gives the capped 99
        // with a plus sign.
        string numText = string.Empty;
        if (num != 0)
        {
            if (num > MAX_BADGE_NUM)
            {
                numText = MAX_BADGE_NUM.ToString() + "+";
            }
            else
            {
                numText = num.ToString();
            }
        }

        return numText;
    }
}
