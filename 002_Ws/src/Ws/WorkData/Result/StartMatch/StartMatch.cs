/*
 * Typed views of the StartMatch payload: StartMatchWork holds match-wide scalars plus HomeTeam and
 * AwayTeam, two MatchTeamWork nodes under different keys. Each team carries names, three uniform
 * nodes, position indices, a Cards collection of MatchCardWork and a per-team ModeWork with Tm and
 * Vs children. Each card nests the shared CardWork, a Params collection of CardParamWork pairs and
 * a UserWork record. Child nodes are built on first read with this as parent and then cached,
 * while scalars call a WorkNode getter on every read.
 */
using System;
using System.Collections.Generic;

/**
* @file
* @brief "startmatch"キー
*/
namespace Ws.WorkData.Result.StartMatch
{
    /// <summary>
    /// One entry of MatchCardWork.Params: Param is a CSDEF.CARD.PARAM read with NONE as its
    /// fallback argument, and Value is a uint with 0U.
    /// </summary>
    [Serializable]
    public sealed class CardParamWork : WorkNode
    {
        public CardParamWork()
        {
        }

        public CardParamWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public CardParamWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public CSDEF.CARD.PARAM Param { get { return GetEnum("Param", CSDEF.CARD.PARAM.NONE); } }

        public uint Value { get { return GetUint("Value", 0U); } }
    }
} 

namespace Ws.WorkData.Result.StartMatch
{
    /// <summary>
    /// One card of a team's Cards collection, combining its position index and uniform number with
    /// nested card, parameter and user nodes.
    /// </summary>
    [Serializable]
    public sealed class MatchCardWork : WorkNode
    {
        private Ws.WorkData.Common.CardWork _card;

        private WorkNodeDic<CardParamWork> _params;

        /// <summary>
        /// Unqualified UserWork resolves to StartMatch.UserWork in this namespace, which has
        /// UserId, TeamName and ShortTeamName, and not to the Result.User node.
        /// </summary>
        private UserWork _user;

        public MatchCardWork()
        {
        }

        public MatchCardWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public MatchCardWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public uint PosIndex { get { return GetUint("PosIndex", 0U); } }

        public Ws.WorkData.Common.CardWork Card { get { return _card != null ? _card : _card = new Ws.WorkData.Common.CardWork(this, "Card"); } }

        public uint UniformNumber { get { return GetUint("UniformNumber", 0U); } }

        public WorkNodeDic<CardParamWork> Params { get { return _params != null ? _params : _params = new WorkNodeDic<CardParamWork>(this, "Params"); } }

        public UserWork User { get { return _user != null ? _user : _user = new UserWork(this, "User"); } }

        /// <summary>
        /// Four separate flag keys follow, Knack1Enabled through Knack3Enabled plus
        /// KnackOrgEnabled, each read with false as the fallback argument.
        /// </summary>
        public bool Knack1Enabled { get { return GetBool("Knack1Enabled", false); } }

        public bool Knack2Enabled { get { return GetBool("Knack2Enabled", false); } }

        public bool Knack3Enabled { get { return GetBool("Knack3Enabled", false); } }

        public bool KnackOrgEnabled { get { return GetBool("KnackOrgEnabled", false); } }
    }
} 

namespace Ws.WorkData.Result.StartMatch.MatchTeam.Mode
{
    /// <summary>
    /// Per-team Tm data reading Rank and WinningStreak; despite the shared name, this is a
    /// different class from Result.Mode.Tm.TmWork.
    /// </summary>
    [Serializable]
    public sealed class TmWork : WorkNode
    {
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

        public uint Rank { get { return GetUint("Rank", 0U); } }

        public uint WinningStreak { get { return GetUint("WinningStreak", 0U); } }
    }
} 

namespace Ws.WorkData.Result.StartMatch.MatchTeam.Mode
{
    /// <summary>
    /// Per-team Vs data in which VsChallengeId is the only signed int, read with 0 as fallback,
    /// while the other five values are uint.
    /// </summary>
    [Serializable]
    public sealed class VsWork : WorkNode
    {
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

