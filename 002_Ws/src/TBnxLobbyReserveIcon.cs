/*
 * Shows one selectable card tile in the picker: card image, role colour, level and total. A click
 * is forwarded to the notify target as IEventNotify, passing the tile itself. Selection state is
 * stored only as the active state of the frame object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CSDEF;
using static TouchEx;

public class TBnxLobbyReserveIcon : MonoBehaviour, IClickMessage
{
    // 通知するためのインターフェース
    public interface IEventNotify : IEventSystemHandler
    {
        void OnClicked(TBnxLobbyReserveIcon icon);
    }

    [SerializeField]
    private Image _cardBase;

    [SerializeField]
    private CardView _cardView;

    [SerializeField]
    private Text _levelText;

    [SerializeField]
    private Text _totalText;

    [SerializeField]
    private GameObject _selectFrame;

    private GameObject _notifyTarget;

    // データ的な情報で選手カードを選択するため相手
    public ulong UserCardId { get; private set; }

    // 今選択しているかどうかのフラグ
    public bool IsSelected { get { return _selectFrame.activeSelf; } set { _selectFrame.SetActive(value); } }

    public void Setup(GameObject notifyTarget, ulong userCardId, CARD.ROLE4 role4, uint level, uint total)
    {
        UserCardId = userCardId;
        _notifyTarget = notifyTarget;

        _cardView.SetCard(userCardId, null);
        // Role colour always uses GOOD aptitude, whatever the card's real aptitude.
        _cardBase.color = Ws.CardUtil.GetBaseColor(role4, CARD.ROLE_APPROPRIATENESS.GOOD, false);
        _levelText.text = level.ToString();
        _totalText.text = total.ToString();

        // Every Setup clears the frame; the caller sets the selection afterwards.
        IsSelected = false;
    }

    void IClickMessage.OnClicked(GameObject sender)
    {
        // 入れ替え予約
        if (ExecuteEvents.CanHandleEvent<IEventNotify>(_notifyTarget))
        {
            // The tile passes itself so the receiver can read UserCardId.
            ExecuteEvents.Execute<IEventNotify>(_notifyTarget, null, (target, eventData) => target.OnClicked(this));
        }
    }
}
