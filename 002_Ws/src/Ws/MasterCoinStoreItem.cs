/*
 * Exposes one MasterCoinStoreItem row as separate properties. These are a reward category enum,
 * three sale date-times, two strings, and unsigned numbers for the store id, price, reward fields
 * and purchase limits. Each property makes its own lookup by table name and idKey on every read.
 * Nothing is cached, and no value is combined with or checked against another here.
 */
namespace Ws {
    [System.Serializable]
    public class MasterCoinStoreItem : MasterBase {

        #region Properties

        // 列挙型

        /// <summary>報酬カテゴリ1 (CSDEF.REWARD.CATE)</summary>
        public CSDEF.REWARD.CATE RewardCat1 {
            // Only the first reward category is read as CSDEF.REWARD.CATE; RewardCat2 and
            // RewardCat3 below are plain uint columns.
            get { return MasterData.Manager.Data.GetEnum<CSDEF.REWARD.CATE>(MsName, idKey, "reward_cat1"); }
        }

        // 日時

        /// <summary>販売開始日時</summary>
        public System.DateTime SaleStartDt {
            // The three date-time columns are read with GetDateTime and no fallback argument. No
            // comparison with the current time happens in this class.
            get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "sale_start_dt"); }
        }

        /// <summary>販売終了日時部表示開始日時</summary>
        public System.DateTime SaleEndDtDispStartDt {
            get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "sale_end_dt_disp_start_dt"); }
        }

        /// <summary>販売終了日時</summary>
        public System.DateTime SaleEndDt {
            get { return MasterData.Manager.Data.GetDateTime(MsName, idKey, "sale_end_dt"); }
        }

        // 文字列

        /// <summary>プレート名</summary>
        public string PlateName {
            // PlateName is read with GetStr, while PrefixText below goes through
            // GetStrByStringMaster.
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "plate_name", string.Empty);}
        }

        /// <summary>値段前接頭辞</summary>
        public string PrefixText {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "prefix_text", string.Empty);}
        }

        // 数値

        /// <summary>コインストアID</summary>
        public uint CoinStoreId {
            // Holds the coin_store_id value as a plain number. This class does not resolve it to a
            // MasterCoinStore row.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "coin_store_id", 0);}
        }

        /// <summary>オリジナル限定ID</summary>
        public uint OriginalCoinStoreItemId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "original_coin_store_item_id", 0);}
        }

        /// <summary>表示順</summary>
        public uint OrderPriority {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "order_priority", 0);}
        }

        /// <summary>値段</summary>
        public uint Price {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "price", 0);}
        }

        /// <summary>報酬カテゴリ2</summary>
        public uint RewardCat2 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat2", 0);}
        }

        /// <summary>報酬カテゴリ3</summary>
        public uint RewardCat3 {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_cat3", 0);}
        }

        /// <summary>報酬数量</summary>
        public uint RewardNum {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "reward_num", 0);}
        }

        /// <summary>最大購入数</summary>
        public uint MaxBuyCnt {
            // The four purchase limits are separate columns, each read with 0 as the last
            // argument. Nothing here relates the total limit to the daily, weekly or monthly
            // limits.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "max_buy_cnt", 0);}
        }

        /// <summary>最大購入数(日次)</summary>
        public uint MaxDailyBuyCnt {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "max_daily_buy_cnt", 0);}
        }

        /// <summary>最大購入数(週次)</summary>
        public uint MaxWeeklyBuyCnt {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "max_weekly_buy_cnt", 0);}
        }

        /// <summary>最大購入数(月次)</summary>
        public uint MaxMonthlyBuyCnt {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "max_monthly_buy_cnt", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets MsName so that every lookup targets the MasterCoinStoreItem table.
        /// </summary>
        public MasterCoinStoreItem() {
            this.MsName = "MasterCoinStoreItem";
        }
        #endregion
    }
}
