/*
 * Reads a country's name, short name and order number from one MasterCountry row, calling the
 * lookup on each property access.
 */
namespace Ws {
    [System.Serializable]
    public class MasterCountry : MasterBase {

        #region Properties

        // 文字列

        /// <summary>国名</summary>
        public string CountryName {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "country_name", string.Empty); }
        }

        /// <summary>国名(短縮)</summary>
        public string ShortCountryName {
            // Unlike CountryName, the short name is read with GetStr rather than
            // GetStrByStringMaster.
            get { return MasterData.Manager.Data.GetStr(MsName, idKey, "short_country_name", string.Empty);}
        }

        // 数値

        /// <summary>順番</summary>
        public uint OrderNo {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "order_no", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the table name used by all three lookups.
        /// </summary>
        public MasterCountry() {
            this.MsName = "MasterCountry";
        }
        #endregion
    }
}
