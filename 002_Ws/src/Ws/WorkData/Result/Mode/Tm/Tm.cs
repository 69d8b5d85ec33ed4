/*
 * Typed read-only views over nested keys of a result payload for two mode groups. TmWork gathers
 * seven per-request child nodes, and VsWork gathers EndMatch, Polling and EnterMatch; the Vs
 * end-match node nests ApResultWork and BonusChallengeWork in turn. Every class derives from
 * WorkNode and can be built from a root dictionary or from a parent node plus a key. Child
 * properties use the parent form, passing this and a key spelled exactly like the property name,
 * so the object tree mirrors the key path. Child nodes are created on first access and cached in a
 * private field, while scalar properties call a WorkNode getter on every read. Numeric, bool and
 * enum reads pass an explicit fallback argument; string and DateTime reads pass only the key.
 */
using System;
using System.Collections.Generic;

/**
* @file
* @brief עͳ.
*/
namespace Ws.WorkData.Result.Mode.Tm
{
    /// <summary>
    /// Reads no keys of its own; it only groups seven children under the keys Polling, GetRanking,
    /// GetReplaySummaryList, EndMatch, GetUserHistory, EnterMatch and DoGacha, each typed from its
    /// own sub-namespace.
    /// </summary>
    [Serializable]
    public sealed class TmWork : WorkNode
    {
        /// <summary>
        /// Each of these fields caches one child node and stays null until its property is first
        /// read.
        /// </summary>
        private Ws.WorkData.Result.Mode.Tm.Polling.PollingWork _polling;

        private Ws.WorkData.Result.Mode.Tm.GetRanking.GetRankingWork _getranking;

        private Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.GetReplaySummaryListWork _getreplaysummarylist;

        private Ws.WorkData.Result.Mode.Tm.EndMatch.EndMatchWork _endmatch;

        private Ws.WorkData.Result.Mode.Tm.GetUserHistory.GetUserHistoryWork _getuserhistory;

        private Ws.WorkData.Result.Mode.Tm.EnterMatch.EnterMatchWork _entermatch;

        private Ws.WorkData.Result.Mode.Tm.DoGacha.DoGachaWork _dogacha;

        public TmWork()
        {
        }

        public TmWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public TmWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// Pattern shared by every child getter: the first read finds _polling null, builds
        /// PollingWork(this, "Polling") and stores it, and since the assignment expression yields
        /// the new node, that same object is returned now and on every later read.
        /// </summary>
        public Ws.WorkData.Result.Mode.Tm.Polling.PollingWork Polling { get { return _polling != null ? _polling : _polling = new Ws.WorkData.Result.Mode.Tm.Polling.PollingWork(this, "Polling"); } }

        public Ws.WorkData.Result.Mode.Tm.GetRanking.GetRankingWork GetRanking { get { return _getranking != null ? _getranking : _getranking = new Ws.WorkData.Result.Mode.Tm.GetRanking.GetRankingWork(this, "GetRanking"); } }

        public Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.GetReplaySummaryListWork GetReplaySummaryList { get { return _getreplaysummarylist != null ? _getreplaysummarylist : _getreplaysummarylist = new Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.GetReplaySummaryListWork(this, "GetReplaySummaryList"); } }

        /// <summary>
        /// This is Ws.WorkData.Result.Mode.Tm.EndMatch.EndMatchWork, fully qualified, and a
        /// different type from the Vs EndMatchWork declared below.
        /// </summary>
        public Ws.WorkData.Result.Mode.Tm.EndMatch.EndMatchWork EndMatch { get { return _endmatch != null ? _endmatch : _endmatch = new Ws.WorkData.Result.Mode.Tm.EndMatch.EndMatchWork(this, "EndMatch"); } }

        public Ws.WorkData.Result.Mode.Tm.GetUserHistory.GetUserHistoryWork GetUserHistory { get { return _getuserhistory != null ? _getuserhistory : _getuserhistory = new Ws.WorkData.Result.Mode.Tm.GetUserHistory.GetUserHistoryWork(this, "GetUserHistory"); } }

        public Ws.WorkData.Result.Mode.Tm.EnterMatch.EnterMatchWork EnterMatch { get { return _entermatch != null ? _entermatch : _entermatch = new Ws.WorkData.Result.Mode.Tm.EnterMatch.EnterMatchWork(this, "EnterMatch"); } }