        public uint ConsumeBp { get { return GetUint("ConsumeBp", 0U); } }

        public uint VsStadiumRank { get { return GetUint("VsStadiumRank", 0U); } }

        public uint VsStadiumLv { get { return GetUint("VsStadiumLv", 0U); } }

        public int VsChallengeId { get { return GetInt("VsChallengeId", 0); } }

        public uint VsChallengeAp { get { return GetUint("VsChallengeAp", 0U); } }

        public uint VsChallengeApUpRate { get { return GetUint("VsChallengeApUpRate", 0U); } }
    }
} 

namespace Ws.WorkData.Result.StartMatch.MatchTeam
{
    /// <summary>
    /// The Tm and Vs getters never return null, because each constructs its child whenever its
    /// cache field is empty.
    /// </summary>
    [Serializable]
    public sealed class ModeWork : WorkNode
    {
        private Ws.WorkData.Result.StartMatch.MatchTeam.Mode.TmWork _tm;

        private Ws.WorkData.Result.StartMatch.MatchTeam.Mode.VsWork _vs;

        public ModeWork()
        {
        }

        public ModeWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public ModeWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public Ws.WorkData.Result.StartMatch.MatchTeam.Mode.TmWork Tm { get { return _tm != null ? _tm : _tm = new Ws.WorkData.Result.StartMatch.MatchTeam.Mode.TmWork(this, "Tm"); } }

        public Ws.WorkData.Result.StartMatch.MatchTeam.Mode.VsWork Vs { get { return _vs != null ? _vs : _vs = new Ws.WorkData.Result.StartMatch.MatchTeam.Mode.VsWork(this, "Vs"); } }
    }
} //MatchTeam

namespace Ws.WorkData.Result.StartMatch
{
    /// <summary>
    /// One side of the match; StartMatchWork reads two instances of it, under the keys HomeTeam and
    /// AwayTeam.
    /// </summary>
    [Serializable]
    public sealed class MatchTeamWork : WorkNode
    {
        private Ws.WorkData.Common.UniformWork _uniform;

        private Ws.WorkData.Common.UniformWork _homeuniform;

        private Ws.WorkData.Common.UniformWork _awayuniform;

        private WorkNodeDic<MatchCardWork> _cards;

        private Ws.WorkData.Result.StartMatch.MatchTeam.ModeWork _mode;

        public MatchTeamWork()
        {
        }

        public MatchTeamWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public MatchTeamWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public string TeamName { get { return GetStr("TeamName"); } }

        /// <summary>
        /// Uniform, HomeUniform and AwayUniform are three separate UniformWork nodes under their
        /// own keys, and UniformSide is read independently as an enum with NONE as the fallback
        /// argument.
        /// </summary>
        public Ws.WorkData.Common.UniformWork Uniform { get { return _uniform != null ? _uniform : _uniform = new Ws.WorkData.Common.UniformWork(this, "Uniform"); } }

        public Ws.WorkData.Common.UniformWork HomeUniform { get { return _homeuniform != null ? _homeuniform : _homeuniform = new Ws.WorkData.Common.UniformWork(this, "HomeUniform"); } }

        public Ws.WorkData.Common.UniformWork AwayUniform { get { return _awayuniform != null ? _awayuniform : _awayuniform = new Ws.WorkData.Common.UniformWork(this, "AwayUniform"); } }

        public CSDEF.UNIFORM.SIDE UniformSide { get { return GetEnum("UniformSide", CSDEF.UNIFORM.SIDE.NONE); } }

        public uint EmblemId { get { return GetUint("EmblemId", 0U); } }

        public uint CountryId { get { return GetUint("CountryId", 0U); } }

        public uint SpikeId { get { return GetUint("SpikeId", 0U); } }

        public uint ChPlanBtl { get { return GetUint("ChPlanBtl", 0U); } }

        public uint ChPlanAgg { get { return GetUint("ChPlanAgg", 0U); } }

        public uint FormationId { get { return GetUint("FormationId", 0U); } }

