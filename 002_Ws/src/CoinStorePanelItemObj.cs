/*
 * Drives one coin store entry. On Start it gives the coin panel the configured store ID and held
 * coin count, shows the store name, and turns the new badge on when CoinStoreCommon reports a new
 * arrival for that store. A click is forwarded through Unity's event system to an IEventNotify
 * handler on the configured target object, passing this entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;

/// <summary>
/// コインストアの案内UIユーティリティ
/// </summary>
public class CoinStorePanelItemObj : MonoBehaviour
{
    /// <summary>
    /// コインストアタイプ
    /// </summary>
    public CSDEF.COIN_STORE.STORE_ID StoreId { get { return _storeId; } }

    [SerializeField] private CSDEF.COIN_STORE.STORE_ID _storeId;
    [SerializeField] private Text _storeNameText;
    [SerializeField] private CoinNumPanelObj _coinNumPanel;
    [SerializeField] private GameObject _newBadge;
    [SerializeField] private GameObject _notifyTarget;

    private void Start()
    {
        // コイン数を設定
        _coinNumPanel.StoreId = _storeId;
        _coinNumPanel.CoinNum = CoinStoreCommon.GetStoreCoinNum(_storeId);

        // ストア名称表示を設定
        _storeNameText.text = CoinStoreCommon.GetCoinStoreName(_storeId);

        // 新入荷度合を設定
        _newBadge.SetActive(CoinStoreCommon.IsNewArrivalStore(_storeId));
    }

    public void OnClickPlate()
    {
        // Nothing happens when the target has no IEventNotify handler. Null event data is passed
        // because the handler receives this entry directly.
        var target = _notifyTarget;
        // 通知先の処理で受け取る
        if (ExecuteEvents.CanHandleEvent<IEventNotify>(target))
        {
            ExecuteEvents.Execute<IEventNotify>(
                    target,
                    null,
                    (handler, data) => { handler.OnClickPlate(this); }
                );
        }
    }

    /// <summary>
    /// イベント通知用インターフェース
    /// </summary>
    public interface IEventNotify : IEventSystemHandler
    {
        void OnClickPlate(CoinStorePanelItemObj itemObj);
    }
}
