/*
 * Reads the coin store name, the store coin name and the display order from one MasterCoinStore
 * row, calling the lookup by table name and idKey on every access.
 */
namespace Ws {
    [System.Serializable]
    public class MasterCoinStore : MasterBase {

        #region Properties

        // 文字列

        /// <summary>コインストア名</summary>
        public string CoinStoreName {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "coin_store_name", string.Empty);}
        }

        /// <summary>ストアコイン名</summary>
        public string StoreCoinName {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "store_coin_name", string.Empty);}
        }

        // 数値

        /// <summary>表示順</summary>
        public uint OrderPriority {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "order_priority", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets MsName to the table name that all three properties look up.
        /// </summary>
        public MasterCoinStore() {
            this.MsName = "MasterCoinStore";
        }

        #endregion
    }
}
