/*
 * Reads one MasterEmMission row: a name string through GetStrByStringMaster and four unsigned
 * values for role, EPP, category and norma, each looked up on every access.
 */
namespace Ws {
    [System.Serializable]
    public class MasterEmMission : MasterBase {

        #region Properties

        // 数値

        /// <summary>4種類の役職人気度獲得ポジション</summary>
        public uint EmMissionRole4 {
            // Read as one uint column, em_mission_role4, not as a set of separate values.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "em_mission_role4", 0);}
        }

        /// <summary>EMミッション名</summary>
        public string EmMissionName {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "em_mission_name", string.Empty);}
        }

        /// <summary>役職人気度EPP</summary>
        public uint EmMissionEpp {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "em_mission_epp", 0);}
        }

        /// <summary>EMミッションカテゴリ</summary>
        public uint EmMissionCat {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "em_mission_cat", 0);}
        }

        /// <summary>ノルマ</summary>
        public uint EmMissionNorma {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "em_mission_norma", 0);}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets MsName so that all five lookups target the MasterEmMission table.
        /// </summary>
        public MasterEmMission() {
            this.MsName = "MasterEmMission";
        }
        #endregion
    }
}