        public Ws.WorkData.Result.Mode.Tm.DoGacha.DoGachaWork DoGacha { get { return _dogacha != null ? _dogacha : _dogacha = new Ws.WorkData.Result.Mode.Tm.DoGacha.DoGachaWork(this, "DoGacha"); } }
    }
} //Mode.Tm

namespace Ws.WorkData.Result.Mode.Vs.EndMatch
{
    /// <summary>
    /// Read under the key ApResult of the Vs EndMatchWork; it holds two uint counters, two flags
    /// and the Aps collection.
    /// </summary>
    [Serializable]
    public sealed class ApResultWork : WorkNode
    {
        private WorkNodeDic<Ws.WorkData.Common.StrKeyAndValueWork> _aps;

        public ApResultWork()
        {
        }

        public ApResultWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public ApResultWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public uint BeforeAp { get { return GetUint("BeforeAp", 0U); } }

        public uint ConsumeBp { get { return GetUint("ConsumeBp", 0U); } }

        public bool AddVsStadiumLvFlag { get { return GetBool("AddVsStadiumLvFlag", false); } }

        public bool AddVsStadiumRankFlag { get { return GetBool("AddVsStadiumRankFlag", false); } }

        /// <summary>
        /// A WorkNodeDic of Common.StrKeyAndValueWork entries, built lazily under key Aps with this
        /// node as parent.
        /// </summary>
        public WorkNodeDic<Ws.WorkData.Common.StrKeyAndValueWork> Aps { get { return _aps != null ? _aps : _aps = new WorkNodeDic<Ws.WorkData.Common.StrKeyAndValueWork>(this, "Aps"); } }
    }
} //Mode.Vs.EndMatch

namespace Ws.WorkData.Result.Mode.Vs.EndMatch
{
    /// <summary>
    /// Holds the same four values for two sides, an id, a flag, an AP value and a scarf count, with
    /// key names prefixed Self or Rival.
    /// </summary>
    [Serializable]
    public sealed class BonusChallengeWork : WorkNode
    {
        public BonusChallengeWork()
        {
        }

        public BonusChallengeWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public BonusChallengeWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public uint SelfChallengeId { get { return GetUint("SelfChallengeId", 0U); } }

        public bool SelfChallengeFlag { get { return GetBool("SelfChallengeFlag", false); } }

        public uint SelfChallengeAp { get { return GetUint("SelfChallengeAp", 0U); } }

        public uint SelfChallengeScarfNum { get { return GetUint("SelfChallengeScarfNum", 0U); } }

        public uint RivalChallengeId { get { return GetUint("RivalChallengeId", 0U); } }

        public bool RivalChallengeFlag { get { return GetBool("RivalChallengeFlag", false); } }

        public uint RivalChallengeAp { get { return GetUint("RivalChallengeAp", 0U); } }

        public uint RivalChallengeScarfNum { get { return GetUint("RivalChallengeScarfNum", 0U); } }
    }
} //Mode.Vs.EndMatch

namespace Ws.WorkData.Result.Mode.Vs
{
    /// <summary>
    /// Vs end-match node reached from VsWork.EndMatch; it mixes shared Result.Common reward nodes
    /// with the Vs-specific ApResult and BonusChallenge, two WorkNodeDic collections and one
    /// scalar, MaterialNum.
    /// </summary>
    [Serializable]
    public sealed class EndMatchWork : WorkNode
    {
        private WorkNodeDic<Ws.WorkData.Common.OtherUserWork> _supportsuggests;

        private Ws.WorkData.Result.Common.ExpRewardWork _expreward;

        private Ws.WorkData.Result.Common.StoreCoinRewardWork _storecoinreward;

        private Ws.WorkData.Result.Mode.Vs.EndMatch.ApResultWork _apresult;

        private Ws.WorkData.Result.Mode.Vs.EndMatch.BonusChallengeWork _bonuschallenge;

        private WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork> _rewardpopups;

        public EndMatchWork()
        {
        }

        public EndMatchWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public EndMatchWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// Entries are Ws.WorkData.Common.OtherUserWork, from a different namespace than the
        /// Result.Common reward types below.
        /// </summary>
        public WorkNodeDic<Ws.WorkData.Common.OtherUserWork> SupportSuggests { get { return _supportsuggests != null ? _supportsuggests : _supportsuggests = new WorkNodeDic<Ws.WorkData.Common.OtherUserWork>(this, "SupportSuggests"); } }

