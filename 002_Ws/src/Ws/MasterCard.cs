using System;
using System.Collections.Generic;
#if ENABLE_MONO
#endif
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace Ws {
    /// <summary>
    /// マスタ管理クラス
    /// </summary>
    [System.Serializable]
    public class MasterCard : MasterBase {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterCard()
        {
            MsName = "MasterCard";
        }

        #region プロパティ
        
        /// <summary>
        /// 書籍ID
        /// </summary>
		public uint BookId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "book_id", 0);}}
 
        /// <summary>
        /// カードニックネーム
        /// </summary>
		public string CardNickName{ get{ return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "card_nick_name", string.Empty);}}
 
        /// <summary>
        /// カード名
        /// </summary>
		public string CardFullName{ get{ return MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "card_full_name", string.Empty);}}
 
        /// <summary>
        /// 英数字カード名(ファイル名などに利用)
        /// </summary>
		public string CardUniformName{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "card_uniform_name", string.Empty);}}
 
        /// <summary>
        /// リンクPESID
        /// </summary>
		public uint CardPlayerId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_player_id", 0);}}
 
        /// <summary>
        /// カード種別
        /// </summary>
		public CSDEF.CARD.TYPE CardType{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.TYPE> (MsName, idKey, "card_type");}}
 
        /// <summary>
        /// リーグID
        /// </summary>
		public uint LeagueId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "league_id", 0);}}
 
        /// <summary>
        /// クラブID
        /// </summary>
		public uint ClubId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "club_id", 0);}}
 
        /// <summary>
        /// レアリティ
        /// </summary>
		public uint CardRarityId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_rarity_id", 0);}}
 
        /// <summary>
        /// シリーズ
        /// </summary>
		public uint CardSeriesId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_series_id", 0);}}
 
        /// <summary>
        /// シーズン
        /// </summary>
		public uint CardSeasonId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_season_id", 0);}}
 
        /// <summary>
        /// カード世代
        /// </summary>
		public uint CardGrade{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_grade", 0);}}
 
        /// <summary>
        /// 栄光フラグ
        /// </summary>
		public bool IsGlory{ get{ return MasterData.Manager.Data.GetBool(MsName, idKey, "is_glory", false);}}
 
        /// <summary>
        /// カード番号
        /// </summary>
		public uint CardNumber{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_number", 0);}}
 
        /// <summary>
        /// 国籍1ID
        /// </summary>
		public uint Nationality1Id{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "nationality_1_id", 0);}}
 
        /// <summary>
        /// 国籍2ID
        /// </summary>
		public uint Nationality2Id{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "nationality_2_id", 0);}}
 
        /// <summary>
        /// 攻撃力限界突破上限
        /// </summary>
		public uint OfeLbmax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "ofe_lbmax", 0);}}
 
        /// <summary>
        /// 攻撃力レベル上限
        /// </summary>
		public uint OfeMax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "ofe_max", 0);}}
 
        /// <summary>
        /// 攻撃力レベル下限
        /// </summary>
		public uint OfeMin{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "ofe_min", 0);}}
 
        /// <summary>
        /// 技術力限界突破上限
        /// </summary>
		public uint TecLbmax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "tec_lbmax", 0);}}
 
        /// <summary>
        /// 技術力レベル上限
        /// </summary>
		public uint TecMax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "tec_max", 0);}}
 
        /// <summary>
        /// 技術力レベル下限
        /// </summary>
		public uint TecMin{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "tec_min", 0);}}
 
        /// <summary>
        /// スタミナ限界突破上限
        /// </summary>
		public uint StmLbmax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "stm_lbmax", 0);}}
 
        /// <summary>
        /// スタミナレベル上限
        /// </summary>
		public uint StmMax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "stm_max", 0);}}
 
        /// <summary>
        /// スタミナレベル下限
        /// </summary>
		public uint StmMin{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "stm_min", 0);}}
 
        /// <summary>
        /// 守備力限界突破上限
        /// </summary>
		public uint DefLbmax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "def_lbmax", 0);}}
 
        /// <summary>
        /// 守備力レベル上限
        /// </summary>
		public uint DefMax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "def_max", 0);}}
 
        /// <summary>
        /// 守備力レベル下限
        /// </summary>
		public uint DefMin{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "def_min", 0);}}
 
        /// <summary>
        /// パワー限界突破上限
        /// </summary>
		public uint PowLbmax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pow_lbmax", 0);}}
 
        /// <summary>
        /// パワーレベル上限
        /// </summary>
		public uint PowMax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pow_max", 0);}}
 
        /// <summary>
        /// パワーレベル下限
        /// </summary>
		public uint PowMin{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pow_min", 0);}}
 
        /// <summary>
        /// スピード限界突破上限
        /// </summary>
		public uint SpdLbmax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "spd_lbmax", 0);}}
 
        /// <summary>
        /// スピードレベル上限
        /// </summary>
		public uint SpdMax{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "spd_max", 0);}}
 
        /// <summary>
        /// スピードレベル下限
        /// </summary>
		public uint SpdMin{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "spd_min", 0);}}
 
        /// <summary>
        /// SPスキル1
        /// </summary>
		public uint SpSkill1Id{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "sp_skill_1_id", 0);}}
 
        /// <summary>
        /// SPスキル2
        /// </summary>
		public uint SpSkill2Id{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "sp_skill_2_id", 0);}}
 
        /// <summary>
        /// SPスキル3
        /// </summary>
		public uint SpSkill3Id{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "sp_skill_3_id", 0);}}
 
        /// <summary>
        /// チームワークスキル
        /// </summary>
		public uint TeamSkillId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "team_skill_id", 0);}}
 
        /// <summary>
        /// トリッキースキル
        /// </summary>
		public uint KnackId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "knack_id", 0);}}
 
        /// <summary>
        /// プレイスタイル
        /// </summary>
		public uint PlayStyleId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "play_style_id", 0);}}
 
        /// <summary>
        /// ポジション(大)
        /// </summary>
		public CSDEF.CARD.ROLE4 PosCatId{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE4> (MsName, idKey, "pos_cat_id");}}
 
        /// <summary>
        /// GK適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptGk{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_gk");}}
 
        /// <summary>
        /// CB適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptCb{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_cb");}}
 
        /// <summary>
        /// RSB適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptRsb{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_rsb");}}
 
        /// <summary>
        /// LSB適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptLsb{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_lsb");}}
 
        /// <summary>
        /// DMF適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptDmf{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_dmf");}}
 
        /// <summary>
        /// RMF適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptRmf{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_rmf");}}
 
        /// <summary>
        /// LMF適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptLmf{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_lmf");}}
 
        /// <summary>
        /// CMF適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptCmf{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_cmf");}}
 
        /// <summary>
        /// OMF適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptOmf{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_omf");}}
 
        /// <summary>
        /// RWG適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptRwg{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_rwg");}}
 
        /// <summary>
        /// LWG適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptLwg{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_lwg");}}
 
        /// <summary>
        /// ST適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptSt{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_st");}}
 
        /// <summary>
        /// CF適性
        /// </summary>
		public CSDEF.CARD.ROLE_APPROPRIATENESS PosAptCf{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE_APPROPRIATENESS> (MsName, idKey, "pos_apt_cf");}}
 
        /// <summary>
        /// カードの身長
        /// </summary>
		public uint CardHeight{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_height", 0);}}
 
        /// <summary>
        /// 選手の誕生日
        /// </summary>
		public DateTime BirthD{ get{ return MasterData.Manager.Data.GetDateTime(MsName, idKey, "birth_d");}}
 
        /// <summary>
        /// 得意足(参照手)
        /// </summary>
		public CSDEF.CARD.FOOT StrongerLegId{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.FOOT> (MsName, idKey, "stronger_leg_id");}}
 
        /// <summary>
        /// カードAI調整パラメータ
        /// </summary>
		public string CardAiParamsJs{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "card_ai_params_js", string.Empty);}}
 
        /// <summary>
        /// パラメータ影響数値グループID
        /// </summary>
		public uint KnackProbGroupId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "knack_prob_group_id", 0);}}
 
        /// <summary>
        /// ゴールデモ名
        /// </summary>
		public string GoalDemoName{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "goal_demo_name", string.Empty);}}
 
        /// <summary>
        /// ゴールデモ条件
        /// </summary>
		public CSDEF.MATCH3D.GOALDEMO_CONDITION GoalDemoCond{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.MATCH3D.GOALDEMO_CONDITION> (MsName, idKey, "goal_demo_cond");}}
 
        /// <summary>
        /// リクルートガイドブック表示フラグ
        /// </summary>
		public bool IsVisibleBook{ get{ return MasterData.Manager.Data.GetBool(MsName, idKey, "is_visible_book", false);}}
 
        /// <summary>
        /// NG期間表示状態
        /// </summary>
		public CSDEF.CARD.DISP_NG_STATE DispNgState{ get{ return MasterData.Manager.Data.GetEnum<CSDEF.CARD.DISP_NG_STATE> (MsName, idKey, "disp_ng_state");}}
 
        /// <summary>
        /// 販売開始日時
        /// </summary>
		public DateTime EmissionStartDt{ get{ return MasterData.Manager.Data.GetDateTime(MsName, idKey, "emission_start_dt");}}
 
        /// <summary>
        /// 販売終了日時
        /// </summary>
		public DateTime EmissionEndDt{ get{ return MasterData.Manager.Data.GetDateTime(MsName, idKey, "emission_end_dt");}}
        #endregion

        private ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> _GetParamsLbMax = null;
        private ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> _GetParamsMax = null;
        private ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> _GetParamsMin = null;
        private ReadOnlyDictionary<CSDEF.CARD.ROLE, CSDEF.CARD.ROLE_APPROPRIATENESS> _GetPosApts = null;

        public ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> GetParamsLbMax()
        {
            if (_GetParamsLbMax != null)
            {
                return _GetParamsLbMax;
            }

            var dic = new Dictionary<CSDEF.CARD.PARAM, uint>()
            {
                { CSDEF.CARD.PARAM.OFFENSE, this.OfeLbmax }, 
                { CSDEF.CARD.PARAM.TECHNIQUE, this.TecLbmax }, 
                { CSDEF.CARD.PARAM.STAMINA, this.StmLbmax }, 
                { CSDEF.CARD.PARAM.DEFENSE, this.DefLbmax }, 
                { CSDEF.CARD.PARAM.POWER, this.PowLbmax }, 
                { CSDEF.CARD.PARAM.SPEED, this.SpdLbmax }, 
            };

            _GetParamsLbMax = new ReadOnlyDictionary<CSDEF.CARD.PARAM, uint>(dic);

            return _GetParamsLbMax;
        }

        public ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> GetParamsMax()
        {
            if (_GetParamsMax != null)
            {
                return _GetParamsMax;
            }

            var dic = new Dictionary<CSDEF.CARD.PARAM, uint>()
            {
                { CSDEF.CARD.PARAM.OFFENSE, this.OfeMax }, 
                { CSDEF.CARD.PARAM.TECHNIQUE, this.TecMax }, 
                { CSDEF.CARD.PARAM.STAMINA, this.StmMax }, 
                { CSDEF.CARD.PARAM.DEFENSE, this.DefMax }, 
                { CSDEF.CARD.PARAM.POWER, this.PowMax }, 
                { CSDEF.CARD.PARAM.SPEED, this.SpdMax }, 
            };

            _GetParamsMax = new ReadOnlyDictionary<CSDEF.CARD.PARAM, uint>(dic);

            return _GetParamsMax;
        }

        public ReadOnlyDictionary<CSDEF.CARD.PARAM, uint> GetParamsMin()
        {
            if (_GetParamsMin != null)
            {
                return _GetParamsMin;
            }

            var dic = new Dictionary<CSDEF.CARD.PARAM, uint>()
            {
                { CSDEF.CARD.PARAM.OFFENSE, this.OfeMin }, 
                { CSDEF.CARD.PARAM.TECHNIQUE, this.TecMin }, 
                { CSDEF.CARD.PARAM.STAMINA, this.StmMin }, 
                { CSDEF.CARD.PARAM.DEFENSE, this.DefMin }, 
                { CSDEF.CARD.PARAM.POWER, this.PowMin }, 
                { CSDEF.CARD.PARAM.SPEED, this.SpdMin }, 
            };

            _GetParamsMin = new ReadOnlyDictionary<CSDEF.CARD.PARAM, uint>(dic);

            return _GetParamsMin;
        }

        public ReadOnlyDictionary<CSDEF.CARD.ROLE, CSDEF.CARD.ROLE_APPROPRIATENESS> GetPosApts()
        {
            if (_GetPosApts != null)
            {
                return _GetPosApts;
            }

            var dic = new Dictionary<CSDEF.CARD.ROLE, CSDEF.CARD.ROLE_APPROPRIATENESS>()
            {
                { CSDEF.CARD.ROLE.GK, this.PosAptGk }, 
                { CSDEF.CARD.ROLE.CB, this.PosAptCb }, 
                { CSDEF.CARD.ROLE.RSB, this.PosAptRsb }, 
                { CSDEF.CARD.ROLE.LSB, this.PosAptLsb }, 
                { CSDEF.CARD.ROLE.DMF, this.PosAptDmf }, 
                { CSDEF.CARD.ROLE.RMF, this.PosAptRmf }, 
                { CSDEF.CARD.ROLE.LMF, this.PosAptLmf }, 
                { CSDEF.CARD.ROLE.CMF, this.PosAptCmf }, 
                { CSDEF.CARD.ROLE.OMF, this.PosAptOmf }, 
                { CSDEF.CARD.ROLE.RWG, this.PosAptRwg }, 
                { CSDEF.CARD.ROLE.LWG, this.PosAptLwg }, 
                { CSDEF.CARD.ROLE.ST, this.PosAptSt }, 
                { CSDEF.CARD.ROLE.CF, this.PosAptCf }, 
            };

            _GetPosApts = new ReadOnlyDictionary<CSDEF.CARD.ROLE, CSDEF.CARD.ROLE_APPROPRIATENESS>(dic);

            return _GetPosApts;
        }
    }
}
