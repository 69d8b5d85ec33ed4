/*
 * Runs the tournament entry screen: it shows a swipe prompt, then an invitation letter with an
 * entry button, then sends the user on to the next scene. Init must run first. It records the
 * server state, fills in the localized texts and loads both LWF animations, leaving each parked on
 * frame 1. PlayAnimation then runs the whole sequence. The pointer handlers and button callbacks
 * steer that sequence through the shared flags _isWaitSwaip, _isSwaip, _isEntry and _isClick. The
 * server state recorded in Init decides the extra letter line, the button label, and whether
 * notice dialogs appear before moving on to TMTop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using USnd;
using Ws;

public class TMEntryBaseObj : TMObj, IPointerUpHandler, IPointerDownHandler, IBackKeyMessage
{
    /// <summary>
    /// Host object for the swipe animation; SetLWF loads the movie into its RectTransform.
    /// </summary>
    public GameObject lwfSwipe = null;

    public GameObject lwfLetter = null;

    /// <summary>
    /// Stays null until the LWFLoader callback assigns it; SetLWF polls this field to know when
    /// loading has finished.
    /// </summary>
    private LWFObject _lwfSwipe = null;

    private LWFObject _lwfLetter = null;

    /// <summary>
    /// Full-screen white overlay: Init sets it transparent and hidden, and PlayWhiteOut ramps its
    /// alpha from 0 to 1 and back to 0.
    /// </summary>
    public CanvasGroup white = null;

    public GameObject letter = null;

    public GameObject letterContent = null;

    public GameObject swipe = null;

    public Text textLetterHeader = null;

    public Text textLetterBody = null;

    public Text textLetterFooter = null;

    public Text textButton = null;

    public GameObject button = null;

    private Vector2 _posSwipeStart = Vector2.zero;

    /// <summary>
    /// Becomes true only once the swipe movie starts playing, so taps made before then are ignored
    /// by the pointer handlers.
    /// </summary>
    private bool _isWaitSwaip = false;

    /// <summary>
    /// Set by OnPointerUp and never cleared here, so only the first release counts; it releases
    /// PlayAnim's first wait.
    /// </summary>
    private bool _isSwaip = false;

    /// <summary>
    /// Set by Entry on both of its paths; it releases PlayAnim's second wait.
    /// </summary>
    private bool _isEntry = false;

    /// <summary>
    /// Server state captured once in Init; SetText and the outer switch in PlayAnim branch on this
    /// value, even if the live state changes later.
    /// </summary>
    private TMDataManager.STATE _stateServaer = TMDataManager.STATE.NONE;

    private TextInfo.List _TextInfoList = null;
    /// <summary>
    /// Built lazily on first access, so the header and footer Text references and the team name are
    /// read at that point. Entry 00170 carries the header Text with the team name as its argument,
    /// and 00172 carries the footer Text. Assigning to the property has no effect.
    /// </summary>
    private TextInfo.List _textInfoList
    {
        get
        {
            if (_TextInfoList == null)
            {
                _TextInfoList = new TextInfo.List
                {
                    dic = new Dictionary<string, TextInfo.Replace>()
                    {
                        { "TXT_TM__00018", new TextInfo.Replace { id="TXT_TM__00018" } },
                        { "TXT_TM__00173", new TextInfo.Replace { id="TXT_TM__00173" } },
                        { "TXT_TM__00220", new TextInfo.Replace { id="TXT_TM__00220" } },
                        { "TXT_TM__00152", new TextInfo.Replace { id="TXT_TM__00152" } },
                        { "TXT_TM__00170", new TextInfo.Replace { id="TXT_TM__00170", text=textLetterHeader, args = new object[]{ Ws.WorkData.Work.User.Team.TeamName }  } },
                        { "TXT_TM__00301", new TextInfo.Replace { id="TXT_TM__00301" } },
                        { "TXT_TM__00172", new TextInfo.Replace { id="TXT_TM__00172", text=textLetterFooter } },
                    }
                };
            }
            return _TextInfoList;
        }
        set
        {
        }
    }

    /// <summary>
    /// The caller must await this before PlayAnimation, because PlayAnim uses _lwfSwipe and
    /// _lwfLetter, which only SetLWF assigns.
    /// </summary>
    public IEnumerator Init()
    {
        white.alpha = 0.0f;
        this.white.transform.gameObject.SetActive(false);

        this._stateServaer = TMDataManager.GetStateServer();

        SetText();
        yield return StartCoroutine(SetLWF());
    }

    void SetText()
    {
        // Set must run before any .str value below is read.
        _textInfoList.Set();

        // Both stay hidden until the letter movie fires its entryBtn and entryTxt events.
        button.SetActive(false);
        letterContent.SetActive(false);

        textLetterBody.text = _textInfoList.dic[ "TXT_TM__00301" ].str;

        // The seven states listed (the transitions into finals and the finals phases) get label
        // 00173 plus a red rich-text line appended to the body. Every other state gets label 00018
        // and no extra line.
        switch (this._stateServaer)
        {
            case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
            case TMDataManager.STATE.FINALS_PERIOD:
            case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
            case TMDataManager.STATE.FINALS_COLLECTING:
            case TMDataManager.STATE.FINALS_END:
                
                textButton.text = _textInfoList.dic[ "TXT_TM__00173" ].str;
                textLetterBody.text += "\n<color=red>" + _textInfoList.dic[ "TXT_TM__00220" ].str + "</color>";

                break;

            default:

                textButton.text = _textInfoList.dic[ "TXT_TM__00018" ].str;

                break;
        }
    }

    /// <summary>
    /// The two movies load one after the other: each WaitWhile polls every frame until the load
    /// callback has stored its object, so the letter load starts only after the swipe movie exists.
    /// </summary>
    IEnumerator SetLWF()
    {
        LWFLoader.CreateLWF(lwfSwipe.GetComponent<RectTransform>(), TMDataManager.BUNDLE_PATH_TM_BASE, "Match_ani_champ_invitate_lwf", "Match_ani_champ_invitate_info", 0, null, (int id, LWFObject obj) => {
            _lwfSwipe = obj;
            // The swipe movie's invStrt event plays two sound effects together.
            obj.lwf.AddEventHandler("invStrt", (match, b) => {
                AudioManager.Play(SoundManager.SE_RM_PAPER01);
                AudioManager.Play(SoundManager.SE_GAME_CLEAR);
            });
        });

        yield return new WaitWhile(() => _lwfSwipe == null);

        LWFLoader.CreateLWF(lwfLetter.GetComponent<RectTransform>(), TMDataManager.BUNDLE_PATH_TM_BASE, "Match_ani_champ_entry_lwf", "Match_ani_champ_entry_info", 0, null, (int id, LWFObject obj) => {
            _lwfLetter = obj;

            // The entry button and letter text appear only when the letter animation reaches these
            // events, so the user cannot enter before the letter has opened.
            obj.lwf.AddEventHandler("entryTxt", (match, b) => {
                letterContent.SetActive(true);
            });

            obj.lwf.AddEventHandler("entryBtn", (match, b) => {
                button.SetActive(true);
            });

            obj.lwf.AddEventHandler("entOpen", (match, b) => {
                AudioManager.Play(SoundManager.SE_TM_PAPER03);
            });

            obj.lwf.AddEventHandler("letterOpen1", (match, b) => {
                AudioManager.Play(SoundManager.SE_RM_PAPER01);
            });

            obj.lwf.AddEventHandler("letterOpen2", (match, b) => {
                AudioManager.Play(SoundManager.SE_TM_PAPER02);
                AudioManager.Play(SoundManager.SE_ITEM_GET);
            });
        });

        yield return new WaitWhile(() => _lwfLetter == null);

        // Frame 1 is held on both movies so nothing plays until PlayAnim starts them from frame 2.
        _lwfSwipe.GotoAndStopMovie("_root", 1, false);
        _lwfLetter.GotoAndStopMovie("_root", 1, false);
    }

    public void PlayAnimation()
    {
        StartCoroutine(PlayAnim());
    }

    private IEnumerator PlayAnim()
    {
        _lwfSwipe.GotoAndPlayMovie("_root", 2, false);

        // The flag is raised only after the swipe movie starts, which opens the window in which
        // the pointer handlers accept input.
        _isWaitSwaip = true;
        // Any press-and-release on this object ends the wait.
        yield return new WaitWhile(() => { return !_isSwaip; });

        swipe.SetActive(false);

        _lwfLetter.GotoAndPlayMovie("_root", 2, false);

        // Waits for Entry to finish, whichever branch it takes.
        yield return new WaitWhile(() => { return !_isEntry; });

        // CanEnter is checked again here. When Entry found it false, it showed the level-limit
        // dialog and still set _isEntry, so this branch returns the user to sceneNameBack (or
        // MTHome when that is empty) and clears it.
        if (!TMDataManager.CanEnter())
        {
            string sceneName = TMDataManager.sceneNameBack;

            if (string.IsNullOrEmpty(sceneName))
            {
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Follow, "MTHome", null);
            }
            else
            {
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Follow, sceneName, null);
                TMDataManager.sceneNameBack = string.Empty;
            }
            yield break;
        }

        // Uses the live server state rather than the snapshot.
        yield return SingletonMonoBehaviour<Ws.TMBgManager>.Instance.SetBg(TMDataManager.GetStateServer(), TMBgManager.TYPE_BACKGROUND.TOP);

        // At full white the letter and button are hidden, so the fade back reveals the background
        // set just above.
        yield return PlayWhiteOut();

        switch (this._stateServaer)
        {
            case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
            case TMDataManager.STATE.FINALS_PERIOD:
            case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
            case TMDataManager.STATE.FINALS_COLLECTING:
            case TMDataManager.STATE.FINALS_END:

                break;

            default:

                // Server info is refreshed before IsPreOpen and the gacha level are read.
                yield return TMApiManager.GetInstance().GetNewInfo();

                if (TMDataManager.work.IsPreOpen)
                {
                    // After the refresh, a state that has moved into finals skips the dialog. The
                    // wait below then ends as soon as IsActive is false.
                    switch (TMDataManager.GetStateServer())
                    {
                        case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
                        case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
                        case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
                        case TMDataManager.STATE.FINALS_PERIOD:
                        case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
                        case TMDataManager.STATE.FINALS_COLLECTING:
                        case TMDataManager.STATE.FINALS_END:

                            break;

                        default:

                            SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                                    _textInfoList.dic["TXT_TM__00152"].str,
                                    Ws.DialogManager.TemplateType.OkOnly,
                                    _textInfoList.dic["TXT_TM__00018"].str, null, 0, 0, Ws.DialogManager.SizeType.Default, null, null, new MessageDialog.Option (MessageDialog.Option.Default) { isTournament = true, leftalign = true });

                            break;
                    }

                    // flg is always true, so this waits while the dialog manager reports an active
                    // dialog.
                    yield return new WaitWhile(() =>
                    {
                        bool flg = true;
                        return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == flg;
                    });
                }
                else if (TMDataManager.work.User.CurrentGachaLevel != 0)
                {
                    // When not pre-open but the gacha level is nonzero, a small dialog is shown
                    // first. The code then waits for it to close, opens the gacha notice, waits
                    // for loading to finish, and waits for that notice to close.
                    SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
                            _textInfoList.dic["TXT_TM__00152"].str ,
                            Ws.DialogManager.TemplateType.OkOnly,
                            _textInfoList.dic["TXT_TM__00018"].str, null, 0, 0, Ws.DialogManager.SizeType.Small, null, null, new MessageDialog.Option(MessageDialog.Option.Default) { isTournament = true, leftalign = true });

                    yield return new WaitWhile(() =>
                    {
                        bool flg = true;
                        return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == flg;
                    });

                    SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialogTMGachaNotice(true);

                    yield return new WaitWhile(() =>
                    {
                        bool flg = true;
                        return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsLoading() == flg;
                    });

                    yield return new WaitWhile(() =>
                    {
                        bool flg = true;
                        return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogGachaNotice) == flg;
                    });
                }

                break;
        }

        // Every path that reaches this point goes to TMTop with a Reset action.
        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Reset, "TMTop");
    }

    /// <summary>
    /// Two linear ramps of 2 seconds each. In the first, alpha equals timer divided by 2; for
    /// example, timer 0.5 gives 0.25. Once timer passes 2, alpha is clamped to 1 and the loop ends.
    /// Each step depends on the frame time.
    /// </summary>
    private IEnumerator PlayWhiteOut()
    {
        this.white.transform.gameObject.SetActive(true);

        float timeAnim = 2.0f;
        float timer = 0.0f;
        float alphaMin = 0.0f;
        float alphaMax = 1.0f;
        float alpha = 0.0f;

        bool isPlay = true;
        while (isPlay)
        {
            timer += Time.deltaTime;

            alpha = (alphaMax - alphaMin) / timeAnim * timer;

            if (timer > timeAnim)
            {
                alpha = alphaMax;
                isPlay = false;
            }

            white.alpha = alpha;

            yield return null;
        }

        letter.SetActive(false);
        button.SetActive(false);

        isPlay = true;
        timer = 0;
        while (isPlay)
        {
            timer += Time.deltaTime;

            // Mirror ramp: alpha = 1 - timer/2, so timer 1.5 gives 0.25; past 2 it is clamped to
            // 0.
            alpha = alphaMax - (alphaMax - alphaMin) / timeAnim * timer;

            if (timer > timeAnim)
            {
                alpha = alphaMin;
                isPlay = false;
            }

            white.alpha = alpha;

            yield return null;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The start position is recorded only inside the swipe window.
        if (_isWaitSwaip && !_isSwaip)
        {
            _posSwipeStart = new Vector2(eventData.position.x, eventData.position.y);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_isWaitSwaip && !_isSwaip)
        {
            _isSwaip = true;
        }
    }

    public void OnClickEntry()
    {
        // _isClick blocks repeated taps until Entry clears it; the button's repeat behaviour is
        // also switched off.
        if (!_isClick)
        {
            _isClick = true;

            AudioManager.Play(SoundManager.SE_SELECT);

            button.GetComponent<ButtonAction>().SetEnableRepeat(false);

            StartCoroutine(Entry());
        }
    }

    private IEnumerator Entry()
    {
        // When entry is not allowed, the level-limit dialog is awaited and no entry request is
        // sent. PlayAnim's own CanEnter check then picks the return route.
        if (!TMDataManager.CanEnter())
        {
            yield return TMDataManager.ShowDialogLevelLimit(true);

            _isEntry = true;
            _isClick = false; 

            yield break;
        }

        // The entry request is awaited before the local data is reset.
        yield return TMApiManager.GetInstance().EnterTaikai();

        TMDataManager.ResetLocalData();

        _isEntry = true;
        _isClick = false;
    }

    public void OnClickButtonBack()
    {
        // While another click is still being handled, this plays the NG sound instead. BackScene
        // never clears _isClick, so later taps also get NG.
        if (!_isClick)
        {
            _isClick = true;

            AudioManager.Play(SoundManager.SE_CANCEL);

            StartCoroutine(BackScene());
        }
        else
        {
            AudioManager.Play(SoundManager.SE_NG);
        }
    }

    private IEnumerator BackScene()
    {
        // The basic background is restored and the trophy removed one frame before the scene
        // request.
        SingletonMonoBehaviour<Ws.BgManager>.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic, false, true);
        SingletonMonoBehaviour<Ws.TMBgManager>.Instance.DestroyTrophy();

        yield return null; // 1フレ遅らせて呼び出し

        // Same fallback as in PlayAnim: an empty sceneNameBack means MTHome, and a stored name is
        // cleared once it has been used.
        string sceneName = TMDataManager.sceneNameBack;
        if (string.IsNullOrEmpty(sceneName))
        {
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Follow, "MTHome", null);
        }
        else
        {
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Follow, sceneName, null);
            TMDataManager.sceneNameBack = string.Empty;
        }
    }

    /// <summary>
    /// The hardware back key goes through the same _isClick guard as the on-screen back button.
    /// </summary>
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        this.OnClickButtonBack();
    }
}
