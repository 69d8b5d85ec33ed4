/*
 * Fills one user plate in the support window from an OtherUserWork and passes its button press on
 * to the window. Setup stores the window object, user id and tournament flag, fills text and icons
 * through initPlate, sets the support-state icon and plate button through UpdateParam, then swaps
 * sprites for the tournament or default design. UpdateParam can be called again later to refresh
 * the plate's state. OnPlateButtonClicked sends the stored user id to the window object's
 * ISupportWindowPlateNotify handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using Ws.Net.User;
using Ws.TextureLoader;

public class SupportWindowUserPlate : MonoBehaviour
{
    public class DataParam
    {
        public SupportWindowPopup.PlateMode plateMode { get; set; }
        public SupportWindowPopup.ButtonMode plateButtonMode { get; set; }
        public Ws.WorkData.Common.OtherUserWork userWork { get; set; }
    }
    // 支援状態
    public CSDEF.USER.SUPPORTER_STATE _state { get; set; }

    /// <summary>
    /// Receiver on the window object for plate presses; it is reached through ExecuteEvents with
    /// the user id stored by Setup.
    /// </summary>
    public interface ISupportWindowPlateNotify : IEventSystemHandler
    {
        void OnPlateButtonClickedNotify(ulong userId);
    }

    [SerializeField] private CardView _cardView = null;
    [SerializeField] private Image _emblemImage = null;
    [SerializeField] private Image _flagImage;
    [SerializeField] private Text _userName = null;
    [SerializeField] private Text _userLevel = null;
    [SerializeField] private Image _leagueIcon = null;
    [SerializeField] private GameObject _tournamentInfo = null;
    [SerializeField] private Image _tournamentIcon = null;
    [SerializeField] private Text _tournamentValue = null;
    [SerializeField] private NumberPlate _supportValue = null;
    [SerializeField] private Text _lastLoginValue = null;
    [SerializeField] private Image _supportStateIcon = null;
    [SerializeField] private Button _plateButton = null;

    [SerializeField] private Image _frameImage;
    [SerializeField] private Image _frameInnerImage;
    [SerializeField] private Image _lineImage;
    [SerializeField] private Image _buttonImage;
    /// <summary>
    /// Indexed by the int value of SupportWindowPopup.ButtonMode, so at most one of these icons is
    /// shown at a time.
    /// </summary>
    [SerializeField] private List<Image> _plateButtonIcons = new List<Image>();

    [SerializeField] private Sprite _frameDefault;
    [SerializeField] private Sprite _frameTournament;
    [SerializeField] private Sprite _frameInnerDefault;
    [SerializeField] private Sprite _frameInnerTournament;
    [SerializeField] private Sprite _lineDefault;
    [SerializeField] private Sprite _lineTournament;
    [SerializeField] private Sprite _buttonDefault;
    [SerializeField] private Sprite _buttonTournament;
    /// <summary>
    /// Each list must have the same count as _plateButtonIcons, in the same order, or ChangeDesign
    /// leaves the icons unchanged.
    /// </summary>
    [SerializeField] private List<Sprite> _buttonIconsDefault = new List<Sprite>();
    [SerializeField] private List<Sprite> _buttonIconsTournament = new List<Sprite>();

    GameObject _windowObj;
    UInt64 _userId;
    bool _isTournament;

    /// <summary>
    /// Upper limit for the day count in the last-login text, so a very old date shows at most 999
    /// days.
    /// </summary>
    private const int MAX_DAYS = 999;

    /// <summary>
    /// Picks the largest whole unit of time since dtLast against the current JST time. For example,
    /// 30 hours gives TotalDays 1.25 and the days text with 1; 90 minutes gives the hours text with
    /// 1; 45 minutes gives the minutes text with 45.
    /// </summary>
    private string getLastLoginDateString( DateTime dtLast )
    {
        string ret = string.Empty;

        DateTime dtNow = Ws.WTTime.GetNowJST();
        TimeSpan timeSpan = dtNow - dtLast;
        if( timeSpan.TotalDays >= 1 ){
            // The cast truncates toward zero, and the clamp then caps the value at MAX_DAYS.
            int days = Mathf.Clamp( ( int )timeSpan.TotalDays , 0 , MAX_DAYS );
            ret = string.Format( Ws.TextResources.GetText( "TXT_SL__00002" ) , days );
        } else if( timeSpan.TotalHours >= 1 ){
            int hours = ( int )timeSpan.TotalHours;
            ret = string.Format( Ws.TextResources.GetText( "TXT_SL__00001" )  , hours );
        } else {
            int minutes = ( int )timeSpan.TotalMinutes;
            ret = string.Format( Ws.TextResources.GetText( "TXT_SL__00003" )  , minutes );
        }

        return ret;
    }

    private void initPlate( Ws.WorkData.Common.OtherUserWork work ) {
        // サポ小詳細上部画像反映
        _emblemImage.enabled = false;
        _supportStateIcon.enabled = false;
        _leagueIcon.enabled = false;

        _userName.text = work.TeamName;
        _userLevel.text = string.Format( Ws.TextResources.GetText( "TXT_SL__00038" ) , work.UserLevel.ToString() );
        _supportValue.SetDispNum( ( int )work.SupporterNum );

        // Uses whichever is later, the last login or the last match, as the user's last activity.
        DateTime lastLogin = (work.LastLoginDt > work.LastMatchDt) ? work.LastLoginDt : work.LastMatchDt;
        _lastLoginValue.text = getLastLoginDateString( lastLogin );

        string str = string.Empty;
        {
            //強豪大会成績
            uint lastTmId = work.LastTmIsFinals ? work.LastTmId : 0;
            uint lastTmNo = 0;
            uint lastTmRank = 0;
            Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM type = Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.NONE;
            _tournamentInfo.SetActive( lastTmId != 0 );
            // Resets the icon first, so that a plate with no finals result, or one whose sprite
            // has not arrived yet, does not show an earlier icon.
            ExtImage.SetSpriteAndEnabled( _tournamentIcon , null );
            if( lastTmId != 0 ) {
                lastTmNo = work.LastTmNo;
                lastTmRank = work.LastTmRank;
                // A rank of 0 is shown as "---" rather than as a number.
                str = (lastTmRank != 0) ? lastTmRank.ToString() : "---";
                type = TMDataManager.GetTrophyIconTypeItem( lastTmId , lastTmNo , lastTmRank );
                Ws.TextureLoader.TrophyIconAgent.ExecSprite( ( spr ) => {
                    ExtImage.SetSpriteAndEnabled( _tournamentIcon , spr );
                } , lastTmId , lastTmNo , type , TrophyIconAgent.TYPE_IMAGE.ICON );
            }
            _tournamentValue.text = str;
        }
        Ws.TextureLoader.EmblemAgent.ExecSprite( ( spr ) =>
        {
            ExtImage.SetSpriteAndEnabled( _emblemImage , spr );
        } , work.EmblemId , false );

        {
            FlagIconAgent.ExecSprite( ( spr ) =>
            {
                ExtImage.SetSpriteAndEnabled( _flagImage , spr );
            } , work.CountryId , CSDEF.OPTION.FLAGTYPE.SQUARE );
        }

        {
            CSDEF.LEAGUE.DIV div = ( CSDEF.LEAGUE.DIV )work.LeagueDivision;
            Ws.TextureLoader.LeagueIconAgent.ExecSprite( ( spr ) =>
            {
                ExtImage.SetSpriteAndEnabled( _leagueIcon , spr );
            } , div );
        }

        // The card id goes through DisguiseCardId before it is shown.
        _cardView.SetCard( Ws.CardUtil.DisguiseCardId( work.MainCard.CardId , true ) , work.MainCard.IsKira );
    }

    /// <summary>
    /// Runs to completion in one step. _isTournament must be set before UpdateParam, because
    /// UpdateParam passes it to the support-state icon loader.
    /// </summary>
    public IEnumerator Setup( GameObject supportWindow ,DataParam data,bool isTournament = false) {
        _windowObj = supportWindow;

        _userId = data.userWork.UserId;
        _isTournament = isTournament;

        initPlate( data.userWork );

        UpdateParam( data , data.userWork.SupporterState );

        ChangeDesign( isTournament );

        yield break;
    }

    /// <summary>
    /// The plate shows stateChanged, which Setup passes as the user's own SupporterState. The
    /// chosen state is also stored in _state.
    /// </summary>
    public void UpdateParam(DataParam data, CSDEF.USER.SUPPORTER_STATE stateChanged = CSDEF.USER.SUPPORTER_STATE.NONE)
    {
        // プレートのサポート状態の反映
        CSDEF.USER.SUPPORTER_STATE state = data.userWork.SupporterState;
        if( stateChanged != state ){
            state = stateChanged;
        }

        Ws.TextureLoader.SupportStateIconAgent.ExecSprite( ( spr ) => {
            ExtImage.SetSpriteAndEnabled( _supportStateIcon, spr );
        } , state, _isTournament );

        // サポ中判定
        Func<CSDEF.USER.SUPPORTER_STATE, bool> isCheckSupporting = (st) => {
            return st == CSDEF.USER.SUPPORTER_STATE.SUPPORT || state == CSDEF.USER.SUPPORTER_STATE.BOTH;
        };

        // サポート状態に応じてプレートのモードを変更
        bool isPlateButtonActive =
                ( data.plateMode == SupportWindowPopup.PlateMode.Default && isCheckSupporting(state) ) ||
                ( data.plateMode == SupportWindowPopup.PlateMode.NonSupporter && !isCheckSupporting(state) ) ||
                ( data.plateMode == SupportWindowPopup.PlateMode.All );

        // Stays -1 when the button is hidden, which turns off every icon in the loop below;
        // otherwise only the icon at the ButtonMode index stays on.
        int plateButtonModeIdx = -1;
        if( isPlateButtonActive ){
            plateButtonModeIdx = (int)data.plateButtonMode;
        }
        _plateButton.gameObject.SetActive( isPlateButtonActive );
        for( int i = 0; i < _plateButtonIcons.Count; i++ ){
            Image icon = _plateButtonIcons[i];
            icon.enabled = (plateButtonModeIdx == i);
        }

        // サポート状態を反映
        _state = state;
    }

    public void OnPlateButtonClicked()
    {
        // Does nothing, not even the sound, when the window object has no
        // ISupportWindowPlateNotify handler.
        if (ExecuteEvents.CanHandleEvent<ISupportWindowPlateNotify>(_windowObj))
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_OK, -1);
            ExecuteEvents.Execute<ISupportWindowPlateNotify>(_windowObj, null, (x, y) => { x.OnPlateButtonClickedNotify(_userId); });
        }
    }

    /// <summary>
    /// Swaps sprites only. Image fields left null in the inspector are skipped, and the button
    /// icons are only replaced when both lists are non-empty and of equal length.
    /// </summary>
    private void ChangeDesign(bool isTournament)
    {
        if( isTournament )
        {
            if( _frameImage != null )
            {
                _frameImage.sprite = _frameTournament;
            }

            if( _frameInnerImage != null )
            {
                _frameInnerImage.sprite = _frameInnerTournament;
            }

            if (_lineImage != null)
            {
                _lineImage.sprite = _lineTournament;
            }

            if (_buttonImage != null)
            {
                _buttonImage.sprite = _buttonTournament;
            }

            if (_plateButtonIcons.Count > 0 && _buttonIconsTournament.Count > 0 && _plateButtonIcons.Count == _buttonIconsTournament.Count)
            {
                for (int i = 0; i < _plateButtonIcons.Count; i++)
                {
                    _plateButtonIcons[i].sprite = _buttonIconsTournament[i];
                }
            }
        }
        else
        {
            if( _frameImage != null )
            {
                _frameImage.sprite = _frameDefault;
            }

            if (_frameInnerImage != null)
            {
                _frameInnerImage.sprite = _frameInnerDefault;
            }

            if (_lineImage != null)
            {
                _lineImage.sprite = _lineDefault;
            }

            if (_buttonImage != null)
            {
                _buttonImage.sprite = _buttonDefault;
            }

            if (_plateButtonIcons.Count > 0 && _buttonIconsDefault.Count > 0 && _plateButtonIcons.Count == _buttonIconsDefault.Count)
            {
                for (int i = 0; i < _plateButtonIcons.Count; i++)
                {
                    _plateButtonIcons[i].sprite = _buttonIconsDefault[i];
                }
            }
        }
    }
}
