/*
 * Drives the home screen. init picks either a first-run tutorial path or a normal path, and
 * getHomeData then fetches home and mail data, fills in the team name, money and emblem, and runs
 * the announcement, information, review and present popups one after another before setting
 * badges, banners and the tournament panel. In the normal category, get3dTargetIds picks up to
 * five showcase cards, and each gets its own "SubN" render layer. change3dModel then cycles
 * through them forever, swapping card art, effect and motion while toggling camera culling bits.
 * The captain's model is built in create3dModelDatas and the others in PostLoad3dModels, which
 * waits until each slot exists. Static properties carry state between home instances, and a shared
 * tap counter guards the button and banner handlers against double taps.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.WorkData;
using Ws.Net.Mode;
using Ws.Net.Mode.Home;
using Ws.Net.User;
using Ws.TextureLoader;
using model3d;
using anim3d;
using AssetBundles;

/// <summary>
/// Most public GameObject and Text fields are used without null checks in Awake, init and the
/// display methods, so each must be assigned in the scene.
/// </summary>
public class MainHomeBaseObj : MonoBehaviour {

	/// <summary>
	/// Relative page for the news list, opened both by OnClickNews and by popupInfo when the list
	/// is due.
	/// </summary>
	private const string _webViewInfoUrl = "news/index.php";
	/// <summary>
	/// popupInfo fills {0} with the current detail schedule id before opening the page.
	/// </summary>
	private const string _webViewInfoDetailUrl = "news/detail.php?bk=1&idx={0}";

	/// <summary>
	/// Set when the home screen opens right after a card was drawn. init then opens the present box
	/// instead of loading home data, and showPresent reloads home data and clears this flag.
	/// </summary>
	public static bool bDoCardLottery { get; set; }
	public int FirstFlowTapCnt { get; set; }
	public WSCCommon CardEffectAnime { get; set; }
	/// <summary>
	/// Written by change3dModel each time a slot becomes the visible one, together with that
	/// model's y euler angle in NowShow3dModelAngle.
	/// </summary>
	public static int NowShow3dModelIndex { get; set; }
	public static float NowShow3dModelAngle { get; set; }
	/// <summary>
	/// Assigned the same list instance as _lst3dModeles when change3dModel starts, so readers see
	/// slots as they are filled and models as they load.
	/// </summary>
	public static List<MyPage3dModel> List3dModelesMyPage { get; set; }
	/// <summary>
	/// When true at the end of getHomeData, the main menu opens. announce, popupInfo and doConfirm
	/// clear it whenever they display something, so the menu only opens by default on a pass with
	/// no popup.
	/// </summary>
	public static bool IsShowMenuDefault { get; set; }

	/// <summary>
	/// Static, so it outlives this component. announce treats a pass as a new startup whenever this
	/// differs from the current session id.
	/// </summary>
	private static string lastAnnounceSesId = null;

	/// <summary>
	/// Rebuilt in popupAlert from the notice mails still present that count as notified, then saved
	/// as the whole notified list. Saved ids for mails no longer listed are therefore not carried
	/// over.
	/// </summary>
	public List<ulong> _savedNotifiedUserMailIds = new List<ulong>();  // non private

	private GameObject _objPopupMainMenu;                // 各GameObjectを格納
	private GameObject _objPopupMailBox;
	private GameObject _objPopupNormal;
	private GameObject _objPopupTutorial;
	private MainHomePopupObj _objMainHomePopupObj;

	public GameObject _objCardViewParent;					// 3Dモデル表示エリア最大
	public GameObject _objCardView;							// 上下段カード表示エリア1
	public GameObject _objCardView2;						// 上下段カード表示エリア2
	public GameObject _objCardView3;						// 上下段カード表示エリア3
	public GameObject _objCardView4;						// 上下段カード表示エリア4
	public GameObject _objCardView5;						// 上下段カード表示エリア5
	public GameObject _objCardShadow;						// 上下段カード表示エリア1
	public GameObject _objCardShadow2;						// 上下段カード表示エリア2
	public GameObject _objCardShadow3;						// 上下段カード表示エリア3
	public GameObject _objCardShadow4;						// 上下段カード表示エリア4
	public GameObject _objCardShadow5;						// 上下段カード表示エリア5
	/// <summary>
	/// The End* views hold the card shown face-on and are faded out by their TweenManager. The
	/// Start* view at the next index brings in the following card.
	/// </summary>
	public GameObject _objEndCardView;						// 上下段カード表示エリア6
	public GameObject _objEndCardView2;						// 上下段カード表示エリア7
	public GameObject _objEndCardView3;						// 上下段カード表示エリア8
	public GameObject _objEndCardView4;						// 上下段カード表示エリア9
	public GameObject _objEndCardView5;						// 上下段カード表示エリア10
	public GameObject _objEndCardShadow;					// 上下段カード表示エリア1
	public GameObject _objEndCardShadow2;					// 上下段カード表示エリア2
	public GameObject _objEndCardShadow3;					// 上下段カード表示エリア3
	public GameObject _objEndCardShadow4;					// 上下段カード表示エリア4
	public GameObject _objEndCardShadow5;					// 上下段カード表示エリア5
	public GameObject _objCardEffectParent;					// カードエフェクト表示エリア
	public GameObject _objCardPosParent;
	public GameObject _objCardCaptain;
	public GameObject _objCardFw;
	public GameObject _objCardMf;
	public GameObject _objCardDf;
	public GameObject _objCardGk;
	public GameObject _objBannerTop;						// バナーエリア
	public GameObject _objBannerItem;
	public BannerPageScrollRect _srBanner;
	public GameObject _objBannerCarouselTop;				// バナーエリア
	public GameObject _objBannerCarouselItem;
	public GameObject _objBudgeMenu;						// メニューボタンバッジ
	public GameObject _objBudgePresent;						// プレゼントバッジ
	public GameObject _objBudgePresentBig;					// プレゼント大きいバッジ
	public GameObject _objBudgePresentAlert;				// プレゼント期限切れ間近バッジ
	public GameObject _objBudgeMission;						// ミッションバッジ
	public GameObject _objBudgeMissionBig;					// ミッション大きいバッジ
	public GameObject _objBudgeMissionEvent;				// ミッションイベントバッジ
	public GameObject _objBudgeMissionBeginner;				// ミッションバッジビギナーズ
	public GameObject _obj3dModelRotateArea;				// 3Dモデル回転エリア
	public GameObject _objClearPanel;						// クリア用背景
	public GameObject _obj3dModelParent;					// 3Dモデル表示エリア親
	public GameObject _obj3dModelTop;						// 3Dモデル表示エリア1
	public GameObject _obj3dModelTop2;						// 3Dモデル表示エリア2
	public GameObject _obj3dModelTop3;						// 3Dモデル表示エリア3
	public GameObject _obj3dModelTop4;						// 3Dモデル表示エリア4
	public GameObject _obj3dModelTop5;						// 3Dモデル表示エリア5
	private GameObject _obj3dModel;
	public GameObject _objTaikaiComingSoon;					
	public GameObject _objTaikaiNormal;						// 大会未実施エリア
	public GameObject _objTaikaiCountDown;					// 大会カウントダウンエリア
	public GameObject _objTaikaiFes;						// 大会フェス期間エリア
	public Text _txtTaikaiCountDown;						// 大会カウントダウン文字
	public Text _txtTaikaiStatus;							// 大会フェスタイトル
	public Text _txtTeamName;								// チーム名
	public Text _txtMoney;									// お金量
	public Image _imgTeamIcon;								// チームアイコン
	public GameObject _objMainButtonTop;					// MainButtonデフォルト表示下層
	public GameObject _objLeagueTaikaiTop;					// リーグ・大会デフォルト表示下層

	private PlayerModelAgent _playerModelAgent;             // スコープと生存期間を考慮
	/// <summary>
	/// Shared by every tap handler. A handler proceeds only when its increment makes the count
	/// exactly 1, a second tap resets it to 0 and returns, and resetTapButtons zeroes it 0.2
	/// seconds after an accepted tap.
	/// </summary>
	private int _tapButtons;								// 二重タップ対策
	private Coroutine _col3dModelChange;
	/// <summary>
	/// QualitySettings are global, so the values replaced in Start must be written back in
	/// OnDestroy or later scenes keep the home shadows.
	/// </summary>
	private ShadowQuality _prevShadow;                      // 設定の変更で戻す
	private ShadowResolution _prevShadowResolution;
	/// <summary>
	/// Cleared before each card effect. OnChangeCardAnime or the 10 second timeout in
	/// waitCardChange sets it, which releases change3dModel's wait.
	/// </summary>
	private bool _bChangeCardAnime;							// カード演出監視用Flg
	private Coroutine _colChangeCardAnime;
	/// <summary>
	/// Only the current slot's layer bit stays on this camera's culling mask while change3dModel
	/// runs.
	/// </summary>
	private Camera _subCamera;								// メインカメラの前に被さるカメラ Set from parent
	private CSDEF.HOME.PROC_CAT _homeCat;
	private TransitionLeader _leader;
	/// <summary>
	/// Counts above this show as "99+" on the present and mission badges.
	/// </summary>
	private const int CNT_MAX_BORDER = 99;					// "99+"機能の最小値記録

	/// <summary>
	/// Slots in target order, with the captain at index 0. create3dModelDatas adds them one per
	/// pass while change3dModel and PostLoad3dModel may already be reading.
	/// </summary>
	private List<MyPage3dModel> _lst3dModeles = new List<MyPage3dModel>();
	/// <summary>
	/// Motion assets by file name, so each motion is loaded from the bundle at most once per
	/// instance.
	/// </summary>
	private Dictionary<string, Anim3DTimeLine> _dic3dAnimeData = new Dictionary<string, Anim3DTimeLine>();

	private float _prevShadowDistance = 150.0f;
	private bool _bRunFirstFlow;
	/// <summary>
	/// Set on entry to change3dModel and never cleared, because its loop never exits; later calls
	/// return at once.
	/// </summary>
	private bool _bRunChange3dModel;
	private const int targetParents = 5;
	/// <summary>
	/// Shared by all slots, so changeMotionFileName never picks the same motion twice in a row,
	/// even across different models.
	/// </summary>
	private string _prevMotionName = string.Empty;

	/// <summary>
	/// Flags are root motion, FW, MF, DF, GK in that order. One motion can serve several roles: the
	/// first entry is a root-motion clip usable by both FW and GK.
	/// </summary>
	public List<ModelMotionFile> ListModelMotionFile = new List<ModelMotionFile>() {
		new ModelMotionFile("tm_kickoff_loop_waist", true, true, false, false, true),
		new ModelMotionFile("tm_run_4_4", false, true, true, false, false),
		new ModelMotionFile("tm_pk_idle", false, true, false, false, false),
		new ModelMotionFile("tm_dm_pfm_running_3_3_jumpUppercut", false, true, false, false, true),
		new ModelMotionFile("tm_run_3_3", false, true, false, true, false),
		new ModelMotionFile("tm_kickoff_loop_extend", true, false, true, false, false),
		new ModelMotionFile("tm_fk_idle", false, false, true, false, false),
		new ModelMotionFile("tm_dml_change_greatEffort_out", false, false, true, false, false),
		new ModelMotionFile("tm_dml_pfm_run_3_3_run_jumpgutsR_guts", false, false, true, false, false),
		new ModelMotionFile("tm_kickoff_loop_hop", true, false, false, true, false),
		new ModelMotionFile("tm_dml_ent_kickoff02_stretch01", true, false, false, true, false),
		new ModelMotionFile("tm_walk_1_1", false, false, false, true, false),
		new ModelMotionFile("tm_sliding_3_0_045_parallel", false, false, false, true, false),
		new ModelMotionFile("tm_gkmovemid_guard_0_0", false, false, false, false, true),
		new ModelMotionFile("tm_gkgoalkick_idle_0_0", false, false, false, false, true),
		new ModelMotionFile("tm_kickoff_loop_stretch", true, false, false, false, true),
	};

	/// <summary>
	/// One showcase slot: the 3D parent and the model clone under it, the incoming and outgoing
	/// card views with their shadows, the render layer name, the user card shown and whether it is
	/// the captain.
	/// </summary>
	public class MyPage3dModel {

		public MyPage3dModel() {
		}
		public GameObject ParentObject { get; set; }
		public GameObject ModelObject { get; set; }
		public GameObject StartAnimeObject { get; set; }
		public GameObject StartShadowObject { get; set; }
		public GameObject EndAnimeObject { get; set; }
		public GameObject EndShadowObject { get; set; }
		public string ShowLayerName { get; set; }
		public ulong UserCardId { get; set; }
		public bool IsCaptain { get; set; }

	}

	/// <summary>
	/// Read-only description of one motion asset and the roles it may be picked for.
	/// </summary>
	public class ModelMotionFile {

		public ModelMotionFile(string fileName, bool isRootMotion, bool isFw, bool isMf, bool isDf, bool isGk) {
			FileName = fileName;
			IsRootMotion = isRootMotion;
			IsFw = isFw;
			IsMf = isMf;
			IsDf = isDf;
			IsGk = isGk;
		}

		public string FileName { 
			get; 
			private set;
		}

		public bool IsRootMotion { 
			get; 
			private set;
		}

		public bool IsFw { 
			get; 
			private set;
		}

		public bool IsMf { 
			get; 
			private set;
		}

		public bool IsDf { 
			get; 
			private set;
		}

		public bool IsGk { 
			get; 
			private set;
		}
	}

	/// <summary>
	/// Button rows stay hidden until init reveals them. The tournament panels and the event and
	/// beginner mission badges stay hidden until checkTaikai and checkBudge choose which to show.
	/// </summary>
	private void Awake() {

		// 認証中はボタンはまだ受け付けないのでここでのままにしておく
		_objMainButtonTop.SetActive(false);
		_objLeagueTaikaiTop.SetActive(false);

		// 不要ボタン削除
		_objTaikaiComingSoon.SetActive(false);
		_objTaikaiNormal.SetActive(false);
		_objTaikaiCountDown.SetActive(false);
		_objTaikaiFes.SetActive(false);
		_objBudgeMissionEvent.SetActive(false);
		_objBudgeMissionBeginner.SetActive(false);
	}

	private void Start() {

		// Cleared again in OnDestroy, so it is true only while a home instance exists.
		HeaderRoot.IsHome = true;

		// 3D用の設定（設定保存して戻す
		_prevShadow = QualitySettings.shadows;
		_prevShadowDistance = QualitySettings.shadowDistance;
		_prevShadowResolution = QualitySettings.shadowResolution;
		// The home models render with hard, low-resolution shadows over a 500 unit distance. Any
		// other QualitySettings change made while home is open is overwritten when OnDestroy
		// restores the saved values.
		QualitySettings.shadows = ShadowQuality.HardOnly;
		QualitySettings.shadowDistance = 500.0f;
		QualitySettings.shadowResolution = ShadowResolution.Low;
	}

	private void Update() {
	}

	/// <summary>
	/// リソース開放に近いもに関してはここにまとめる
	/// </summary>
	private void OnDestroy() {

		HeaderRoot.IsHome = false;

		// 設定保存して戻す
		QualitySettings.shadows = _prevShadow;
		QualitySettings.shadowDistance = _prevShadowDistance;
		QualitySettings.shadowResolution = _prevShadowResolution;

		if (_col3dModelChange != null) {
			StopCoroutine(_col3dModelChange);
		}

		if (postLoadCoroutine != null) {
			StopCoroutine(postLoadCoroutine);
		}

		// create3dModelDatas removed each slot's layer bit from the main camera. Setting those
		// bits again here gives the main camera its view of those layers back.
		if (_lst3dModeles.Count > 0) {
			foreach (var target in _lst3dModeles) {
				var nLayer = LayerMask.NameToLayer(target.ShowLayerName);
				Camera.main.cullingMask |= 1 << nLayer;
			}
		}

		// This property is static, so without this line it would carry into the next home
		// instance.
		IsShowMenuDefault = false;
	}

	/// <summary>
	/// 初期表示設定
	/// 外周からの振り分け
	/// </summary>
	public IEnumerator init(MainHomePopupObj mainHomePopup, GameObject obj3dModel, Camera subCamera, CSDEF.HOME.PROC_CAT homeCat, TransitionLeader leader) {
		
		// The popup objects cached here are used later without null checks, so init must run
		// before getHomeData, firstFlow or showPresent.
		_objMainHomePopupObj = mainHomePopup;
		_objPopupMainMenu = mainHomePopup._objPopupMainMenu;
		_objPopupMailBox = mainHomePopup._objPopupMailBox;
		_objPopupNormal = mainHomePopup._objPopupNormal;
		_objPopupTutorial = mainHomePopup._objPopupTutorial;

		_obj3dModel = obj3dModel;
		_subCamera = subCamera;
		_homeCat = homeCat;
		_leader = leader;

		// Covers the screen while loading. getHomeData hides it when a load finishes, and the card
		// lottery path hides it before opening the present box.
		_objPopupNormal.SetActive(true);

		// HOMEはカテゴリによって分ける
		switch (_homeCat) {
			// NORMAL shows the card and 3D showcase. FEST hides it, and getHomeData then skips
			// model creation and cycling.
			case CSDEF.HOME.PROC_CAT.NORMAL:
				_objCardViewParent.SetActive(true);
				_obj3dModelParent.SetActive(true);
				_obj3dModelRotateArea.SetActive(true);
				_objCardPosParent.SetActive(true);
				_objCardEffectParent.SetActive(true);
				break;
			case CSDEF.HOME.PROC_CAT.FEST:
				_objCardViewParent.SetActive(false);
				_obj3dModelParent.SetActive(false);
				_obj3dModelRotateArea.SetActive(false);
				_objCardPosParent.SetActive(false);
				_objCardEffectParent.SetActive(false);
				break;
		}

		// When explain flag 1 has not been saved, the header PB display is turned off and
		// getHomeData runs in first-flow mode: no network requests, no popups, and the tutorial at
		// the end.
		if (!LocalSaveData.LoadFirstExplainFlag(1u)) {
			HeaderRoot.IsShowPb = false;
			yield return StartCoroutine(getHomeData(bFirstFlow: true));
		} else {
			HeaderRoot.IsShowPb = true;


			// ログインボーナスチェック（おまけ）
			if (TitleCommon.LoginTime.Date == WTTime.GetNowJST().Date) {
				if (LocalSaveData.LoadLoginBonusFlag() == true) {
					if (_leader.IsLoading == true) {
						_leader.IsLoading = false;
					}

					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "LoginBonusAgent", null, false);
					yield break;
				}
			}


			// ボタン表示
			_objMainButtonTop.SetActive(true);
			_objLeagueTaikaiTop.SetActive(true);

			// BattleResultからカード獲得通知表示
			if (bDoCardLottery == true) {
				_objPopupNormal.SetActive(false);
				StartCoroutine(showPresent());
			} else {
				yield return StartCoroutine(getHomeData(bFirstFlow: false));
			}
		}
		yield break;
	}

	public IEnumerator firstFlow() {

		// Guards against a second start. The flag is never cleared, so the tutorial runs at most
		// once per instance.
		if (_bRunFirstFlow) {
			yield break;
		}

		_bRunFirstFlow = true;

		// decoration
		yield return new WaitForSeconds(1.0f);

		// ミッション案内非表示
		_objMainHomePopupObj._objMissionMessage.SetActive(false);
		_objMainHomePopupObj._objMissionButton.SetActive(false);
		_objMainHomePopupObj._objMissionArrow.SetActive(false);

		// 本処理
		_objPopupTutorial.SetActive(true);

		// 最初のタップによって分岐
		_objMainHomePopupObj._objFirstFlowTap.SetActive(false);

		// decoration
		yield return new WaitForSeconds(0.5f);
		// The mission button, arrow and message appear one after another, 0.5 seconds apart.
		_objMainHomePopupObj._objMissionButton.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		_objMainHomePopupObj._objMissionArrow.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		_objMainHomePopupObj._objMissionMessage.SetActive(true);

		// タップ待ち
		yield return new WaitWhile(() => {
			var bCheck = true;
			return _objPopupTutorial.activeInHierarchy == bCheck;
		});

		OnClickMission();
	}

	private IEnumerator create3dModel(MyPage3dModel targetModel, int targetIndex, string animeName = null) {

		// モデルのレイヤー変更
		_obj3dModel.layer = LayerMask.NameToLayer(targetModel.ShowLayerName);
		PlayerModelComponent work = _obj3dModel.GetComponent<PlayerModelComponent>();
		// アニメの再生
		Anim3DTimeLineComponent anime = _obj3dModel.GetComponent<Anim3DTimeLineComponent>();

		List<ulong> deckCards = Work.User.Decks[Work.User.CurrentDeckId].GetPosUserCardIds().ToList();
		// CpPosIndex is 1-based. A value of 0, or an empty captain position, returns without a
		// model, which leaves the slot's ModelObject null.
		if (Work.User.Decks[Work.User.CurrentDeckId].CpPosIndex == 0) {
			yield break;
		}
		if (deckCards[(int)(Work.User.Decks[Work.User.CurrentDeckId].CpPosIndex - 1)] == 0) {
			yield break;
		}
		// The card's position in the deck. Position 0 is treated as the goalkeeper for uniform
		// colours and the bGk flag below.
		int nPosNumber = deckCards.IndexOf(targetModel.UserCardId);
		var formationData = MasterData.Formation[Work.User.Decks[Work.User.CurrentDeckId].FormationId].GetPosRoles();
		CSDEF.CARD.ROLE targetPosition = formationData[nPosNumber];
		CSDEF.CARD.ROLE4 role4 = CardUtil.TransRoleToRole4(targetPosition);
		var posRole4 = role4;
		yield return StartCoroutine(changeMotionFileName(posRole4, anime));
		// Left-footed cards play the chosen motion mirrored.
		if (MasterData.Card[Work.User.Cards[targetModel.UserCardId].CardId].StrongerLegId == CSDEF.CARD.FOOT.LEFT) {
			anime.Mirror = true;
		}

		// One agent serves every slot, and Dispose clears the previous model before SetModel loads
		// the next. Calls never overlap: the captain is built inside create3dModelDatas before
		// slot 1 exists, and PostLoad3dModels builds the rest one at a time.
		if (_playerModelAgent == null) {
			_playerModelAgent = new PlayerModelAgent();
		}
		_playerModelAgent.Dispose();

		uint mainColorId = Work.User.Team.HomeUniform.MainColorId;
		uint subColorId = Work.User.Team.HomeUniform.SubColorId;
		if(nPosNumber == 0) {
			// For the goalkeeper position, the callback replaces the home main and sub colour ids
			// with the custom goalkeeper pair.
			UniformColorChecker.GetColorIdCustomGK(Work.User.Team.HomeUniform.UniformId,
				Work.User.Team.HomeUniform.MainColorId, delegate(uint main, uint sub) {
			mainColorId = main;
			subColorId = sub;
			});
		}
		yield return StartCoroutine(_playerModelAgent.SetModel(Work.User.Cards[targetModel.UserCardId].CardId,
													Work.User.Team.HomeUniform.UniformId,
													Work.User.Team.HomeUniform.SocksUniformId,
													mainColorId: mainColorId,
													subColorId: subColorId,
													bGk: nPosNumber == 0 ? true : false,
													bCaptain: targetModel.IsCaptain));
		work.Config = _playerModelAgent.GetModel();

		// 既存モデル削除
		foreach (Transform child in targetModel.ParentObject.transform) {
			GameObject.Destroy(child.gameObject);
		}
		GameObject obj3dModelItem = UnityEngine.GameObject.Instantiate(_obj3dModel, targetModel.ParentObject.transform, false);
		// Stored by index into _lst3dModeles, which holds the same object as targetModel.
		// WaitModelLoaded polls this field.
		_lst3dModeles[targetIndex].ModelObject = obj3dModelItem;
		// Not awaited. The clone is scaled once its PlayerModelComponent reports finished.
		StartCoroutine(scale3dModel(obj3dModelItem));
	}

	private IEnumerator changeMotionFileName(CSDEF.CARD.ROLE4 targetPosCatId, Anim3DTimeLineComponent anime) {

		List<ModelMotionFile> animeFileList = null;
		ModelMotionFile animeName = null;

		switch (targetPosCatId) {
			case CSDEF.CARD.ROLE4.FW:
				// Each branch keeps the motions flagged for that role, except the previous pick.
				// For example, FW has four flagged motions, so if the last pick was "tm_run_4_4",
				// three candidates remain.
				animeFileList = (from ModelMotionFile a in ListModelMotionFile where a.IsFw && a.FileName != _prevMotionName select a).ToList();
				break;
			case CSDEF.CARD.ROLE4.MF:
				animeFileList = (from ModelMotionFile a in ListModelMotionFile where a.IsMf && a.FileName != _prevMotionName select a).ToList();
				break;
			case CSDEF.CARD.ROLE4.DF:
				animeFileList = (from ModelMotionFile a in ListModelMotionFile where a.IsDf && a.FileName != _prevMotionName select a).ToList();
				break;
			case CSDEF.CARD.ROLE4.GK:
				animeFileList = (from ModelMotionFile a in ListModelMotionFile where a.IsGk && a.FileName != _prevMotionName select a).ToList();
				break;
		}

		// Random.Range with int bounds excludes the upper bound, so every candidate from 0 to
		// Count-1 is equally likely.
		animeName = animeFileList.ElementAt(UnityEngine.Random.Range(0, animeFileList.Count));

		if ( !WSCCommon.IsNullOrWhiteSpace(animeName.FileName) ) {
			// On a cache miss the asset is loaded from the home bundle and the bundle is unloaded
			// straight away. Later requests for the same motion use the cache.
			if (!_dic3dAnimeData.ContainsKey(animeName.FileName)) {
				var asyncAnime = AsBundleManager.LoadAssetAsync(MainHomeController.MAIN_HOME_MAIN_BUNDLE, animeName.FileName, typeof(Anim3DTimeLine));
				if (asyncAnime != null) {
					yield return StartCoroutine(asyncAnime);
					var animeFile = asyncAnime.GetAsset<Anim3DTimeLine>();
					if (animeFile != null) {
						_dic3dAnimeData[animeName.FileName] = animeFile;
					}
					AsBundleManager.UnloadAssetBundle(MainHomeController.MAIN_HOME_MAIN_BUNDLE);
				}
			}
			anime.Anim = _dic3dAnimeData[animeName.FileName];
			anime.RootMotion = animeName.IsRootMotion;
			anime.SetDirty();
			// Recorded after applying, so the next call for any slot excludes this motion.
			_prevMotionName = animeName.FileName;
		}
	}

	private void changeCardTitle(CSDEF.CARD.ROLE4 targetPosCatId, bool bCaptain) {

		// All five labels are cleared first, then either the captain label or one role label is
		// shown, never both.
		_objCardCaptain.SetActive(false);
		_objCardFw.SetActive(false);
		_objCardMf.SetActive(false);
		_objCardDf.SetActive(false);
		_objCardGk.SetActive(false);

		if (!bCaptain) {
			switch (targetPosCatId) {
				case CSDEF.CARD.ROLE4.FW:
					_objCardFw.SetActive(true);
					break;
				case CSDEF.CARD.ROLE4.MF:
					_objCardMf.SetActive(true);
					break;
				case CSDEF.CARD.ROLE4.DF:
					_objCardDf.SetActive(true);
					break;
				case CSDEF.CARD.ROLE4.GK:
					_objCardGk.SetActive(true);
					break;
			}
		} else {
			_objCardCaptain.SetActive(true);
		}
	}

	/// <summary>
	/// Returns the captain's user card id followed by one card per ROLE4 role, chosen by highest
	/// summed parameters. Returns an empty list when the current deck has no captain.
	/// </summary>
	public static List<ulong> get3dTargetIds() {

		// 戻り値のIDリスト
		List<ulong> ids = new List<ulong>();

		List<ulong> deckCards = Work.User.Decks[Work.User.CurrentDeckId].GetPosUserCardIds().ToList();
		if (Work.User.Decks[Work.User.CurrentDeckId].CpPosIndex == 0) {
			return ids;
		}
		if (deckCards[(int)(Work.User.Decks[Work.User.CurrentDeckId].CpPosIndex - 1)] == 0) {
			return ids;
		}
		// キャプテンカード
		uint CpPosIndex = Work.User.Decks[Work.User.CurrentDeckId].CpPosIndex - 1;
		// CpPosIndex is 1-based, so a value of 3 selects deckCards[2].
		ulong captanCardId = deckCards[(int)CpPosIndex];
		ids.Add(captanCardId);

		// One entry per ROLE4 value, stored at that value minus one. A score of 0 marks a role
		// with no candidate yet.
		var filterCards = new ulong[4] { 0, 0, 0, 0 };		// [1]FW,[2]MF,[3]DF,[4]GK
		var filterCardScores = new uint[4] { 0, 0, 0, 0 };	// 比較値、総合5系統合計値
		var filterCardCnt = new uint[4] { 0, 0, 0, 0 };		// [1]FW,[2]MF,[3]DF,[4]GK、除外した時の人数カウント


		// フォーメーション保存
		var formationData = MasterData.Formation[Work.User.Decks[Work.User.CurrentDeckId].FormationId].GetPosRoles();

		// 各選手のスコアリング・分岐
		foreach (var cardId in deckCards) {
			// First pass: every non-captain card in the first 11 positions is scored by summing
			// its parameter values for its formation role.
			if (captanCardId != cardId) {
				int nPosNumber = deckCards.IndexOf(cardId);
				CSDEF.CARD.ROLE posRole = CSDEF.CARD.ROLE.NONE;
				// Positions 11 and beyond are outside the formation and are never scored.
				if (nPosNumber < 11) {
					posRole = formationData[nPosNumber];
					var posRole4 = CardUtil.TransRoleToRole4(posRole);

					// 5系統取得
					var paramDic = CardUtil.GetParamsDic(cardId, true, posRole);
					uint nSum = 0;
					foreach (var paramValue in paramDic) {
						nSum += paramValue.Value;
					}

					// A strict comparison, so on a tie the earlier card in deck order keeps the
					// slot, and a card summing to 0 never takes one.
					if (nSum > filterCardScores[(int)posRole4 -1]) {
						filterCardScores[(int)posRole4 - 1] = nSum;
						filterCards[(int)posRole4 - 1] = cardId;
					}
				}
			}
		}

		// An empty role can occur when the captain was the only card of that role or no card of
		// that role scored above 0.
		var bFiltered = Array.IndexOf(filterCardScores, 0u) >= 0 ? true : false;
		if (bFiltered) {
			// 空きポジションがあるとき、残りの選手が最も多いポジションから補う

			foreach (var cardId in deckCards) {
				// Counts, per role, the cards not yet chosen. These counts decide which role lends
				// a card to the empty slots.
				if (captanCardId != cardId && Array.IndexOf(filterCards, cardId) < 0) {
					int nPosNumber = deckCards.IndexOf(cardId);
					CSDEF.CARD.ROLE posRole = CSDEF.CARD.ROLE.NONE;
					if (nPosNumber < 11) {
						posRole = formationData[nPosNumber];
						var posRole4 = CardUtil.TransRoleToRole4(posRole);
						filterCardCnt[(int)posRole4 - 1]++;
					}
				}
			}

			var iPosFound = CSDEF.CARD.ROLE4.NONE;
			// On a tie, the lowest index wins. Counts of {0,3,3,0} give index 1, which is ROLE4
			// value 2.
			var nMaxCnt = filterCardCnt.Max();
			for (int i = 0; i < filterCardCnt.Length; ++i) {
				if (nMaxCnt == filterCardCnt[i]) {
					iPosFound = (CSDEF.CARD.ROLE4)(i + 1);
					break;
				}
			}

			uint tempCardScore = 0;	
			ulong tempCardId = 0;

			// FW / MF / DF / GK
			// 変更ポジションを決めたら、そのポジションの選手を抜く
			for (int FilterIndex = 0; FilterIndex < filterCardScores.Length; ++FilterIndex) {
				if (filterCardScores[FilterIndex] == 0) {

					tempCardScore = 0;

					foreach (var cardId in deckCards) {
						if (captanCardId != cardId && Array.IndexOf(filterCards, cardId) < 0) {
							int nPosNumber = deckCards.IndexOf(cardId);
							if (nPosNumber >= 11) {
								continue;
							}
							CSDEF.CARD.ROLE posRole = formationData[nPosNumber];
							var posRole4 = CardUtil.TransRoleToRole4(posRole);
							if (posRole4 == iPosFound) {
								var paramDic = CardUtil.GetParamsDic(cardId, true, posRole);
								uint nSum = 0;
								foreach (var paramValue in paramDic) {
									nSum += paramValue.Value;
								}

								if (nSum > tempCardScore) {
									tempCardScore = nSum;
									tempCardId = cardId;
									break;
								}
							}
						}
					}

					filterCardScores[FilterIndex] = tempCardScore;
					filterCards[FilterIndex] = tempCardId;
				}
			}
		}

		// Filled from the last index down, so the ids after the captain come in descending ROLE4
		// order.
		for(int i = filterCards.Length - 1; i >= 0 ; --i) {
			ids.Add(filterCards[i]);
		}
		return ids;
	}

	private IEnumerator scale3dModel(GameObject obj3dModelItem) {
			// Waits briefly, then until the model reports finished, and only then scales the clone
			// by 230 and turns it 180 degrees about y.
			yield return new WaitForSeconds(0.1f);
			PlayerModelComponent work = obj3dModelItem.GetComponent<PlayerModelComponent>();

			yield return new WaitWhile(() => { return !work.IsFinished; });
			RectTransform rect3dModel = obj3dModelItem.GetComponent<RectTransform>();
			rect3dModel.localScale = new Vector3(230, 230, 230);
			rect3dModel.Rotate(new Vector3(0, 180, 0));
	}

	private IEnumerator change3dModel() {

		// 二重立ち上がり防止
		if (_bRunChange3dModel) {
			yield break;
		}
		_bRunChange3dModel = true;

		// カメラの切替頻発のため、回避用の背景黒表示を用意する
		_objClearPanel.SetActive(true);

		// 切り替わり前に一周回るのを防ぐ
		yield return new WaitForSeconds(0.1f);

		// 3Dモデル一括リストの作成
		List3dModelesMyPage = _lst3dModeles;

		// フォーメーション保存
		var currentDeck = Work.User.Decks[Work.User.CurrentDeckId];
		var formationData = MasterData.Formation[currentDeck.FormationId].GetPosRoles();
		var currentDeckCards = currentDeck.GetPosUserCardIds();
	
		// Read once. Every LWF card effect in the loop is started with this height.
		var cardEffectHeight = (int)_objCardEffectParent.GetComponent<RectTransform>().rect.height;

		// cnt is the visible slot and next the one after it. Both wrap modulo the slot count.
		int cnt = 0;
		int next = cnt + 1;
		int layerCnt = 0;

		while (true) {


			// The first pass waits until the captain model is built and finished. Each later pass
			// waits for the slot it moved to.
			yield return StartCoroutine(WaitModelLoaded(cnt));
			yield return new WaitForSeconds(0.2f);

			// アニメオブジェクトの最背面表示
			_lst3dModeles[cnt].EndAnimeObject.transform.SetAsLastSibling();
			// 開始オブジェクトの最前面表示
			_lst3dModeles[next].StartAnimeObject.transform.SetAsLastSibling();


			var targetCard = Work.User.Cards[_lst3dModeles[cnt].UserCardId];
			var isCaptain = _lst3dModeles[cnt].IsCaptain;
			var posNumber = currentDeckCards.IndexOf(_lst3dModeles[cnt].UserCardId);
			var targetPosition = formationData[posNumber];
			var posRole4 = CardUtil.TransRoleToRole4(targetPosition);

			changeCardTitle(posRole4, isCaptain);

			layerCnt = 0;
			// 3Dモデルの表示切替え
			foreach (var target in _lst3dModeles) {
				var nLayer = LayerMask.NameToLayer(target.ShowLayerName);
				if (layerCnt != cnt) {
					_subCamera.cullingMask &= ~(1 << nLayer);
					if (target.ModelObject != null) {
						if (target.ModelObject.GetComponent<PlayerModelComponent>().IsFinished) {
							target.ParentObject.SetActive(false);
						}
					}
					// シャドウ非表示
					target.EndShadowObject.SetActive(false);
				} else {
					// The visible slot's layer goes onto the clear panel and the sub camera, and
					// its index and y angle are published to the static properties.
					_objClearPanel.layer = nLayer;
					target.ParentObject.SetActive(true);
					_subCamera.cullingMask |= 1 << nLayer;
					NowShow3dModelIndex = cnt;
					NowShow3dModelAngle = target.ModelObject.GetComponent<RectTransform>().eulerAngles.y;
				}
				if (layerCnt == next) {
					// Only the following slot's incoming card view is made visible.
					target.StartAnimeObject.GetComponent<CanvasGroup>().alpha = 1.0f;
				}
				layerCnt++;
			}

			// After 0.4 seconds the current card flips: its shadow swaps from back to front, the
			// End view is shown, and any previous LWF effect and its children are removed before
			// the new effect starts.
			yield return new WaitForSeconds(0.4f);
			// カード表示切替
			_lst3dModeles[cnt].StartShadowObject.SetActive(false);					// 裏のシャドウ消す
			_lst3dModeles[cnt].EndShadowObject.SetActive(true);						// 表のシャドウ出す
			_lst3dModeles[cnt].EndAnimeObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			if (_objCardEffectParent.GetComponent<LWFObject>() != null) {
				Destroy(_objCardEffectParent.GetComponent<LWFObject>());
			}
			foreach (Transform child in _objCardEffectParent.transform) {
				GameObject.Destroy(child.gameObject);
			}
			// エフェクト開始
			CardEffectAnime.startAnimeLwf(MainHomeController.MY_CARD_EFFECT_LWF, _objCardEffectParent, cardEffectHeight);

			// Blocks until OnChangeCardAnime is called or 10 seconds pass.
			_bChangeCardAnime = false;
			_colChangeCardAnime = StartCoroutine(waitCardChange());
			yield return new WaitWhile(() => !_bChangeCardAnime);

			// 次のモデルまで待機
			yield return StartCoroutine(WaitModelLoaded(next));
			// 次のカードシャドウステイ
			_lst3dModeles[next].StartShadowObject.SetActive(true);					// 次のシャドウ出し

			// The outgoing and incoming tweens start only after the next model is ready, so the
			// swap never shows a slot without a model.
			var cardView1 = _lst3dModeles[cnt].EndAnimeObject.GetComponent<TweenManager>();		// 前のカード消し
			cardView1.Run(true);
			var cardView2 = _lst3dModeles[next].StartAnimeObject.GetComponent<TweenManager>();		// 次のカード出し
			cardView2.Run(true);


			// カウントアップ
			cnt++;
			next++;
			cnt %= _lst3dModeles.Count;
			next %= _lst3dModeles.Count;
			// The newly current model is already loaded, because it was awaited as next above. It
			// gets a fresh motion for its role before the next pass shows it.
			var anime = _lst3dModeles[cnt].ModelObject.GetComponent<Anim3DTimeLineComponent>();

			targetCard = Work.User.Cards[_lst3dModeles[cnt].UserCardId];
			isCaptain = _lst3dModeles[cnt].IsCaptain;
			posNumber = currentDeckCards.IndexOf(_lst3dModeles[cnt].UserCardId);
			targetPosition = formationData[posNumber];
			posRole4 = CardUtil.TransRoleToRole4(targetPosition);

			yield return StartCoroutine(changeMotionFileName(posRole4, anime));
		}
	}

	private IEnumerator WaitModelLoaded(int index) {
		// First waits for create3dModel to store the clone, then for its PlayerModelComponent to
		// finish.
		yield return new WaitWhile(() => { return _lst3dModeles[index].ModelObject == null; });
		var work = _lst3dModeles[index].ModelObject.GetComponent<PlayerModelComponent>();
		yield return new WaitWhile(() => { return !work.IsFinished; });
	}

	// カード演出が終了するまで、カード演出を終了させないためのフラグ用
	private IEnumerator waitCardChange() {

		// Times out the wait in change3dModel, so a card effect that never reports completion
		// holds the cycle for at most 10 seconds.
		_bChangeCardAnime = false;

		// timeout境界値
		yield return new WaitForSeconds(10.0f);

		_bChangeCardAnime = true;
	}

	public void OnChangeCardAnime() {
		// Ignored once the wait is already released. Otherwise it stops the pending timeout and
		// releases change3dModel at once.
		if (!_bChangeCardAnime) {
			if (_colChangeCardAnime != null) {
				StopCoroutine(_colChangeCardAnime);
				_colChangeCardAnime = null;
			}
			_bChangeCardAnime = true;
		}
	}

	private IEnumerator create3dModelDatas() {

		// Slot i below reads targetCards[i] for i from 0 to 4, so five ids are required.
		var targetCards = get3dTargetIds();

		// 各対象位置選別
		GameObject[] targetParent = new GameObject[] { _obj3dModelTop, _obj3dModelTop2, _obj3dModelTop3, _obj3dModelTop4, _obj3dModelTop5 };
		GameObject[] targetStartAnime = new GameObject[] { _objCardView, _objCardView2, _objCardView3, _objCardView4, _objCardView5 };
		GameObject[] targetStartShadow = new GameObject[] { _objCardShadow, _objCardShadow2, _objCardShadow3, _objCardShadow4, _objCardShadow5 };
		GameObject[] targetEndAnime = new GameObject[] { _objEndCardView, _objEndCardView2, _objEndCardView3, _objEndCardView4, _objEndCardView5 };
		GameObject[] targetEndShadow = new GameObject[] { _objEndCardShadow, _objEndCardShadow2, _objEndCardShadow3, _objEndCardShadow4, _objEndCardShadow5 };

		// 各対象位置で回す
		for (int index = 0; index < targetParent.Length; ++index) {
			var targetModel = new MyPage3dModel();
			targetModel.ParentObject = targetParent[index];
			targetModel.StartAnimeObject = targetStartAnime[index];
			targetModel.StartShadowObject = targetStartShadow[index];
			targetModel.EndAnimeObject = targetEndAnime[index];
			targetModel.EndShadowObject = targetEndShadow[index];
			// Slot i renders on the layer named "Sub" + (i + 1), from Sub1 to Sub5.
			targetModel.ShowLayerName = "Sub" + (index + 1).ToString();
			targetModel.UserCardId = targetCards[index];
			targetModel.ModelObject = null;
			if (index == 0) {
				targetModel.IsCaptain = true;
			} else {
				targetModel.IsCaptain = false;
			}

			// 3Dモデルリスト追加
			_lst3dModeles.Add(targetModel);

			var targetCard = Work.User.Cards[targetModel.UserCardId];

			// 次のカード表示生成
			var targetEndAnimeCanvasGroup = targetModel.EndAnimeObject.GetComponent<CanvasGroup>();
			// Each card view stays transparent until its image is set. The captain's front view
			// and shadow are then shown straight away.
			targetEndAnimeCanvasGroup.alpha = 0f;
			yield return StartCoroutine(getPlayerImage(targetModel.EndAnimeObject, targetCard.CardId, targetCard.IsKira, CSDEF.CARD.SIZE.LARGE));
			if (targetModel.IsCaptain) {
				targetEndAnimeCanvasGroup.alpha = 1.0f;
				targetModel.EndShadowObject.SetActive(true);
			}

			// レイヤーマスク
			var nLayer = LayerMask.NameToLayer(targetModel.ShowLayerName);
			// The slot's layer is removed from both cameras here. Only change3dModel puts a layer
			// bit back on the sub camera, for the visible slot.
			Camera.main.cullingMask &= ~(1 << nLayer);
			_subCamera.cullingMask &= ~(1 << nLayer);

			// キャプテンのみここで出現させる
			_objCardPosParent.SetActive(true);
			_objCardCaptain.SetActive(true);
			_objCardFw.SetActive(false);
			_objCardMf.SetActive(false);
			_objCardDf.SetActive(false);
			_objCardGk.SetActive(false);

			// 3Dモデル生成
			if (index == 0) {
				yield return StartCoroutine(create3dModel(targetModel, index));
			}

			// 次のカード画像設定セット
			var targetStartAnimeCanvasGroup = targetModel.StartAnimeObject.GetComponent<CanvasGroup>();
			targetStartAnimeCanvasGroup.alpha = 0f;

			yield return StartCoroutine(getPlayerImage(targetModel.StartAnimeObject, targetCard.CardId, targetCard.IsKira, CSDEF.CARD.SIZE.LARGE));
		}
	}


	/// <summary>
	/// 通信処理確定フロー
	/// </summary>
	/// <returns></returns>
	private Coroutine postLoadCoroutine;
	/// <summary>
	/// Set on entry and cleared only at the normal end, so a call made while a load is running
	/// returns without doing anything.
	/// </summary>
	private bool bLoadHome;
	public IEnumerator getHomeData(bool bFirstFlow = false) {

		if (bLoadHome) {
			yield break;
		}
		bLoadHome = true;

		_objPopupNormal.SetActive(true);

		// Network requests run only outside the first flow. Mails are received only when the
		// fetched user info says so.
		if (!bFirstFlow) {
			// ホームデータ取得
			yield return Ws.Net.WebApiManager.Request<GetHomeData>(null, blockScreen: true, showProgressDialog: true);

			if (Work.Result.User.GetMyInfo.IsReceiveMails == true) {
				// プレゼント受け取り
				yield return Ws.Net.WebApiManager.Request<ReceiveMails>(null, blockScreen: true, showProgressDialog: true);
			}
		}

		// チーム名
		_txtTeamName.text = Work.User.Team.TeamName;

		// おカネ
		_txtMoney.text = Work.User.Money.ToString();

		// エンブレム
		yield return StartCoroutine(getTeamEmblemImage());

		// 3Dモデル準備
		if (_homeCat == CSDEF.HOME.PROC_CAT.NORMAL) {
			// Not awaited. Slot and card setup runs alongside the popups below.
			StartCoroutine(create3dModelDatas());
		}

		if (!bFirstFlow) {

			// Keeps the loading indicator state so it can be turned back on after the present
			// alert if it was on before.
			bool loadingBefore = _leader.IsLoading;
			if (_leader.IsLoading == true) {
				_leader.IsLoading = false;
			}

			// アナウンス・インフォメーション
			yield return StartCoroutine(checkPopup());

			if (!_leader.IsLoading) {
				_leader.IsLoading = true;
			}
			if (_leader.IsLoading) {
				_leader.IsLoading = false;
			}

			// レビュー依頼
			SingletonMonoBehaviour<Ws.ReviewManager>.Instance.Show();

			// Resumes only after the review prompt reports it is no longer busy.
			yield return new WaitWhile(() =>
			{
				var flag = true;
				return SingletonMonoBehaviour<Ws.ReviewManager>.Instance.IsBusy() == flag;
			});

			if (!_leader.IsLoading) {
				_leader.IsLoading = true;
			}
			if (_leader.IsLoading) {
				_leader.IsLoading = false;
			}

			// プレゼント通知
			yield return StartCoroutine(popupAlert());
			if(!_leader.IsLoading) { 
				if(loadingBefore) {
			    	_leader.IsLoading = true;
				}
			}

			// 通知系
			checkBudge();

			// バナーリスト設定
			yield return StartCoroutine(setBannerList());

			// 大会関連
			checkTaikai();

			// 実績解除チェック
			Ws.AchievementManager.GetInstance().Report(Constants.Achievement.CATEGORY.ALL);
		}

		// チュートリアル処理
		if (bFirstFlow) {
			// The first flow ends by showing the tap hint and starting the tutorial, which is not
			// awaited.
			_objMainHomePopupObj._objFirstFlowTap.SetActive(true);
			StartCoroutine(firstFlow());
		}
		if (_homeCat == CSDEF.HOME.PROC_CAT.NORMAL) {
			_objCardPosParent.GetComponent<CanvasGroup>().alpha = 1.0f;

			// 　3Dモデル表示処理・カード周り表示のため、モデルロード済みでの位置取りが必要の為、モデルロード完了後へ変更
			_col3dModelChange = StartCoroutine(change3dModel());
		}

		if (IsShowMenuDefault) {
			OnClickMenu();
			IsShowMenuDefault = false;
		}

		_objPopupNormal.SetActive(false);

		bLoadHome = false;
		yield break;
	}

	public IEnumerator PostLoad3dModels() {

		// FEST has no showcase, so nothing is loaded.
		if (_homeCat != CSDEF.HOME.PROC_CAT.NORMAL) {
			yield break;
		}

		// Starts at 1, because slot 0, the captain, is built in create3dModelDatas. Slots 1 to 4
		// load one at a time, and the handle is kept so OnDestroy can stop the current one.
		var i = currentPostLoadIndex;
		while (i < 5) {
			postLoadCoroutine = StartCoroutine( PostLoad3dModel(i) );

			yield return postLoadCoroutine;

			i += 1;
		}
		postLoadCoroutine = null;

		yield return null;
	}

	private int currentPostLoadIndex = 1;

	private IEnumerator PostLoad3dModel(int index) {
		// Waits until create3dModelDatas has added the slot at this index.
		yield return new WaitWhile(() => { return _lst3dModeles.Count <= index; });

		var targetModel = _lst3dModeles[index];
		yield return StartCoroutine(create3dModel(targetModel, index));
	}

	/// <summary>
	/// チーム記章の取得と設置
	/// </summary>
	/// <returns></returns>
	public IEnumerator getTeamEmblemImage() {

		Sprite loadTexture = null;
		bool isLoadEnd = false;
		var teamEmblemId = Work.User.Team.EmblemId;
		// The sprite arrives through the callback, and the wait below ends when it fires.
		EmblemAgent.ExecSprite(delegate (Sprite tex) {
			loadTexture = tex;
			isLoadEnd = true;
		}, teamEmblemId, true);
		yield return new WaitWhile(() => { return !isLoadEnd; });

		ExtImage.SetSpriteAndEnabled(_imgTeamIcon, loadTexture);
		yield break;
	}

	/// <summary>
	/// プレイヤー画像の取得と設置
	/// </summary>
	/// <param name="target"></param>
	/// <param name="cardId"></param>
	/// <returns></returns>
	public IEnumerator getPlayerImage(GameObject target, uint cardId, bool bKira, CSDEF.CARD.SIZE size) {

		// A missing target returns without setting anything. The size is set before the card.
		if (target == null) {
			yield break;
		}

		var script = target.GetComponent<CardView>();
		script.SetCardSize(size);

		script.SetCard(cardId, bKira);

		yield break;
	}

	// ボタンバッジ表示
	public void checkBudge() {

		// 期限切れ間近 = "now< 期限切れ < nowから7日後"

		DateTime nowDt = WTTime.GetNowJST();

		// プレゼント
		var noticeMails = Work.User.Mails.Where(mail => nowDt < mail.ExpiryDt).OrderByDescending(mail => mail.ReceivedDt);
		var iPresentCntTmp = noticeMails.Count();
		if (iPresentCntTmp > 0) {

			// Only mails expiring strictly within the next 7 days count as close to expiry.
			var cntPresentAlert = Work.User.Mails.Where(mail => nowDt < mail.ExpiryDt && nowDt.AddDays(7) > mail.ExpiryDt).Count();

			_objBudgePresentAlert.SetActive(false);

			// The close-to-expiry badge takes priority. Otherwise, 120 counted mails show "99+" on
			// the big badge and 12 show "12" on the normal one.
			if (cntPresentAlert > 0) {
				// 期限切れ間近優先
				_objBudgePresent.SetActive(false);
				_objBudgePresentBig.SetActive(false);
				_objBudgePresentAlert.SetActive(true);
			} else if (iPresentCntTmp > CNT_MAX_BORDER) {
				// 99より大きいとき
				_objBudgePresentBig.GetComponentInChildren<Text>().text = CNT_MAX_BORDER + "+";
				_objBudgePresent.SetActive(false);
				_objBudgePresentBig.SetActive(true);
			} else {
				// 通常
				_objBudgePresent.GetComponentInChildren<Text>().text = iPresentCntTmp.ToString();
				_objBudgePresentBig.SetActive(false);
				_objBudgePresent.SetActive(true);
			}
		} else {
			// 非表示
			_objBudgePresent.SetActive(false);
			_objBudgePresentBig.SetActive(false);
			_objBudgePresentAlert.SetActive(false);
		}

		// ミッション
		int iMissionCntTmp = 0;
		bool bBeginner = false;
		AcademyCommon.BuildLocalMissionDic();
		// While the beginner category has missions, the badge counts only cleared beginner
		// missions. Otherwise it counts all cleared missions.
		if(AcademyCommon.GetCategoryTotalNum(AcademyCommon.MissionCategory.Beginner) != 0u) {
			bBeginner = true;
			iMissionCntTmp = (int)AcademyCommon.GetCategoryClearedNum(AcademyCommon.MissionCategory.Beginner);
		} else {
			bBeginner = false;
			iMissionCntTmp = (int)AcademyCommon.GetAllClearedNum();
		}
		if (iMissionCntTmp > 0) {
			if (iMissionCntTmp > CNT_MAX_BORDER) {
				// 99より大きいとき
				_objBudgeMissionBig.GetComponentInChildren<Text>().text = CNT_MAX_BORDER + "+";
				_objBudgeMission.SetActive(false);
				_objBudgeMissionBig.SetActive(true);
			} else {
				// 通常
				_objBudgeMission.GetComponentInChildren<Text>().text = iMissionCntTmp.ToString();
				_objBudgeMissionBig.SetActive(false);
				_objBudgeMission.SetActive(true);
			}
		} else {
			// 非表示
			_objBudgeMission.SetActive(false);
			_objBudgeMissionBig.SetActive(false);
		}

		_objBudgeMissionEvent.SetActive(false);
		_objBudgeMissionBeginner.SetActive(false);
		// The beginner badge takes priority. The event badge shows only when some event schedule
		// has started and has not reached its result time.
		if (bBeginner) {
			_objBudgeMissionBeginner.SetActive(true);
		} else if (Work.User.Mission.EventSchedule.Exists()) {
			foreach (var wk in Work.User.Mission.EventSchedule) {
				if (wk.EventStartDt <= nowDt && nowDt < wk.EventResultStartDt) {
					_objBudgeMissionEvent.SetActive(true);
					break;
				}
			}
		}

		// メニュー
		_objBudgeMenu.SetActive(CoinStoreCommon.IsNewArrivalStoreAll() || PBStoreCommon.IsUnderCampaign());
	}

	// バナー表示
	public IEnumerator setBannerList() {

		var realTime = WTTime.GetNowJST();
		// Only banners with StartDt at or before now and EndDt after now are shown.
		foreach (var banner in from bnr in Work.Mode.Home.Banners.Values where (bnr.StartDt <= realTime && realTime < bnr.EndDt) select bnr) {
			if (banner.DispPos == CSDEF.HOME_BANNER.DISP_POS.TOP_LEFT) {
				var objItem = UnityEngine.GameObject.Instantiate(_objBannerItem);
				ExtTransform.SetParentAndStandard(objItem.transform, _objBannerTop.transform);

				// タップ用処理
				ExtGameObject.AddTouchEvent(objItem, TouchType.Down, delegate {
					_tapButtons++;
					if (_tapButtons != 1) {
						_tapButtons = 0;
						return;
					}
					WebViewManager.OpenWebViewWcSite(banner.Url);
					StartCoroutine(resetTapButtons());
				});

				// 画像取得、設置
				StartCoroutine(getBannerImage(objItem, banner.BannerNo));
			} else {
				var objItem = UnityEngine.GameObject.Instantiate(_objBannerCarouselItem);
				ExtTransform.SetParentAndStandard(objItem.transform, _srBanner.gameObject.transform);
				// Non-top-left banners also go into the carousel's own list.
				_srBanner.SetObjBanner(objItem);

				// タップ用処理
				ExtGameObject.AddTouchEvent(objItem, TouchType.Down, delegate {
					_tapButtons++;
					if (_tapButtons != 1) {
						_tapButtons = 0;
						return;
					}
					WebViewManager.OpenWebViewWcSite(banner.Url);
					StartCoroutine(resetTapButtons());
				});

				// 画像取得、設置
				StartCoroutine(getBannerImage(objItem, banner.BannerNo));
			}
		}
		yield break;
	}

	public IEnumerator getBannerImage(GameObject go, uint bannerNo) {

		Sprite loadTexture = null;
		bool isLoadEnd = false;
		BannerAgent.ExecSprite(delegate (Sprite tex) {
			loadTexture = tex;
			isLoadEnd = true;
		}, bannerNo, LocalSaveData.LoadLanguage());
		yield return new WaitWhile(() => { return !isLoadEnd; });

		ExtImage.SetSpriteAndEnabled(go.GetComponent<Image>(), loadTexture);
		yield break;
	}

	private void StartSW(string text) {
	}

	private void StopSW(string text, bool print = true) {
	}

	private void PrintSW() {
	}

	public IEnumerator checkPopup() {

		// Announcements come first, then the information pages, each waiting for its views to
		// close.
		yield return announce(Work.Mode.Home.Announcements);
		yield return popupInfo(Work.Mode.Home.Info);

		MainHomeController._bComeTitle = false;

		yield break;
	}

	// インフォメーション表示

	private IEnumerator popupInfo(Ws.WorkData.Mode.Home.Infomation.InfomationWork infoWk) {
		var now = WTTime.GetNowJST();

		// 詳細パラメータ取得
		uint wkDetailId = infoWk.DetailScheduleId;
		uint wkListId = infoWk.ListScheduleId;

		uint SavedDetailId = LocalSaveData.LoadLastInfoDetailScheduleId();
		uint SavedListId = LocalSaveData.LoadLastInfoListScheduleId();

		// A detail page shows when its id is nonzero and differs from the saved one. The list
		// shows whenever a detail shows, when the list id changed, or on the first check after the
		// 03:00 day boundary.
		bool isDispDetail = wkDetailId != 0  && wkDetailId != SavedDetailId;
		// 詳細を開いても、通常のインフォも毎日開く
		bool isDispList = isDispDetail || wkListId != SavedListId || isDayChanged(LocalSaveData.LoadLastDispNews(), now);

		infoWk.logDebug("[インフォメーション] ワーク");
		Debug.LogFormat(
			"[インフォメーション] 判定用データ\r\n" +
			"Work(とnow)\r\n" +
			"  DetailId: {0}\r\n" +
			"  ListId: {1} \r\n" +
			"  now: {2}\r\n" +
			"Save\r\n" +
			"  DetailId: {3} \r\n" +
			"  ListId: {4} \r\n" +
			"  LastDispDt: {5} \r\n" +
			"結果\r\n" +
			"  isDispDetail: {6} \r\n" +
			"  isDispList: {7} \r\n",
			wkDetailId, wkListId, now.ToString("s"), SavedDetailId, SavedListId, LocalSaveData.LoadLastDispNews().ToString("s"), isDispDetail, isDispList);

		// 詳細表示
		if (isDispDetail) {

			var detailUrl = string.Format(_webViewInfoDetailUrl, wkDetailId);
			WebViewManager.OpenWebViewWcSite(detailUrl);

			// The ids are saved only after the web view closes.
			yield return new WaitWhile(() =>
			{
				var flag = true;
				return WebViewManager.IsWebViewOpen() == flag;
			});

			LocalSaveData.SaveLastInfoDetailScheduleId(wkDetailId);
		}

		// 一覧表示
		if (isDispList) {

			WebViewManager.OpenWebViewWcSite(_webViewInfoUrl);

			yield return new WaitWhile(() =>
			{
				var flag = true;
				return WebViewManager.IsWebViewOpen() == flag;
			});

			LocalSaveData.SaveLastInfoListScheduleId(wkListId);
			// The display time is saved so the daily check in isDayChanged counts this viewing.
			LocalSaveData.SaveLastDispNews(now);
		}

		if (isDispDetail || isDispList) {
			IsShowMenuDefault = false;
		}
	}

	private IEnumerator announce(WorkNodeDic<Ws.WorkData.Mode.Home.Announcement.AnnouncementWork> annsWk)
	{
		var now = WTTime.GetNowJST();

		var SavedLastViewedAnns = LocalSaveData.LoadDispPopupAnns();
		// 初回起動と、アップデート起動を判定できない（のでやめた）
		// ゼロから実行した時だけは正しさを保証しない
		// 毎日には間に合う、ということにして妥協する
		var isFirstRun = lastAnnounceSesId == null || lastAnnounceSesId != Garvetra.WT.WebApi.WTClientConfig.SessionID;

		annsWk.logDebug("[動画・ポップアップ告知] ワーク全体");

		foreach (var ann in annsWk) {

			ann.logDebug("[動画・ポップアップ告知] ワーク個別");
			Debug.LogFormat(
				"[動画・ポップアップ告知] 判定用データ\r\n" +
				"  scheduleId: {0} \r\n" +
				"  dispCat: {1}\r\n" +
				"  dispFreqCat: {2}\r\n" +
				"\r\n" +
				"日付\r\n" +
				"  startDt: {3}\r\n" +
				"  endDt: {4} \r\n" +
				"\r\n" +
				"  now: {5}\r\n" +
				"\r\n" +
				"  lastViewDt: {6} \r\n" +
				"\r\n" +
				"セッションID\r\n" +
				"  lastAnnounceSesId: {7}\r\n" +
				"  currentSesId: {8}\r\n" +
				"\r\n",
				ann.ScheduleId,
				ann.DispCat,
				ann.DispFreqCat,

				ann.StartDt.ToString("s"),
				ann.EndDt.ToString("s"),

				now.ToString("s"),

				(SavedLastViewedAnns.ContainsKey(ann.ScheduleId)) ?
					(SavedLastViewedAnns[ann.ScheduleId].ToString("s")) :
					"null",

				(lastAnnounceSesId == null) ? "null" : "(hidden)",
				"(hidden)"
				);

			// ポップアップするか？

			bool isViewed = SavedLastViewedAnns.ContainsKey(ann.ScheduleId);
			// Announcements already seen normally stay hidden. DAILY ones return after the 03:00
			// day boundary, and EVERY_STARTUP ones return on the first pass of a session. Any
			// other frequency shows only once.
			if (isViewed) {

				switch (ann.DispFreqCat) {
					case CSDEF.ANNOUNCEMENT.DISP_FREQ_CAT.DAILY:
						if (isDayChanged(SavedLastViewedAnns[ann.ScheduleId], now)) {
							isViewed = false;
						}
						break;
					case CSDEF.ANNOUNCEMENT.DISP_FREQ_CAT.EVERY_STARTUP:
						if (isFirstRun) {
							isViewed = false;
						}
						break;
				}
			}

			if (isViewed) {
				continue;
			}

			// 表示記録更新
			SavedLastViewedAnns[ann.ScheduleId] = now;
			LocalSaveData.SaveDispPopupAnns(SavedLastViewedAnns);

			// 第一起動時フラグ関連
			lastAnnounceSesId = Garvetra.WT.WebApi.WTClientConfig.SessionID;

			// ポップアップ処理
			IsShowMenuDefault = false;

			// Each kind blocks the loop until it is done: the web view until it closes, LWF until
			// it finishes playing, and a movie until it ends, after which the main menu music
			// restarts.
			switch (ann.DispCat) {

				// WebView
				case CSDEF.ANNOUNCEMENT.DISP_CAT.WEBPAGE:
					WebViewManager.OpenWebViewWcSite(ann.Prm);
					yield return new WaitWhile(() =>
					{
						var flag = true;
						return WebViewManager.IsWebViewOpen() == flag;
					});
					break;

				// LWF
				case CSDEF.ANNOUNCEMENT.DISP_CAT.LWF:
					yield return MainHomeAnnounceLwf.LoadAndPlayAll(_objMainHomePopupObj.gameObject, ann.Prm);
					break;

				// Movie
				case CSDEF.ANNOUNCEMENT.DISP_CAT.MOVIE:
					yield return playPopupMovie(ann.Prm);
					SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);
					break;
			}
		}
	}

	private bool isDayChanged(DateTime last, DateTime now) {

		// 未記録の場合も以前と判定
		if (last == DateTime.MinValue) {
			return true;
		}
		// The day of the month is compared after shifting both times back 3 hours, so the day
		// changes at 03:00. A last time of 02:30 and a now of 03:10 on the same date give
		// different days.
		return (
			(now.AddHours(-3).Day) !=
			(last.AddHours(-3).Day)
		);
	}

	/// <summary>
	/// MENUボタン
	/// </summary>
	public void OnClickMenu() {

		// Tap guard. An accepted tap schedules resetTapButtons, and a repeat within 0.2 seconds is
		// dropped.
		_tapButtons++;
		if (_tapButtons != 1) {
			_tapButtons = 0;
			return;
		}

		// パワーブレンド関連 赤badge
		_objMainHomePopupObj._objBadgePbStore.SetActive(PBStoreCommon.IsUnderCampaign());

		// Jストア関連		赤badge bool false -> true
		_objMainHomePopupObj._objBadgeCoinStore.SetActive(CoinStoreCommon.IsNewArrivalStoreAll());		

		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
		_objPopupMainMenu.SetActive(true);

		StartCoroutine(resetTapButtons());
	}

	/// <summary>
	/// NEWSボタン
	/// </summary>
	public void OnClickNews() {
		_tapButtons++;
		if (_tapButtons != 1) {
			_tapButtons = 0;
			return;
		}

		// ニュースwebview表示
		WebViewManager.OpenWebViewWcSite(_webViewInfoUrl);

		// Saving this time means popupInfo does not open the list again on the same day.
		LocalSaveData.SaveLastDispNews(WTTime.GetNowJST());

		StartCoroutine(resetTapButtons());
	}

	/// <summary>
	/// プレゼント到達検知のポップアップ表示	注意！コンファーム終了までホーム画面止まる
	/// </summary>
	/// <returns></returns>
	public IEnumerator popupAlert() {

		var now = WTTime.GetNowJST();

		// 通知済みメール一覧
		var savedNotifiedUserMailIds = LocalSaveData.LoadDispPopupMail();
		var noticeMails = Work.User.Mails.Where(mail => !WSCCommon.IsNullOrWhiteSpace(mail.MailNoticeText));

		// 表示済みテキスト
		var notifiedTexts = new List<string>();

		foreach (var mail in noticeMails) {
			if (savedNotifiedUserMailIds.Contains(mail.UserMailId)) {
				_savedNotifiedUserMailIds.Add(mail.UserMailId);
				continue;
			}

			string dispText = mail.MailNoticeText;
			if (!WSCCommon.IsNullOrWhiteSpace(mail.MailNoticeTextFmtArgs)) {
				dispText = string.Format(dispText, mail.MailNoticeTextFmtArgs);
			}

			// 同一テキストを出さないように
			if (notifiedTexts.Contains(dispText)) {
				savedNotifiedUserMailIds.Add(mail.UserMailId);
				_savedNotifiedUserMailIds.Add(mail.UserMailId);
				continue;
			}

			uint mailNoticeDays = mail.MailNoticeDays;
			// A notice period of 0 falls back to the reward master's period, when the reward
			// exists.
			if (mailNoticeDays <= 0 && MasterData.Reward.Exists(mail.RewardId)) {
				mailNoticeDays = MasterData.Reward[mail.RewardId].MailNoticeDays;
			}
			// A mail received 3 days ago with a 5 day notice period is still inside the window, so
			// its dialog shows.
			DateTime noticeExpiryDt = mail.ReceivedDt.AddDays(mailNoticeDays);

			// ステータス確認
			if (noticeExpiryDt >= WTTime.GetNowJST()) {

				int result = -1;
				DialogManager.TemplateType templateType = DialogManager.TemplateType.CancelOk;

				// 通知済みとして記録
				savedNotifiedUserMailIds.Add(mail.UserMailId);
				_savedNotifiedUserMailIds.Add(mail.UserMailId);
				notifiedTexts.Add(dispText);

				yield return StartCoroutine(doConfirm(templateType, dispText, false, delegate (int r) {
					result = r;
				}));
				// OK saves the list, opens the present box and ends the loop, leaving any
				// remaining notices for a later pass.
				if (result == 1) {
					LocalSaveData.SaveDispPopupMail(_savedNotifiedUserMailIds);
					OnClickPresent();
					yield break;
				}
			}
		}
		LocalSaveData.SaveDispPopupMail(_savedNotifiedUserMailIds);
		yield break;
	}

	/// <summary>
	///  使用箇所 popupAlert
	/// </summary>
	/// <returns></returns>
	private bool is_do_confirm = false;
	/// <summary>
	/// If a dialog from this method is already open, the call returns without invoking the
	/// callback, and popupAlert's result stays -1, which it handles like a cancel.
	/// </summary>
	private IEnumerator doConfirm(Ws.DialogManager.TemplateType templateType, string dispMessage, bool bBgControl, System.Action<int> callback) {
		int result = -1;
		if (is_do_confirm) {
			yield break;
		}

		is_do_confirm = true;
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

		if (bBgControl) {
			// windowの白背景表示
			_objPopupNormal.gameObject.SetActive(true);
		}

		string title = string.Empty;
		string massage = dispMessage;

		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
			massage,
			templateType,
			title,
			delegate (int id) {
				result = id;
			}
		);
		yield return new WaitWhile(() =>
		{
			return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
		});

		// A dialog was shown, so the menu should not open by default on this pass.
		IsShowMenuDefault = false;

		// Any result other than 1 plays the cancel sound. The callback runs and the guard is
		// cleared on both branches.
		if (result != 1) {
			USnd.AudioManager.Play(SoundManager.SE_CANCEL);
			if (bBgControl) {
				// windowの白背景消去
				_objPopupNormal.gameObject.SetActive(false);
			}

			callback.Invoke(result);
			is_do_confirm = false;
			yield break;
		}
		USnd.AudioManager.Play(SoundManager.SE_OK);

		callback.Invoke(result);
		is_do_confirm = false;

		if (bBgControl) {
			// windowの白背景消去
			_objPopupNormal.gameObject.SetActive(false);
		}
		yield break;
	}

	public IEnumerator playPopupMovie(string fileName) {
		// The music is stopped here. announce restarts the main menu music after the movie.
		SoundManager.StopBgm();
		yield return _objMainHomePopupObj.startMovie(fileName);
	}

	// MYPAGE大会ボタン
	public void checkTaikai() {

		// With tournament data, only the first tournament is used for the panel.
		if (Work.Mode.Tm.Exists() && Work.Mode.Tm.Taikais.Count > 0) {

			// 大会データがある時
			_objTaikaiComingSoon.SetActive(false);

			// 通常処理
			// 表示時間
			DateTime nowDt = WTTime.GetNowJST();

			var wk = Work.Mode.Tm.Taikais.First();

			// Selects the tournament before any of the TMDataManager reads below.
			TMDataManager.SetId(wk.TmId);

			var state = TMDataManager.GetStateServer();
			var b_wk_gacha_result = TMDataManager.work.User.IsGachaExecuted;
			var gachaLevelCurrent = TMDataManager.work.User.CurrentGachaLevel;
			var bdispDaysResult = TMDataManager.NeedsDispDaysResult();
			var bDispChamp = TMDataManager.NeedsDispChamp();
			var dt_qualifiers = TMDataManager.GetDateQualifiersFirst();	// 予選開始日時
			var entered = TMDataManager.work.User.Entered;
			var finalEndDt = TMDataManager.work.AllSchedule.EndDt;

			// All three panels are hidden and both texts cleared, so each state below shows
			// exactly one panel.
			_objTaikaiNormal.SetActive(false);
			_objTaikaiCountDown.SetActive(false);
			_objTaikaiFes.SetActive(false);

			// 初期化
			_txtTaikaiCountDown.text = string.Empty;
			_txtTaikaiStatus.text = string.Empty;

			switch (state) {

				// 予選開催前カウントダウン
				case TMDataManager.STATE.QUALIFIERS_BEFORE:

					var limitTime = new WSCCommon();
					// Starts a countdown to the first qualifier start time in the countdown text.
					StartCoroutine(limitTime.showLimitTime(_txtTaikaiCountDown, dt_qualifiers, TextResources.GetText("TXT_TM__00305")));
					_objTaikaiCountDown.SetActive(true);

					// 履歴が無い場合は履歴コンポーネントを破棄する。且つ履歴ボタンを押下不可にする。
					if (!TMDataManager.IsDispHistory()) {
						ButtonAction btnTaikaiCountDown = _objTaikaiCountDown.GetComponent<ButtonAction>();
						Destroy(btnTaikaiCountDown);
						_objTaikaiCountDown.GetComponent<Button>().interactable = false;
					}
					break;

				// 予選開催中
				case TMDataManager.STATE.QUALIFIERS_PERIOD:
					// Players who have not entered get the same entry text in every qualifier
					// state. Entered players get a text for their state.
					if (!entered) {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00306");
					} else {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00307");
					}
					_objTaikaiFes.SetActive(true);
					break;

				// 予選日程間インターバル
				case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
					if (!entered) {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00306");
					} else {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00075");
					}
					_objTaikaiFes.SetActive(true);
					break;

				// 予選終了ー予選結果集計
				case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
					if (!entered) {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00306");
					} else {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00108");
					}
					_objTaikaiFes.SetActive(true);
					break;

				// 予選終了ー本戦出場者集計
				case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
					_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00108");
					_objTaikaiFes.SetActive(true);
					break;

				// 予選結果発表 〜 予選開始前
				case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
				case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
					if (!entered) {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00306");
					} else if (!bdispDaysResult) {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00075");
					} else {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00310");	// 結果発表中！
					}
					_objTaikaiFes.SetActive(true);
					break;

				// 予選結果発表 〜 本戦開始前
				case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
					if (!entered || !bdispDaysResult) {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00075");
					} else {
						_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00310");	// 結果発表中！
					}
					_objTaikaiFes.SetActive(true);
					break;

				// 本戦開催中
				case TMDataManager.STATE.FINALS_PERIOD:
					_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00308");
					_objTaikaiFes.SetActive(true);
					break;

				// 本戦 - インターバル
				case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
					_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00075");
					_objTaikaiFes.SetActive(true);
					break;

				// 決勝-記録期間
				case TMDataManager.STATE.FINALS_COLLECTING:
					_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00309");
					_objTaikaiFes.SetActive(true);
					break;

				// 本戦終了
				case TMDataManager.STATE.FINALS_END:

					// Before the final end time, the text shows the champion display first, then
					// the case where the gacha has not run and its level is not RESET, and
					// otherwise a third text. After the end time, the normal panel shows instead.
					if (finalEndDt > nowDt) {
						if (bDispChamp) {
							_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00310");
						} else if (!b_wk_gacha_result && gachaLevelCurrent != CSDEF.TM.GACHA_LEVEL.RESET) {
							_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00311");
						} else {
							_txtTaikaiStatus.text = TextResources.GetText("TXT_TM__00312");
						}
						_objTaikaiFes.SetActive(true);
					} else {
						_objTaikaiNormal.SetActive(true);					// 待機中
					}
					break;

				default:
					break;
			}
		} else {

			// 公開 / 非公開デフォルト表示
			if (Work.Mode.Tm.isReleased) {
				_objTaikaiComingSoon.SetActive(false);
				_objTaikaiNormal.SetActive(true);
			} else {
				_objTaikaiComingSoon.SetActive(true);
				_objTaikaiNormal.SetActive(false);
			}


			// 不要ボタン削除
			_objTaikaiCountDown.SetActive(false);
			_objTaikaiFes.SetActive(false);

			// 初期化
			_txtTaikaiCountDown.text = string.Empty;
			_txtTaikaiStatus.text = string.Empty;
		}
	}
	public IEnumerator getBgImage(string homeBgName) {
		Sprite spriteMainBg = null;

		// The background sprite is set and the home bundle unloaded once the load finishes. If no
		// load handle is returned, nothing changes.
		var asyncMainBg = AsBundleManager.LoadAssetAsync(MainHomeController.MAIN_HOME_MAIN_BUNDLE, homeBgName, typeof(Sprite));
		if (asyncMainBg != null) {

			yield return StartCoroutine(asyncMainBg);
			spriteMainBg = asyncMainBg.GetAssetSprite();
			SingletonMonoBehaviour<BgManager>.Instance.SetBg(spriteMainBg);
			AsBundleManager.UnloadAssetBundle(MainHomeController.MAIN_HOME_MAIN_BUNDLE);
		}
	}

	// 大会リザルト表示
	public void OnClickTaikaiResult() {

		_tapButtons++;
		if (_tapButtons != 1) {
			_tapButtons = 0;
			return;
		}
		USnd.AudioManager.Play(SoundManager.SE_OK);

		StartCoroutine(ClickTaikaiRecult());
	}

	private IEnumerator ClickTaikaiRecult() {

		// The current scene is stored before moving to the tournament top. When entry is not
		// allowed, a level limit dialog shows instead.
		if (TMDataManager.CanEnter()) {
			TMDataManager.sceneNameBack = SingletonMonoBehaviour<SceneManager>.Instance.GetNowScene();
			
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "TMTop", null, false);
		} else {
			yield return TMDataManager.ShowDialogLevelLimit(false);
		}
		// The tap counter is reset only after the scene request or the dialog has finished.
		StartCoroutine(resetTapButtons());
	}

	private bool _isCLickTMClose = false;

	public void OnClickTaikaiPrev() {

		_tapButtons++;
		if (_tapButtons != 1) {
			_tapButtons = 0;
			return;
		}
		// Keeps the history dialog from opening twice. DispTMDialogHistory clears the flag when it
		// finishes.
		if (!_isCLickTMClose) {
			_isCLickTMClose = true;
			StartCoroutine(DispTMDialogHistory());
		}

		StartCoroutine(resetTapButtons());
	}

	private IEnumerator DispTMDialogHistory() {

		// Waits through loading and then until both history dialog types have closed.
		if (TMDataManager.IsDispHistory()) {
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialogTMHistory(false);
			yield return new WaitWhile(() => {
				bool bCheck = true;
				return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading() == bCheck;
			});

			yield return new WaitWhile(() => {
				bool bCheck = true;
				return SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogHistory) == bCheck;
			});

			yield return new WaitWhile(() => {
				bool bCheck = true;
				return SingletonMonoBehaviour<DialogManager>.Instance.IsActiveDeplicate(DialogManager.TYPE_DEPLICATE.TMDialogHistoryNormal) == bCheck;
			});
		}
		_isCLickTMClose = false;
	}

	/// <summary>
	/// プレゼントボタン
	/// </summary>
	public void OnClickPresent() {

		_tapButtons++;
		if (_tapButtons != 1) {
			_tapButtons = 0;
			return;
		}
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

		// The present box coroutine is not awaited, so the tap counter reset is scheduled at once.
		StartCoroutine(showPresent());
		StartCoroutine(resetTapButtons());
	}

	public IEnumerator showPresent() {

		_objPopupMailBox.GetComponentInChildren<MailBoxMainBaseObj>().init(_objPopupMailBox);
		// Waits for the mail box to become active and then to close, before refreshing money and
		// badges.
		yield return new WaitWhile(() => { return !_objPopupMailBox.activeInHierarchy; });

		yield return new WaitWhile(() => {
			bool bCheck = true;
			return _objPopupMailBox.activeInHierarchy == bCheck; });
		_txtMoney.text = Work.User.Money.ToString();

		checkBudge();

		// カード獲得時のカード取得後通信
		if (bDoCardLottery == true) {

			_objPopupNormal.SetActive(true);
			_leader.IsLoading = true;

			yield return StartCoroutine(getHomeData(false));

			if (_leader.IsLoading == true) {
				_leader.IsLoading = false;
			}

			bDoCardLottery = false;
		}
		yield break;
	}

	/// <summary>
	/// MISSIONボタン
	/// </summary>
	public void OnClickMission() {

		_tapButtons++;
		if (_tapButtons != 1) {
			_tapButtons = 0;
			return;
		}
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN, -1f);
		// Moves ahead to the mission scene.
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, null, "AcademyRegular", false);

		StartCoroutine(resetTapButtons());
	}

	/// <summary>
	/// ボタン二重押し防止
	/// </summary>
	/// <returns></returns>
	private IEnumerator resetTapButtons() {

		// Any tap after this delay counts as a fresh first tap.
		yield return new WaitForSeconds(0.2f);

		_tapButtons = 0;
	}
}
