/*
 * Exposes one row of the MasterCardTeamSkill table as typed properties, each calling
 * MasterData.Manager.Data with the table name set in the constructor, the inherited idKey and a
 * column name. The 13 position flags and the 6 parameter rates are also gathered into two
 * read-only dictionaries keyed by CSDEF.CARD.ROLE and CSDEF.CARD.PARAM. Those dictionaries are
 * built on first request and cached on the instance. Properties call the lookup on every access,
 * while the dictionaries keep the values read when they were first built.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Ws {
    [System.Serializable]
    public class MasterCardTeamSkill : MasterBase {

        #region Properties

        // 列挙型

        /// <summary>チームスキルランク (CSDEF.TEAMSKILL.RANK)</summary>
        public CSDEF.TEAMSKILL.RANK Rank {
            // Uses the generic GetEnum with only the column name, so unlike the other lookups here
            // no trailing fallback argument is passed.
            get { return MasterData.Manager.Data.GetEnum<CSDEF.TEAMSKILL.RANK>(MsName, idKey, "rank"); }
        }

        // 文字列

        /// <summary>チームスキル名</summary>
        public string TeamSkillName {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "team_skill_name", string.Empty); }
        }

        // 数値

        /// <summary>カードフィルタグループID</summary>
        public uint CardFilterGroupId {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "card_filter_group_id", 0); }
        }

        /// <summary>適用ポジション-GK</summary>
        public bool RoleGk {
            // Each of the thirteen Role* flags reads one boolean column with false as the last
            // argument. GetRoles maps them onto ROLE keys, so a new position column also needs an
            // entry there.
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_gk", false); }
        }

        /// <summary>適用ポジション-CB</summary>
        public bool RoleCb {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_cb", false); }
        }

        /// <summary>適用ポジション-RSB</summary>
        public bool RoleRsb {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_rsb", false); }
        }

        /// <summary>適用ポジション-LSB</summary>
        public bool RoleLsb {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_lsb", false); }
        }

        /// <summary>適用ポジション-DMF</summary>
        public bool RoleDmf {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_dmf", false); }
        }

        /// <summary>適用ポジション-RMF</summary>
        public bool RoleRmf {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_rmf", false); }
        }

        /// <summary>適用ポジション-LMF</summary>
        public bool RoleLmf {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_lmf", false); }
        }

        /// <summary>適用ポジション-CMF</summary>
        public bool RoleCmf {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_cmf", false); }
        }

        /// <summary>適用ポジション-OMF</summary>
        public bool RoleOmf {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_omf", false); }
        }

        /// <summary>適用ポジション-RWG</summary>
        public bool RoleRwg {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_rwg", false); }
        }

        /// <summary>適用ポジション-LWG</summary>
        public bool RoleLwg {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_lwg", false); }
        }

        /// <summary>適用ポジション-ST</summary>
        public bool RoleSt {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_st", false); }
        }

        /// <summary>適用ポジション-CF</summary>
        public bool RoleCf {
            get { return MasterData.Manager.Data.GetBool(MsName, idKey, "role_cf", false); }
        }

        /// <summary>適用パラメータ-OFF</summary>
        public uint ParamOffAddRate {
            // The six Param*AddRate values are unsigned reads with 0 as the last argument.
            // GetParams maps them onto PARAM keys in the order OFF, DEF, TEC, POW, STA, SPE.
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "param_off_add_rate", 0); }
        }

        /// <summary>適用パラメータ-DEF</summary>
        public uint ParamDefAddRate {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "param_def_add_rate", 0); }
        }

        /// <summary>適用パラメータ-TEC</summary>
        public uint ParamTecAddRate {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "param_tec_add_rate", 0); }
        }

        /// <summary>適用パラメータ-POW</summary>
        public uint ParamPowAddRate {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "param_pow_add_rate", 0); }
        }

        /// <summary>適用パラメータ-STA</summary>
        public uint ParamStaAddRate {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "param_sta_add_rate", 0); }
        }

        /// <summary>適用パラメータ-SPE</summary>
        public uint ParamSpeAddRate {
            get { return MasterData.Manager.Data.GetUint(MsName, idKey, "param_spe_add_rate", 0); }
        }

        /// <summary>説明文</summary>
        public string Desc {
            get { return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "desc", string.Empty); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns a read-only map from each of the 13 positions to its Role* flag, built once per
        /// instance and cached in _GetRoles. For example, a row with only role_gk and role_cb true
        /// yields GK and CB mapped to true and the other eleven keys mapped to false.
        /// </summary>
        public ReadOnlyDictionary<CSDEF.CARD.ROLE, bool> GetRoles() {
            // A non-null cache means the map was already built, so it is returned as is, even if a
            // fresh read would now give different values.
            if (this._GetRoles != null) {
                return this._GetRoles;
            }
            // The collection initializer calls Add for each pair, so listing the same ROLE key
            // twice would throw ArgumentException.
            var dictionary = new Dictionary<CSDEF.CARD.ROLE, bool>{
                {CSDEF.CARD.ROLE.GK, this.RoleGk},
                {CSDEF.CARD.ROLE.CB, this.RoleCb},
                {CSDEF.CARD.ROLE.RSB, this.RoleRsb},
                {CSDEF.CARD.ROLE.LSB, this.RoleLsb},
                {CSDEF.CARD.ROLE.DMF, this.RoleDmf},
                {CSDEF.CARD.ROLE.RMF, this.RoleRmf},
                {CSDEF.CARD.ROLE.LMF, this.RoleLmf},
                {CSDEF.CARD.ROLE.CMF, this.RoleCmf},
                {CSDEF.CARD.ROLE.OMF, this.RoleOmf},
                {CSDEF.CARD.ROLE.RWG, this.RoleRwg},
                {CSDEF.CARD.ROLE.LWG, this.RoleLwg},
                {CSDEF.CARD.ROLE.ST, this.RoleSt},
                {CSDEF.CARD.ROLE.CF, this.RoleCf},
            };
            // Stores the wrapper in the cache and returns it in one expression. The inner
            // dictionary stays local, so no caller can change the cached entries.
            return this._GetRoles = new ReadOnlyDictionary<CSDEF.CARD.ROLE, bool>(dictionary);
        }
        /// <summary>
        /// Returns a read-only map from the six card parameters to their add-rate values, cached in
        /// _GetParams like GetRoles. A row with param_off_add_rate 5 and the rest 0 gives OFFENSE
        /// mapped to 5 and the other five keys mapped to 0.
        /// </summary>
        public ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> GetParams() {
            if (this._GetParams != null) {
                return this._GetParams;
            }
            var dictionary = new Dictionary<CSDEF.CARD.PARAM, uint>{
                {CSDEF.CARD.PARAM.OFFENSE, this.ParamOffAddRate},
                {CSDEF.CARD.PARAM.DEFENSE, this.ParamDefAddRate},
                {CSDEF.CARD.PARAM.TECHNIQUE, this.ParamTecAddRate},
                {CSDEF.CARD.PARAM.POWER, this.ParamPowAddRate},
                {CSDEF.CARD.PARAM.STAMINA, this.ParamStaAddRate},
                {CSDEF.CARD.PARAM.SPEED, this.ParamSpeAddRate},
            };
            return this._GetParams = new ReadOnlyDictionary<CSDEF.CARD.PARAM, uint>(dictionary);
        }

        /// <summary>
        /// Sets MsName, the table name every property passes to the lookup, so the lookups are
        /// aimed at this table before any property or Get method can run.
        /// </summary>
        public MasterCardTeamSkill() {
            this.MsName = "MasterCardTeamSkill";
        }

        /// <summary>
        /// Null until GetRoles first runs; after that it holds that call's result.
        /// </summary>
        ReadOnlyDictionary<CSDEF.CARD.ROLE, bool> _GetRoles;
        /// <summary>
        /// Null until GetParams first runs; after that it holds that call's result.
        /// </summary>
        ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> _GetParams;
        #endregion
    }
}
