/*
 * Drives a card-selection screen for a match mode: it shows the chosen user card's details, places
 * an entry-status marker on each formation position, and starts either random matching or a room
 * match as host or guest. Setup reads the current match work, builds markers from today's
 * formation and fills the BP cost and card panel. updateAvailableStatusProc then recolors the
 * markers from server entry rates or from room info. Button handlers start coroutines that run a
 * card-over dialog and a BP heal dialog, call the web API and request a scene change. setBusy and
 * IsBusy make a second status update or matching start be ignored while one runs, with the root
 * canvas group and menu locked meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ROLE = CSDEF.CARD.ROLE;
using ROLE_APPROPRIATENESS = CSDEF.CARD.ROLE_APPROPRIATENESS;

using Debug = UnityEngine.Debug;

//----------------------------------------------------------------
//  TBnxCardSelectBaseObj クラスの定義
//----------------------------------------------------------------
public class TBnxCardSelectBaseObj : MonoBehaviour
{
    // SerializeField
    [SerializeField] Sprite[]       _baseSprites    = new Sprite[0];
    /// <summary>
    /// These sprites and those in _baseSprites are found by case-insensitive name match in
    /// getRoleSprite and getBaseSprite, so asset names must follow the prefixes built there.
    /// </summary>
    [SerializeField] Sprite[]       _roleSprites    = new Sprite[0];
    /// <summary>
    /// One object per card type; setTypeObjs activates only those whose GameObject name equals the
    /// type enum name, ignoring case, and hides the rest.
    /// </summary>
    [SerializeField] GameObject[]   _typeObjs       = new GameObject[0];
    /// <summary>
    /// Made non-interactive by setBusy while a coroutine runs.
    /// </summary>
    [SerializeField] CanvasGroup    _rootCvg;
    /// <summary>
    /// Hidden in Awake; its transform only seeds the DummyMarkerInfo positions, while the visible
    /// markers are clones of _markPrefab under _markContent.
    /// </summary>
    [SerializeField] GameObject     _markTemplate;
    [SerializeField] RectTransform  _markContent;
    [SerializeField] GameObject     _markPrefab;
    [SerializeField] TBnxPosAptitude    _posApt;
    [SerializeField] Text           _formationText;
    [SerializeField] GameObject     _iconAvailable;
    [SerializeField] Image          _subHeaderBase;
    [SerializeField] CardView       _cardView;
    [SerializeField] Text           _nameText;
    [SerializeField] Text           _levelText;
    [SerializeField] Image          _roleImage;
    [SerializeField] Text           _gradeText;
    [SerializeField] RadarChartScript   _paramRadar;
    [SerializeField] Text           _totalParamText;
    [SerializeField] Text           _epLvText;
    [SerializeField] Slider         _epPointBar;
    [SerializeField] SwitchRestValue     _epPointRestValue;
    [SerializeField] Image          _epMedalImage;
    [SerializeField] TBnxCampaignManager    _campaignManager;
    [SerializeField] TBnxMatchingPanel      _matchingPanel;
    [SerializeField] Text           _entryCost;
    [SerializeField] Button         _entryButton;
    /// <summary>
    /// Shown by updateEntryButton when the card has no GOOD aptitude for any role in the formation.
    /// </summary>
    [SerializeField] GameObject     _errorMsgRoot;

    // not SerializeField
    ulong _userCardId;

    /// <summary>
    /// Set in Setup; setupMarker, updateFriendMatchEntryRate and updateEntryButton all index master
    /// formation data with it, so Setup must run before any of them.
    /// </summary>
    uint            _formationId;

    /// <summary>
    /// BP charged per match; shown on the entry button and passed as both cost arguments to the
    /// heal dialog.
    /// </summary>
    uint            _costBp;

    /// <summary>
    /// Markers grouped by role; list index j within a role is the j-th occurrence of that role in
    /// the formation's position list, which updateFriendMatchEntryRate relies on to map markers to
    /// position numbers.
    /// </summary>
    Dictionary<ROLE, List<TBnxMarkerObj>>
                    _markDic = new Dictionary<ROLE, List<TBnxMarkerObj>>();
    /// <summary>
    /// Cost text color used when the user's current BP is below _costBp.
    /// </summary>
    readonly Color32 DISABLE_COST_COL = new Color32(255, 90, 0, 255);

    const float PARSE_X = 0.3f;

    //============================================================
    // 状態定義
    //============================================================
    #region Stasus
    private MatchingStatus          _matchingState;
    /// <summary>
    /// Set by the matching panel's cancel callback and checked by every wait in randomMatchingProc,
    /// which then breaks out and records Cancel.
    /// </summary>
    private bool                    _cancelRequest;

    /// <summary>
    /// Outcome of randomMatchingProc: Cancel and Timeout send CancelJoin if the entry was accepted,
    /// Failed and Timeout show the not-found dialog, and anything but Success returns to TBnxTop.
    /// </summary>
    enum MatchingStatus
    {
        None,
        Success,
        Failed,
        Cancel,
        Timeout,
    }
    #endregion

    /// <summary>
    /// True from setBusy(true) until the running coroutine calls setBusy(false);
    /// UpdateAvailableStatus and OnMatchingButtonClicked return at once while it is set.
    /// </summary>
    public bool IsBusy
    {
        get;
        private set;
    }

    //============================================================
    // 初期化系
    //============================================================

    //----------------------------------------------------
    // 初回協力関数：Awake()
    //----------------------------------------------------
    void Awake()
    {
        // The template only supplies positions, and the error message stays hidden until
        // updateEntryButton finds no role the card fits.
        _markTemplate.SetActive(false);
        _errorMsgRoot.SetActive(false);
    }

    //----------------------------------------------------
    // [NB専用] フォーメーションの作り方は特殊なのでPosAssignedUsersは作らない
    //----------------------------------------------------
    private void setupMarker(uint formationId)
    {
        // Counts how often each role appears in the formation, then clones one marker per
        // occurrence, placed by GetRoleMarkerPos with its index and the role's total; a role
        // listed three times gets markers j = 0, 1, 2, each placed with count 3. Role values are
        // walked from 13 down to 1, so value 0 and any value above 13 get no marker. New markers
        // start as Type.None until an entry-rate update sets them.
        TBElevenMatch.DummyMarkerInfo markerInfo = new TBElevenMatch.DummyMarkerInfo();
        markerInfo.Initialize(_markTemplate.transform);

        var mstFormation = Ws.MasterData.Formation[formationId];
        var mstRoles = mstFormation.GetPosRoles();

        var roleCountDic = new Dictionary<ROLE, int>();
        foreach (var r in mstRoles) {
            if (!roleCountDic.ContainsKey(r))
                roleCountDic.Add(r, 0);
            roleCountDic[r]++;
        }

        for (int i=13; i>0; i--) {
            ROLE r = (ROLE)i;
            int count;
            if (roleCountDic.TryGetValue(r, out count)) {   // 見つからなかったらそのロールは普通に無いので何もしない
                for (int j=0; j<count; j++) {
                    var markObj = GameObject.Instantiate(_markPrefab, _markContent, false);
                    var markComp = markObj.GetComponent<TBnxMarkerObj>();
                    markComp.SetType(TBnxMarkerObj.Type.None);
                    var rect = markObj.transform as RectTransform;
                    rect.localPosition = markerInfo.GetRoleMarkerPos(r, j, count);

                    if (!_markDic.ContainsKey(r))
                        _markDic.Add(r, new List<TBnxMarkerObj>());
                    _markDic[r].Add(markComp);
                }
            }
        }

        _formationText.text = mstFormation.FormationName;

        // The availability icon shows only for random matches, the same test that selects the
        // entry-rate branch in updateAvailableStatusProc.
        _iconAvailable.SetActive(
            TBElevenMatch.WORK.Local.IsRandomMatch());
    }

    private void updateButtonText()
    {
        // Example: a cost of 30 with 20 BP gives DISABLE_COST_COL, while 30 or more BP gives
        // white. Only the text color changes; the button's interactable state comes from
        // updateEntryButton.
        _entryCost.text = _costBp.ToString();
        bool isPossibleToMatch = _costBp <= ExUserWork.GetNowBp(Ws.WorkData.Work.User);
        _entryCost.color = isPossibleToMatch ? Color.white : (Color)DISABLE_COST_COL;
    }

    //============================================================
    // クイックイベント系
    //============================================================

    //----------------------------------------------------
    // 画面がアクティブになった「直後」に実行される
    //----------------------------------------------------
    public void Setup()
    {
        // Order matters: _formationId must be set before setupMarker and before
        // updateUserCardInfo, whose updateEntryButton reads it.
        uint emId        = TBElevenMatch.WORK.Local.CurrentEmId;
        Ws.WorkData.Mode.Em.MatchWork emMatchWork
            = ExEmMtachWork.SearchMatch(Ws.WorkData.Work.Mode.Em.Matches, emId);

        _formationId = emMatchWork.TodaysFormationId;

        setupMarker(_formationId);

        _costBp = emMatchWork.ConsumeBp;
        updateButtonText();

        _campaignManager.Setup(emMatchWork, Ws.WTTime.GetNowJST());

        // The card list's selection is used when valid, otherwise the saved id; either way the
        // chosen id is saved back before the panel is filled.
        ulong userCardId = CardListCommon.SelectUserCardId;
        if (!TBElevenMatch.COMMON.IsValidUserCardId(userCardId))
            userCardId = TBElevenMatch.COMMON.LoadCurrenUserCardId();
        TBElevenMatch.COMMON.SaveCurrenUserCardId(userCardId);

        updateUserCardInfo(userCardId);
    }

    public void OnUpdateAvailableButtonClicked()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        UpdateAvailableStatus();
    }

    public void UpdateAvailableStatus()
    {
        // Ignored while another status update or a matching run holds the busy flag; the coroutine
        // clears it at its end.
        if (IsBusy)
            return;

        setBusy(true);
        StartCoroutine(updateAvailableStatusProc());
    }

    private IEnumerator updateAvailableStatusProc()
    {
        // Random matches fetch per-role entry rates for the current event and difficulty, and
        // guests fetch the room they are joining. Any other case only recolors markers from
        // whatever room info is already stored, which marks every position Available if none
        // exists.
        TBElevenMatch.LocalWorkData localWork = TBElevenMatch.WORK.Local;

        if (localWork.IsRandomMatch()) {
            yield return Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.GetEntryRates {
                EmId = localWork.CurrentEmId,
                Difficulty = (uint)localWork.Difficulty,
            }, true, true);

            updateRandomMatchEntryRate();
        }else if (localWork.IsGuest()) {
            yield return Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.Room.GetRoomInfo {
                RoomCode = localWork.EntryRoomCode
            }, true, true);

            updateFriendMatchEntryRate();

            // If the room is gone, the dialog is shown and, once it closes, the scene goes back;
            // busy is still cleared afterwards.
            if (Ws.WorkData.Work.Result.Mode.Em.Room.GetRoomInfo.IsRoomLost)
            {
                var messageText = Ws.TextResources.GetText("TXT_TB__00101"); // ロビーが見つかりませんでした。
                var titleText = Ws.TextResources.GetText("TXT_TB__00080");    // "ロビーが見つからない"

                    SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                    messageText, Ws.DialogManager.TemplateType.OkOnly, titleText);
            
        
            
                yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
                OnBackButtonClicked(); 
            }
        }else {
            updateFriendMatchEntryRate();
        }


        setBusy(false);
    }

    private void updateFriendMatchEntryRate()
    {
        // Position numbers are 1-based in formation order. fnGetPosNo finds the idx-th occurrence
        // of a role: roles [A, B, A] map A idx 0 to 1 and A idx 1 to 3, and 0 means there is no
        // such occurrence. A marker becomes Empty when its position already has an assigned user
        // in the stored room info, and Available otherwise.
        Ws.MasterFormation mstFormation = Ws.MasterData.Formation[_formationId];
        IEnumerable<PosRoleNo<ROLE, uint>> mstRoles = mstFormation.GetPosRoles().Select((r, n) => new PosRoleNo<ROLE, uint>(r, (uint)(n + 1)));
        var fnGetPosNo = new Func<ROLE, int, uint>((role, idx) => {
            var r = mstRoles.Where(e => e.Role == role).Where((e, n) => n == idx).FirstOrDefault();
            return (r != null) ? r.No : 0;
        });
        var fnPosIsEntried = new Func<ROLE, int, bool>((role, idx) => {
            // Without stored room info every position counts as not taken.
            if (Ws.WorkData.Work.Result.Mode.Em.Room.GetRoomInfo.Exists()) {
                var roomInfo = Ws.WorkData.Work.Result.Mode.Em.Room.GetRoomInfo;
                uint posNo = fnGetPosNo(role, idx);
                return (posNo != 0) && roomInfo.PosAssignedUsers.ContainsKey(posNo);
            }
            return false;
        });

        // Markerの状態をセット
        foreach (var rm in _markDic) {
            ROLE role = rm.Key;
            var markers = rm.Value;
            for (int i=0; i<markers.Count; i++) {
                var marker = markers[i];
                TBnxMarkerObj.Type type = fnPosIsEntried(role, i) ? TBnxMarkerObj.Type.Empty : TBnxMarkerObj.Type.Available;
                marker.SetType(type);
            }
        }
    }

    private void updateRandomMatchEntryRate()
    {
        // Each role's share of all entries is divided by its number of positions, then scaled
        // against the largest such value to a 0 to 100 margin. Example: rate 2 for role A and 6
        // for role B give a total of 8; with A on 1 position and B on 4, A = 2/1/8 = 0.25 and B =
        // 6/4/8 = 0.1875, so the margins are 100 and 75.
        var wkRates = Ws.WorkData.Work.Result.Mode.Em.GetEntryRates.RoleEntryRates;
        var wkThresholds = Ws.WorkData.Work.Result.Mode.Em.GetEntryRates.RateThreshold;

        // 閾値取得
        int threshold1 = int.MinValue;
        // Missing thresholds keep these extremes: without index 1 no marker can be Empty, and
        // without index 2 none can be Crowded. The swap keeps threshold1 as the lower bound.
        int threshold2 = int.MaxValue;
        {
            foreach (var th in wkThresholds) {
                switch (th.Index) {
                case 1: threshold1 = (int)th.Value; break;
                case 2: threshold2 = (int)th.Value; break;
                }
            }

            if (threshold1 > threshold2)
                Ws.Util.Swap(ref threshold1, ref threshold2);
        }

        // 検索用データを作成
        uint minEntryNum = 0;
        var entryNumDic = new Dictionary<ROLE, uint>();
        foreach (var rw in wkRates) {
            ROLE role = rw.Role;
            uint entryNum = rw.Rate;

            // Only the first rate per role counts; duplicates are skipped and not added to the
            // total.
            if (entryNumDic.ContainsKey(role))
                continue;

            minEntryNum += entryNum;
            entryNumDic.Add(role, entryNum);
        }

        // フォーメーションに指定されているポジションの総数に対する、そのポジションのエントリ数の割合を計算する
        float maxRate = 0f;
        var rate = new Dictionary<ROLE, float>();
        foreach (var rm in _markDic) {
            ROLE role = rm.Key;
            int positionNum = rm.Value.Count;
            float r = 0f;
            uint entryNum;
            // Zero positions, a zero total, or a role absent from the rates leave its value at 0
            // and do not affect maxRate.
            if (positionNum != 0 && minEntryNum != 0 && entryNumDic.TryGetValue(role, out entryNum)) {
                r = (float)entryNum / positionNum / (float)minEntryNum;
                if (r > maxRate) {
                    maxRate = r;
                }
            }
            rate.Add(role, r);
        }

        // Markerの状態をセット
        foreach (var rm in _markDic) {
            ROLE role = rm.Key;
            var markers = rm.Value;

            int marginRate = 0;
            float r;
            // Roles with value 0 keep margin 0, so they fall into Empty whenever threshold1 is 0
            // or more.
            if (maxRate != 0 && rate.TryGetValue(role, out r) && (r != 0)) {
                marginRate = (int)((r / maxRate) * 100f);
            }

            TBnxMarkerObj.Type type;
            // With thresholds 30 and 80, the example margins give 100 as Crowded and 75 as
            // Available; a margin equal to a threshold falls into the lower band.
            if (marginRate <= threshold1)
                type = TBnxMarkerObj.Type.Empty;
            else if (marginRate <= threshold2)
                type = TBnxMarkerObj.Type.Available;
            else
                type = TBnxMarkerObj.Type.Crowded;

            // The state is per role, so every marker of one role shows the same type.
            foreach (var m in markers)
                m.SetType(type);
        }
    }

    //----------------------------------------------------
    // [Local] カード情報をいろいろ更新する
    //----------------------------------------------------
    private void updateUserCardInfo(ulong userCardId)
    {
        // Skipped when the id equals the stored one; the stored id starts at 0.
        if (_userCardId == userCardId)
            return;

        _userCardId = userCardId;

        // Card work is looked up by user card id, and master data by that work's card id.
        Ws.WorkData.Common.CardWork userCardWork = Ws.WorkData.Work.User.Cards[userCardId];
        Ws.MasterCard cardMst = Ws.MasterData.Card[userCardWork.CardId];
        uint cardId = userCardWork.CardId;

        _posApt.SetAptitude(cardId);
        _cardView.SetCard(userCardId);

        // ベース・カードの種類正
        ExtImage.SetSpriteAndEnabled(_subHeaderBase, getBaseSprite(cardMst.PosCatId));

        // カード名
        _nameText.text = cardMst.CardFullName;

        // ロールアイコン
        ExtImage.SetSpriteAndEnabled(_roleImage, getRoleSprite(cardMst.PosCatId));

        // カードレベル
        uint nowLevel = userCardWork.Level;
        // Example: level 12 with a maximum of 40 shows 12/40; the maximum depends on the card's
        // LbCnt as well as its card id.
        uint maxLevel = Ws.CardUtil.GetLevelMax(userCardWork.CardId, userCardWork.LbCnt);
        _levelText.text = string.Format("{0}/{1}", nowLevel, maxLevel);

        // カードグレード
        _gradeText.text = cardMst.CardGrade.ToString();

        // カードタイプ表示
        setTypeObjs(cardMst.CardType);

        // レーダーチャート
        var paramsDic = Ws.CardUtil.GetParamsDic(userCardId);
        // The radar receives the parameter values in the dictionary's enumeration order, then is
        // marked for redraw.
        _paramRadar.setChartData(paramsDic.Values.ToArray(), 2500u);
        _paramRadar.SetVerticesDirty();

        // カードパラメータ総合値
        uint totalParam = Ws.CardUtil.GetParamsTotal(userCardId);
        _totalParamText.text = totalParam.ToString();

        // EPランク
        ulong restEp, nextEp;
        // GetEpLevel returns the level and fills restEp and nextEp. The bar fill is restEp /
        // nextEp, so 30 of 120 gives 0.25, and a zero nextEp gives an empty bar instead of a
        // division by zero.
        uint epLv = Ws.CardUtil.GetEpLevel(userCardWork.Epp, cardMst.CardRarityId, out restEp, out nextEp);
        _epLvText.text = string.Format("EP Lv.{0}", epLv);

        // EPポイントバー
        ulong r = Ws.Util.USub(nextEp, restEp);
        // The remaining-points text comes from nextEp and restEp through USub, then Clamp against
        // nextEp.
        ulong subR = Ws.Util.Clamp(r, nextEp);
        _epPointRestValue.text = subR.ToString();
        float per = (nextEp != 0) ? ((float)restEp / (float)nextEp) : 0;
        _epPointBar.value = per;

        // EPメダルアイコン
        Ws.TextureLoader.EpMedalAgent.ExecSprite((spr) => {
            ExtImage.SetSpriteAndEnabled(_epMedalImage, spr);
        }, epLv);

        // Runs last so the entry button reflects the card just shown.
        updateEntryButton();
    }

    private void updateEntryButton()
    {
        // Entry is allowed when at least one non-NONE role in the formation is rated GOOD for this
        // card; otherwise the button is disabled and the error message shown. The aptitude
        // dictionary is indexed directly with each formation role.
        Ws.WorkData.Common.CardWork userCardWork = Ws.WorkData.Work.User.Cards[_userCardId];
        Ws.MasterCard cardMst = Ws.MasterData.Card[userCardWork.CardId];
        Ws.ReadOnlyDictionary<ROLE, ROLE_APPROPRIATENESS> cardAptitudes = cardMst.GetPosApts();

        Ws.MasterFormation formationMst = Ws.MasterData.Formation[_formationId];
        ReadOnlyCollection<ROLE> formationRoles = formationMst.GetPosRoles();

        bool entryError = true;
        foreach (var role in formationRoles) {
            if (role != ROLE.NONE) {
                if (cardAptitudes[role] == ROLE_APPROPRIATENESS.GOOD) {
                    entryError = false;
                    break;
                }
            }
        }
        _entryButton.interactable = !entryError;
        _errorMsgRoot.SetActive(entryError);
    }

    private void setTypeObjs(CSDEF.CARD.TYPE type)
    {
        // The enum name is compared with each object name ignoring case, so exactly the matching
        // objects end up active.
        string objName = type.ToString();
        foreach (var obj in _typeObjs) {
            var b = (string.Compare(obj.name, objName, true) == 0);
            obj.SetActive(b);
        }
    }

    private Sprite getBaseSprite(CSDEF.CARD.ROLE4 role4)
    {
        // Builds the name from a prefix and the ROLE4 enum name and returns the first sprite
        // matching it ignoring case, or null when none does.
        var targetName = "card_9sl_001_outline_" + role4;
        foreach (var sp in _baseSprites) {
            if (string.Compare(sp.name, targetName, true) == 0)
                return sp;
        }
        return null;
    }

    private Sprite getRoleSprite(CSDEF.CARD.ROLE4 role4)
    {
        // Same lookup as getBaseSprite, over _roleSprites with a different prefix.
        var targetName = "Obj_Role4_" + role4;
        foreach (var sp in _roleSprites) {
            if (string.Compare(sp.name, targetName, true) == 0)
                return sp;
        }
        return null;
    }

    //----------------------------------------------------
    // [Button] 戻るボタンを押したとき
    //----------------------------------------------------
    public void OnBackButtonClicked()
    {
        var sceneManager = SingletonMonoBehaviour<Ws.SceneManager>.Instance;
        sceneManager.RequestScene(Ws.SceneManager.Action.Back);
    }

    //----------------------------------------------------
    // [Button] カードを選択するボタンを押したとき
    //----------------------------------------------------
    public void OnChangeButtonClicked()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        // Hands the current card to the card list in ExtSelect mode; Setup reads the selection
        // back through CardListCommon.SelectUserCardId.
        CardListCommon.SetSelectCardMode(_userCardId, CardListCommon.Mode.ExtSelect);
        var sceneManager = SingletonMonoBehaviour<Ws.SceneManager>.Instance;
        sceneManager.RequestScene(Ws.SceneManager.Action.Ahead, "CardListTop");
    }

    private void setBusy(bool busy)
    {
        // Locks or unlocks this screen's root canvas group and the shared menu together with
        // IsBusy; each exit path of the coroutines here calls it with false.
        IsBusy = busy;
        _rootCvg.interactable = !busy;
        SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetInteractable(!busy);
    }

    //----------------------------------------------------
    // [Button] マッチングボタンを押したとき
    //----------------------------------------------------
    public void OnMatchingButtonClicked()
    {
        // A second press while a run is in progress is ignored.
        if (IsBusy)
            return;

        var localWork = TBElevenMatch.WORK.Local;
        setBusy(true);
        USnd.AudioManager.Play(Ws.SoundManager.SE_SELECT);

        // Random matches use the entry-and-polling flow; all other cases use the room flow.
        if (localWork.IsRandomMatch()) {
            StartCoroutine(randomMatchingProc());
        }else {
            StartCoroutine(friendMatchingProc());
        }
    }

    #region 協力プレイ
    private IEnumerator friendMatchingProc()
    {
        // Refreshes the cost text, then requires two dialogs to pass: the card-over dialog must
        // report NoProblem and the BP heal dialog must return true; either refusal clears busy and
        // ends. Hosts create a room and guests enter one by EntryRoomCode; both go to TBnxLobby on
        // success.
        updateButtonText();
        
        // カードオーバーダイアログ表示
        var result = Ws.DialogManager.CARDOVER_RESULT.None;

        SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowCardOverDialog((res) => { 
            result = res;
        }, true);

        // Waits for the dialog to close before reading result; if the callback never sets it, it
        // stays None, which also aborts.
        yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
        if (result != Ws.DialogManager.CARDOVER_RESULT.NoProblem) {
            setBusy(false);
            yield break;
        }

        // BP消費回復ダイアログ表示
        bool isEnableMatch = false;
        var BUTTON_ID = Constants.Menu.Match.CostType.BP;

        var healList = NBDialogHealManager.GetDefaultTypeSelectList(BUTTON_ID);

        yield return NBDialogHealManager.ShowHealDialog(
                    BUTTON_ID,
                    healList,
                    _costBp,
                    _costBp,
                    res => { isEnableMatch = res; }, false
                    );

        if (!isEnableMatch) {
            setBusy(false);
            yield break;
        }

        // HOST/GUEST振り分け
        TBElevenMatch.LocalWorkData localWork = TBElevenMatch.WORK.Local;
        if (localWork.IsHost()) {
            uint emId = localWork.CurrentEmId;
            CSDEF.EM.DIFFICULTY diff = localWork.Difficulty;
            CSDEF.EM.GROUP_MATCH_STATE resState;
            yield return Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.Room.CreateRoom {
                EmId = emId,
                Difficulty = (uint)diff,
                UserCardId = _userCardId,
            }, true, true);

            // 成功判定：APIが成功、かつ部屋ステータスが次に進める状態になっていれば成功とみなす
            bool success = false;
            // The host attempt counts as successful only when no Entry result is stored and the
            // room state is WAITING_FOR_READY_HOST or SECOND_POLLING_OK.
            if (!Ws.WorkData.Work.Result.Mode.Em.Entry.Exists()) {
                resState = Ws.WorkData.Work.Mode.Em.Room.MatchState;
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"ENTRY: CreateRoom(EmId={emId}, Difficulty={diff}, UserCardId={_userCardId}) MatchState={resState}");
                if (resState == CSDEF.EM.GROUP_MATCH_STATE.WAITING_FOR_READY_HOST ||
                    resState == CSDEF.EM.GROUP_MATCH_STATE.SECOND_POLLING_OK
                )
                {
                    success = true;
                }
            }

            if (success) {
                // The room code and host id are kept in local work before the scene change.
                localWork.EntryRoomCode = Ws.WorkData.Work.Mode.Em.Room.RoomCode;
                localWork.EntryHostUserId = Ws.WorkData.Work.User.UserId;
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"ENTRY: CreateRoom success; RoomCode=[{localWork.EntryRoomCode}]");
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "TBnxLobby");
            }else {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "ENTRY: CreateRoom failed");

                string messageText = Ws.TextResources.GetText("TXT_TB__00089"); // 部屋を作成できませんでした。
                string titleText = Ws.TextResources.GetText("TXT_TB__00088");   // 部屋を作成できませんでした。
                SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                    messageText, Ws.DialogManager.TemplateType.OkOnly, titleText);
                // After this failure dialog closes, the host stays on this screen and busy is
                // cleared below.
                yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
            }
         } else {
            yield return Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.Room.EnterRoom {
                RoomCode = localWork.EntryRoomCode,
                UserCardId = _userCardId,
            }, true, true);

            var resEnterRoom = Ws.WorkData.Work.Result.Mode.Em.Room.EnterRoom;

            // 成功判定：APIが成功、かつ部屋ステータスが次に進める状態になっていれば成功とみなす
            bool success = resEnterRoom.IsFound;
            // A guest succeeds only when the room was found and its state is one of the same two
            // states used for the host.
            if (success) {
                var resState = Ws.WorkData.Work.Mode.Em.Room.MatchState;
                success =  resState == CSDEF.EM.GROUP_MATCH_STATE.WAITING_FOR_READY_HOST ||
                           resState == CSDEF.EM.GROUP_MATCH_STATE.SECOND_POLLING_OK
                ;
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"ENTRY: EntryRoom(RoomCode={localWork.EntryRoomCode}, UserCardId={_userCardId}) MatchState={resState}");
            }else {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"ENTRY: EntryRoom(RoomCode={localWork.EntryRoomCode}, UserCardId={_userCardId}); RoomNotFound");
            }

            if (success) {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "ENTRY: EntryRoom success");
                // A guest who entered by code has not chosen a difficulty: he plays the room's.
                localWork.Difficulty = Ws.WorkData.Work.Mode.Em.Room.Difficulty;
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "TBnxLobby");
            }else {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "ENTRY: EntryRoom failed");

                string messageText = Ws.TextResources.GetText("TXT_TB__00081"); // 入室できませんでした。
                string titleText = Ws.TextResources.GetText("TXT_TB__00080");   // "入室できない"
                SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                    messageText, Ws.DialogManager.TemplateType.OkOnly, titleText);

                yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());

                // 試合開始失敗なので
                localWork.SetGameMode(localWork.GameMode, TBElevenMatch.COMMON.ViewType.None);
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Follow, "TBnxTop");
            }
        }

        setBusy(false);
    }
#endregion

    #region ランダムマッチ

    private IEnumerator randomMatchingProc()
    {
        // Same dialog checks as friendMatchingProc, then three phases: repeat Entry until accepted
        // or cancelled; poll until start, failure, timeout or cancel; then close the panel, send
        // CancelJoin when needed, show the failure dialog and move to the next scene.
        updateButtonText();

        var result = Ws.DialogManager.CARDOVER_RESULT.None;
        SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowCardOverDialog((res) => { 
            result = res;
        }, true);

        yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
        if (result != Ws.DialogManager.CARDOVER_RESULT.NoProblem) {
            setBusy(false);
            yield break;
        }

        bool isEnableMatch = false;
        var BUTTON_ID = Constants.Menu.Match.CostType.BP;

        var healList = NBDialogHealManager.GetDefaultTypeSelectList(BUTTON_ID);

        yield return NBDialogHealManager.ShowHealDialog(
                    BUTTON_ID,
                    healList,
                    _costBp,
                    _costBp,
                    res => { isEnableMatch = res; }, false
                    );

        if (!isEnableMatch) {
            setBusy(false);
            yield break;
        }

        // State and cancel flag are reset before the panel opens, since its callback may set the
        // flag at any time afterwards.
        _matchingState = MatchingStatus.None;
        _cancelRequest = false;
        _matchingPanel.Open(() => {
            // コールバック指定。ここに入ってきたら キャンセル。
            _cancelRequest = true;
        });
        // No request is sent until the panel reports it is running.
        yield return new WaitWhile(() => !_matchingPanel.IsExec);

        var wkEm = Ws.WorkData.Work.Mode.Em;
        // Both spans are built from whole seconds stored in the mode work.
        var timeoutSpan = new TimeSpan(0, 0, (int)wkEm.TimeoutSecSinceLastUpdated);
        var pollingSpan = new TimeSpan(0, 0, (int)wkEm.PollingIntervalSec);
        var localWk = TBElevenMatch.WORK.Local;

        uint emId = localWk.CurrentEmId;
        CSDEF.EM.DIFFICULTY diff = localWk.Difficulty;

        bool isEntried = false;
        while (!isEntried  && !_cancelRequest) {
            yield return Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.Entry{
                EmId = emId,
                Difficulty = (uint)diff,
                UserCardId = _userCardId,
            }, true, true);

            // A stored Em result is treated as a refused entry: the loop waits until
            // NextEntryAvailableDt, or a cancel, and retries. With none stored the entry counts as
            // accepted.
            if (Ws.WorkData.Work.Result.Mode.Em.Exists()) {
                DateTime nextEntryDt = Ws.WorkData.Work.Result.Mode.Em.Entry.NextEntryAvailableDt;
                yield return new WaitWhile(() => !_cancelRequest &&
                                                 Ws.WTTime.GetNowJST() < nextEntryDt);
                if (_cancelRequest) {
                    break;
                }
                continue;
            }else {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "ENTRY: Entry success");
                isEntried = true;
            }
        }
        if (!isEntried) {
            Ws.Log.Info(Ws.Log.Category.ElevenMatch, "ENTRY: Entry failed");
            _matchingState = MatchingStatus.Cancel;
        }else {
            // pollingDt starts at MinValue so the first poll is sent at once; timeoutDt is the
            // deadline, pushed out whenever more runners appear.
            DateTime pollingDt = DateTime.MinValue;
            var timeoutDt = Ws.WTTime.GetNowJST() + timeoutSpan;

            while (true) {
                if (Ws.WTTime.GetNowJST() < pollingDt) {
                    yield return new WaitWhile(() => !_cancelRequest &&
                                                     Ws.WTTime.GetNowJST() < pollingDt);
                    if (_cancelRequest) {
                        Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLLING: Matching cancel request while waiting");
                        _matchingState = MatchingStatus.Cancel;
                        break;
                    }
                }
                // This request reports through a callback instead of being yielded, so the result
                // is cleared first and the wait ends when the callback stores it; it is cleared
                // again after reading.
                _pollingResult = null;
                Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.Polling {
                }, (r) => { _pollingResult = r; }, false, false);
                yield return new WaitWhile(() => _pollingResult == null);

                DateTime nowDt = Ws.WTTime.GetNowJST();
                // The next poll is scheduled from the reply time: with a 3-second interval, a
                // reply at t = 5 s makes the next send at t = 8 s.
                pollingDt = nowDt + pollingSpan;

                bool isMatchingFailed;
                bool isMatchingTimeout;
                bool isStartMatch;
                int userNum;

                if (!_pollingResult.HasError) {
                    Ws.WorkData.Result.Mode.Em.Polling.PollingWork wkPolling = Ws.WorkData.Work.Result.Mode.Em.Polling;
                    isMatchingFailed = wkPolling.IsMatchingFailed;
                    isMatchingTimeout = false;
                    isStartMatch = Ws.WorkData.Work.Result.StartMatch.Exists();
                    userNum = (int)wkPolling.CurrentUserNum;
                }else {
                    isMatchingFailed = false;
                    isMatchingTimeout = !_pollingResult.Retryable;
                    isStartMatch = false;
                    userNum = _matchingPanel.RunnerNum;
                }
                _pollingResult = null;

                // Checks run in order: server failure, match start, cancel, then runner growth or
                // timeout; a start reported in the same reply as a cancel still counts as Success.
                if (isMatchingFailed) {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLLING: Matching failed(Server)");
                    _matchingState = MatchingStatus.Failed;
                    break;
                }

                // 試合開始
                if (isStartMatch) {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLLING: Matching success; Match start");
                    _matchingState = MatchingStatus.Success;
                    break;
                }

                // API呼び出し中にキャンセルが来たのでループを抜け、DELETE JOIN。
                if (_cancelRequest) {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLLING: Matching cancel request during API call");
                    _matchingState = MatchingStatus.Cancel;
                    break;
                }

                // マッチング突入人数が増えたら、タイムアウト判定時間を延ばす
                if (_matchingPanel.RunnerNum < userNum) {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLLING: Matching entry member {_matchingPanel.RunnerNum} => {userNum}");

                    // 人数が変わった！　ので、タイムアウト判定時間を設定しなおし。
                    timeoutDt = nowDt + timeoutSpan;
                    _matchingPanel.RunnerNum = userNum;
                }else if (timeoutDt <= nowDt || isMatchingTimeout) {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLLING: Matching failed(Client)");
                    _matchingState = MatchingStatus.Timeout;
                    break;
                }
            }
        }
        // The panel is closed and fully hidden before any dialog or scene change.
        _matchingPanel.Close();
        yield return new WaitWhile(() => _matchingPanel.IsActive);

        if (_matchingState == MatchingStatus.Cancel || _matchingState == MatchingStatus.Timeout) {
            // CancelJoin is sent only when Entry was accepted; a server-side Failed skips it.
            if (isEntried) {
                yield return Ws.Net.WebApiManager.Request(new Ws.Net.Mode.Em.CancelJoin{
                },  true, true);
            }
        }

        if (_matchingState == MatchingStatus.Failed || _matchingState == MatchingStatus.Timeout) {
            string messageText = Ws.TextResources.GetText("TXT_TB__00102");    // 対戦相手が見つからなかった
            string titleText = Ws.TextResources.GetText("TXT_TM__00032");   // "対戦相手が見つからない"
            SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                    messageText, Ws.DialogManager.TemplateType.OkOnly, titleText,
                    null, 999, 0, Ws.DialogManager.SizeType.Small);
            yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
        }

        var localWork = TBElevenMatch.WORK.Local;
        // Only Success goes to TBOwnTeamDisplay; every other state, including Cancel, resets the
        // view type and follows back to TBnxTop.
        switch (_matchingState) {
        case MatchingStatus.Success:
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "TBOwnTeamDisplay");
            break;

        default:
            // 試合開始失敗なので
            localWork.SetGameMode(localWork.GameMode, TBElevenMatch.COMMON.ViewType.None);
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Follow, "TBnxTop");
            break;
        }

        setBusy(false);
    }

    /// <summary>
    /// Written by the Polling request callback; null means the reply has not arrived yet.
    /// </summary>
    Ws.Net.CommandResult _pollingResult;
    #endregion
}
