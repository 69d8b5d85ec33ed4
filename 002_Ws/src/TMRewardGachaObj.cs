/*
 * Runs the tournament reward-gacha panel. Init chooses the banner, rank, limit and description
 * texts from the server tournament state and the user's gacha data. The gacha button starts
 * disabled and is enabled only in FINALS_END, when a gacha level is set and the gacha has not yet
 * been drawn. A click locks the TransitionLeader and the menu and starts ExecGacha. ExecGacha
 * checks the conditions, shows the card-over dialog and then the confirmation dialog, calls
 * DoGacha, and requests the gacha play scene. Every exit from ExecGacha clears _isClick and
 * unlocks the UI, and Init must run before a click so that _leader is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws;
using System;
using System.Collections.Generic;
using System.Linq;

public class TMRewardGachaObj : TMObj , System.IDisposable
{
    /// <summary>
    /// Links a gacha level to its banner image and object. SetBanner shows only the entries whose
    /// level matches the target, with NONE doubling as the card-over banner.
    /// </summary>
    [Serializable]
    public class BannerInfo
    {
        public CSDEF.TM.GACHA_LEVEL level; //!< レベル
        public Image image; //!< 画像
        public GameObject obj; //!< OBJECT
    }

    public Text textLimit;
    public Text textGachaCondition;
    public Text textGachaNext;
    public Text textRank;
    public Text textRankName;
    public Text textGachaBanner;

    public ButtonAction buttonActionGacha;

    [SerializeField]
    public List<BannerInfo> listBannerInfo = new List<BannerInfo>();

    private TransitionLeader _leader = null;
    private Ws.TextInfo.List _TextInfoList = null;

    private Ws.TextInfo.List _textInfoList
    {
        set
        {
        }

        get
        {
            // Built on first read and cached. Each entry holds a text id that later code reads
            // through str.
            if ( _TextInfoList == null)
            {
                _TextInfoList = new Ws.TextInfo.List()
                {
                    dic = new Dictionary<string, Ws.TextInfo.Replace>()
                    {
                        {"TXT_TM__00108" , new Ws.TextInfo.Replace() {
                            id = "TXT_TM__00108" ,
                            obj = null, } },
                        {"TXT_TM__00209" , new Ws.TextInfo.Replace() {
                            id = "TXT_TM__00209" ,
                            obj = null, } },

                        {"TXT_TM__00237" , new Ws.TextInfo.Replace() {
                            id = "TXT_TM__00237" ,
                            obj = null, } },
                        {"TXT_TM__00076" , new Ws.TextInfo.Replace() {
                            id = "TXT_TM__00076" ,
                            obj = null, } },

                        {"TXT_TM__00302" , new Ws.TextInfo.Replace() {
                           id = "TXT_TM__00302" ,
                           obj = null, } },
                        {"TXT_TM__00303" , new Ws.TextInfo.Replace() {
                           id = "TXT_TM__00303" ,
                           obj = null, } },
                        {"TXT_TM__00304" , new Ws.TextInfo.Replace() {
                           id = "TXT_TM__00304" ,
                           obj = null, } },
                    }
                };
            }

            return _TextInfoList;
        }
    }

    public IEnumerator Init()
    {
        // Looked up in the parents, since ExecGacha uses it to lock and unlock input.
        _leader = this.gameObject.GetComponentInParent<TransitionLeader>();

        // The default rank label. FINALS_END replaces it with the 00076 text at the end of its
        // case.
        textRankName.text = _textInfoList.dic["TXT_TM__00237"].str;

        //
        // 期限
        //
        textLimit.text = TextResources.GetText("TXT_TM__00178");
        textLimit.text += ":";
        // The limit text is a label, a colon, and the formatted end date of the whole schedule.
        textLimit.text += string.Format(TextResources.GetText("TXT_TM__00179"),
                Util.GetDateString(WTTime.CorrectDateEnd(TMDataManager.work.AllSchedule.EndDt), "g"));

        //
        // ガシャ実行ボタン
        //
        buttonActionGacha.SetEnableRepeat(false);

        // The button was disabled just above, so FINALS_END is the only branch that can turn it
        // on. States not listed here leave the banner, rank and description as they were.
        switch (TMDataManager.GetStateServer())
        {
            // During the qualifier states the current level's banner is shown, the rank is shown
            // only for a finalist with a rank above 0, and the description names the next gacha.
            case TMDataManager.STATE.QUALIFIERS_BEFORE:
            case TMDataManager.STATE.QUALIFIERS_PERIOD:
            case TMDataManager.STATE.QUALIFIERS_PERIOD_INTERVAL:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
            case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
                //
                // バナー
                //
                SetBanner(TMDataManager.work.User.CurrentGachaLevel, false);

                //
                // 順位
                //
                if ( TMDataManager.work.User.IsFinalist && TMDataManager.work.User.Rank > 0)
                {
                    textRank.text = TMDataManager.work.User.Rank.ToString();
                }
                else
                {
                    textRank.text = "---";
                }

                //
                // ガシャ説明
                //
                textGachaNext.text = GetTextGachaNext();
                break;

            // Same as the qualifiers, except that non-finalists get the 00304 text instead of the
            // next-gacha description.
            case TMDataManager.STATE.FINALS_PERIOD:
            case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
                //
                // バナー
                //
                SetBanner(TMDataManager.work.User.CurrentGachaLevel, false);

                //
                // 順位
                //
                if (TMDataManager.work.User.IsFinalist && TMDataManager.work.User.Rank > 0)
                {
                    textRank.text = TMDataManager.work.User.Rank.ToString();
                }
                else
                {
                    textRank.text = "---";
                }

                //
                // ガシャ説明
                //
                if (TMDataManager.work.User.IsFinalist)
                {
                    textGachaNext.text = GetTextGachaNext();
                }
                else
                {
                    textGachaNext.text = _textInfoList.dic["TXT_TM__00304"].str;
                }
                break;

            case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
            case TMDataManager.STATE.QUALIFIERS_COLLECTING_TO_FINALS:
            case TMDataManager.STATE.FINALS_COLLECTING:
                //
                // バナー
                //
                SetBanner(TMDataManager.work.User.CurrentGachaLevel , TMDataManager.work.User.CurrentGachaLevel == CSDEF.TM.GACHA_LEVEL.NONE ? false : true);

                //
                // 順位
                //
                textRank.text = "---";

                //
                // ガシャ説明
                //
                textGachaNext.text = string.Empty;
                break;

            case TMDataManager.STATE.FINALS_END:
                //
                // ガシャ実行ボタン
                //
                if (!TMDataManager.work.User.IsGachaExecuted
                    && TMDataManager.work.User.CurrentGachaLevel != CSDEF.TM.GACHA_LEVEL.NONE)
                {
                    // Only an undrawn gacha with a real level unlocks the button.
                    buttonActionGacha.SetEnableRepeat(true);
                }

                //
                // バナー
                //
                SetBanner(TMDataManager.work.User.CurrentGachaLevel, false);

                //
                // 順位
                //
                if (TMDataManager.work.User.IsFinalist && TMDataManager.work.User.Rank > 0)
                {
                    textRank.text = TMDataManager.work.User.Rank.ToString();
                }
                else
                {
                    textRank.text = "---";
                }

                //
                // ガシャ説明
                //
                textGachaNext.text = string.Empty;

                {
                    //
                    // 「現在のガチャの次のガチャ」が存在しないもしくは最終ガチャの場合、以下の文言を表示する。
                    //
                    Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork gachaNow = TMDataManager.GetGachaInfoNow();
                    // HERCULES gets the 00304 text and the other four listed levels get 00303. A
                    // null entry or any other level leaves the description empty.
                    if (gachaNow != null)
                    {
                        switch (gachaNow.Level)
                        {
                            case CSDEF.TM.GACHA_LEVEL.HERCULES:
                                textGachaNext.text = _textInfoList.dic["TXT_TM__00304"].str;
                                break;
                            case CSDEF.TM.GACHA_LEVEL.POSEIDON:
                            case CSDEF.TM.GACHA_LEVEL.ARES:
                            case CSDEF.TM.GACHA_LEVEL.ATHENA:
                            case CSDEF.TM.GACHA_LEVEL.ZEUS:
                                textGachaNext.text = _textInfoList.dic["TXT_TM__00303"].str;
                                break;
                        }
                    }
                }

                textRankName.text = _textInfoList.dic["TXT_TM__00076"].str;
                break;
        }

        yield return null;
    }

    public void OnClickButtonGacha()
    {
        // _isClick blocks a second start until ExecGacha reaches one of its exits.
        if (!this._isClick)
        {
            this._isClick = true;

            // Both locks are lifted again on every return path of ExecGacha, including the final
            // one after the scene request.
            this._leader.SetInteractable(false);
            SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(false);

            StartCoroutine(ExecGacha());
        }
    }

    IEnumerator ExecGacha()
    {
        // ガシャ未開催
        if (TMDataManager.work.User.CurrentGachaLevel == CSDEF.TM.GACHA_LEVEL.NONE)
        {
            this._isClick = false;

            this._leader.SetInteractable(true);
            SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);

            yield break;
        }
        // ガシャ実行済み
        if (TMDataManager.work.User.IsGachaExecuted)
        {
            this._isClick = false;

            this._leader.SetInteractable(true);
            SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);

            yield break;
        }

        //--------------------------------------------------------------------------------------
        // カードオーバーダイアログ
        //--------------------------------------------------------------------------------------
        DialogManager.CARDOVER_RESULT result = DialogManager.CARDOVER_RESULT.None;
        // The callback stores the result, and the wait below lasts until the dialog closes. Any
        // result other than NoProblem cancels the draw.
        SingletonMonoBehaviour<DialogManager>.Instance.ShowCardOverDialog(
            (res) =>
            {
                result = res;
            },
            true
        );

        yield return new WaitWhile(()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();});
        if( result != DialogManager.CARDOVER_RESULT.NoProblem)
        {
            this._isClick = false;

            this._leader.SetInteractable(true);
            SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);

            yield break;
        }

        //--------------------------------------------------------------------------------------
        // ガチャを引く前のダイアログ
        //--------------------------------------------------------------------------------------
        string title = TextResources.GetText("TXT_PD__00008");
        string msg = string.Empty;
        {
            Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork gachaInfoWork = TMDataManager.GetGachaInfoNow();
            if (gachaInfoWork != null)
            {
                // If there is no current gacha entry, the message starts with just the newline and
                // the 00272 line.
                msg = string.Format(TextResources.GetText("TXT_TM__00271"), gachaInfoWork.Name);
            }
        }
        msg += "\n";
        msg += string.Format(TextResources.GetText("TXT_TM__00272"), 1, 0);

        int buttonId = -1;
        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(msg, DialogManager.TemplateType.CancelOk, title, (int id) => { buttonId = id; }, 0, 0, DialogManager.SizeType.Default, null, null,
            new MessageDialog.Option(MessageDialog.Option.Default) { isTournament = true } ); // ガチャ引く前のダイアログ

        // Waits first for a button id and then for the dialog to close. Id 0 cancels, and any
        // other id goes on to the draw.
        yield return new WaitWhile(()=> { return buttonId < 0; } );
        yield return new WaitWhile(()=> { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true; });

        // キャンセル
        if (buttonId == 0)
        {
            this._isClick = false;

            this._leader.SetInteractable(true);
            SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);

            yield break;
        }

        //--------------------------------------------------------------------------------------
        // 報酬ガチャを引く
        //--------------------------------------------------------------------------------------
        yield return TMApiManager.GetInstance().DoGacha();

        // 再生
        Ws.SoundManager.StopBgm();

        // The local play data is built from the DoGacha display result. Setting sceneResultAfter
        // to "TMReward" means the result flow returns to this screen.
        GachaCommon.LocalPlayData local = GachaCommon.GetLocalPlayData();
        yield return local.Setup( Ws.WorkData.Work.Result.Mode.Tm.DoGacha.GachaDisp );
        local.sceneResultAfter = "TMReward";
        local.modeDisp = GachaCommon.MODE_DISP.TOURNAMENT;

        // The UI is unlocked right after the scene request, and the scene change takes over from
        // there.
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "GachaPlay3d");

        this._isClick = false;

        this._leader.SetInteractable(true);
        SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
    }

    /// <summary>
    /// Builds the next-gacha text from the current and next entries. If both exist, it uses 00206
    /// when a non-final gacha is followed by a final one whose FinalRankRangeBottom is 0; otherwise
    /// it uses 00270 formatted with that bottom, for example 100. A newline and the next gacha's
    /// name then follow. With no next entry and a current ZEUS entry, the result is 00302; in any
    /// other case it is empty.
    /// </summary>
    string GetTextGachaNext()
    {
        string msg = string.Empty;

        Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork gachaInfoWorkNow = TMDataManager.GetGachaInfoNow();
        Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork gachaInfoWorkNext = TMDataManager.GetGachaInfoNext();
        if (gachaInfoWorkNow != null && gachaInfoWorkNext != null)
        {
            if (gachaInfoWorkNow.IsFinal == false
                && gachaInfoWorkNext.IsFinal == true
                && gachaInfoWorkNext.FinalRankRangeBottom == 0)
            {
                msg += TextResources.GetText("TXT_TM__00206");
            }
            else
            {
                msg += string.Format(TextResources.GetText("TXT_TM__00270"), gachaInfoWorkNext.FinalRankRangeBottom);
            }
            msg += "\n";
            msg += string.Format(TextResources.GetText("TXT_TM__00208"), gachaInfoWorkNext.Name);
        }
        else if ( gachaInfoWorkNow != null && gachaInfoWorkNext == null && gachaInfoWorkNow.Level == CSDEF.TM.GACHA_LEVEL.ZEUS )
        {
            msg = TextResources.GetText("TXT_TM__00302");
        }

        return msg;
    }

    void SetBanner( CSDEF.TM.GACHA_LEVEL level , bool isCollecting)
    {
        // When isCollecting is true, the NONE banner is shown regardless of the level passed in.
        CSDEF.TM.GACHA_LEVEL targetLevel = level;
        if ( isCollecting)
        {
            targetLevel = CSDEF.TM.GACHA_LEVEL.NONE;
        }

        // 特定キャラバナー設定
        foreach( var info in listBannerInfo)
        {
            // Every banner is hidden first, so only the entries matching targetLevel end up
            // visible.
            info.image.transform.gameObject.SetActive(false);
            info.obj.SetActive(false);

            if (info.level == targetLevel)
            {
                info.image.transform.gameObject.SetActive(true);
                info.obj.SetActive(true);
            }
        }

        if (isCollecting)
        {
            textGachaBanner.text = _textInfoList.dic["TXT_TM__00108"].str;
        }
        else
        {
            textGachaBanner.text = _textInfoList.dic["TXT_TM__00209"].str;
        }

        // 今週ガシャのバナーをカードオーバー表示にする
        if ( TMDataManager.work.User.IsGachaExecuted )
        {
            // After a draw, the target level's object is hidden and the NONE object is shown. Both
            // lookups need a matching entry in listBannerInfo, or First throws
            // InvalidOperationException. When the target is NONE itself, the second line shows it
            // again.
            listBannerInfo.Where( ( info ) => info.level == targetLevel).First().obj.SetActive( false );
            listBannerInfo.Where((info) => info.level == CSDEF.TM.GACHA_LEVEL.NONE).First().obj.SetActive(true);
        }

        // ガシャ条件
        if ( targetLevel == CSDEF.TM.GACHA_LEVEL.NONE)
        {
            // The condition text is hidden for NONE. For any other level it shows that level's
            // Desc, or an empty string when there is no entry.
            textGachaCondition.transform.gameObject.SetActive(false);
        }
        else
        {
            textGachaCondition.transform.gameObject.SetActive(true);
            Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork info = TMDataManager.GetGachaInfo(targetLevel);
            if (info != null)
            {
                textGachaCondition.text = info.Desc;
            }
            else
            {
                textGachaCondition.text = string.Empty;
            }
        }
    }

    public void Dispose()
    {

    }
}
