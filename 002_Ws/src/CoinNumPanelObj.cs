/// コインストア向けコイン枚数表示ユーティリティ
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a store icon and a coin count together, both set through the two properties below.
/// </summary>
public class CoinNumPanelObj : MonoBehaviour
{
    [SerializeField] private CoinStoreIcon _coinStoreIcon;
    [SerializeField] private NumberPlate _coinNum;

    /// <summary>
    /// ストアID
    /// </summary>
    public CSDEF.COIN_STORE.STORE_ID StoreId
    {
        // The store ID is held only by the icon component; reading and writing here go straight
        // through to it.
        get { return _coinStoreIcon.StoreId; }
        set { _coinStoreIcon.StoreId = value; }
    }
    /// <summary>
    /// コインの枚数
    /// </summary>
    public uint CoinNum
    {
        // Reads the plate's displayed number back as uint; setting it passes the new count to the
        // plate for display.
        get { return (uint)_coinNum.DispNum; }
        set { _coinNum.SetDispNum(value); }
    }
}
