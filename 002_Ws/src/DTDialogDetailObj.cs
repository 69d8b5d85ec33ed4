/*
 * Drives a card-detail dialog: SetUp stores a card id and a known/unknown flag, and OpenPreProcess
 * fills in the text, stars, type, position and radar chart straight from MasterData.
 * OpenPostProcess then loads the card faces and icons in parallel while the body is hidden, and
 * only shows the body once every load has finished. The normal and kira faces of the card, and
 * each rarity star, are pairs rotated around Y that a timed flip swaps. A single _isClick flag
 * stops the OK, card-tap and flip actions from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;
using static CSDEF;
using UnityEngine.UI;

/// <summary>
/// カード詳細
/// </summary>
public class DTDialogDetailObj : DialogBase
{

    /// <summary>各能力のタイプ</summary>
    public enum TYPE_PARAM
    {
        /// <summary>
        /// UpdateRadarChart casts buttonToggleRadarChart's active index to this enum, so the
        /// toggle's buttons must follow this order: index 0 is level 1, index 1 is the max level,
        /// and index 2 is the max level plus 10.
        /// </summary>
        LV_1,
        LV_MAX,
        LV_MAX_LB,
    }

    //----------------------------------- ColorSetTagText -----------------------------------
    private const float TIME_CHANGE = 0.5f;

    /// <summary>
    /// These five objects are registered in _textInfoList under ids that match their field names.
    /// </summary>
    public GameObject TXT_CARD_TYPE__TECHNIQUE;
    public GameObject TXT_CARD_TYPE__POWER;
    public GameObject TXT_CARD_TYPE__SPEED;
    public GameObject TXT_CARD_TYPE__STAMINA;
    public GameObject TXT_CARD_TYPE__BALANCE;

    //----------------------------- ColorSetTagText 2015/10/16時点 --------------------------
    //TXT_DT__00047={0}

    private TextInfo.List _TextInfoList = null;
    /// <summary>
    /// Built on the first get and reused afterwards; the TXT_DT__00047 entry has no object and is
    /// only read through its str in SetUpText.
    /// </summary>
    private TextInfo.List _textInfoList
    {
        get
        {
            if (_TextInfoList == null)
            {
                _TextInfoList = new TextInfo.List
                {
                    dic = new Dictionary<string, TextInfo.Replace>
                    {
                        {"TXT_DT__00047", new TextInfo.Replace(){id = "TXT_DT__00047",obj = null,}},
                        {"TXT_CARD_TYPE__TECHNIQUE", new TextInfo.Replace(){id = "TXT_CARD_TYPE__TECHNIQUE",obj = TXT_CARD_TYPE__TECHNIQUE}},
                        {"TXT_CARD_TYPE__POWER", new TextInfo.Replace(){id = "TXT_CARD_TYPE__POWER",obj = TXT_CARD_TYPE__POWER}},
                        {"TXT_CARD_TYPE__SPEED", new TextInfo.Replace(){id = "TXT_CARD_TYPE__SPEED",obj = TXT_CARD_TYPE__SPEED}},
                        {"TXT_CARD_TYPE__STAMINA", new TextInfo.Replace(){id = "TXT_CARD_TYPE__STAMINA",obj = TXT_CARD_TYPE__STAMINA}},
                        {"TXT_CARD_TYPE__BALANCE", new TextInfo.Replace(){id = "TXT_CARD_TYPE__BALANCE",obj = TXT_CARD_TYPE__BALANCE}},
                    },
                };
            }
            return _TextInfoList;
        }
        // Assignments are discarded, so the getter's lazily built list is the only one ever used.
        set
        {
        }
    }

    //---------------------------------------------------------------------------------------
    public CanvasGroup canvasGroupBody;

    /// <summary>
    /// card and cardKira are the two faces of one flippable card: OpenPreProcess sets card to 0
    /// degrees and cardKira to 180 around Y, and ChangeKiraCard swaps these angles and their
    /// sibling order.
    /// </summary>
    public GameObject card;
    public GameObject cardKira;
    public GameObject cardMask;
    /// <summary>
    /// Only its width-to-height ratio is used, in Awake, to fit the overlap card to the screen.
    /// </summary>
    public Sprite dummyCard;

    public Text playerName;			// 選手名
    public Text season;				// シーズン
    public Text team;				// チーム名
    public Text height;				// 身長
    public Text birthday;			// 誕生日
    public Text grade;				// 学年
    public Image role4;             // ポジション
    public GameObject[] nameRole4 = new GameObject[0];  // ポジション名

    /// <summary>
    /// Each star pairs a normal and a kira face that ChangeKiraStar flips in the same way as the
    /// card.
    /// </summary>
    public Star[] rarityStars = new Star[0];    // レア度
    [System.Serializable]
    public class Star
    {
        public GameObject obj;
        public GameObject normal;
        public GameObject kira;
    }

    /// <summary>
    /// Element i is shown only when the card's CardType equals i + 1.
    /// </summary>
    public GameObject[] types = new GameObject[0];  // 攻撃・守備

    // パラメータ関連
    public Text[] lv1 = new Text[2];
    /// <summary>
    /// Each element of lv1, lvMax and lvMaxLb gets the same level label in SetUpText, one label per
    /// radar chart mode.
    /// </summary>
    public Text[] lvMax = new Text[2];
    public Text[] lvMaxLb = new Text[2];

    public PosAptitudeGraph posAptitudeGraph;   // 相性特色

    public GameObject radarChartObj;			// レーダーチャート

    /// <summary>
    /// Indexed directly by CARD.SPSKILL values, and the last element is reserved for the team
    /// skill, so the array needs a slot above the largest SPSKILL value.
    /// </summary>
    public Skill[] skills = new Skill[0];       // スキル
    [System.Serializable]
    public class Skill
    {
        public Image icon;           // アイコン
        public Text name;            // スキル名
        public Text explain;         // 詳細
        public GameObject mask;      // マスク
    }

    public Sense sense = new Sense();  // センス
    [System.Serializable]
    public class Sense
    {
        public Image icon;           // アイコン
        public Image rank;           // ランクアイコン
        public Text name;            // センス名
        public Text explain;         // 詳細
    }

    public GameObject buttonNormalToKira;
    public GameObject buttonKiraToNormal;
    public ButtonToggle buttonToggleRadarChart;	// レーダーチャートボタン

    public GameObject cardOverlap;
    public GameObject cardOverlapCardObj;
    public GameObject cardOverlapCard;
    public GameObject cardOverlapMask;	// カード重ね合わせ用マスク

    /// <summary>
    /// Set by SetUp and read by every setup step, so SetUp has to run before the dialog opens.
    /// </summary>
    private uint _cardId;
    /// <summary>
    /// Only changes at the end of ChangeKira, so the radar chart and the overlap card keep
    /// following the old face while a flip is running.
    /// </summary>
    private bool _isKira;
    /// <summary>
    /// When false, cardMask and cardOverlapMask cover the card.
    /// </summary>
    private bool _isOpen;

    private TYPE_PARAM _typeParamActive;

    private FormationRadarChartBaseObj _radarChart;
    /// <summary>
    /// A lock shared by OnClickButtonOK, OnClickCard and OnClickChangeKira; the card and flip
    /// actions release it when they finish, but closing does not.
    /// </summary>
    private bool _isClick;
    /// <summary>
    /// Stays false until both faces have loaded, which keeps OnClickCard from opening the overlap
    /// early.
    /// </summary>
    private bool _isSetUpCard;

    void Awake()
    {
        // Example: a 600x840 sprite gives rate 1.4, and a 1080x1920 screen gives 1.78, so the else
        // branch keeps the width and sets the height to width * 1.4. A wider screen with a ratio
        // below 1.4 would keep the height and set the width to height / 1.4.
        float rate = dummyCard.rect.size.y / dummyCard.rect.size.x;
        float rateScreen = (float)Screen.height / (float)Screen.width;
        if (rate > rateScreen)
        {
            cardOverlapCardObj.GetComponent<RectTransform>().sizeDelta =
                new Vector2(cardOverlapCardObj.GetComponent<RectTransform>().sizeDelta.y / rate, cardOverlapCardObj.GetComponent<RectTransform>().sizeDelta.y);
        }
        else
        {
            cardOverlapCardObj.GetComponent<RectTransform>().sizeDelta =
                new Vector2(cardOverlapCardObj.GetComponent<RectTransform>().sizeDelta.x, cardOverlapCardObj.GetComponent<RectTransform>().sizeDelta.x * rate);
        }
    }

    public override IEnumerator Init()
    {
        // The body stays invisible until OpenPostProcess has finished loading.
        canvasGroupBody.alpha = 0.0f;

        SetRadarChart();

        _typeParamActive = TYPE_PARAM.LV_1;

        CardView cardViewNormal = card.GetComponent<CardView>();
        CardView cardViewKira = cardKira.GetComponent<CardView>();
        CardView cardViewOverlap = cardOverlapCard.GetComponent<CardView>();

        // Each CardView must report IsSetUp before base.Init runs; the waits run one after
        // another, but the total wait equals that of the slowest view.
        yield return new WaitWhile(() => cardViewNormal.IsSetUp() == false);
        yield return new WaitWhile(() => cardViewKira.IsSetUp() == false);
        yield return new WaitWhile(() => cardViewOverlap.IsSetUp() == false);

        yield return (StartCoroutine(base.Init()));
    }

    private void SetRadarChart()
    {
        if (_radarChart == null)
        {
            // The component is cached once and reused on every later SetUpRadarChart call.
            _radarChart = radarChartObj.GetComponent<FormationRadarChartBaseObj>();
        }
    }

    /// <summary>ポップアップ初期化</summary>
    public void SetUp(uint cardId, bool isOpen)
    {
        _cardId = cardId;
        _isOpen = isOpen;
    }

    /// <summary>開く前進行</summary>
    public override void OpenPreProcess()
    {
        // Clears any lock left over from a previous open, for example the one set by
        // OnClickButtonOK before it closed the dialog.
        _isClick = false;

        // Resets the flip so the normal face shows: card faces front, cardKira is turned away, and
        // card is drawn on top.
        card.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        cardKira.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        _isKira = false;
        card.transform.SetAsLastSibling();

        // Runs before SetUpText, which reads the str of this list's TXT_DT__00047 entry.
        _textInfoList.Set();

        buttonNormalToKira.SetActive(true);
        buttonKiraToNormal.SetActive(false);

        // Hides both card faces before their images load, so a previous card is not shown.
        SetUpCardInit();
        SetUpCardOverlap();

        SetUpText();
        SetUpNameRole4();
        SetUpRarityStars();
        SetUpTypes();
        posAptitudeGraph.SetAppropriateness(_cardId);

        // The toggle is initialised before UpdateRadarChart reads its active index.
        buttonToggleRadarChart.Init();
        UpdateRadarChart();
        // Called again after UpdateRadarChart, so the chart is set up twice on each open.
        SetUpRadarChart();
    }

    /// <summary>開く後進行</summary>
    public override IEnumerator OpenPostProcess()
    {
        canvasGroupBody.alpha = 0f;

        // All four loads start together and run at once; yielding each in turn waits until all of
        // them are done.
        List<Coroutine> coroutineList = new List<Coroutine>
        {
            StartCoroutine(SetUpCard()),                // カード
            StartCoroutine(SetUpRole4()),               // ポジション
            StartCoroutine(SetUpSkills()),              // スキル
            StartCoroutine(SetUpSense()),               // センス
        };

        if (coroutineList.Count > 0)
        {
            foreach (Coroutine coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }

        canvasGroupBody.alpha = 1f;
    }

    /// <summary>カード初期化</summary>
    void SetUpCardInit()
    {
        // SetUpCard raises these alphas back to 1 as each face finishes loading.
        card.GetComponent<CanvasGroup>().alpha = 0f;
        cardKira.GetComponent<CanvasGroup>().alpha = 0f;

        // 外部からのカード情報が不明の場合はマスク
        cardMask.SetActive(_isOpen == false);
    }

    /// <summary>カードをセットアップする</summary>
    IEnumerator SetUpCard()
    {
        // Cleared first, so a card tap is refused while the faces reload.
        _isSetUpCard = false;

        // 通常
        CardView cardView = card.GetComponent<CardView>();
        cardView.NotifyTarget = gameObject;

        bool loadEnd = false;

        cardView.SetCardSize(CARD.SIZE.LARGE);
        cardView.SetCard(_cardId, false, (() => loadEnd = true));

        // The normal face loads fully before the kira load starts, so the two loads run one after
        // the other.
        yield return new WaitWhile(() => loadEnd == false);

        card.GetComponent<CanvasGroup>().alpha = 1f;

        // キラ
        CardView cardViewKira = cardKira.GetComponent<CardView>();
        cardViewKira.NotifyTarget = gameObject;

        bool loadEndKira = false;

        cardViewKira.SetCardSize(CARD.SIZE.LARGE);
        cardViewKira.SetCard(_cardId, true, (() => loadEndKira = true));

        yield return new WaitWhile(() => loadEndKira == false);

        cardKira.GetComponent<CanvasGroup>().alpha = 1f;

        // 外部からのカード情報が不明の場合はマスク
        cardMask.SetActive(_isOpen == false);

        _isSetUpCard = true;
    }

    /// <summary>テキストセットアップ</summary>
    void SetUpText()
    {
        // Every lookup here indexes MasterData.Card by _cardId, so the id must exist in the master
        // data.
        MasterCard msCard = MasterData.Card[_cardId];

        // 選手名
        playerName.text = msCard.CardFullName;
        // シーズン
        season.text = CardUtil.GetSeasonAndSeriesText(_cardId);
        // チーム名
        team.text = CardUtil.GetClubNameText(_cardId);
        // 身長
        height.text = string.Format(TextResources.GetText("TXT_CARD_INFO__HEIGHT"), msCard.CardHeight);
        // 誕生日
        birthday.text = string.Format(TextResources.GetText("TXT_CARD_INFO__BIRTHDATE"), Util.GetDateString(msCard.BirthD));
        // 学年
        grade.text = msCard.CardGrade.ToString();
        // パラメータ参照条件
        for (int i = 0; i < lv1.Length; i++)
        {
            lv1[i].text = string.Format(_textInfoList.dic["TXT_DT__00047"].str, 1);
        }
        for (int i = 0; i < lvMax.Length; i++)
        {
            // The max level comes from the rarity record; for example, a MaxCardLevel of 50 shows
            // 50 here and 60 in lvMaxLb.
            lvMax[i].text = string.Format(_textInfoList.dic["TXT_DT__00047"].str, MasterData.CardRarity[msCard.CardRarityId].MaxCardLevel);
        }
        for (int i = 0; i < lvMaxLb.Length; i++)
        {
            lvMaxLb[i].text = string.Format(_textInfoList.dic["TXT_DT__00047"].str, MasterData.CardRarity[msCard.CardRarityId].MaxCardLevel + 10);
        }
    }

    /// <summary>ポジション名</summary>
    void SetUpNameRole4()
    {
        // Example: a PosCatId with value 3 shows nameRole4[2] and hides every other entry.
        CARD.ROLE4 posCatId = MasterData.Card[_cardId].PosCatId;

        foreach (CARD.ROLE4 role4 in System.Enum.GetValues(typeof(CARD.ROLE4)))
        {
            // The default value is skipped, so nameRole4 needs one entry for each non-default
            // ROLE4 value, starting at index 0.
            if (role4 != default(CARD.ROLE4))
            {
                if (posCatId == role4)
                {
                    nameRole4[(int)role4 - 1].SetActive(true);
                }
                else
                {
                    nameRole4[(int)role4 - 1].SetActive(false);
                }
            }
        }
    }

    /// <summary>レア度</summary>
    void SetUpRarityStars()
    {
        // The rarity record's Id is used as the star count; for example, 3 with five stars shows
        // indices 0 to 2.
        int num = MasterData.CardRarity[MasterData.Card[_cardId].CardRarityId].Id;
        if (rarityStars.Length > 0)
        {
            for (int i = 0; i < rarityStars.Length; i++)
            {
                rarityStars[i].obj.SetActive(false);

                rarityStars[i].normal.SetActive(false);
                rarityStars[i].normal.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

                // The kira face is moved to the back and turned away, so the normal face shows
                // until a flip.
                rarityStars[i].kira.transform.SetAsFirstSibling();
                rarityStars[i].kira.SetActive(false);
                rarityStars[i].kira.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

                if (i < num)
                {
                    rarityStars[i].obj.SetActive(true);

                    rarityStars[i].normal.SetActive(true);
                    rarityStars[i].kira.SetActive(true);
                }
            }
        }
    }

    /// <summary>ポジションアイコン</summary>
    IEnumerator SetUpRole4()
    {
        Sprite loadTexture = null;

        bool isLoadEnd = false;

        // The callback fires when the sprite is ready, and the flag holds the coroutine until
        // then.
        TextureLoader.CardRole4IconAgent.ExecSprite(tex =>
        {
            loadTexture = tex;
            isLoadEnd = true;
        }, MasterData.Card[_cardId].PosCatId);

        yield return new WaitWhile(() => isLoadEnd == false);

        role4.sprite = loadTexture;
    }

    /// <summary>攻撃・守備</summary>
    void SetUpTypes()
    {
        if (types.Length > 0)
        {
            for (int i = 0; i < types.Length; i++)
            {
                // The CardType values count from 1, while the array counts from 0.
                if (i + 1 == (int)MasterData.Card[_cardId].CardType)
                {
                    types[i].SetActive(true);
                }
                else
                {
                    types[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>レーダーチャートをセットアップする</summary>
    private void SetUpRadarChart()
    {
        uint[] paramMinEx = new uint[6];
        uint[] paramMinBase = new uint[6];
        for (int i = 0; i < 6; i++)
        {
            paramMinEx[i] = 0;
        }

        Dictionary<CARD.PARAM, uint> paramMin = new Dictionary<CARD.PARAM, uint>();
        foreach (var item in (MasterData.Card[_cardId]).GetParamsMin())
        {
        }

        // LV_1 keeps level 1; the other modes ask CardUtil for the max level, with 10 passed for
        // the limit-break case.
        uint lv = 1;
        switch (_typeParamActive)
        {
            case TYPE_PARAM.LV_1:
                break;

            case TYPE_PARAM.LV_MAX:
                lv = CardUtil.GetLevelMax(_cardId);
                break;

            case TYPE_PARAM.LV_MAX_LB:
                lv = CardUtil.GetLevelMax(_cardId, 10);
                break;
        }
        // The values follow the face that is currently showing, so the chart is rebuilt after each
        // flip.
        paramMin = CardUtil.GetParamsDic(_cardId, lv, _isKira);

        int idx = 0;
        foreach (CARD.PARAM param in System.Enum.GetValues(typeof(CARD.PARAM)))
        {
            // The default value is skipped, and the rest fill the six slots in enum order, so
            // CARD.PARAM can hold at most six non-default values before idx runs past the arrays.
            if (param != default(CARD.PARAM))
            {
                paramMinEx[idx] = paramMin[param];
                if (_isKira)
                {
                    paramMinBase[idx] = 0;
                }
                idx++;
            }
        }

        if (_radarChart != null)
        {
            if (_isKira)
            {
                // A base array is passed only for the kira face, with every slot set to 0.
                _radarChart.init(paramMinEx, true, paramMinBase);
            }
            else
            {
                _radarChart.init(paramMinEx, true, null);
            }
        }

        // Turning the object off and back on makes Unity call its OnDisable and OnEnable.
        radarChartObj.SetActive(false);
        radarChartObj.SetActive(true);
    }

    /// <summary>レーダーチャート変更ボタンを押した時処理</summary>
    public void OnClickChangeRadarChart()
    {
        USnd.AudioManager.Play(SoundManager.SE_SWITCH, -1f);

        UpdateRadarChart();
    }

    /// <summary>レーダーチャートを更新する</summary>
    void UpdateRadarChart()
    {
        // Example: an active index of 2 selects LV_MAX_LB, so the chart shows the values at the
        // max level plus 10.
        _typeParamActive = (TYPE_PARAM)buttonToggleRadarChart.GetIndexActive();

        SetUpRadarChart();
    }

    /// <summary>スキルをセットアップする</summary>
    IEnumerator SetUpSkills()
    {
        List<Coroutine> coroutineList = new List<Coroutine>();

        MasterCard msCard = MasterData.Card[_cardId];

        // Unlike other enum loops here, this one does not skip the default value, so every SPSKILL
        // value is used as an index into skills.
        foreach (CARD.SPSKILL spskill in System.Enum.GetValues(typeof(CARD.SPSKILL)))
        {
            uint spSkillId = msCard.GetSpSkillId((int)spskill);

            // An id of 0 means the slot is empty: its icon is made transparent, its text is
            // cleared and its mask is shown.
            if (spSkillId > 0)
            {
                MasterCardSpSkill msSpSkill = MasterData.CardSpSkill[spSkillId];

                coroutineList.Add(StartCoroutine(SetSkillRankIcon((int)spskill, msSpSkill.SpSkillRank)));
                skills[(int)spskill].name.text = msSpSkill.SpSkillName;
                skills[(int)spskill].explain.text = msSpSkill.SpSkillDesc;
                skills[(int)spskill].mask.SetActive(false);
            }
            else
            {
                skills[(int)spskill].icon.sprite = null;
                skills[(int)spskill].icon.color = new Color(1f, 1f, 1f, 0f);
                skills[(int)spskill].name.text = string.Empty;
                skills[(int)spskill].explain.text = string.Empty;
                skills[(int)spskill].mask.SetActive(true);
            }
        }

        // The team skill always takes the last slot, after the special skills.
        int idxTeam = skills.Length - 1;

        if (msCard.TeamSkillId > 0)
        {
            MasterCardTeamSkill msTeamSkill = MasterData.CardTeamSkill[msCard.TeamSkillId];

            // Only rankTeam is passed, so SetSkillRankIcon skips the special-skill load.
            coroutineList.Add(StartCoroutine(SetSkillRankIcon(idxTeam, rankTeam: msTeamSkill.Rank)));
            skills[idxTeam].name.text = msTeamSkill.TeamSkillName;
            skills[idxTeam].explain.text = msTeamSkill.GetTeamSkillDesc();
            skills[idxTeam].mask.SetActive(false);
        }
        else
        {
            skills[idxTeam].icon.sprite = null;
            skills[idxTeam].icon.color = new Color(1f, 1f, 1f, 0f);
            skills[idxTeam].name.text = string.Empty;
            skills[idxTeam].explain.text = string.Empty;
            skills[idxTeam].mask.SetActive(true);
        }

        if (coroutineList.Count > 0)
        {
            foreach (Coroutine coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }
    }

    /// <summary>スキルランクアイコンをセットアップする</summary>
    private IEnumerator SetSkillRankIcon(int index, SPSKILL.RANK rankSp = SPSKILL.RANK.NONE, TEAMSKILL.RANK rankTeam = TEAMSKILL.RANK.NONE)
    {
        Sprite loadTexture = null;

        // If both ranks are NONE, nothing loads and the icon keeps its current sprite and colour.
        if (rankSp != SPSKILL.RANK.NONE)
        {
            bool isLoadEnd = false;

            TextureLoader.SkillRankIconAgent.ExecSprite(tex =>
            {
                loadTexture = tex;
                isLoadEnd = true;
            }, rankSp);

            yield return new WaitWhile(() => isLoadEnd == false);
        }

        if (rankTeam != TEAMSKILL.RANK.NONE)
        {
            bool isLoadEnd = false;

            TextureLoader.SkillRankIconAgent.ExecSprite(tex =>
            {
                loadTexture = tex;
                isLoadEnd = true;
            }, rankTeam);

            yield return new WaitWhile(() => isLoadEnd == false);
        }

        // The icon becomes opaque only once a sprite has arrived, which undoes the transparent
        // colour set for empty slots.
        if (loadTexture != null)
        {
            skills[index].icon.sprite = loadTexture;
            skills[index].icon.color = new Color(1f, 1f, 1f, 1f);
        }

    }

    /// <summary>センスをセットアップする</summary>
    IEnumerator SetUpSense()
    {
        MasterCard msCard = MasterData.Card[_cardId];

        MasterCardKnack msKnack = MasterData.CardKnack[msCard.KnackId];

        // The sense icon and rank icon load at once, and the name and description are written only
        // after both are done.
        List<Coroutine> coroutineList = new List<Coroutine>
        {
            StartCoroutine(SetSenseIcon((uint)msKnack.Id)),
            StartCoroutine(SetSenseRankIcon(msKnack.CardKnackRank)),
        };

        if (coroutineList.Count > 0)
        {
            foreach (Coroutine coroutine in coroutineList)
            {
                yield return coroutine;
            }
        }

        sense.name.text = msKnack.CardKnackName;
        sense.explain.text = msKnack.GetKnackDesc();
    }

    /// <summary>センスアイコンをセットアップする</summary>
    private IEnumerator SetSenseIcon(uint id)
    {
        Sprite loadTexture = null;

        bool isLoadEnd = false;

        TextureLoader.SenseIconAgent.ExecSprite(tex =>
        {
            loadTexture = tex;
            isLoadEnd = true;
        }, id, KNACK.SIZE.SMALL, true);

        yield return new WaitWhile(() => isLoadEnd == false);

        sense.icon.sprite = loadTexture;
    }

    /// <summary>センスランクアイコンをセットアップする</summary>
    private IEnumerator SetSenseRankIcon(uint rank)
    {
        Sprite loadTexture = null;

        bool isLoadEnd = false;

        TextureLoader.SkillRankIconAgent.ExecSprite(tex =>
        {
            loadTexture = tex;
            isLoadEnd = true;
        }, (SPSKILL.RANK)rank);

        yield return new WaitWhile(() => isLoadEnd == false);

        sense.rank.sprite = loadTexture;
    }

    /// <summary>OKボタンを押した時処理</summary>
    public void OnClickButtonOK()
    {
        // Guards against a second close while the first is running; the flag is not released here,
        // and OpenPreProcess clears it on the next open.
        if (_isClick == false)
        {
            _isClick = true;

            USnd.AudioManager.Play(SoundManager.SE_CANCEL, -1f);

            canvasGroupBody.alpha = 0f;

            StartCoroutine(Close(false));
        }
    }

    /// <summary>カード重ね合わせを初期化する</summary>
    void SetUpCardOverlap()
    {
        cardOverlap.SetActive(false);

        // 外部からのカード情報が不明の場合はマスク
        cardOverlapMask.SetActive(_isOpen == false);
    }

    /// <summary>カードを押した時処理</summary>
    public void OnClickCard()
    {
        // Refused while any other action holds the lock or while the faces are still loading.
        if (_isClick == false && _isSetUpCard)
        {
            _isClick = true;

            USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN, -1f);
            StartCoroutine(DispCardOverlap());
        }
    }

    /// <summary>カード重ね合わせを表示する</summary>
    IEnumerator DispCardOverlap()
    {
        cardOverlap.SetActive(true);

        CanvasGroup cv = null;
        cv = cardOverlapCard.GetComponent<CanvasGroup>();
        // A UnityEngine.Object converts to false when it is null or destroyed, so a CanvasGroup is
        // added only when none exists.
        if (false == cv)
        {
            cv = cardOverlapCard.AddComponent<CanvasGroup>();
        }
        cv.alpha = 0f;

        CardView cardView = cardOverlapCard.GetComponent<CardView>();
        cardView.NotifyTarget = gameObject;

        bool loadEnd = false;

        cardView.SetCardSize(CARD.SIZE.LARGE);
        // The overlap shows whichever face is current, based on _isKira.
        cardView.SetCard(_cardId, _isKira, () => loadEnd = true);

        // 外部からのカード情報が不明の場合はマスク
        cardOverlapMask.SetActive(_isOpen == false);

        yield return new WaitWhile(() => loadEnd == false);

        cv.alpha = 1f;

        // Holds the lock while the overlap stays open; OnClickCardOverlap deactivates it, and only
        // then can the other actions run again.
        yield return new WaitWhile(() => cardOverlap.activeInHierarchy == true ? true : false);

        _isClick = false;
    }

    /// <summary>カード重ね合わせを押した時処理</summary>
    public void OnClickCardOverlap()
    {
        // Hiding the overlap ends the wait in DispCardOverlap, which then releases _isClick.
        cardOverlap.SetActive(false);
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_CLOSE, -1f);
    }

    /// <summary>カードキラ変更を押した時処理</summary>
    public void OnClickChangeKira()
    {
        if (_isClick == false)
        {
            _isClick = true;

            USnd.AudioManager.Play(SoundManager.SE_SWITCH, -1f);
            StartCoroutine(ChangeKira());
        }
    }

    /// <summary>カードキラを変更する</summary>
    IEnumerator ChangeKira()
    {
        // The buttons switch at once and are set again at the end, once _isKira matches the face
        // that now shows.
        bool toKira = !_isKira;

        // ボタン切り替え
        if (toKira)
        {
            buttonNormalToKira.SetActive(false);
            buttonKiraToNormal.SetActive(true);
        }
        else
        {
            buttonNormalToKira.SetActive(true);
            buttonKiraToNormal.SetActive(false);
        }

        // カード切り替え
        List<Coroutine> coroutineList = new List<Coroutine>
        {
            StartCoroutine(ChangeKiraCard(toKira)),
        };

        // 星切り替え
        coroutineList.Add(StartCoroutine(ChangeKiraStars(toKira)));

        // The card flip and the star flips run at the same time; both are awaited before the state
        // changes.
        foreach (Coroutine coroutine in coroutineList)
        {
            yield return coroutine;
        }

        if (toKira)
        {
            _isKira = true;
            // Rebuilds the radar chart with the new face's values; this must come after _isKira is
            // set.
            SetUpRadarChart();
            buttonNormalToKira.SetActive(false);
            buttonKiraToNormal.SetActive(true);
        }
        else
        {
            _isKira = false;
            SetUpRadarChart();
            buttonNormalToKira.SetActive(true);
            buttonKiraToNormal.SetActive(false);
        }

        _isClick = false;
    }

    /// <summary>カードキラを切り替える</summary>
    IEnumerator ChangeKiraCard(bool toKira)
    {
        float deg = 0f;
        float time = 0f;
        bool isContinue = true;
        bool isHalfOver = false;

        // The predicate runs once per frame. Example: after 0.25 s, deg = 180 * 0.25 / 0.5 = 90,
        // and clamping time to TIME_CHANGE makes the last frame land exactly on 180.
        yield return new WaitWhile(() =>
        {
            time += Time.deltaTime;
            if (time > TIME_CHANGE)
            {
                time = TIME_CHANGE;
                isContinue = false;
            }

            deg = 180f * (time / TIME_CHANGE);

            if (toKira)
            {
                card.transform.rotation = Quaternion.Euler(0f, deg, 0f);
                cardKira.transform.rotation = Quaternion.Euler(0f, 180f - deg, 0f);
            }
            else
            {
                card.transform.rotation = Quaternion.Euler(0f, 180f - deg, 0f);
                cardKira.transform.rotation = Quaternion.Euler(0f, deg, 0f);
            }

            // Past 90 degrees, the incoming face is moved to the front so it draws over the
            // outgoing one.
            if (isHalfOver == false && deg > 90f)
            {
                isHalfOver = true;
                if (toKira)
                {
                    cardKira.transform.SetAsLastSibling();
                }
                else
                {
                    card.transform.SetAsLastSibling();
                }
            }

            return isContinue;
        });
    }

    /// <summary>キラの星を切り替える</summary>
    IEnumerator ChangeKiraStars(bool toKira)
    {
        List<Coroutine> coroutineList = new List<Coroutine>();

        int index = 0;

        float time = 0f;
        bool isContinue = true;

        int rarity = MasterData.CardRarity[MasterData.Card[_cardId].CardRarityId].Id;

        // Example: rarity 5 gives an interval of 0.1 s, so the stars start near 0, 0.1, 0.2, 0.3
        // and 0.4 s, and each flips over 0.2 s.
        float interval = TIME_CHANGE / rarity;

        yield return new WaitWhile(() =>
        {
            time += Time.deltaTime;

            if (time > TIME_CHANGE)
            {
                time = TIME_CHANGE;
                isContinue = false;
            }

            // At most one star starts per frame, so a long frame delays the stars that follow
            // rather than starting several at once.
            if (time > interval * index)
            {
                coroutineList.Add(StartCoroutine(ChangeKiraStar(toKira, index, interval * 2)));
                index++;
            }

            // Ends the wait as soon as the last star has started; the loop below then waits for
            // every star flip to finish.
            if (index + 1 > rarity)
            {
                isContinue = false;
            }

            return isContinue;
        });

        foreach (Coroutine coroutine in coroutineList)
        {
            yield return coroutine;
        }
    }

    /// <summary>キラの星を切り替える</summary>
    IEnumerator ChangeKiraStar(bool toKira, int index, float timeChange)
    {
        float deg = 0f;
        float time = 0f;
        bool isContinue = true;
        bool isHalfOver = false;

        yield return new WaitWhile(() =>
        {
            time += Time.deltaTime;
            if (time > timeChange)
            {
                time = timeChange;
                isContinue = false;
            }

            // Works like ChangeKiraCard for a single star, but with the duration passed in.
            deg = 180f * (time / timeChange);

            if (toKira)
            {
                rarityStars[index].normal.transform.rotation = Quaternion.Euler(0f, deg, 0f);
                rarityStars[index].kira.transform.rotation = Quaternion.Euler(0f, 180f - deg, 0f);
            }
            else
            {
                rarityStars[index].normal.transform.rotation = Quaternion.Euler(0f, 180f - deg, 0f);
                rarityStars[index].kira.transform.rotation = Quaternion.Euler(0f, deg, 0f);
            }

            if (isHalfOver == false && deg > 90f)
            {
                isHalfOver = true;
                if (toKira)
                {
                    rarityStars[index].kira.transform.SetAsLastSibling();
                }
                else
                {
                    rarityStars[index].normal.transform.SetAsLastSibling();
                }
            }

            return isContinue;
        });
    }

    /// <summary>
    /// The back key follows the same path as the OK button, including its sound and the _isClick
    /// guard.
    /// </summary>
    protected override void OnBackKey()
    {
        OnClickButtonOK();
    }
}
