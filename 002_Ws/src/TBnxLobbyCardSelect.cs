/*
 * Builds a slide-in card picker for one role and reports the chosen card to the lobby base object.
 * Setup must run first. It keeps the user's cards that have any aptitude for the role, plus the
 * card passed in. It sorts them, spreads their icons over 12-icon pages in a snapping scroll view,
 * and opens on the page holding the highlighted card. Open and Close tween the panel's y position,
 * and IsBusy blocks input until the tween ends. Icon clicks arrive through
 * TBnxLobbyReserveIcon.IEventNotify and move the highlight. The decide button sends the
 * highlighted ID through ICardChange and then closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CSDEF;
using Ws;

public class TBnxLobbyCardSelect : MonoBehaviour, TBnxLobbyReserveIcon.IEventNotify
{
    // 呼び出し元に中身を通知するイベント
    public interface ICardChange : IEventSystemHandler
    {
        // 設定されたユーザーカードIDが渡される
        void OnCardChange(ulong userCardId);

        // bool 内容入れ替えの動作中か
        void OnCardExchangeState(bool isExchange);
    }

    /// <summary>
    /// Closed offset for onUpdatePos: a rate of 1 puts the panel at y = -600 and a rate of 0 puts
    /// it at y = 0, which is the open position.
    /// </summary>
    const int MOVE_POS = -600;
    const float MOVE_SEC = 0.2f;
    /// <summary>
    /// Icons per page; list position i goes to page i / 12, so position 13 lands on page 1.
    /// </summary>
    const int PAGE_ICON_NUM = 12;

    [SerializeField]
    private GameObject _maskPanel;

    [SerializeField]
    private RectTransform _arrowRect;

    /// <summary>
    /// Searched by sprite name in Setup; when no sprite matches, FirstOrDefault yields null and
    /// that null is passed on to the header image.
    /// </summary>
    [SerializeField]
    private Sprite[] _headerSprites = new Sprite[4];

    /// <summary>
    /// Hidden parent that receives new icons and pages before they are reparented into the scroll
    /// view.
    /// </summary>
    [SerializeField]
    private GameObject _template;

    [SerializeField]
    private GameObject _pagePrefab;

    [SerializeField]
    private GameObject _iconPrefab;

    [SerializeField]
    private Image _headerBase;

    [SerializeField]
    private Text _headerText;

    [SerializeField]
    private GameObject _sidebarRoot;

    [SerializeField]
    private Text _nowPageText;

    [SerializeField]
    private Text _maxPageText;

    [SerializeField]
    private SnapScrollRect _scrollView;

    private int _pageIndex = 0;
    private List<TBnxLobbyReservePage> _pageList = new List<TBnxLobbyReservePage>();
    private RectTransform _rect;
    private CARD.ROLE _role;
    /// <summary>
    /// Highlighted user card ID; 0 is treated as no card by setSelectedIconFrame. Setup seeds it,
    /// and Open replaces it with the lobby base's RequestUserCardId.
    /// </summary>
    private ulong _selectUserCardId;

    /// <summary>
    /// Sort keys for one listed card, plus the icon created for it.
    /// </summary>
    private class CardInfo
    {
        public ulong userCardId { get; set; }
        public uint cardPlayerId { get; set; }
        public uint cardId { get; set; }
        public uint rarity { get; set; }
        public uint grade { get; set; }
        public uint level { get; set; }
        public CARD.ROLE4 role4 { get; set; }
        public CARD.ROLE_APPROPRIATENESS app { get; set; }
        public uint total { get; set; }
        public TBnxLobbyReserveIcon icon { get; set; }
    }

    /// <summary>
    /// Keyed by user card ID; Dictionary.Add throws if the card list yields the same ID twice.
    /// </summary>
    private Dictionary<ulong, CardInfo> _cardInfoDic = new Dictionary<ulong, CardInfo>();
    /// <summary>
    /// User card IDs in display order, which fixes both page placement and position within a page.
    /// </summary>
    private List<ulong> _idList = new List<ulong>();

    // 通知先
    private GameObject _notifyTarget;

    // 選手カード入れ替えリクエストを保持するBaseインスタンス
    private TBnxLobbyBaseObj _lobbyBase;

    private int _pageNum = 1;

    // Bg分大きくとっている、遷移に使用する移動距離を保持する変数
    private float _pageWidth = 960.0f;


    // 外部から参照できるプロパティ
    public bool IsSetuped { get; private set; }
    public bool IsOpen { get; private set; }
    public bool IsBusy { get; private set; }



    /// <summary>
    /// Starts the panel in the closed position (rate 1, y = -600) and idle. onCompleteClose also
    /// hides the mask, which is why it is reused here.
    /// </summary>
    void Awake()
    {
        // 外部呼び出し用フラグ
        IsSetuped = false;

        // 表示位置制御座標
        _rect = transform as RectTransform;

        // テンプレート、スクロール部分
        _template.SetActive(false);

        // 初期位置へ(TBUIリスト全体)
        onUpdatePos(1);

        // 各種フラグの初期化
        onCompleteClose();

        // ページスクロールサイドバーは一先ず見えないようにしておく
        _sidebarRoot.SetActive(false);

        // ページスクロールハンドラ設定
        _scrollView.OnPageIndexChanged += onReservePageChangeIndex;
    }

    private void updateArrow()
    {
        // A y scale of -1 flips the arrow vertically while the panel is open.
        _arrowRect.localScale = new Vector3(1, IsOpen ? -1 : 1, 1);
    }

    private void onCompleteOpen()
    {
        IsOpen = true;
        IsBusy = false;

        updateArrow();
    }

    private void onCompleteClose()
    {
        // マスクは閉じ切ったら無効にする
        _maskPanel.SetActive(false);

        // idleに
        IsOpen = false;
        IsBusy = false;

        updateArrow();
    }

    private void onUpdatePos(float rate)
    {
        // Called by iTween on every update through the "onUpdatePos" message name; for example,
        // rate 0.5 gives y = -300.
        float y = rate * MOVE_POS;
        _rect.anchoredPosition = new Vector2(0, y);
    }

    public void Open()
    {
        // Ignored until Setup finishes, while already open, or during a tween; IsBusy stays true
        // until onCompleteOpen.
        if (IsSetuped && !IsOpen && !IsBusy)
        {
            IsBusy = true;

            notifyCardExchnageState(true);

            // 移動中はマスクをかける
            _maskPanel.SetActive(true);

            // 現在選択中の選手カード
            updateSelectUserCardId(_lobbyBase.RequestUserCardId);

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1f,
                "to", 0f,
                "time", MOVE_SEC,
                "onupdate", "onUpdatePos",
                "oncomplete", "onCompleteOpen"));
        }
    }

    public void Close()
    {
        if (IsSetuped && IsOpen && !IsBusy)
        {
            // The mask stays active through the closing tween and is switched off only in
            // onCompleteClose.
            IsBusy = true;

            notifyCardExchnageState(false);

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", MOVE_SEC,
                "onupdate", "onUpdatePos",
                "oncomplete", "onCompleteClose"));
        }
    }

    // リストサイズを参照可能にしてセルを配置
    private void setWidth(GameObject obj)
    {
        // Changes only the width and keeps the prefab's height.
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(_pageWidth, rect.sizeDelta.y);
    }

    /// <summary>
    /// Must run before Open and the click handlers do anything, because those check IsSetuped,
    /// which is set only at the end of this method.
    /// </summary>
    public void Setup(TBnxLobbyBaseObj lobbyBase, CARD.ROLE role, ulong userCardId)
    {
        _lobbyBase = lobbyBase;

        // Bgに合わせて大きくしている
        _pageWidth = _rect.rect.width;
        // The scroll view takes the panel's width so that each page, sized the same way, fills
        // exactly one snap step.
        setWidth(_scrollView.gameObject);

        // 選手カード入れ替えリクエスト登録元
        _notifyTarget = lobbyBase.gameObject;

        // 置き換え元の選手カードロール
        _role = role;

        // 置き換え対象(プロパティに持っていたほうがよかったかもしれない)
        _selectUserCardId = userCardId;

        // ヘッダー
        CARD.ROLE4 role4Tmp = Ws.CardUtil.TransRoleToRole4(role);
        {
            // The sprite name is formed from the lower-cased ROLE4 name of the role.
            string sprName = string.Format("card_9sl_001_outline_{0}", role4Tmp.ToString().ToLower());
            var spr = _headerSprites.FirstOrDefault((e) =>
            {
                return e.name == sprName;
            });
            ExtImage.SetSpriteAndEnabled(_headerBase, spr);
        }
        _headerText.text = string.Format(TextResources.GetText("TXT_TB__00087"), role.ToString().ToUpper());

        // 条件付きで表に並べるリストを作る
        var cards = Ws.WorkData.Work.User.Cards;
        foreach(var card in cards)
        {
            ulong id = card.UserCardId;
            uint cardId = card.CardId;
            var master = MasterData.Card[cardId];

            // This card's aptitude for the role being replaced.
            var app = master.GetPosApts()[role];

            // その時点のロールでの適正が無いときは選手カードに入れない
            if (_selectUserCardId == id || app != CARD.ROLE_APPROPRIATENESS.NONE)
            {
                // The card passed in is kept even when it has no aptitude for the role, so the
                // current choice can always be shown.
                GameObject item = Instantiate(_iconPrefab, _template.transform, false);

                var icon = item.GetComponent<TBnxLobbyReserveIcon>();
                
                CardInfo data = new CardInfo()
                {
                    userCardId = id,
                    cardId = cardId,
                    cardPlayerId = master.CardPlayerId,
                    rarity = master.CardRarityId,
                    grade = master.CardGrade,
                    app = app,
                    level = card.Level,
                    role4 = master.PosCatId,
                    total = CardUtil.GetParamsTotal(id, true, role),
                    icon = icon,
                };

                // パネル設定
                icon.Setup(gameObject, data.userCardId, data.role4, data.level, data.total);
                
                // 現在使用している選手カードの枠だけ赤くする
                icon.IsSelected = (data.userCardId == _selectUserCardId);

                _cardInfoDic.Add(id, data);
            }
        }

        // 適正優先、レア>グレード>PlayerID(増加順)>総合力
        _idList = _cardInfoDic.Values
            .OrderByDescending((a) => a.app)
            .ThenByDescending((a) => a.rarity)
            .ThenByDescending((a) => a.grade)
            .ThenBy((a) => a.cardPlayerId)
            .ThenByDescending((a) => a.total)
            .Select((a) => a.userCardId)
            .ToList();

        // ページ数とページのGameObject生成
        _pageNum = (_idList.Count() + (PAGE_ICON_NUM - 1)) / PAGE_ICON_NUM;
        // The page count is a ceiling division: 25 cards give (25 + 11) / 12 = 3 pages. Zero cards
        // give 0, which is forced to 1 so one empty page still exists.
        if (_pageNum == 0)
        {
            _pageNum = 1;
        }

        _maxPageText.text = _pageNum.ToString();
        // Page arrows and numbers appear only when there is more than one page.
        _sidebarRoot.SetActive(_pageNum > 1);

        // Pages are created in index order, so child order in the scroll content matches page
        // numbers.
        for (int i = 0; i < _pageNum; ++i)
        {
            GameObject obj = Instantiate(_pagePrefab, _template.transform, false);
            setWidth(obj);
            var pg = obj.GetComponent<TBnxLobbyReservePage>();
            _pageList.Add(pg);

            obj.transform.SetParent(_scrollView.content);
        }

        // 移動すべきのページindex
        int findPage = 0;
        // If no icon is highlighted, findPage stays 0 and the view starts on the first page.
        for (int i = 0; i < _idList.Count; ++i)
        {
            var id = _idList[i];
            int pageIndex = i / PAGE_ICON_NUM;

            // pageに入れる
            var tagPage = _pageList[pageIndex];
            var icon = _cardInfoDic[id].icon;
            icon.transform.SetParent(tagPage.content);

            if (icon.IsSelected)
            {
                findPage = pageIndex;
            }
        }

        // SnapScrollRectの最大ページ
        _scrollView.MaxPageH = _pageNum;
        _scrollView.SetPageIndexH(findPage, true);
        // The page label is set here directly, because the scroll view's change event does not
        // cover a single page.
        updatePageNum(findPage);


        // Set last so that input before the pages exist is ignored.
        IsSetuped = true;
    }

    // UIからページ変更された時に呼ばれる
    private void onReservePageChangeIndex(int index)
    {
        updatePageNum(index);
    }

    private void updatePageNum(int index)
    {
        // スワイプできない1ページのときは呼ばれないので注意
        _pageIndex = index;
        // The label is 1-based: index 0 shows "1".
        _nowPageText.text = (_pageIndex + 1).ToString();
    }

    private void movePage(int page)
    {
        _scrollView.SetPageIndexH(page, false);
        updatePageNum(page);
    }

    public void OnPagePrevButtonClicked()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH, -1);

        var index = _scrollView.PageIndexH;
        var max = _scrollView.MaxPageH;
        // Wraps around: from page 0 it goes to the last page.
        movePage(index > 0 ? index - 1 : max - 1);
    }

    public void OnPageNextButtonClicked()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH, -1);

        int index = _scrollView.PageIndexH;
        int max = _scrollView.MaxPageH;
        // Wraps around: from the last page it goes back to page 0.
        movePage(index < max - 1 ? index + 1 : 0);
    }

    // 画面を開く/閉じる
    public void OnTabClicked()
    {
        // 使用可能であれば
        if (IsSetuped && !IsBusy)
        {
            // The tab toggles the panel, and the sound chosen depends on which way it moves.
            if (IsOpen)
            {
                USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE, -1);
                Close();
            }
            else
            {
                USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN, -1);
                Open();
            }
        }
    }
    public void OnCloseButtonClicked()
    {
        // 使用可能であれば
        if (IsSetuped && !IsBusy && IsOpen)
        {
            // IsOpen is true here, so OnTabClicked takes the close branch and plays the close
            // sound.
            OnTabClicked();
        }
    }

    public void OnDecideButtonClicked()
    {
        // Sends the current highlight even if it has not changed. Closing afterwards does nothing
        // unless the panel is open and idle.
        if (ExecuteEvents.CanHandleEvent<ICardChange>(_notifyTarget))
        {
            ExecuteEvents.Execute<ICardChange>(_notifyTarget, null, (target, data) => target.OnCardChange(_selectUserCardId));
        }

        OnCloseButtonClicked();
    }

    // 選手カードの入れ替え作業ではカードの更新タイミングに気を付けてほしい
    private void notifyCardExchnageState(bool isExchange)
    {
        if (ExecuteEvents.CanHandleEvent<ICardChange>(_notifyTarget))
        {
            ExecuteEvents.Execute<ICardChange>(_notifyTarget, null, (target, data) => target.OnCardExchangeState(isExchange));
        }
    }

    private void setSelectedIconFrame(ulong userCardId, bool isSelected)
    {
        // 0は無い
        if (userCardId != 0)
        {
            // Any non-zero ID must be a key added in Setup, or the dictionary indexer throws
            // KeyNotFoundException.
            var icon = _cardInfoDic[userCardId].icon;
            icon.IsSelected = isSelected;
        }
    }

    private void updateSelectUserCardId(ulong userCardId)
    {
        // 黒枠
        setSelectedIconFrame(_selectUserCardId, false);
        // 赤枠
        setSelectedIconFrame(userCardId, true);

        _selectUserCardId = userCardId;
    }

    /// <summary>
    /// Reached through ExecuteEvents from TBnxLobbyReserveIcon, which was given this GameObject as
    /// its notify target in Setup.
    /// </summary>
    void TBnxLobbyReserveIcon.IEventNotify.OnClicked(TBnxLobbyReserveIcon icon)
    {
        // すでに選択してるものを押したときは反応しない
        if (icon.UserCardId != _selectUserCardId)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH, -1);
            updateSelectUserCardId(icon.UserCardId);
        }
    }
}
