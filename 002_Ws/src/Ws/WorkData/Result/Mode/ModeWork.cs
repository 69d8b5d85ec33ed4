using System;
using System.Collections.Generic;
using Ws.WorkData.Result.Mode.Card;
using Ws.WorkData.Result.Mode.Em;
using Ws.WorkData.Result.Mode.Fm;
using Ws.WorkData.Result.Mode.Gacha;
using Ws.WorkData.Result.Mode.Home;
using Ws.WorkData.Result.Mode.League;
using Ws.WorkData.Result.Mode.Mission;
using Ws.WorkData.Result.Mode.Rtg;
using Ws.WorkData.Result.Mode.SpLeague;
using Ws.WorkData.Result.Mode.SpMatch;
using Ws.WorkData.Result.Mode.Store;
using Ws.WorkData.Result.Mode.Tm;
using Ws.WorkData.Result.Mode.Vs;
using static CSDEF;

namespace Ws.WorkData.Result.Mode
{
    /// <summary>
    /// Mode
    /// </summary>
    [Serializable]
    public sealed class ModeWork : WorkNode
    {
        /// <summary>
        /// Rtg
        /// </summary>
        private RtgWork _rtg;
        /// <summary>
        /// Fm
        /// </summary>
        private FmWork _fm;
        /// <summary>
        /// SpMatch
        /// </summary>
        private SpMatchWork _spmatch;
        /// <summary>
        /// Card
        /// </summary>
        private CardWork _card;
        /// <summary>
        /// Tm
        /// </summary>
        private TmWork _tm;
        /// <summary>
        /// Gacha
        /// </summary>
        private GachaWork _gacha;
        /// <summary>
        /// League
        /// </summary>
        private LeagueWork _league;
        /// <summary>
        /// SpLeague
        /// </summary>
        private SpLeagueWork _spleague;
        /// <summary>
        /// Resume/Suspend
        /// </summary>
        private ResumeSuspendWork _resumesuspend;
        /// <summary>
        /// Store
        /// </summary>
        private StoreWork _store;
        /// <summary>
        /// Vs
        /// </summary>
        private VsWork _vs;
        /// <summary>
        /// Mission
        /// </summary>
        private MissionWork _mission;
        /// <summary>
        /// Em
        /// </summary>
        private EmWork _em;
        /// <summary>
        /// Home
        /// </summary>
        private HomeWork _home;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public ModeWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public ModeWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public ModeWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// Rtg
        /// </summary>
        public RtgWork Rtg { get { return _rtg ?? (_rtg = new RtgWork(this, "Rtg")); } }
        /// <summary>
        /// Fm
        /// </summary>
        public FmWork Fm { get { return _fm ?? (_fm = new FmWork(this, "Fm")); } }
        /// <summary>
        /// SpMatch
        /// </summary>
        public SpMatchWork SpMatch { get { return _spmatch ?? (_spmatch = new SpMatchWork(this, "SpMatch")); } }
        /// <summary>
        /// Card
        /// </summary>
        public CardWork Card { get { return _card ?? (_card = new CardWork(this, "Card")); } }
        /// <summary>
        /// Tm
        /// </summary>
        public TmWork Tm { get { return _tm ?? (_tm = new TmWork(this, "Tm")); } }
        /// <summary>
        /// Gacha
        /// </summary>
        public GachaWork Gacha { get { return _gacha ?? (_gacha = new GachaWork(this, "Gacha")); } }
        /// <summary>
        /// League
        /// </summary>
        public LeagueWork League { get { return _league ?? (_league = new LeagueWork(this, "League")); } }
        /// <summary>
        /// SpLeague
        /// </summary>
        public SpLeagueWork SpLeague { get { return _spleague ?? (_spleague = new SpLeagueWork(this, "SpLeague")); } }
        /// <summary>
        /// Resume/Suspend
        /// </summary>
        public ResumeSuspendWork ResumeSuspend { get { return _resumesuspend ?? (_resumesuspend = new ResumeSuspendWork(this, "ResumeSuspend")); } }
        /// <summary>
        /// Store
        /// </summary>
        public StoreWork Store { get { return _store ?? (_store = new StoreWork(this, "Store")); } }
        /// <summary>
        /// Vs
        /// </summary>
        public VsWork Vs { get { return _vs ?? (_vs = new VsWork(this, "Vs")); } }
        /// <summary>
        /// Mission
        /// </summary>
        public MissionWork Mission { get { return _mission ?? (_mission = new MissionWork(this, "Mission")); } }
        /// <summary>
        /// Em
        /// </summary>
        public EmWork Em { get { return _em ?? (_em = new EmWork(this, "Em")); } }
        /// <summary>
        /// Home
        /// </summary>
        public HomeWork Home { get { return _home ?? (_home = new HomeWork(this, "Home")); } }
    }
}
