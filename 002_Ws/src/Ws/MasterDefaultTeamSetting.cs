/*
 * Holds default emblem, uniform, socks and color ids as unsigned columns of one
 * MasterDefaultTeamSetting row. The ids form one emblem id plus a HOME set and an AWAY set of four
 * ids each. Every property is a separate lookup with 0 as the last argument, called again on each
 * access.
 */
namespace Ws {
    [System.Serializable]
    public class MasterDefaultTeamSetting : MasterBase {

        #region Properties

        // 数値

        /// <summary>エンブレムID</summary>
        public uint EmblemId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "emblem_id", 0);}
        }

        /// <summary>HOMEユニフォームID</summary>
        public uint HomeUniformId {
            // The four HOME ids and the four AWAY ids further down use matching column names that
            // differ only in the home_ or away_ prefix.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "home_uniform_id", 0);}
        }

        /// <summary>HOME靴下ユニフォームID</summary>
        public uint HomeSocksUniformId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "home_socks_uniform_id", 0);}
        }

        /// <summary>HOMEメインカラーID</summary>
        public uint HomeMainColorId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "home_main_color_id", 0);}
        }

        /// <summary>HOMEサブカラーID</summary>
        public uint HomeSubColorId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "home_sub_color_id", 0);}
        }

        /// <summary>AWAYユニフォームID</summary>
        public uint AwayUniformId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "away_uniform_id", 0);}
        }

        /// <summary>AWAY靴下ユニフォームID</summary>
        public uint AwaySocksUniformId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "away_socks_uniform_id", 0);}
        }

        /// <summary>AWAYメインカラーID</summary>
        public uint AwayMainColorId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "away_main_color_id", 0);}
        }

        /// <summary>AWAYサブカラーID</summary>
        public uint AwaySubColorId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "away_sub_color_id", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets MsName, the table name passed to all nine lookups.
        /// </summary>
        public MasterDefaultTeamSetting() {
            this.MsName = "MasterDefaultTeamSetting";
        }
        #endregion
    }
}
