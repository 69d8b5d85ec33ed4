/*
 * Typed view of the user section of the work data. Scalar properties read their keys on every
 * access. Each nested section is wrapped in a child node that is created on first use and then
 * cached in a field. Child nodes store only their parent and key and resolve their dictionary
 * through the parent each time, so a cached node stays current after WorkData merges into or
 * overwrites that section. Collections keyed by numeric id use WorkNodeDic, which builds its
 * element nodes the same way.
 */
using System;

namespace Ws.WorkData.User
{
    [System.Serializable]
    public sealed class UserWork : WorkNode
    {
#region 定義

        public UserWork() { }
        public UserWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public UserWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion 定義

        #region ユーザー情報

        /// <summary>
        /// Read through GetUlong, which unboxes the stored long before converting to ulong.
        /// </summary>
        public ulong UserId { get { return GetUlong("UserId"); } }
        public ulong Exp { get { return GetUlong("Exp"); } }
        public uint Money { get { return GetUint("Money"); } }
        public uint RarePt { get { return GetUint("RarePt"); } }
        public uint CardMax { get { return GetUint("CardMax"); } }
        public uint Level { get { return GetUint("Level"); } }
        public uint TutorialState { get { return GetUint("TutorialState"); } }
        public uint CurrentDeckId { get { return GetUint("CurrentDeckId"); } }
        public uint Pb { get { return GetUint("Pb"); } }
        public uint PaidPb { get { return GetUint("PaidPb"); } }
        public uint GachaTicket { get { return GetUint("GachaTicket"); } }

        #endregion ユーザー情報

        #region ユーザー関連情報

        private WorkNodeDic<Common.CardWork> _cards;
        /// <summary>
        /// The ?? assignment creates the node once; later calls return the same instance, whose
        /// contents still follow the current "Cards" dictionary.
        /// </summary>
        public WorkNodeDic<Common.CardWork> Cards { get { return _cards ?? (_cards = new WorkNodeDic<Common.CardWork>(this, "Cards")); } }

        private WorkNodeDic<WorkNodeDic<Common.ItemWork>> _items;
        /// <summary>
        /// Two levels of numeric keys: the outer dictionary groups inner dictionaries whose entries
        /// are ItemWork nodes, so an item is reached as Items[a][b].
        /// </summary>
        public WorkNodeDic<WorkNodeDic<Common.ItemWork>> Items { get { return _items ?? (_items = new WorkNodeDic<WorkNodeDic<Common.ItemWork>>(this, "Items")); } }

        private OptionWork _option;
        public OptionWork Option { get { return _option ?? (_option = new OptionWork(this, "Option")); } }

        private Common.TeamWork _team;
        public Common.TeamWork Team { get { return _team ?? (_team = new Common.TeamWork(this, "Team")); } }

        private WorkNodeDic<Common.DeckWork> _decks;
        public WorkNodeDic<Common.DeckWork> Decks { get { return _decks ?? (_decks = new WorkNodeDic<Common.DeckWork>(this, "Decks")); } }

        private WorkNodeDic<Common.StoreCoinWork> _storecoins;
        public WorkNodeDic<Common.StoreCoinWork> StoreCoins { get { return _storecoins ?? (_storecoins = new WorkNodeDic<Ws.WorkData.Common.StoreCoinWork>(this, "StoreCoins")); } }

        private WorkNodeDic<FormationIdWork> _formationids;
        public WorkNodeDic<FormationIdWork> FormationIds { get { return _formationids ?? (_formationids = new WorkNodeDic<FormationIdWork>(this, "FormationIds")); } }

        private WorkNodeDic<UniformIdWork> _uniformids;
        public WorkNodeDic<UniformIdWork> UniformIds { get { return _uniformids ?? (_uniformids = new WorkNodeDic<UniformIdWork>(this, "UniformIds")); } }

        private WorkNodeDic<EmblemIdWork> _emblemids;
        public WorkNodeDic<EmblemIdWork> EmblemIds { get { return _emblemids ?? (_emblemids = new WorkNodeDic<EmblemIdWork>(this, "EmblemIds")); } }

        private WorkNodeDic<StampIdWork> _stampids;
        public WorkNodeDic<StampIdWork> StampIds { get { return _stampids ?? (_stampids = new WorkNodeDic<StampIdWork>(this, "StampIds")); } }

        private StampDeckWork _stampdeck;
        public StampDeckWork StampDeck { get { return _stampdeck ?? (_stampdeck = new StampDeckWork(this, "StampDeck")); } }

        #endregion ユーザー関連情報

        #region GP

        public uint GpLastUpdated { get { return GetUint("GpLastUpdated"); } }
        public uint GpMax { get { return GetUint("GpMax"); } }
        /// <summary>
        /// Parsed from the stored value's string form with DateTime.Parse on each read; a missing
        /// key gives DateTime.MinValue.
        /// </summary>
        public DateTime GpLastUpdatedDt { get { return GetDateTime("GpLastUpdatedDt"); } }

        #endregion GP

        #region BP

        public uint BpLastUpdated { get { return GetUint("BpLastUpdated"); } }
        public uint BpMax { get { return GetUint("BpMax"); } }
        public DateTime BpLastUpdatedDt { get { return GetDateTime("BpLastUpdatedDt"); } }

        #endregion BP

        #region メール

        private WorkNodeDic<MailWork> _mails;
        public WorkNodeDic<MailWork> Mails { get { return _mails ?? (_mails = new WorkNodeDic<MailWork>(this, "Mails")); } }

        #endregion メール

        #region ミッション
        private MissionsWork _mission;
        public MissionsWork Mission { get { return _mission ?? (_mission = new MissionsWork(this, "Mission")); } }
        #endregion ミッション

        #region ログインボーナス
        private LoginBonusWork _loginbonus;
        public LoginBonusWork LoginBonus { get { return _loginbonus ?? (_loginbonus = new LoginBonusWork(this, "LoginBonus")); } }
        #endregion ログインボーナス

        /// <summary>
        /// Plain string read; WorkData.UpdateDic masks the values of keys containing "Password" in
        /// its merge logs.
        /// </summary>
        public string XmppPassword { get { return GetStr("XmppPassword"); } }
    }
}
