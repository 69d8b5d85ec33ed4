/*
 * Shows one lobby participant slot: base plate, host mark and team-name colour chosen by IconType,
 * a card view, an EP medal and a trade indicator. Setup positions the slot and styles it. SetUser
 * records the user and hides the card for an empty slot. SetCard shows a possibly disguised card
 * ID and reloads the medal only when its level changes.
 */
using UnityEngine;
using UnityEngine.UI;
using static CSDEF;
using Ws;

[RequireComponent(typeof(RectTransform))]
public class TBnxLobbyIcon : MonoBehaviour
{
    /// <summary>
    /// Self and Rival are aliases of Mine (1) and Other (0), and these values index _typeInfo.
    /// </summary>
    public enum IconType
    {
        Other,  // !Mine
        Mine,   // 自分
        Self = Mine,
        Rival = Other,
    }

    [SerializeField]
    private Image _baseImage;

    [SerializeField]
    private CardView _cardView;

    [SerializeField]
    private GameObject _tradeRoot;

    [SerializeField]
    private Text _teamName;

    [SerializeField]
    private Image _hostMark;

    [SerializeField]
    private Image _epMedal;

    [System.Serializable]
    private class TypeInfo
    {
        public Sprite basePlate;
        public Sprite hostMark;
        public Color nameColor = Color.white;
    }

    [SerializeField]
    private TypeInfo[] _typeInfo = new TypeInfo[2] { new TypeInfo(), new TypeInfo() };

    // 現在の種別
    private IconType _iconType = IconType.Other;

    // 現在ホストか
    private bool _isHost;

    // 交換中か
    private bool _exchange;

    // 外部受け取り用ユーザーID(参照用)(入ってなければ0)
    public uint UserId { get; private set; }

    // 入力済みのEP勲章番号
    private int _epLevel = -1;

    private const int TEAM_NAME_CUT_NUM = 7;

    // プロパティ
    public bool Exchange
    {
        get
        {
            return _exchange;
        }
        set
        {
            _exchange = value;
            updateExchange();
        }
    }


    private void updateIconType()
    {
        int index = (int)_iconType;
        // An index outside the array leaves the current sprites and colour unchanged.
        if (index >= 0 && index < _typeInfo.Length)
        {
            TypeInfo type = _typeInfo[index];
            _baseImage.sprite = type.basePlate;
            _hostMark.sprite = type.hostMark;

            _teamName.color = type.nameColor;
        }
    }

    private void updateExchange()
    {
        _tradeRoot.SetActive(_exchange);
    }

    private void Awake()
    {
        updateExchange();
    }

    public void Setup(IconType type, bool host, Vector2 pos)
    {
        RectTransform rect = GetComponent<RectTransform>();
        // Z is set to 0.
        rect.localPosition = new Vector3(pos.x, pos.y);
        _iconType = type;
        _isHost = host;
        _hostMark.enabled = _isHost;

        updateIconType();
    }

    public void Clear()
    {
        SetUser(0, string.Empty);
    }

    public void SetUser(uint userId = 0, string teamName = "")
    {
        UserId = userId;

        _teamName.text = Util.CutText(teamName, TEAM_NAME_CUT_NUM);

        if (userId == 0)
        {
            // An empty slot clears the card. Since UserId is 0, the medal is also cleared.
            SetCard(0, false, 0);
        }

        // The card view is hidden for an empty slot.
        _cardView.gameObject.SetActive(UserId != 0);
    }

    public void SetCard(uint cardId, bool isKira, uint epLv)
    {
        // デフォルトアセットならサイドは反転させる
        uint disCardId = CardUtil.DisguiseCardId(cardId, _iconType != IconType.Mine);

        // The card ID is passed through CardUtil.DisguiseCardId, with its second argument true for
        // any slot other than Mine.
        _cardView.SetCard(disCardId, isKira, null);

        // EPメダル(ゲストの場合は無効に)
        int epLvCalc = (int)(UserId != 0 ? epLv : uint.MaxValue);
        // For a guest, uint.MaxValue cast to int is -1 in the default unchecked context, which
        // routes to the clearing branch. The comparison skips reloading an unchanged medal.
        if (_epLevel != epLvCalc)
        {
            _epLevel = epLvCalc;
            if(_epLevel >= 0)
            {
                // The sprite is applied in a callback once TextureLoader supplies it.
                TextureLoader.EpMedalAgent.ExecSprite((spr) =>
                {
                    ExtImage.SetSpriteAndEnabled(_epMedal, spr);
                }, (uint)_epLevel);
            }
            else
            {
                ExtImage.SetSpriteAndEnabled(_epMedal, null);
            }
        }
    }
}
