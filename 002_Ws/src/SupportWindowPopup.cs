/*
 * Shows a scrollable popup of user plates. Open sizes the window from DataParam, applies the
 * tournament or default design, sets the labels and starts plateEntryProc. That coroutine creates
 * one SupportWindowUserPlate per user from otherUsers and then otherUsersList, indexes each by
 * user ID in _plateDic and keeps its GameObject in _elementList. IsBusy stays true and the panel
 * stays non-interactive until every plate's Setup has finished. Plate clicks, the window button
 * and the back key are all forwarded through ExecuteEvents to the notify target given to Open, and
 * Close must come before another Open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static CSDEF;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;


/// <summary>
/// サポーターリスト用ウィンドウポップアップ
/// </summary>
public class SupportWindowPopup : MonoBehaviour , SupportWindowUserPlate.ISupportWindowPlateNotify , IBackKeyMessage 
{
    /// <summary>ユーザプレート追加方式.</summary>
    public enum PlateMode
    {
        /// <summary>サポーターのみ表示.</summary>
        Supporter,
        /// <summary>サポーター以外の人を表示.</summary>
        NonSupporter,
        /// <summary>すべての人を表示.</summary>
        All,
        /// <summary>
        /// Default is another name for Supporter, so the two compare equal.
        /// </summary>
        Default = Supporter,
    }

    /// <summary>ユーザプレートのボタン動作モード.</summary>
    /// <remarks>
    /// ユーザプレートに表示されるボタンのモードを決定付けます
    /// サポート、解除、参加の３つのモードがありそれぞれラベルの表記と通知、動作などが変わります
    /// </remarks>
    public enum ButtonMode
    {
        /// <summary>サポート.</summary>
        Support,
        /// <summary>解除.</summary>
        Release,
        /// <summary>参加.</summary>
        Join,
    }

    /// <summary>ウィンドウのサイズ.</summary>
    public enum WindowSize
    {
        /// <summary>数値を参照.</summary>
        None,
        /// <summary>小サイズ.</summary>
        Small,
        /// <summary>大サイズ.</summary>
        Large,
    }

    /// <summary>このコンポーネントに関する通知を受け取る受信先の定義.</summary>
    public interface ISupportWindowNotify : IEventSystemHandler {
        /// <summary>ウィンドウのボタン押下.</summary>
        void OnWindowButtonClickedNotify();

        /// <summary>プレートのボタン押下.</summary>
        /// <param name="userId">ユーザID</param>
        void OnPlateButtonClickedNotify( ulong userId );
    }

    /// <summary>データパラメータ.</summary>
    public class DataParam
    {
        /// <summary>ユーザプレートの追加方式.</summary>
        public PlateMode plateMode { get; set; }

        /// <summary>ユーザプレートのボタンモード.</summary>
        public ButtonMode plateButtonMode { get; set; }

        /// <summary>ウィンドウのサイズ.</summary>
        /// <remarks>
        /// Noneは手動で数値を設定するモードで必ず設定する数値が必要です
        /// </remarks>
        public WindowSize windowSize { get; set; }

        /// <summary>ウィンドウ直接高さ数字設定.</summary>
        /// <remarks>
        /// ウィンドウサイズがNoneのときに使われる直接数値で設定するための変数です
        /// 必ず設定する数値が必要です
        /// </remarks>
        public int windowDirectHeight { get; set; }
        
        /// <summary>ウィンドウタイトルのラベル.</summary>
        public string windowTitleLabel { get; set; }

        /// <summary>ウィンドウボタンのラベル.</summary>
        public string windowButtonLabel { get; set; }
        
        /// <summary>ユーザリスト.</summary>
        /// <remarks>
        /// 以前からあるパラメータで軽量化するためList対応してない（PlateModeで制限かけられる）
        /// </remarks>
        public WorkNodeDic<OtherUserWork> otherUsers { get; set; }

        /// <summary>ユーザリスト（List（List<OtherUserWork>））.</summary>
        /// <remarks>
        /// 通常はこっちをどうぞ
        /// </remarks>
        public List<OtherUserWork> otherUsersList { get; set; }
    }

    /// <summary>最小サイズ.</summary>
    private const int MIN_HEIGHT = 400;

    /// <summary>最大サイズ.</summary>
    private const int MAX_HEIGHT = 1100;

    /// <summary>サイズ小.</summary>
    private const int SMALL_HEIGHT = 752;

    /// <summary>サイズ大.</summary>
    private const int LARGE_HEIGHT = 1100;

    /// <summary>ベース盤面.</summary>
    [SerializeField]
    private CanvasGroup _basePlate = null;

    /// <summary>タイトルテキスト.</summary>
    [SerializeField]
    private Text _titleText = null;

    /// <summary>ボタンテキスト.</summary>
    [SerializeField]
    private Text _buttonText = null;

    /// <summary>プレートリスト.</summary>
    [SerializeField]
    private ScrollRect _plateList = null;

    /// <summary>プレートコンテンツ.</summary>
    [SerializeField]
    private Transform _plateContent= null;

    /// <summary>プレートプレハブ.</summary>
    [SerializeField]
    private GameObject _platePrefab = null;

    /// <summary>フレーム画像.</summary>
    [SerializeField]
    private Image _frameImage = null;

    /// <summary>ボタン画像リスト.</summary>
    [SerializeField]
    private List<Image> _buttonImages = null;

    /// <summary>フレーム画像のデフォルト.</summary>
    [SerializeField]
    private Sprite _frameDefault = null;

    /// <summary>フレーム画像のトーナメント用.</summary>
    [SerializeField]
    private Sprite _frameTournament = null;

    /// <summary>ボタン画像のデフォルト.</summary>
    [SerializeField]
    private Sprite _buttonDefault = null;

    /// <summary>ボタン画像のトーナメント用.</summary>
    [SerializeField]
    private Sprite _buttonTournament = null;

    /// <summary>テンプレート.</summary>
    [SerializeField]
    private GameObject _template = null;

    /// <summary>プレートDic.</summary>
    Dictionary<ulong, PlateElm> _plateDic = new Dictionary<ulong, PlateElm>();

    /// <summary>データ.</summary>
    DataParam _data = null;

    /// <summary>通知先オブジェクト.</summary>
    GameObject _notifyTarget = null;

    /// <summary>プレートの個々の要素.</summary>
    private class PlateElm
    {
        /// <summary>プレート.</summary>
        public SupportWindowUserPlate plate { get; set; }

        /// <summary>ユーザデータ.</summary>
        public SupportWindowUserPlate.DataParam data { get; set; }
    }

    /// <summary>リスト.</summary>
    List<GameObject> _elementList = new List<GameObject>();

    /// <summary>オープンしているか.</summary>
    public bool IsOpened
    {
        // Set true by Open and false by Close; Open throws while this is true.
        get;private set;
    }

    /// <summary>処理中か.</summary>
    public bool IsBusy
    {
        // True from Open until plateEntryProc has set up every plate; Close leaves it unchanged.
        get;private set;
    }

    // ------------------------ Unity Function ------------------------
    /// <summary> 最初 .</summary>
    void Awake()
    {
        // The panel starts hidden and non-interactive, and stays that way until Open.
        _basePlate.gameObject.SetActive( false );
        _basePlate.interactable = false;

        if( _template != null )
        {
            // The template is only hidden here and is never instantiated in this class.
            _template.SetActive( false );
        }
    }

    // ------------------------ Plate Function ------------------------
    /// <summary>ユーザプレートを追加する処理.</summary>
    /// <param name="isTournament">トーナメント中か</param>
    private IEnumerator plateEntryProc( bool isTournament = false)
    {
        // Only the index is cleared here; the previous plate objects were already destroyed by
        // ResetList inside Close.
        _plateDic.Clear();

        //OtherUserWorkをKeyにしたDICT
        if (this._data.otherUsers != null && this._data.otherUsers.Count > 0)
        {
            // Users from the dictionary-style list are handled first, so their plates come before
            // those from otherUsersList in the content.
            foreach (OtherUserWork elm in this._data.otherUsers)
            {
                Debug.Log(string.Format( "ユーザリスト追加(WorkNodeDic形式) UserId:[{0}]" , elm.UserId));
                GameObject go = GameObject.Instantiate<GameObject>( this._platePrefab , this._plateContent.transform , false );
                SupportWindowUserPlate plate = go.GetComponent<SupportWindowUserPlate>();
                SupportWindowUserPlate.DataParam data = new SupportWindowUserPlate.DataParam(){
                    plateMode = this._data.plateMode,
                    plateButtonMode = this._data.plateButtonMode,
                    userWork = elm,
                };

                // Waits for each plate's Setup before creating the next one, so plates are
                // prepared one at a time in list order; this popup's GameObject is passed to
                // Setup.
                yield return plate.Setup( base.gameObject , data, isTournament );
                // Dictionary.Add throws on a repeated UserId, including a user that appears in
                // both otherUsers and otherUsersList; the coroutine then stops here with IsBusy
                // still true.
                _plateDic.Add( elm.UserId , new PlateElm(){plate = plate ,data = data, });
                _elementList.Add( go );
            }
        }

        //OtherUserWorkのList
        if (this._data.otherUsersList != null && this._data.otherUsersList.Count > 0)
        {
            // Same steps as above for the plain List, appended after the plates from otherUsers.
            foreach (var elm in this._data.otherUsersList)
            {
                Debug.Log(string.Format("ユーザリスト追加(List形式) UserId:[{0}]", elm.UserId));
                GameObject go = GameObject.Instantiate<GameObject>(this._platePrefab, this._plateContent.transform, false);
                SupportWindowUserPlate plate = go.GetComponent<SupportWindowUserPlate>();
                SupportWindowUserPlate.DataParam data = new SupportWindowUserPlate.DataParam()
                {
                    plateMode = this._data.plateMode,
                    plateButtonMode = this._data.plateButtonMode,
                    userWork = elm,
                };

                yield return plate.Setup(base.gameObject, data, isTournament);
                _plateDic.Add(elm.UserId, new PlateElm() { plate = plate, data = data, });
                _elementList.Add(go);
            }
        }
        
        // Input is enabled and IsBusy cleared only after all plates exist; with both lists null or
        // empty this happens at once.
        this._basePlate.interactable = true;
        IsBusy = false;
    }

    /// <summary>オープン.</summary>
    /// <param name="parent">親オブジェクト.</param>
    /// <param name="data">ウィンドウデータ.</param>
    public void Open( GameObject parent ,GameObject notifyTarget , DataParam data, bool isTournament = false)
    {
        // Calling Open again without Close throws instead of rebuilding the list.
        if( IsOpened )
        {
            throw new System.Exception( "オープン中に再度オープンしようとした" );
        }

        // Kept for plateEntryProc and getUserDataParam, which both read the user lists from it.
        this._data = data;

        int height;

        // サイズ.
        switch( data.windowSize )
        {
        case WindowSize.Small:
            height = SMALL_HEIGHT;
            break;

        case WindowSize.Large:
            height = LARGE_HEIGHT;
            break;

        // None, or any other value, uses windowDirectHeight as is; for example 0 becomes 400 and
        // 1500 becomes 1100 after the clamp below.
        default:
            height = data.windowDirectHeight;
            break;
        }

        //デザイン変更
        ChangeDesign( isTournament );

        // 高さ制限.
        height = Mathf.Clamp(height , MIN_HEIGHT , MAX_HEIGHT); 

        // サイズ変更.
        RectTransform rect = this._basePlate.GetComponent<RectTransform>();
        // Only the height changes; the width is taken from the current size. For example, Small
        // gives 752, which lies within 400 to 1100 and stays 752.
        int width = (int)rect.sizeDelta.x;
        rect.sizeDelta = new Vector2( width , height );

        // タイトル
        this._titleText.text = data.windowTitleLabel;

        // ボタン
        this._buttonText.text = data.windowButtonLabel;

        // The panel is shown non-interactive with IsBusy true; plateEntryProc clears both at its
        // end.
        this.IsOpened = true;
        this.IsBusy = true;
        this._basePlate.gameObject.SetActive( true );
        this._basePlate.interactable = false;

        // Makes this GameObject the base plate PopupBase's back key message target; Close sets it
        // back to null.
        var backKey = this._basePlate.GetComponent< PopupBase >();
        backKey.SetBackKeyMessageTransferObject( this.gameObject );

        // The notify target is stored before the plates are created, so plate clicks raised during
        // setup already have a recipient.
        this._notifyTarget = notifyTarget;

        // パーツ追加処理.
        base.StartCoroutine( this.plateEntryProc( isTournament ) );
    }

    /// <summary>クローズ.</summary>
    public void Close()
    {
        // Closing a popup that is not open does nothing.
        if( !this.IsOpened )
        {
            return;
        }
        // IsBusy is left as it is; plates are destroyed here so a reopen starts from an empty
        // list.
        this.IsOpened = false;
        // ResetList must run before _plateDic is cleared, because it destroys plates only while
        // the dictionary still has entries.
        this.ResetList();
        this._plateDic.Clear();

        var backKey = this._basePlate.GetComponent< PopupBase >();
        backKey.SetBackKeyMessageTransferObject( null );
        
        this._basePlate.gameObject.SetActive( false );
        this._notifyTarget = null;
    }

    /// <summary>プレートを更新.</summary>
    /// <param name="userId">ユーザID</param>
    public void RefleshPlate( ulong userId )
    {
        // The Dictionary indexer throws KeyNotFoundException for a user without a plate; the null
        // check only covers a stored null entry.
        var plateNode = this._plateDic[ userId ];
        if( plateNode != null )
        {
            var beforeState = plateNode.data.userWork.SupporterState;

            // Starts at NONE and is built from three global lists in turn. An ID in SupportUserIds
            // gives SUPPORT. An ID in SupporterUserIds then gives BOTH if the state is already
            // SUPPORT, or SUPPORTER if not. A matching entry in Users overrides both with its own
            // SupporterState. For example, an ID in both ID lists but not in Users ends as BOTH.
            var afterState = CSDEF.USER.SUPPORTER_STATE.NONE;
            {
                if ( 0 < WorkData.Work.Mode.Supporter.SupportUserIds.Count )
                {
                    foreach (UlongValueWork elm in WorkData.Work.Mode.Supporter.SupportUserIds)
                    {
                        if (elm.Value == userId)
                        {
                            afterState = CSDEF.USER.SUPPORTER_STATE.SUPPORT;
                            break;
                        }
                    }
                }
                if ( 0 < WorkData.Work.Mode.Supporter.SupporterUserIds.Count )
                {
                    foreach (UlongValueWork elm in WorkData.Work.Mode.Supporter.SupporterUserIds)
                    {
                        if (elm.Value == userId)
                        {
                            if (afterState == CSDEF.USER.SUPPORTER_STATE.SUPPORT)
                            {
                                afterState = CSDEF.USER.SUPPORTER_STATE.BOTH;
                            }
                            else
                            {
                                afterState = CSDEF.USER.SUPPORTER_STATE.SUPPORTER;
                            }
                            break;
                        }
                    }
                }
                if ( 0 < WorkData.Work.Mode.Supporter.Users.Count )
                {
                    foreach (OtherUserWork elm in WorkData.Work.Mode.Supporter.Users)
                    {
                        if (elm.UserId == userId)
                        {
                            afterState = elm.SupporterState;
                            break;
                        }
                    }
                }
            }

            // 更新する必要がなければしない
            if( beforeState != afterState )
            {
                // The plate is updated only when the new state differs from the one held in its
                // stored userWork.
                plateNode.plate.UpdateParam( plateNode.data , afterState );
            }
        }
    }

    /// <summary>リストの更新：BANPINでトーナメントを終了した際の対処.</summary>
    public void ResetList()
    {
        // Destroys plate objects only when _plateDic has entries, and clears _elementList along
        // with them; _plateDic itself is left untouched.
        if (_plateDic.Count > 0)
        {
            foreach (var elm in _elementList)
            {
                // Unity destroys these objects at the end of the frame, so they can still sit
                // under the content until then.
                GameObject.Destroy(elm);
            }
            _elementList.Clear();
        }
    }

    /// <summary>ポップアップのデザイン変更.</summary>
    /// <remarks>BANPINの特別対応になります</remarks>
    /// <param name="isTournament">トーナメント中か</param>
    private void ChangeDesign(bool isTournament)
    {
        // Tournament mode uses a white title and the tournament frame and button sprites;
        // otherwise the title is black and the default sprites are used. Each part is skipped when
        // its reference is null.
        if (isTournament)
        {
            //トーナメント用デザインにする
            //タイトル変更
            if (_titleText != null)
            {
                _titleText.color = new Color(1f, 1f, 1f, 1f);
            }
            //枠変更
            if (_frameImage != null)
            {
                _frameImage.sprite = _frameTournament;
            }
            //ボタン変更
            if (_buttonImages != null && _buttonImages.Count > 0)
            {
                foreach (var elm in _buttonImages)
                {
                    elm.sprite = _buttonTournament;
                }
            }
        }
        else
        {
            //元のデザインに戻す
            //タイトル変更
            if (_titleText != null)
            {
                _titleText.color = new Color(0f, 0f, 0f, 1f);
            }
            //枠変更
            if (_frameImage != null)
            {
                _frameImage.sprite = _frameDefault;
            }
            //ボタン変更
            if (_buttonImages != null && _buttonImages.Count > 0)
            {
                foreach (var elm in _buttonImages)
                {
                    elm.sprite = _buttonDefault;
                }
            }
        }
        
    }

    // ------------------------ Event Function ------------------------
    /// <summary>プレートのベースプレートボタン押下.</summary>
    /// <param name="userId">ユーザID</param>
    void SupportWindowUserPlate.ISupportWindowPlateNotify.OnPlateButtonClickedNotify( ulong userId )
    {
        // Forwards a plate click with its user ID to the notify target, but only when that target
        // has an ISupportWindowNotify handler; otherwise nothing is sent.
        if( ExecuteEvents.CanHandleEvent<ISupportWindowNotify>( this._notifyTarget ) )
        {
            ExecuteEvents.Execute<ISupportWindowNotify>(
                this._notifyTarget, null, (target, eventData) => {
                    target.OnPlateButtonClickedNotify( userId );
                });
        }
    }

    /// <summary>ポップアップのベースプレートボタン押下.</summary>
    public void OnWindowButtonClicked()
    {
        // The same forwarding for the window button; the back key also comes through here.
        if( ExecuteEvents.CanHandleEvent<ISupportWindowNotify>( this._notifyTarget ) )
        {
            ExecuteEvents.Execute<ISupportWindowNotify>(
                this._notifyTarget, null, (target, eventData) => {
                    target.OnWindowButtonClickedNotify();
                });
        }
    }

    /// <summary>プレハブ取得.</summary>
    public GameObject getPlatePrefab()
    {
        return this._platePrefab;
    }

    /// <summary>ユーザーデータ取得.</summary>
    /// <param name="userId">ユーザーID</param>
    public OtherUserWork getUserDataParam(ulong userId)
    {
        // Searches otherUsers first and then otherUsersList, returning the first match or null if
        // none; it reads _data, so Open must have run first.
        if (this._data.otherUsers != null && this._data.otherUsers.Count > 0)
        {
            foreach (OtherUserWork elm in this._data.otherUsers)
            {
                if (elm.UserId == userId)
                {
                    return elm;
                }
            }
        }

        if (this._data.otherUsersList != null && this._data.otherUsersList.Count > 0)
        {
            foreach (var elm in this._data.otherUsersList)
            {
                if (elm.UserId == userId)
                {
                    return elm;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// バックキー押下時の処理
    /// </summary>
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        // クローズボタンイベント
        OnWindowButtonClicked();
    }

}