        public uint SupporterNum { get { return GetUint("SupporterNum", 0U); } }

        public uint CpPosIndex { get { return GetUint("CpPosIndex", 0U); } }

        public uint FkPosIndex { get { return GetUint("FkPosIndex", 0U); } }

        public uint CkPosIndex { get { return GetUint("CkPosIndex", 0U); } }

        public uint PkPosIndex { get { return GetUint("PkPosIndex", 0U); } }

        public bool IsNpc { get { return GetBool("IsNpc", false); } }

        public WorkNodeDic<MatchCardWork> Cards { get { return _cards != null ? _cards : _cards = new WorkNodeDic<MatchCardWork>(this, "Cards"); } }

        /// <summary>
        /// Resolves to StartMatch.MatchTeam.ModeWork, whose Tm and Vs children hold per-team values
        /// rather than the request-level mode nodes.
        /// </summary>
        public Ws.WorkData.Result.StartMatch.MatchTeam.ModeWork Mode { get { return _mode != null ? _mode : _mode = new Ws.WorkData.Result.StartMatch.MatchTeam.ModeWork(this, "Mode"); } }
    }
} 

namespace Ws.WorkData.Result.StartMatch
{
    /// <summary>
    /// Both team getters return MatchTeamWork, and only the key passed to the constructor, HomeTeam
    /// or AwayTeam, tells the two instances apart.
    /// </summary>
    [Serializable]
    public sealed class StartMatchWork : WorkNode
    {
        private MatchTeamWork _hometeam;

        private MatchTeamWork _awayteam;

        private WorkNodeDic<MsRevForReplayWork> _msrevforreplays;

        public StartMatchWork()
        {
        }

        public StartMatchWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public StartMatchWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public uint DeckId { get { return GetUint("DeckId", 0U); } }

        public uint NpcId { get { return GetUint("NpcId", 0U); } }

        public string MatchName { get { return GetStr("MatchName"); } }

        public uint MatchSettingId { get { return GetUint("MatchSettingId", 0U); } }

        public bool IsHome { get { return GetBool("IsHome", false); } }

        public uint Seed { get { return GetUint("Seed", 0U); } }

        public uint EpRewardId { get { return GetUint("EpRewardId", 0U); } }

        public MatchTeamWork HomeTeam { get { return _hometeam != null ? _hometeam : _hometeam = new MatchTeamWork(this, "HomeTeam"); } }

        public MatchTeamWork AwayTeam { get { return _awayteam != null ? _awayteam : _awayteam = new MatchTeamWork(this, "AwayTeam"); } }

        public CSDEF.MATCH.TYPE MatchType { get { return GetEnum("MatchType", CSDEF.MATCH.TYPE.NONE); } }

        public uint MatchId { get { return GetUint("MatchId", 0U); } }

        /// <summary>
        /// Unqualified MsRevForReplayWork resolves through the enclosing namespace to
        /// Ws.WorkData.Result.MsRevForReplayWork.
        /// </summary>
        public WorkNodeDic<MsRevForReplayWork> MsRevForReplays { get { return _msrevforreplays != null ? _msrevforreplays : _msrevforreplays = new WorkNodeDic<MsRevForReplayWork>(this, "MsRevForReplays"); } }

        /// <summary>
        /// Like MatchName, AiConfig is read with GetStr and no fallback argument.
        /// </summary>
        public string AiConfig { get { return GetStr("AiConfig"); } }
    }
} 

namespace Ws.WorkData.Result.StartMatch
{
    /// <summary>
    /// The record reached through MatchCardWork.User.
    /// </summary>
    [Serializable]
    public sealed class UserWork : WorkNode
    {
        public UserWork()
        {
        }

        public UserWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public UserWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        /// <summary>
        /// A 64-bit id, like RivalUserId in the Vs polling node.
        /// </summary>
        public ulong UserId { get { return GetUlong("UserId", 0UL); } }

        public string TeamName { get { return GetStr("TeamName"); } }

        public string ShortTeamName { get { return GetStr("ShortTeamName"); } }
    }
} 
