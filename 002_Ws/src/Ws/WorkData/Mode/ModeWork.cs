/*
 * Roots every game mode's work data under one node. Each of its fourteen properties builds that
 * mode's node on first use, with this ModeWork as parent and a fixed dictionary key. The node is
 * cached in a private field and the same instance is returned afterwards. Callers reach deeper
 * data by chaining, for example Mode.League.Secs, so nodes are created one level at a time as each
 * getter is first touched. The using list brings each mode's namespace into scope so the
 * unqualified Work type names resolve.
 */
using System.Collections.Generic;
using Ws.WorkData.Mode;
using Ws.WorkData.Mode.RoadToGlory;
using Ws.WorkData.Mode.Em;
using Ws.WorkData.Mode.Fm;
using Ws.WorkData.Mode.Supporter;
using Ws.WorkData.Mode.SpMatch;
using Ws.WorkData.Mode.Card;
using Ws.WorkData.Mode.Tm;
using Ws.WorkData.Mode.Home;
using Ws.WorkData.Mode.Gachas;
using Ws.WorkData.Mode.CoinStore;
using Ws.WorkData.Mode.League;
using Ws.WorkData.Mode.SpLeague;
using Ws.WorkData.Mode.Vs;
using Ws.WorkData.Mode.PbStore;

namespace Ws.WorkData.Mode {
	[System.Serializable]
	public sealed class ModeWork : WorkNode {
		public ModeWork() {
		}

		/// <summary>
		/// The root-dictionary form wraps rootDic directly, and dicKey is optional. The parent form
		/// attaches the node to an existing WorkNode under dicKey. The parameterless form passes no
		/// arguments to the base.
		/// </summary>
		public ModeWork(Dictionary<string, object> rootDic, string dicKey = null)
			: base(rootDic, dicKey) {
		}

		public ModeWork(WorkNode parent, string dicKey)
			: base(parent, dicKey) {
		}

		private RoadToGloryWork _roadtoglory = null;
		public RoadToGloryWork RoadToGlory {
			get {
				return _roadtoglory ?? (_roadtoglory = new RoadToGloryWork(this, "RoadToGlory"));
			}
		}
		private EmWork _em = null;
		public EmWork Em {
			get {
				return _em ?? (_em = new EmWork(this, "Em"));
			}
		}
		private FmWork _fm = null;
		public FmWork Fm {
			get {
				return _fm ?? (_fm = new FmWork(this, "Fm"));
			}
		}
		private SupporterWork _supporter = null;
		public SupporterWork Supporter {
			get {
				return _supporter ?? (_supporter = new SupporterWork(this, "Supporter"));
			}
		}
		private SpMatchWork _spmatch = null;
		public SpMatchWork SpMatch {
			get {
				return _spmatch ?? (_spmatch = new SpMatchWork(this, "SpMatch"));
			}
		}
		private CardWork _card = null;
		public CardWork Card {
			get {
				return _card ?? (_card = new CardWork(this, "Card"));
			}
		}
		private TmWork _tm = null;
		public TmWork Tm {
			get {
				return _tm ?? (_tm = new TmWork(this, "Tm"));
			}
		}
		private HomeWork _home = null;
		public HomeWork Home {
			get {
				return _home ?? (_home = new HomeWork(this, "Home"));
			}
		}
		/// <summary>
		/// The key is "Gacha" while the type is GachasWork. Renaming the property or the type must
		/// leave this string matching the key in the stored data.
		/// </summary>
		private GachasWork _gacha = null;
		public GachasWork Gacha {
			get {
				return _gacha ?? (_gacha = new GachasWork(this, "Gacha"));
			}
		}
		private CoinStoreWork _coinstore = null;
		public CoinStoreWork CoinStore {
			get {
				return _coinstore ?? (_coinstore = new CoinStoreWork(this, "CoinStore"));
			}
		}
		private LeagueWork _league = null;
		public LeagueWork League {
			get {
				return _league ?? (_league = new LeagueWork(this, "League"));
			}
		}
		private SpLeagueWork _spleague = null;
		public SpLeagueWork SpLeague {
			get {
				return _spleague ?? (_spleague = new SpLeagueWork(this, "SpLeague"));
			}
		}
		private VsWork _vs = null;
		public VsWork Vs {
			get {
				return _vs ?? (_vs = new VsWork(this, "Vs"));
			}
		}
		private PbStoreWork _pbstore = null;
		public PbStoreWork PbStore {
			get {
				return _pbstore ?? (_pbstore = new PbStoreWork(this, "PbStore"));
			}
		}
	}
}