        public Ws.WorkData.Result.Common.ExpRewardWork ExpReward { get { return _expreward != null ? _expreward : _expreward = new Ws.WorkData.Result.Common.ExpRewardWork(this, "ExpReward"); } }

        public Ws.WorkData.Result.Common.StoreCoinRewardWork StoreCoinReward { get { return _storecoinreward != null ? _storecoinreward : _storecoinreward = new Ws.WorkData.Result.Common.StoreCoinRewardWork(this, "StoreCoinReward"); } }

        public uint MaterialNum { get { return GetUint("MaterialNum", 0U); } }

        /// <summary>
        /// ApResult and BonusChallenge come from the namespace Mode.Vs.EndMatch, which is separate
        /// from this class even though both names contain EndMatch.
        /// </summary>
        public Ws.WorkData.Result.Mode.Vs.EndMatch.ApResultWork ApResult { get { return _apresult != null ? _apresult : _apresult = new Ws.WorkData.Result.Mode.Vs.EndMatch.ApResultWork(this, "ApResult"); } }

        public Ws.WorkData.Result.Mode.Vs.EndMatch.BonusChallengeWork BonusChallenge { get { return _bonuschallenge != null ? _bonuschallenge : _bonuschallenge = new Ws.WorkData.Result.Mode.Vs.EndMatch.BonusChallengeWork(this, "BonusChallenge"); } }

        public WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork> RewardPopups { get { return _rewardpopups != null ? _rewardpopups : _rewardpopups = new WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork>(this, "RewardPopups"); } }
    }
} //Mode.Vs

namespace Ws.WorkData.Result.Mode.Vs.EnterMatch
{
    [Serializable]
    public sealed class EnterMatchWork : WorkNode
    {
        public EnterMatchWork()
        {
        }

        public EnterMatchWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public EnterMatchWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// Unlike the numeric getters, GetDateTime is given no fallback argument here.
        /// </summary>
        public System.DateTime NextEntryAvailableDt { get { return GetDateTime("NextEntryAvailableDt"); } }
    }
} //Mode.Vs.EnterMatch

namespace Ws.WorkData.Result.Mode.Vs.Polling
{
    [Serializable]
    public sealed class PollingWork : WorkNode
    {
        public PollingWork()
        {
        }

        public PollingWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public PollingWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// The rival id is read as a 64-bit ulong, while the other ids in these nodes are uint.
        /// </summary>
        public ulong RivalUserId { get { return GetUlong("RivalUserId", 0UL); } }

        public string MatchRoomId { get { return GetStr("MatchRoomId"); } }

        public bool IsMatchingFailed { get { return GetBool("IsMatchingFailed", false); } }
    }
} //Mode.Vs.Polling

namespace Ws.WorkData.Result.Mode.Vs
{
    [Serializable]
    public sealed class VsWork : WorkNode
    {
        private EndMatchWork _endmatch;

        private Ws.WorkData.Result.Mode.Vs.Polling.PollingWork _polling;

        private Ws.WorkData.Result.Mode.Vs.EnterMatch.EnterMatchWork _entermatch;

        public VsWork()
        {
        }

        public VsWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public VsWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// Unqualified EndMatchWork resolves to Ws.WorkData.Result.Mode.Vs.EndMatchWork in this
        /// same namespace; for example, vs.EndMatch.ApResult.BeforeAp builds EndMatchWork(vs,
        /// "EndMatch"), then ApResultWork(endMatch, "ApResult"), then reads key BeforeAp.
        /// </summary>
        public EndMatchWork EndMatch { get { return _endmatch != null ? _endmatch : _endmatch = new EndMatchWork(this, "EndMatch"); } }

        public Ws.WorkData.Result.Mode.Vs.Polling.PollingWork Polling { get { return _polling != null ? _polling : _polling = new Ws.WorkData.Result.Mode.Vs.Polling.PollingWork(this, "Polling"); } }

        public Ws.WorkData.Result.Mode.Vs.EnterMatch.EnterMatchWork EnterMatch { get { return _entermatch != null ? _entermatch : _entermatch = new Ws.WorkData.Result.Mode.Vs.EnterMatch.EnterMatchWork(this, "EnterMatch"); } }
    }
} //Mode.Vs
