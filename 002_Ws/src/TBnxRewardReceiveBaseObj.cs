/*
 * Plays the post-match reward screen as two pages: page 0 shows the user and card experience
 * gains, and page 1 shows the card's EP-point breakdown, rank and EP level. setupProc fills every
 * widget from the before and after work snapshots and hides what is revealed later.
 * StartProduction animates page 0. The OK handler then switches to page 1 and runs its animation,
 * and a second press requests the next scene. IsBusy, the OK button's interactable flag and the
 * shared before/after fields tie these steps together, so Setup must run before StartProduction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using Ws;
using Ws.WorkData;
using USnd;
using UnityEngine.UI;
using System.Collections.Generic;
using EPRewardLottery;
using static CSDEF;

public class TBnxRewardReceiveBaseObj : MonoBehaviour
{
  [SerializeField]
  private GameObject[] _pages = new GameObject[] { };
  [SerializeField]
  private GameObject _popupRoot;
  [SerializeField]
  private MatchGetExpLevelUpPopObj _levelUpPopup;
  [SerializeField]
  private Button _okButton;
  [SerializeField]
  private MatchGetExpGaugeUserObj _userExpGauge;
  [SerializeField]
  private ImageSelecter _cardTitle;
  [SerializeField]
  private CardView _cardView;
  [SerializeField]
  private Text _cardName;
  [SerializeField]
  private Text _cardLvBefore;
  [SerializeField]
  private Image _cardRole;
  [SerializeField]
  private Text _cardGrade;
  [SerializeField]
  private ObjectSelecter _cardType;
  [SerializeField]
  private RadarChartScript _cardParamChart;
  [SerializeField]
  private Text _cardParamTotal;
  [SerializeField]
  private TBnxGaugeObj _cardExpGauge;
  [SerializeField]
  private GameObject _cardLvUpRoot;
  [SerializeField]
  private GameObject _cardLvMaxRoot;
  [SerializeField]
  private TBnxGaugeObj _cardEppGauge;
  [SerializeField]
  private GameObject _eppGoalDiffParamObj;
  [SerializeField]
  private ImageSelecter _eppGoalDiffGradeObj;
  [SerializeField]
  private Text _eppGoalDiffValueObj;
  [SerializeField]
  private GameObject _eppAvgRarityParamObj;
  [SerializeField]
  private ImageSelecter _eppAvgRarityGradeObj;
  [SerializeField]
  private Image _eppAvgRarityValueObj;
  [SerializeField]
  private GameObject _eppMemberNumParamObj;
  [SerializeField]
  private ImageSelecter _eppMemberNumGradeObj;
  [SerializeField]
  private Text _eppMemberNumValueObj;
  [SerializeField]
  private GameObject _eppTotalCardLvParamObj;
  [SerializeField]
  private ImageSelecter _eppTotalCardLvGradeObj;
  [SerializeField]
  private Text _eppTotalCardLvValueObj;
  [SerializeField]
  private GameObject _eppCampaignRoot;
  [SerializeField]
  private Image _eppCampaignIcon;
  [SerializeField]
  private GameObject _eppRankTextRootObj;
  [SerializeField]
  private Text _eppRankTextObj;
  [SerializeField]
  private NumberPlate _eppTotalPoitnNumPlate;
  [SerializeField]
  private TBnxEpMedalController[] _medals = new TBnxEpMedalController[] { };
  [SerializeField]
  private GameObject _eppMaxIconRoot;
  [SerializeField]
  private Text _eppRankText0;
  [SerializeField]
  private Text _eppRankText1;
  [SerializeField]
  private RectTransform _lwfGradeRoot;
  /// <summary>
  /// Delay passed to the second sound effect of each breakdown row, so it plays 0.3 s after the
  /// first.
  /// </summary>
  private const float GRADE_DISP_DELAY_SEC = 0.3f;

  /// <summary>
  /// True while an animation runs or after a scene request; the OK handler, StartProduction and the
  /// controller's back key all refuse input while it is set.
  /// </summary>
  public bool IsBusy { get; private set; }

  private Color WIN_COLOR = new UnityEngine.Color32(18, 179, 181, 255);
  private Color LOSE_COLOR = new UnityEngine.Color32(255, 60, 0, 255);
  private Color LVUP_COLOR = new UnityEngine.Color32(114, 255, 37, 255);
  /// <summary>
  /// Shared by the EP gauge's level label and both medal captions, so changing it changes all
  /// three.
  /// </summary>
  private const string EPLEVEL_FORMAT = "EPLv.{0}/5";

  private int _pageNo;
  /// <summary>
  /// The setter switches pages: it activates only the page whose index equals the value and
  /// deactivates the rest, so any out-of-range value hides every page.
  /// </summary>
  private int PageNo
  {
    get
    {
      return _pageNo;
    }
    set
    {
      _pageNo = value;
      for (var i = 0; i < _pages.Length; i++)
      {
        _pages[i].SetActive(_pageNo == i);
      }
    }
  }

  private ulong _userExpBefore;
  private ulong _userExpAfter;

  private uint _cardId;
  private bool _cardKira;
  private uint _cardLbCnt;
  private uint _cardLevel;
  private uint _cardMaxLevel;
  private ulong _cardInitEpp;
  private uint _cardEpLvInit;
  private uint _cardEpLvLast;
  /// <summary>
  /// The two EP levels shown side by side as medals and captions, normally the current level and
  /// the one after it.
  /// </summary>
  private uint[] _cardEpLvs = new uint[2];

  private EM.EPP_CALC_GRADE _eppGoalDiffGrade;
  private int _eppGoalDiffValue;
  private EM.EPP_CALC_GRADE _eppAvgRarityGrade;
  private uint _eppAvgRarityValue;
  private EM.EPP_CALC_GRADE _eppMemberNumGrade;
  private uint _eppMemberNumValue;
  private EM.EPP_CALC_GRADE _eppTotalCardLvGrade;
  private uint _eppTotalCardLvValue;
  private EM.EPP_CALC_GRADE _eppTotalGrade;
  private uint _eppTotalValue;
  private uint _eppCampaignId;
  private int _eppCampaignValue;

  void Awake()
  {
    // -1 matches no index, so every page starts hidden until setupProc selects page 0.
    PageNo = -1;
    _popupRoot.SetActive(false);
    _cardLvUpRoot.SetActive(false);
    _cardLvMaxRoot.SetActive(false);
    _eppCampaignRoot.SetActive(false);
    // The button stays disabled until the first setBusy(false) at the end of the page-0 animation.
    _okButton.interactable = false;
  }

  public void Setup()
  {
    StartCoroutine(setupProc());
  }

  /// <summary>
  /// Maps a grade's integer value to its label by table index, e.g. 3 gives "B" and 0 gives an
  /// empty label; any value outside 0..8 also gives an empty string.
  /// </summary>
  private string eppGradeToString(EM.EPP_CALC_GRADE grade)
  {
    string gradeStr = string.Empty;
    string[] gradeList = { string.Empty, "C", "C+", "B", "B+", "A", "A+", "S", "S+" };
    int gradeInt = (int)grade;
    if (gradeInt >= 0 && gradeInt < gradeList.Length)
    {
      gradeStr = gradeList[gradeInt];
    }
    return gradeStr;
  }

  /// <summary>
  /// Reads everything once from the work data, so the screen shows a snapshot taken at setup time.
  /// It ends by yielding the user gauge's initialisation.
  /// </summary>
  private IEnumerator setupProc()
  {
    PageNo = 0;

    var wkUserBefore = Work.Before.User;
    var wkUserAfter = Work.User;
    var wkEndMatch = Work.Result.Mode.Em.EndMatch;
    var wkEppReward = wkEndMatch.EppReward;

    _userExpBefore = wkUserBefore.Exp;
    _userExpAfter = wkUserAfter.Exp;
    // Dictionary.Add throws on a repeated key, so the master table must list each user level once;
    // the same holds for the card and EP level tables below.
    var userLvDic = new Dictionary<uint, ulong>();
    foreach (var mst in MasterData.UserLevel)
    {
      userLvDic.Add(mst.UserLevel, mst.ReqUserExp);
    }
    // The gauge receives the starting experience and the gained amount, not the final value.
    _userExpGauge.SetDataUser(_userExpBefore, _userExpAfter - _userExpBefore, userLvDic);

    var userCardId = wkEppReward.UserCardId;
    var wkCardBefore = Work.Before.User.Cards[userCardId];
    var wkCardAfter = Work.User.Cards[userCardId];

    _cardId = wkCardAfter.CardId;
    _cardKira = wkCardAfter.IsKira;
    _cardLbCnt = wkCardAfter.LbCnt;
    _cardLevel = wkCardBefore.Level;
    _cardMaxLevel = CardUtil.GetLevelMax(_cardId, wkCardAfter.LbCnt);
    var cardExpInit = wkCardBefore.Exp;
    var cardExpLast = wkCardAfter.Exp;
    // Gained card experience, which the gauge animates on top of cardExpInit.
    var cardExpAdd = Util.USub(cardExpLast, cardExpInit);
    _cardInitEpp = wkCardBefore.Epp;

    var mstCard = MasterData.Card[_cardId];
    _cardTitle.Value = (int)mstCard.PosCatId;

    _cardView.SetCard(userCardId);
    _cardName.text = mstCard.CardFullName;
    _cardLvBefore.text = string.Format(TextResources.GetText("TXT_NB__00029"), _cardLevel);

    // A card already at its cap shows the max marker from the start; otherwise
    // onCardLevelUpCallback may turn it on later.
    _cardLvMaxRoot.SetActive(wkCardBefore.Level >= _cardMaxLevel);
    TextureLoader.CardRole4IconAgent.ExecSprite(spr =>
    {
      _cardRole.SetSpriteAndEnabled(spr);
    }, mstCard.PosCatId);
    _cardGrade.text = mstCard.CardGrade.ToString();
    _cardType.Value = (int)mstCard.CardType;
    _cardLvUpRoot.SetActive(false);

    var cardLvDic = new Dictionary<uint, ulong>();
    // Only rows of this card's rarity are used, because required experience per level differs by
    // rarity.
    foreach (var mst in MasterData.CardLevel.Where(e => e.CardRarityId == mstCard.CardRarityId))
    {
      cardLvDic.Add(mst.CardLevel, mst.ReqCardExp);
    }
    // The callback must be registered before Play, since it drives the level-up marker and the
    // parameter refresh during the animation.
    _cardExpGauge.SetLevelUpCallback(onCardLevelUpCallback);
    _cardExpGauge.LevelFormat = TextResources.GetText("TXT_NB__00029");
    _cardExpGauge.SetParam(cardExpInit, cardExpAdd, cardLvDic, _cardMaxLevel);
    _cardExpGauge.Setup();

    updateCardParam(_cardLevel);

    // A positive difference is drawn in the win colour, a negative one in the lose colour and zero
    // in black.
    Func<int, Color> getGoalDiffColor = val =>
    {
      if (val > 0)
      {
        return WIN_COLOR;
      }
      else if (val < 0)
      {
        return LOSE_COLOR;
      }
      return Color.black;
    };
    _eppGoalDiffGrade = wkEppReward.EppCalcGradeGoalDiff;
    _eppGoalDiffGradeObj.Value = (int)_eppGoalDiffGrade;
    _eppGoalDiffValue = wkEppReward.EppValueGoalDiff;
    // The format "+0;-0;0" forces a sign, e.g. 3 → "+3", -2 → "-2", 0 → "0".
    _eppGoalDiffValueObj.text = _eppGoalDiffValue.ToString("+0;-0;0");
    _eppGoalDiffValueObj.color = getGoalDiffColor(_eppGoalDiffValue);
    // Each breakdown row is filled now but hidden; productionPage1Proc reveals them one by one.
    _eppGoalDiffParamObj.SetActive(false);

    _eppAvgRarityGrade = wkEppReward.EppCalcGradeAvgRarity;
    _eppAvgRarityGradeObj.Value = (int)_eppAvgRarityGrade;
    _eppAvgRarityValue = wkEppReward.EppValueAvgRarity;
    // The fill ratio is value / 500 clamped to 0..1, e.g. 250 → 0.5 and 600 → 1.
    _eppAvgRarityValueObj.fillAmount = Mathf.Clamp01((float)_eppAvgRarityValue / 500f);
    _eppAvgRarityParamObj.SetActive(false);

    _eppMemberNumGrade = wkEppReward.EppCalcGradeMemberNum;
    _eppMemberNumGradeObj.Value = (int)_eppMemberNumGrade;
    _eppMemberNumValue = wkEppReward.EppValueMemberNum;
    _eppMemberNumValueObj.text = string.Format("{0}/11", _eppMemberNumValue);
    _eppMemberNumParamObj.SetActive(false);

    _eppTotalCardLvGrade = wkEppReward.EppCalcGradeTotalCardLv;
    _eppTotalCardLvGradeObj.Value = (int)_eppTotalCardLvGrade;
    _eppTotalCardLvValue = wkEppReward.EppValueTotalCardLv;
    _eppTotalCardLvValueObj.text = _eppTotalCardLvValue.ToString();
    _eppTotalCardLvParamObj.SetActive(false);

    _eppTotalGrade = wkEppReward.EppTotalCalcGrade;
    _eppTotalValue = wkEppReward.EppTotalGetValue;
    _eppRankTextObj.text = string.Format(TextResources.GetText("TXT_TB__00096"), eppGradeToString(_eppTotalGrade));
    _eppRankTextRootObj.SetActive(false);

    // Starts at zero because onEppPlayingCallback counts it up while the EP gauge fills.
    _eppTotalPoitnNumPlate.SetDispNum(0);

    _eppCampaignRoot.SetActive(false);
    _eppCampaignIcon.SetSpriteAndEnabled(null);
    // Uses only the first non-zero campaign whose master category is 1; the break stops the search
    // there. The bonus added is the sum of all campaign values in the EP reward.
    foreach (var wk in Work.Result.EndMatch.CampaignIds)
    {
      var id = wk.Value;
      if (id != 0)
      {
        var mst = MasterData.Campaign[id];
        if (mst.CampaignCat == 1)
        {
          _eppCampaignId = id;
          _eppCampaignValue = wkEppReward.Campaigns.Sum(e => e.Value);
          var spriteName = string.Format("vs22_campaign_ico_{0:d5}", id);
          TextureLoader.AgentBase.ExecSprite(spr =>
          {
            _eppCampaignIcon.SetSpriteAndEnabled(spr);
          }, "ws/menu/match/tb/menu_match_tb_eleven_match_sub", spriteName);
          break;
        }
      }
    }

    var cardEppDic = new Dictionary<uint, ulong>();
    foreach (var mst in MasterData.CardEpLevel)
    {
      cardEppDic.Add(mst.CardEpLevel, mst.ReqCardEpp);
    }
    _cardEppGauge.SetLevelUpCallback(onCardEpLvUpCallback);
    _cardEppGauge.LevelFormat = EPLEVEL_FORMAT;
    // Zero gain and zero max level show the starting EP without animating; productionPage1Proc
    // later reuses the gauge with the real gain.
    _cardEppGauge.SetParam(_cardInitEpp, 0, cardEppDic, 0);
    _cardEpLvInit = wkCardBefore.EpLevel;
    _cardEpLvLast = wkCardAfter.EpLevel;
    // Normally the medals show the current and next level, e.g. level 2 shows 2 and 3.
    if (_cardEpLvInit == 5)
    {
      // 進行が保持開始とかぶってしまったので先頭の濃いマークだけ出るように苦肉の策
      _cardEpLvs[0] = 4;
      _cardEpLvs[1] = 5;
    }
    else
    {
      _cardEpLvs[0] = _cardEpLvInit;
      _cardEpLvs[1] = _cardEpLvInit + 1;
    }
    updateEppLevels();

    // The max icon is shown at once for a card that starts at EP level 5; otherwise
    // onCardEpLvUpCallback may show it later.
    _eppMaxIconRoot.SetActive(_cardEpLvInit == 5);

    // Setup launches this as a coroutine, so the call returns before the gauge has finished
    // initialising.
    yield return _userExpGauge.Init();
  }

  /// <summary>
  /// Recomputes the card's parameters at the given level, shows their sum, and colours it as
  /// levelled up only when the level exceeds the level before the match.
  /// </summary>
  private void updateCardParam(uint level)
  {
    var paramDic = CardUtil.GetParamsDic(_cardId, level, _cardKira);
    var sum = paramDic.Sum(e => e.Value);
    _cardParamTotal.text = sum.ToString();
    _cardParamTotal.color = level > _cardLevel ? LVUP_COLOR : Color.white;
    _cardParamChart.setChartData(paramDic.Values.ToArray(), 2500);
    _cardParamChart.SetVerticesDirty();
  }

  /// <summary>
  /// Runs for each level the card gauge reaches. It shows the level-up marker, shows the max marker
  /// once the cap is reached, and redraws the parameters for the new level.
  /// </summary>
  private void onCardLevelUpCallback(uint level)
  {
    if (!_cardLvUpRoot.activeSelf)
    {
      _cardLvUpRoot.SetActive(true);
    }

    if (!_cardLvMaxRoot.activeSelf && level >= _cardMaxLevel)
    {
      _cardLvMaxRoot.SetActive(true);
    }

    updateCardParam(level);
  }

  /// <summary>
  /// Reaching level 5 only shows the max icon and leaves the medals unchanged. Any other level
  /// shifts the pair, e.g. 3 shows 3 and 4.
  /// </summary>
  private void onCardEpLvUpCallback(uint epLv)
  {
    if (epLv == 5)
    {
      _eppMaxIconRoot.SetActive(true);
    }
    else
    {
      _cardEpLvs[0] = epLv;
      _cardEpLvs[1] = epLv + 1;
      updateEppMedals();
      updateEppLevels();
    }
  }

  /// <summary>
  /// Keeps IsBusy and the OK button in step, so the button is clickable exactly when input is
  /// accepted.
  /// </summary>
  private void setBusy(bool isBusy)
  {
    IsBusy = isBusy;
    _okButton.interactable = !isBusy;
  }

  public void StartProduction()
  {
    if (IsBusy) return;

    setBusy(true);
    StartCoroutine(productionPage0Proc());
  }

  /// <summary>
  /// Page-0 animation: the user gauge plays first, then the level-up popup if the user level rose,
  /// then the card gauge. Input unlocks only after all of them finish.
  /// </summary>
  private IEnumerator productionPage0Proc()
  {
    yield return new WaitForSeconds(1.0f);

    // ユーザのexp
    yield return _userExpGauge.Play();
    if (_userExpGauge.levelBefore < _userExpGauge.levelAfter)
    {
      _popupRoot.SetActive(true);
      _levelUpPopup.SetLevel(_userExpGauge.levelBefore, _userExpGauge.levelAfter);
      yield return _levelUpPopup.Init();
      yield return _levelUpPopup.Play();
      _popupRoot.SetActive(false);
    }

    yield return new WaitForSeconds(1.0f);

    // カードexp
    StartCoroutine(_cardExpGauge.Play());
    // The gauge's Play runs as a separate coroutine, so completion is detected by polling
    // IsPlaying.
    yield return new WaitWhile(() => _cardExpGauge.IsPlaying);

    setBusy(false);
  }

  /// <summary>
  /// Registers a one-shot handler on a movie clip. When the handler fires, it stops the clip at the
  /// given frame and removes itself using the id returned by the registration call.
  /// </summary>
  private static void postLwfEventValue(LWFObject obj, string mcName, int value)
  {
    int resId = 0;
    resId = obj.lwf.AddMovieEventHandler(mcName, null, (LWF.Movie mv) =>
      {
        var path = "_root." + mcName;
        obj.lwf.GotoAndStopMovie(path, value);
        obj.lwf.RemoveMovieEventHandler(path, resId);
      }
    );
  }

  /// <summary>
  /// Page-1 animation: the rank movie loads in the background while the four breakdown rows appear
  /// one second apart. Then come the rank cursor, the EP gauge for the base gain, an optional
  /// campaign bonus, and finally the EP level-up popup.
  /// </summary>
  private IEnumerator productionPage1Proc()
  {
    var rankValue = (int)_eppTotalGrade;

    // ランクpopup表示
    bool lwfGradeEnd = false;
    LWFObject lwfGradeObj = null;
    // The movie is created asynchronously; lwfGradeObj stays null until the callback runs, which
    // is why the code later waits for it before playing frame 2.
    LWFLoader.CreateLWF(_lwfGradeRoot, "ws/menu/match/tb/menu_match_tb_eleven_match", "Match_ani_elev_rank_lwf", "Match_ani_elev_rank_info", 0, null, (id, obj) =>
    {
      lwfGradeObj = obj;
      lwfGradeObj.lwf.GotoAndStopMovie("_root", 1);
      obj.lwf.AddEventHandler("rankEnd", (lwf, sender) =>
      {
        lwfGradeEnd = true;
      });
      postLwfEventValue(obj, "rank", rankValue);
      postLwfEventValue(obj, "rank_w", rankValue);
    }, 0);

    yield return new WaitForSeconds(1.0f);

    _eppGoalDiffParamObj.SetActive(true);
    AudioManager.Play(SoundManager.SE_CARD_GET);
    AudioManager.Play(SoundManager.SE_RM_CHALLENGE_IN01, GRADE_DISP_DELAY_SEC);

    yield return new WaitForSeconds(1.0f);

    _eppAvgRarityParamObj.SetActive(true);
    AudioManager.Play(SoundManager.SE_CARD_GET);
    AudioManager.Play(SoundManager.SE_RM_CHALLENGE_IN01, GRADE_DISP_DELAY_SEC);

    yield return new WaitForSeconds(1.0f);

    _eppMemberNumParamObj.SetActive(true);
    AudioManager.Play(SoundManager.SE_CARD_GET);
    AudioManager.Play(SoundManager.SE_RM_CHALLENGE_IN01, GRADE_DISP_DELAY_SEC);

    yield return new WaitForSeconds(1.0f);

    _eppTotalCardLvParamObj.SetActive(true);
    AudioManager.Play(SoundManager.SE_CARD_GET);
    AudioManager.Play(SoundManager.SE_RM_CHALLENGE_IN01, GRADE_DISP_DELAY_SEC);

    yield return new WaitForSeconds(1.0f);

    // ランクpopup表示の完了を待つ
    yield return new WaitWhile(() => lwfGradeObj == null);

    // カーソルがランクに移動
    lwfGradeObj.lwf.GotoAndPlayMovie("_root", 2);

    yield return new WaitWhile(() => !lwfGradeEnd);

    _eppRankTextRootObj.SetActive(true);
    AudioManager.Play(SoundManager.SE_RTG_RANK_HIT01);

    // tmpEpp tracks where the gauge ended, so the campaign bonus starts from the value the base
    // gain reached.
    ulong tmpEpp = _cardInitEpp;
    ulong addEpp = _eppTotalValue;
    _cardEppGauge.SetUpdateCallback(onEppPlayingCallback);
    _cardEppGauge.SetParam(tmpEpp, addEpp, null, 0);
    StartCoroutine(_cardEppGauge.Play());
    yield return new WaitWhile(() => _cardEppGauge.IsPlaying);
    tmpEpp += addEpp;

    // キャンペーン付与
    if (_eppCampaignId != 0 && _eppCampaignValue != 0)
    {
      // Runs only when a qualifying campaign was found and its summed value is non-zero.
      yield return new WaitForSeconds(0.5f);

      _eppCampaignRoot.SetActive(true);
      AudioManager.Play(SoundManager.SE_GC_EXP1);
      AudioManager.Play(SoundManager.SE_RM_FIRE01);

      yield return new WaitForSeconds(0.5f);

      addEpp = (ulong)_eppCampaignValue;
      _cardEppGauge.SetParam(tmpEpp, addEpp, null, 0);
      StartCoroutine(_cardEppGauge.Play());
      yield return new WaitWhile(() => _cardEppGauge.IsPlaying);
    }

    // Replaces the running count with the final total of base gain plus campaign bonus.
    _eppTotalPoitnNumPlate.SetDispNum((int)(_eppTotalValue + _eppCampaignValue));

    // Clears the update callback so later uses of the gauge no longer drive the number plate.
    _cardEppGauge.SetUpdateCallback(null);

    // The popup plays only when the EP level rose during the match.
    if (_cardEpLvInit < _cardEpLvLast)
    {
      yield return epLevelUpAnimation(_cardEpLvInit, _cardEpLvLast);

      // ちょっと長く表示
      yield return new WaitForSeconds(0.5f);
    }

    setBusy(false);
  }

  /// <summary>
  /// Shows the EP level-up movie in the popup root, waits for its end event, then waits for a
  /// screen touch before hiding the popup.
  /// </summary>
  private IEnumerator epLevelUpAnimation(uint initEpLv, uint lastEpLv)
  {
    _popupRoot.SetActive(true);

    // The frame passed to each movie clip is the level plus one, e.g. levels 2 → 3 become frames 3
    // and 4.
    var epLvValue1 = (int)initEpLv + 1;
    var epLvValue2 = (int)lastEpLv + 1;

    var rootRect = _popupRoot.transform as RectTransform;
    bool lwfGradeEnd = false;
    LWFObject lwfGradeObj = null;
    LWFLoader.CreateLWF(rootRect, "ws/menu/match/tb/menu_match_tb_eleven_match_sub", "Match_ani_elev_eplvup_lwf", "Match_ani_elev_eplvup_info", 0, null, (id, obj) =>
    {
      lwfGradeObj = obj;
      ExtLWFDebug.DebugInfo(obj.lwf);
      lwfGradeObj.lwf.GotoAndStopMovie("_root", 1);
      obj.lwf.AddEventHandler("epLvUpEnd", (lwf, sender) =>
      {
        lwfGradeEnd = true;
      });

      postLwfEventValue(obj, "eplv1", epLvValue1);
      postLwfEventValue(obj, "eplv2", epLvValue2);
      postLwfEventValue(obj, "eplv", epLvValue2);
      postLwfEventValue(obj, "eplv1Num", epLvValue1);
      postLwfEventValue(obj, "eplv2Num", epLvValue2);
    }, 0);

    // ランクpopup表示の完了を待つ
    yield return new WaitWhile(() => lwfGradeObj == null);

    // LV，EPLv，結の部分から入って，Diまでループ
    lwfGradeObj.lwf.GotoAndPlayMovie("_root", 2);
    AudioManager.Play(SoundManager.SE_LEVEL_UP2, 0.2f);

    yield return new WaitWhile(() => !lwfGradeEnd);

    yield return Util.WaitTouchScreen(rootRect);

    _popupRoot.SetActive(false);
  }

  /// <summary>
  /// Shows the EP gained so far as the gauge's current value minus the card's starting EP.
  /// </summary>
  private void onEppPlayingCallback(TBnxGaugeObj gauge)
  {
    var diff = gauge.LvExpManager.expNow - _cardInitEpp;
    _eppTotalPoitnNumPlate.SetDispNum((int)diff);
  }

  private void updateEppMedals()
  {
    _medals[0].Set(_cardEpLvs[0]);
    _medals[1].Set(_cardEpLvs[1]);
  }

  private void updateEppLevels()
  {
    _eppRankText0.text = string.Format(EPLEVEL_FORMAT, _cardEpLvs[0]);
    _eppRankText1.text = string.Format(EPLEVEL_FORMAT, _cardEpLvs[1]);
  }

  /// <summary>
  /// On page 0, one press moves to page 1 and starts its animation. On any later page, the press
  /// requests the next scene, going through the EP reward lottery first when an EP reward id is
  /// set, and passing the coin reward scene as its parameter.
  /// </summary>
  public void OnOkButtonClicked()
  {
    if (IsBusy) return;

    AudioManager.Play(SoundManager.SE_OK);

    switch (PageNo)
    {
      case 0:
        {
          PageNo = 1;

          setBusy(true);
          _cardEppGauge.Setup();
          updateEppMedals();
          updateEppLevels();
          StartCoroutine(productionPage1Proc());
        }
        break;

      default:
        var wkEndMatch = Work.Result.Mode.Em.EndMatch;
        if (wkEndMatch.EpReward.Exists() && wkEndMatch.EpReward.EpRewardId != 0)
        {
          SwitchData.matchType = CSDEF.MATCH.TYPE.PLAY22;
          Option.Impl().SetSceneParam(SceneManager.Action.Ahead, "TBnxCoinReward");
          SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "EPRewardLottery");
        }
        else
        {
          SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "TBnxCoinReward");
        }
        // Staying busy after the scene request blocks further presses and back-key input.
        setBusy(true);
        break;
    }
  }
}
