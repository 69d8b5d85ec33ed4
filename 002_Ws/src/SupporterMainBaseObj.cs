/*
 * Drives a two-tab screen with a support list and a supporter list, plus a search by player ID, a
 * button that copies the player's own ID, help and back. init awaits the cached support data,
 * fills the header texts and builds both lists. createSupportDetail builds each list in pages of
 * up to forty plates keyed by user ID, and requests user details first when any are missing. A
 * plate button reaches supportRequestProc through the notify interface, and searchUser reaches the
 * same showCheckDialog, which sends the support or cancel request; after a confirmed change both
 * rebuild the affected lists. Busy flags keep one plate request and one search from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static CSDEF;
using Ws;
using UnityEngine;
using UnityEngine.UI;
using USnd;
using Ws.Net;
using Ws.Net.User;
using Ws.WorkData;
using Ws.WorkData.Common;
using SUPPORTER_STATE = CSDEF.USER.SUPPORTER_STATE;


public class SupporterMainBaseObj : MonoBehaviour, SupportWindowUserPlate.ISupportWindowPlateNotify {
  
    /// <summary>
    /// Scroll views for the two lists; only the one chosen by _bSupport is active. Each must carry
    /// a SupporterMainScrollRect, which init links back to this component.
    /// </summary>
    public GameObject _objSupport;
    public GameObject _objSupporter;

    /// <summary>
    /// Highlight objects for the selected tab. The matching Off buttons are the clickable tab
    /// buttons, and the one for the tab already shown is made non-interactable.
    /// </summary>
    public GameObject _objButtonSupportOn;
    public GameObject _objButtonSupporterOn;

    /// <summary>
    /// Content parents under which plates are instantiated; createSupportDetail with bReset
    /// destroys every child under them.
    /// </summary>
    public GameObject _objLoopTopSupport;
    public GameObject _objLoopTopSupporter;
    /// <summary>
    /// Plate prefab handed to init; every plate in both lists is instantiated from it.
    /// </summary>
    private GameObject _objLoopItem;

  
    public Image _imgItemIcon;

    public Text _txtTitle;
    public Text _txtMyId;
    public Text _txtSupporterLoginBonus;
    public Text _txtMutualSupporterNum;
    public Text _txtSupportNum;
    public Text _txtSupporterNum;

    public Button _btnSupportOff;
    public Button _btnSupporterOff;

    public Slider  _sldSupporterLoginBonus;
    public InputField _ifSearchId;

    public CanvasGroup _cvgTop;

    /// <summary>
    /// Refreshed from Work.Mode.Supporter each time createSupportDetail builds the matching list,
    /// so they are only as current as that list's last build.
    /// </summary>
    private List<ulong> _supportUserIds = new List<ulong>();
    private List<ulong> _supporterUserIds = new List<ulong>();

    /// <summary>
    /// IDs found in both lists. It is recomputed whenever the support list is built and once more
    /// at the end of init, and only its count is displayed.
    /// </summary>
    private List<ulong> _mutualSupportUserIds = new List<ulong>();

    // サポートユーザーのプレート管理用
    private Dictionary<ulong, SupportWindowUserPlate> _supportWindowUserPlates = new Dictionary<ulong, SupportWindowUserPlate>();
    // サポーターユーザーのプレート管理用
    private Dictionary<ulong, SupportWindowUserPlate> _supporterWindowUserPlates = new Dictionary<ulong, SupportWindowUserPlate>();

    /// <summary>
    /// Start offset of the next page that createSupportDetail loads for each list. After a load it
    /// holds the position just past that page, so repeated calls step forward by forty until
    /// clamped to the last forty.
    /// </summary>
    public int _currentIndexSupport { get; set; }
    public int _currentIndexSupporter { get; set; }
    /// <summary>
    /// Sibling index of the plate last clicked in each list, used by supportRequestProc to choose a
    /// page around that plate. Each is only set while its own tab is active, so the other keeps its
    /// earlier value, which is zero before any click.
    /// </summary>
    private int _selectSupportIndex;
    private int _selectSupporterIndex;
    /// <summary>
    /// True while the support tab is shown; init sets it to true and only the two tab handlers
    /// change it.
    /// </summary>
    public bool _bSupport { get; private set; }

    /// <summary>
    /// Held for the whole of supportRequestProc so that a second plate press is ignored until the
    /// first finishes; OnClickHelp also refuses to open while it is set.
    /// </summary>
    private bool isRequestBusy  = false;
    // 検索ユーザーを検索押してリクエスト返ってくるまのガード
    private bool _bSaerchRun = false;

    void Awake() {
        // Keeps the screen invisible until init has filled it; init sets alpha back to 1 as its
        // last step.
        _cvgTop.alpha = 0;
    }

   void Start () {
   }

   void Update () {

    }

    public IEnumerator init(GameObject prefabSupport) {

        // The cached support list is requested and awaited first, because every step below reads
        // Work.Mode.Supporter.
        yield return WebApiManager.Request<GetSupportListCache>();

        // Both scroll rects get a back reference to this component.
        this._objSupport.GetComponent<SupporterMainScrollRect>()._SupporterMainBaseObj = this;
        this._objSupporter.GetComponent<SupporterMainScrollRect>()._SupporterMainBaseObj = this;

        _bSupport = true;

        _currentIndexSupport    = 0;
        _currentIndexSupporter  = 0;

       string userId = Ws.UserSaveData.LoadPlayerId();
        this._txtMyId.text = userId.ToString(); //ChangeUI
        
        uint nowCount   = Work.Mode.Supporter.CurrentSupporterLoginBonus;
        uint norma      = Work.Mode.Supporter.SupporterLoginBonusNorma;

        this._txtSupporterLoginBonus.text = nowCount + "/" + norma; //ChangeUI
        // Both values are cast to float before dividing, so 3 of 10 gives a slider value of 0.3
        // instead of the 0 that integer division would give.
        float val = (float)nowCount / (float)norma;
        this._sldSupporterLoginBonus.value = val;


        // The icon sprite is assigned from the loader's callback rather than returned here.
        TextureLoader.IconAgent.ExecSprite(delegate(Sprite tex)
        {
            this._imgItemIcon.SetSpriteAndEnabled(tex);
        }, CSDEF.REWARD.CATE.EB, 0, 0);


        _objLoopItem = prefabSupport;
        this._objSupport.GetComponent<SupporterMainScrollRect>().setPrefabSupport(prefabSupport);
        this._objSupporter.GetComponent<SupporterMainScrollRect>().setPrefabSupport(prefabSupport);

        // Tab visuals start on the support tab: its highlight is on and its Off button is
        // disabled, while the supporter tab's button stays clickable.
        this._objButtonSupportOn.SetActive(_bSupport);
        this._objButtonSupporterOn.SetActive(!_bSupport);
        this._btnSupportOff.interactable    = !_bSupport;
        this._btnSupporterOff.interactable  = _bSupport;

        // Both lists stay hidden while their plates are built; afterwards only the active tab is
        // shown.
        this._objSupport.SetActive(false);
        this._objSupporter.SetActive(false);

        // The support list is built first and the supporter list second, each from index 0, with
        // bReset clearing any existing children.
        yield return StartCoroutine(this.createSupportDetail(true, true));
        yield return StartCoroutine(this.createSupportDetail(false, true));
        this._objSupport.SetActive(_bSupport);
        this._objSupporter.SetActive(!_bSupport);

        // The mutual count is recomputed here because the support build above ran before the
        // supporter list was loaded. Example: support {1,2,3} and supporter {2,3,4} give a count
        // of 2.
        _mutualSupportUserIds = new List<ulong>();

        foreach (ulong id in _supportUserIds)
        {
            if (this._supporterUserIds.Contains(id))
            {
                _mutualSupportUserIds.Add(id);
            }
        }
        this._txtMutualSupporterNum.text = this._mutualSupportUserIds.Count.ToString(); //ChangeUI
        _cvgTop.alpha = 1;
    }

    /// <summary>
    /// Rebuilds one list, chosen by bSupport, to show one page of up to forty plates starting at
    /// that list's current index. Work.Mode.Supporter.Users is checked first, and details are
    /// requested only when an ID on the page is missing from it. New plates are then instantiated,
    /// kept plates are moved to the end so they follow page order, and plates outside the page are
    /// destroyed. Finally the index and dictionary are stored back.
    /// </summary>
    public IEnumerator createSupportDetail(bool bSupport, bool bReset = false)
    {
        List<ulong> targetUserIds = new List<ulong>();
        var targetDicPlate = new Dictionary<ulong, SupportWindowUserPlate>();
        int currentIndex = 0;
        Transform targetParent = null;

        if (bSupport)
        {
            // The mutual list is refreshed here against the supporter list as it stood before this
            // call, so it is only as current as the last supporter build.
            _supportUserIds = WorkUtil.GetUlongValues(Work.Mode.Supporter.SupportUserIds);
            targetUserIds = _supportUserIds;
            targetDicPlate = this._supportWindowUserPlates;

            _mutualSupportUserIds = new List<ulong>();
            foreach (ulong id in _supportUserIds)
            {
                if (this._supporterUserIds.Contains(id))
                {
                    _mutualSupportUserIds.Add(id);
                }
            }
            this._txtMutualSupporterNum.text = this._mutualSupportUserIds.Count.ToString(); //ChangeUI

            //SupportUserIds--->userIds
            var userIdNum   = Work.Mode.Supporter.SupportUserIds.Count;
            // Support capacity comes from the player's level row in MasterData.UserLevel, while
            // supporter capacity below is read from Work.Mode.Supporter.
            var maxNum      = MasterData.UserLevel[Work.User.Level].MaxSupportNum;
            this._txtSupportNum.text = userIdNum + "/" + maxNum;//ChangeUI

            currentIndex     = _currentIndexSupport;
            targetParent = this._objLoopTopSupport.transform;
        }
        else
        {
            _supporterUserIds = WorkUtil.GetUlongValues(Work.Mode.Supporter.SupporterUserIds);
            targetUserIds = _supporterUserIds;
            targetDicPlate = this._supporterWindowUserPlates;

            var userIdNum   = Work.Mode.Supporter.SupporterUserIds.Count;
            var maxNum      = Work.Mode.Supporter.MaxSupporterNum;
            this._txtSupporterNum.text = userIdNum + "/" + maxNum;//ChangeUI

            currentIndex     = this._currentIndexSupporter;
            targetParent = this._objLoopTopSupporter.transform;
        }



        if (bReset)
        {
            // Every child under the parent is destroyed. Unity defers Destroy to the end of the
            // frame, so the transform can still be enumerated while this loop runs.
            foreach (Transform obj in targetParent)
            {
                Destroy(obj.gameObject);
            }
        }

        int userNumPerReq = 40;
        List<ulong> reqUserIds = new List<ulong>();
        // Paging applies only when the list is longer than forty; the index is held at least forty
        // below the count so GetRange stays in range. Example: with 100 ids the index is at most 60.
        if (targetUserIds.Count > userNumPerReq)
        {
            currentIndex = Math.Min(currentIndex, targetUserIds.Count - userNumPerReq);
            reqUserIds = targetUserIds.GetRange(currentIndex, userNumPerReq);
        }
        else
        {
            // With forty or fewer IDs the whole list is the page, and currentIndex is left as it
            // was until the count is added below.
            reqUserIds = targetUserIds;
        }

        if (reqUserIds.Count > 0)
        {
            // The stored index becomes the end of the loaded page, not its start. Example: with
            // 100 IDs and index 0, rows 0-39 load and 40 is stored. The next call loads 40-79 and
            // stores 80. The call after that clamps 80 to 60, loads 60-99 and stores 100.
            currentIndex += reqUserIds.Count;

            // One missing user is enough to request details for the whole page in a single call.
            bool bNotHit = false;
            foreach (ulong tuserId in reqUserIds)
            {
                if (!Work.Mode.Supporter.Users.ContainsKey(tuserId))
                {
                    bNotHit = true;
                    break;
                }
            }

            if(bNotHit)
            {
                GetSupportListDetail request = new GetSupportListDetail();
                request.UserIds = reqUserIds.ToArray();

                yield return WebApiManager.Request(request);
            }


            foreach (ulong userId in reqUserIds)
            {
                // A plate is created only for an ID that is not already shown and whose details
                // exist after the request; an ID still missing from Users gets no plate.
                if (!targetDicPlate.ContainsKey(userId) && Work.Mode.Supporter.Users.ContainsKey(userId))
                {
                    OtherUserWork user = Work.Mode.Supporter.Users[userId];
                    GameObject loopItem = Instantiate(this._objLoopItem, targetParent, false);

                    SupportWindowUserPlate objScript = loopItem.GetComponent<SupportWindowUserPlate>();

                    SupportWindowPopup.ButtonMode buttonMode = SupportWindowPopup.ButtonMode.Support;
                    // On both lists the button reads Release when the user is already in
                    // SupportUserIds and Support otherwise; that list is read again from Work for
                    // each new plate.
                    if( WorkUtil.GetUlongValues(Work.Mode.Supporter.SupportUserIds).Contains(userId) )
                    {
                        buttonMode = SupportWindowPopup.ButtonMode.Release;
                    }
                    SupportWindowUserPlate.DataParam data = new SupportWindowUserPlate.DataParam { plateMode = SupportWindowPopup.PlateMode.All, plateButtonMode = buttonMode, userWork = user };
                    // Plates are set up one at a time, each awaited before the next is created, so
                    // they are added under the parent in page order.
                    yield return StartCoroutine(objScript.Setup(gameObject, data));

                    targetDicPlate[userId] = objScript;
                }
                else if (targetDicPlate.ContainsKey(userId))
                {
                    // プレートをリスト内の最後に移動（順番を守るため）
                    targetDicPlate[userId].transform.SetAsLastSibling();
                }
            }

            //ユーザー削除
            if (targetDicPlate.Count > reqUserIds.Count)
            {
                // The keys are copied into a list first because entries are removed inside the
                // loop, and a dictionary cannot be changed while it is being enumerated.
                var keyTempArray = new List<ulong>(targetDicPlate.Keys);
                foreach (var key in keyTempArray)
                {
                    if (!reqUserIds.Contains(key))
                    {
                        Destroy(targetDicPlate[key].gameObject);
                        targetDicPlate.Remove(key);
                    }
                }
            }

            if (bSupport)
            {
                this._currentIndexSupport = currentIndex;
                this._supportWindowUserPlates = targetDicPlate;
            }
            else
            {
                this._currentIndexSupporter = currentIndex;
                this._supporterWindowUserPlates = targetDicPlate;
            }
        }
        else
        {
            // With an empty list, every remaining plate is destroyed, since none can belong to an
            // empty page. The index then restarts at 0 and the dictionary is replaced with an
            // empty one.
            foreach (var u in targetDicPlate)
            {
                if (!reqUserIds.Contains(u.Key))
                {
                    Destroy(u.Value.gameObject);
                }
            }

            if (bSupport)
            {
                this._currentIndexSupport       = 0;
                this._supportWindowUserPlates   = new Dictionary<ulong, SupportWindowUserPlate>();
            }
            else
            {
                this._currentIndexSupporter         = 0;
                this._supporterWindowUserPlates     = new Dictionary<ulong, SupportWindowUserPlate>();
            }
        }

    }

    /// <summary>
    /// Called when a plate's button is pressed. The work runs as a coroutine so that the confirm
    /// dialog and the requests can be awaited.
    /// </summary>
    void SupportWindowUserPlate.ISupportWindowPlateNotify.OnPlateButtonClickedNotify(ulong userId)
    {
        Debug.Log(string.Format("指定ユーザー[{0}]に対するサポートボタンが押下された", userId));

        StartCoroutine(this.supportRequestProc(userId));
    }

    /// <summary>
    /// Handles a plate button press: it finds the plate in the active tab, asks for confirmation
    /// through showCheckDialog, and after a confirmed change rebuilds the lists around the clicked
    /// position.
    /// </summary>
    private IEnumerator supportRequestProc(ulong userId)
    {
        // Presses are ignored while another request is running or a web view is open; these exits
        // leave the busy flag untouched.
        if (isRequestBusy)
        {
            yield break;
        }

        if (WebViewManager.IsWebViewOpen())
        {
            yield break;
        }

        isRequestBusy = true;

        int maxNum = 40;
        // The user and the plate are looked up by the ID the plate reported, and the active tab
        // decides which dictionary holds the plate.
        OtherUserWork user = Work.Mode.Supporter.Users[userId];
        SupportWindowUserPlate targetPlate = null;
        if (this._bSupport)
        {
            targetPlate = this._supportWindowUserPlates[userId];
            this._selectSupportIndex = this._supportWindowUserPlates[userId].transform.GetSiblingIndex();
        }
        else
        {
            targetPlate = this._supporterWindowUserPlates[userId];
            this._selectSupporterIndex = this._supporterWindowUserPlates[userId].transform.GetSiblingIndex();
        }

        int result = -1;
        // result receives the dialog's button ID; 1 means the change was confirmed and its request
        // was sent.
        yield return StartCoroutine(this.showCheckDialog(user, targetPlate._state, (r) => { result = r; }));

        if (result == 1)
        {
            SupportWindowPopup.ButtonMode buttonMode = SupportWindowPopup.ButtonMode.Support;
            SUPPORTER_STATE changeState = SUPPORTER_STATE.NONE;

            // On a cancel, SUPPORT becomes NONE and BOTH becomes SUPPORTER, and the button mode
            // becomes Support. On an add, NONE becomes SUPPORT and any other state becomes BOTH,
            // and the button mode becomes Release. Only the supporter-tab branch below uses these
            // values.
            if (targetPlate._state == SUPPORTER_STATE.SUPPORT || targetPlate._state == SUPPORTER_STATE.BOTH)
            {
                buttonMode = SupportWindowPopup.ButtonMode.Support;
                if (targetPlate._state == SUPPORTER_STATE.SUPPORT)
                {
                    changeState = SUPPORTER_STATE.NONE;
                }
                else
                {
                    changeState = SUPPORTER_STATE.SUPPORTER;
                }
            }
            else
            {
                buttonMode = SupportWindowPopup.ButtonMode.Release;
                if (targetPlate._state == SUPPORTER_STATE.NONE)
                {
                    changeState = SUPPORTER_STATE.SUPPORT;
                }
                else
                {
                    changeState = SUPPORTER_STATE.BOTH;
                }
            }

            // From the support tab, the supporter list reloads from twenty plates above the plate
            // last selected there, clamped at 0. Example: sibling index 35 gives start 15, and
            // index 10 gives 0. The scroll position jumps to the top in the clamped case and is
            // halved otherwise.
            if (this._bSupport)
            {
                
                //サポーター中のスクロール位置を記憶
                if (this._selectSupporterIndex - maxNum / 2 < 0)
                {
                    this._currentIndexSupporter = 0;
                    this._objSupporter.GetComponent<SupporterMainScrollRect>().content.anchoredPosition = new Vector2(this._objSupporter.GetComponent<SupporterMainScrollRect>().content.anchoredPosition.x, 0);
                }
                else
                {
                    this._currentIndexSupporter = this._selectSupporterIndex - maxNum / 2;
                    this._objSupporter.GetComponent<SupporterMainScrollRect>().content.anchoredPosition = new Vector2(this._objSupporter.GetComponent<SupporterMainScrollRect>().content.anchoredPosition.x, this._objSupporter.GetComponent<SupporterMainScrollRect>().content.anchoredPosition.y / 2);
                }

                //破棄対象
                if (this._supporterWindowUserPlates.ContainsKey(userId))
                {
                    // The user's supporter plate is destroyed so that the rebuild creates it again
                    // with a fresh button mode, since createSupportDetail only reorders plates it
                    // already holds.
                    Destroy(this._supporterWindowUserPlates[userId].gameObject);
                    this._supporterWindowUserPlates.Remove(userId);
                }

                yield return StartCoroutine(createSupportDetail(false));


                // サポートリストの先頭へ
                if (this._selectSupportIndex - maxNum / 2 < 0)
                {
                    this._currentIndexSupport = 0;
                }
                else
                {
                    this._currentIndexSupport = this._selectSupportIndex - maxNum / 2;
                }

                // The support list is rebuilt last from the recentred index. It rereads
                // SupportUserIds, so it shows whatever that list holds after the request.
                yield return StartCoroutine(createSupportDetail(true));
            }
            else
            {
                // From the supporter tab, the clicked plate is updated in place with the new state
                // and button mode instead of being recreated; only the support list is rebuilt,
                // centred on its last selected plate.
                SupportWindowUserPlate.DataParam data = new SupportWindowUserPlate.DataParam { plateMode = SupportWindowPopup.PlateMode.All, plateButtonMode = buttonMode, userWork = user };
                targetPlate.UpdateParam(data, changeState);

                //サポートリストの先頭へ
                if (this._selectSupportIndex - maxNum / 2 < 0)
                {
                    this._currentIndexSupport = 0;
                    this._objSupport.GetComponent<SupporterMainScrollRect>().content.anchoredPosition = new Vector2(this._objSupport.GetComponent<SupporterMainScrollRect>().content.anchoredPosition.x, 0);
                }
                else
                {
                    this._currentIndexSupport = this._selectSupportIndex - maxNum / 2;
                    this._objSupport.GetComponent<SupporterMainScrollRect>().content.anchoredPosition = new Vector2(this._objSupport.GetComponent<SupporterMainScrollRect>().content.anchoredPosition.x, this._objSupport.GetComponent<SupporterMainScrollRect>().content.anchoredPosition.y / 2);
                }


                yield return StartCoroutine(createSupportDetail(true));
            }

        }

        // The busy flag is cleared whether or not the change was confirmed.
        isRequestBusy = false;

        yield break;
    }

    /// <summary>
    /// Switches to the support tab; if that tab is already shown, nothing happens, not even the
    /// sound.
    /// </summary>
    public void OnClickSupportOff()
    {
        if (!this._bSupport)
        {
            AudioManager.Play(SoundManager.SE_SWITCH);
            this._bSupport = true;
            this._objSupport.SetActive(_bSupport);
            this._objSupporter.SetActive(!_bSupport);

            this._objButtonSupportOn.SetActive(_bSupport);
            this._objButtonSupporterOn.SetActive(!_bSupport);

            this._btnSupportOff.interactable    = !_bSupport;
            this._btnSupporterOff.interactable  = _bSupport;
        }
    }

    /// <summary>
    /// Mirror of OnClickSupportOff for the supporter tab.
    /// </summary>
    public void OnClickSupporterOff()
    {
        if (this._bSupport)
        {
            AudioManager.Play(SoundManager.SE_SWITCH);
            this._bSupport = false;
            this._objSupport.SetActive(_bSupport);
            this._objSupporter.SetActive(!_bSupport);

            this._objButtonSupportOn.SetActive(_bSupport);
            this._objButtonSupporterOn.SetActive(!_bSupport);

            this._btnSupportOff.interactable    = !_bSupport;
            this._btnSupporterOff.interactable  = _bSupport;
        }

    }

    public void OnClickCopy()
    {
        AudioManager.Play(SoundManager.SE_OK);

        // Copies the ID exactly as init displayed it from the saved player ID.
        SNSLink.CopyClipboard(this._txtMyId.text);
    }

    public void OnClickSearch()
    {
        AudioManager.Play(SoundManager.SE_OK);

        // The sound plays before this check, so a blank field still gives feedback but starts no
        // search.
        if (WSCCommon.IsNullOrWhiteSpace(this._ifSearchId.text))
        {
            return;
        }

        StartCoroutine(searchUser());
    }

    /// <summary>
    /// Validates the typed ID and normalizes it to the hyphenated form before searching for the
    /// user. If the user found may be supported, it runs the same confirmation that plate buttons
    /// use.
    /// </summary>
    private IEnumerator searchUser()
    {
        // The run flag blocks overlapping searches; every exit after it is set clears it again.
        if (_bSaerchRun)
        {
            yield break;
        }

        if (WebViewManager.IsWebViewOpen())
        {
            yield break;
        }

        _bSaerchRun = true;

		// Full-width digits are mapped to ASCII by their offset from U+FF10. For example, ５
		// (U+FF15) becomes '0' + 5, which is '5'.
		var target = Regex.Replace(_ifSearchId.text, @"[０-９]", p => ((char)(p.Value[0] - '\xFF10' + '0')).ToString());
		_ifSearchId.text = target;

        // Only two lengths pass: nine characters, or eleven in the hyphenated form checked next.
        // Anything else shows the invalid-ID dialog and waits for it to close.
        if (_ifSearchId.text.Length != 9 && _ifSearchId.text.Length != 11)
        {
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                TextResources.GetText("TXT_SL__00029"),
                DialogManager.TemplateType.OkOnly,
                TextResources.GetText("TXT_SL__00028")
                );

            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

            _bSaerchRun = false;
            yield break;
        }

        if (_ifSearchId.text.Length == 11)
        {
            // For eleven characters, the first hyphen must be at index 3 and the last at index 7,
            // as in 123-456-789.
            if (_ifSearchId.text.IndexOf("-") != 3 || _ifSearchId.text.LastIndexOf("-") != 7)
            {
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                    TextResources.GetText("TXT_SL__00029"),
                    DialogManager.TemplateType.OkOnly,
                    TextResources.GetText("TXT_SL__00028")
                    );

                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

                _bSaerchRun = false;
                yield break;
            }
        }

        if (_ifSearchId.text.Length == 9)
        {
            string strSearch = _ifSearchId.text;

            // The nine-character form must contain digits only.
            foreach(char c in strSearch){
                if (!char.IsDigit(c))
                {
                    SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                        TextResources.GetText("TXT_SL__00029"),
                        DialogManager.TemplateType.OkOnly,
                        TextResources.GetText("TXT_SL__00028")
                        );

                    yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

                    _bSaerchRun = false;
                    yield break;
                }
            }
        }


        if (_ifSearchId.text.Length == 9)
        {
            string strSearch = _ifSearchId.text;
            // The hyphen at 6 is inserted before the one at 3, so the first insert does not shift
            // the second position. Example: 123456789 becomes 123456-789, then 123-456-789.
            strSearch = strSearch.Insert(6, "-");
            strSearch = strSearch.Insert(3, "-");

            // The normalized form is written back to the field and sent as PlayerId, so both
            // accepted inputs reach the request in the same shape.
            _ifSearchId.text = strSearch;
        }

        SearchUser request  = new SearchUser();
        request.PlayerId    = _ifSearchId.text;
        yield return WebApiManager.Request(request, true, true);

        if (Work.Result.User.SearchUser.User.Exists())
        {

            // nowState becomes SUPPORTER when the found user is in the supporter list and stays
            // NONE otherwise. The player's own ID and users already in the support list get the
            // refusal dialog instead.
            SUPPORTER_STATE nowState = SUPPORTER_STATE.NONE;
            OtherUserWork user = Work.Result.User.SearchUser.User.DeepCopy();

            //ユーザーデータがあり、かつ自分じゃなければ" 
            if (user.UserId != Work.User.UserId && !this._supportUserIds.Contains(user.UserId))
            {
                // 手動設定含むサポーターを取得..クリックしたユーザーは手動設定にいないことが条件
                GetSupportListDetail request2   = new GetSupportListDetail();
                request2.UserIds                = new ulong[] { user.UserId };

                // The found user's details are requested and awaited before the dialog opens.
                yield return WebApiManager.Request(request2);

                // 誰かのサポーター状態を取得
                if (this._supporterUserIds.Contains(user.UserId))
                {
                    nowState = SUPPORTER_STATE.SUPPORTER;
                }

                int result = -1;
                // bSearch true makes showCheckDialog show the check view even for a NONE or
                // SUPPORTER state.
                yield return StartCoroutine(this.showCheckDialog(user, nowState, (r) => { result = r; }, true));

                // 適用したら作り直し
                if (result == 1)
                {


                    // サポートリストの先頭へ
                    this._currentIndexSupport -= 40;
                    // The support index moves back forty and is clamped at 0 before the rebuild.
                    // Example: 70 becomes 30, and 25 becomes 0.
                    if (this._currentIndexSupport < 0)
                    {
                        this._currentIndexSupport = 0;
                    }

                    yield return StartCoroutine(createSupportDetail(true));

                    // When the found user also supports the player, their supporter plate is
                    // switched to BOTH with a Release button.
                    if (_supporterUserIds.Contains(user.UserId) && this._supporterWindowUserPlates.ContainsKey(user.UserId))
                    {
                        // Only a plate on the loaded supporter page is updated here.
                        SupportWindowUserPlate targetPlate = this._supporterWindowUserPlates[user.UserId];

                        OtherUserWork changeUser = Work.Mode.Supporter.Users[user.UserId];
                        SUPPORTER_STATE changeState = SUPPORTER_STATE.BOTH;
                        SupportWindowUserPlate.DataParam data = new SupportWindowUserPlate.DataParam { plateMode = SupportWindowPopup.PlateMode.All, plateButtonMode = SupportWindowPopup.ButtonMode.Release, userWork = changeUser };
                        targetPlate.UpdateParam(data, changeState);
                    }
                    

                }
            }
            else
            {
                // Reached for the player's own ID or for a user already in the support list; no
                // request is sent.
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                TextResources.GetText("TXT_SL__00030"),
                DialogManager.TemplateType.OkOnly,
                TextResources.GetText("TXT_SL__00028")
                );

                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            }

        }
        else
        {
            // No user exists for the ID, so the same dialog as a failed format check is shown.
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                TextResources.GetText("TXT_SL__00029"),
                DialogManager.TemplateType.OkOnly,
                TextResources.GetText("TXT_SL__00028")
                );

            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
        }


        // Reached on every path after the search request, including when the confirmation was
        // declined.
        _bSaerchRun = false;
    }

    /// <summary>
    /// Shows the support confirmation for one user. If button 1 is pressed, it sends CancelSupport
    /// for SUPPORT or BOTH and DoSupport for any other state, then shows a result dialog and waits
    /// for it to close. The callback always receives the pressed button ID, and callers treat only
    /// 1 as a completed change.
    /// </summary>
    public IEnumerator showCheckDialog(OtherUserWork userWork, SUPPORTER_STATE nowState, Action<int> callback, bool bSearch = false) {

        bool bEntry         = true;
        bool bShowCheck     = false;
        int buttonId        = -1;

        // bEntry false selects the cancel form of the confirmation. The check view always appears
        // for a cancel, and for an add only when the dialog comes from search.
        if (nowState == SUPPORTER_STATE.SUPPORT || nowState == SUPPORTER_STATE.BOTH)
        {
            bEntry      = false;
            bShowCheck  = true;
        }
        else
        {
            bEntry = true;
            //何かしらの状態のボタンを押して遷移したらチェック用を強制的に出す
            if (bSearch)
            {
                bShowCheck = true;
            }
            else
            {
                bShowCheck = false;
            }
        }

        SingletonMonoBehaviour<DialogManager>.Instance.ShowSupportConfirm(userWork, bEntry, (r)=>{buttonId = r;}, false, bShowCheck);

        // Polls each frame until the confirm callback supplies a non-negative button ID.
        yield return new WaitWhile(() => buttonId < 0);

        if (buttonId == 1)
        {
            string title = string.Empty;
            string massage = string.Empty;

            if (nowState == SUPPORTER_STATE.SUPPORT || nowState == SUPPORTER_STATE.BOTH)
            {
                CancelSupport request = new CancelSupport();
                request.UserId = userWork.UserId;

                yield return WebApiManager.Request(request, true, true);

                title = TextResources.GetText("TXT_SL__00040");
                massage = TextResources.GetText("TXT_SL__00041");
            }
            else
            {
                DoSupport request = new DoSupport();
                request.UserId = userWork.UserId;

                yield return WebApiManager.Request(request, true, true);

                title = TextResources.GetText("TXT_SL__00042");
                massage = TextResources.GetText("TXT_SL__00043");
            }

            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                    massage,
                    DialogManager.TemplateType.OkOnly,
                    title
                    );


            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
        }

        // Called on every path, including a declined dialog, so the caller's result never stays at
        // its initial -1.
        callback(buttonId);
        yield break;
    }

    /// <summary>
    /// Help opens only when no dialog, search or plate request is running. In turn,
    /// supportRequestProc and searchUser do nothing while a web view is open.
    /// </summary>
    public void OnClickHelp() {
        if (SingletonMonoBehaviour<DialogManager>.Instance.IsActive())
        {
            return;
        }

        if (this._bSaerchRun)
        {
            return;
        }

        if (this.isRequestBusy)
        {
            return;
        }

        WebViewManager.OpenWebViewWcSite(Constants.Menu.Common.GetDetailHelpUrl(149));
    }

    /// <summary>
    /// Runs as the field changes: full-width digits are converted as in searchUser, then every
    /// character other than a digit or hyphen is removed. Example: １２3a-4 becomes 123-4, and
    /// running it again on that result changes nothing.
    /// </summary>
    public void OnValueChangeSearchText(string input)
    {
        string inputApplay = Regex.Replace(input, @"[０-９]", p => ((char)(p.Value[0] - '\xFF10' + '0')).ToString());

        inputApplay = new string(inputApplay.Where(n => char.IsDigit(n) || n == '-').ToArray());

        this._ifSearchId.text = inputApplay;
    }

    public void OnClickBack()
    {
        AudioManager.Play(SoundManager.SE_CANCEL);
        MainHomeBaseObj.IsShowMenuDefault = true;
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
    }
}
