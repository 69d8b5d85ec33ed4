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
    public class MasterCardAIParam : MasterBase {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterCardAIParam()
        {
            MsName = "MasterCardAIParam";
        }

        #region プロパティ
        
        /// <summary>
        /// シュートレンジ
        /// </summary>
		public uint ShootRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "shoot_range", 0);}}
 
        /// <summary>
        /// 近距離シュートレンジ
        /// </summary>
		public uint ShortShootRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "short_shoot_range", 0);}}
 
        /// <summary>
        /// 中距離シュートレンジ
        /// </summary>
		public uint MiddleShootRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "middle_shoot_range", 0);}}
 
        /// <summary>
        /// 遠距離シュートレンジ
        /// </summary>
		public uint LongShootRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "long_shoot_range", 0);}}
 
        /// <summary>
        /// ロングパスレンジ
        /// </summary>
		public uint PassRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pass_range", 0);}}
 
        /// <summary>
        /// ショートパスレンジ
        /// </summary>
		public uint FeedRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "feed_range", 0);}}
 
        /// <summary>
        /// クロスレンジ
        /// </summary>
		public uint CrossRange{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "cross_range", 0);}}
 
        /// <summary>
        /// ドリブル登録速度倍率
        /// </summary>
		public uint DashSpeed{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "dash_speed", 0);}}
 
        /// <summary>
        /// ドリブル速度倍率
        /// </summary>
		public uint DribbleSpeed{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "dribble_speed", 0);}}
 
        /// <summary>
        /// 状況判断－攻撃時
        /// </summary>
		public uint OffenseSense{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "offense_sense", 0);}}
 
        /// <summary>
        /// 状況判断－防御時
        /// </summary>
		public uint DefenseSense{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "defense_sense", 0);}}
 
        /// <summary>
        /// 状況判断－GK
        /// </summary>
		public uint GkSense{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "gk_sense", 0);}}
 
        /// <summary>
        /// 状況判断－PKキッカー
        /// </summary>
		public uint PkKickerSense{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pk_kicker_sense", 0);}}
 
        /// <summary>
        /// 状況判断－PKセーバー
        /// </summary>
		public uint PkSavingSense{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pk_saving_sense", 0);}}
 
        /// <summary>
        /// メンタル－シュートレンジ
        /// </summary>
		public uint ShootMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "shoot_mind", 0);}}
 
        /// <summary>
        /// メンタル－近距離シュートレンジ
        /// </summary>
		public uint ShortShootMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "short_shoot_mind", 0);}}
 
        /// <summary>
        /// メンタル－中距離シュートレンジ
        /// </summary>
		public uint MiddleShootMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "middle_shoot_mind", 0);}}
 
        /// <summary>
        /// メンタル－遠距離シュートレンジ
        /// </summary>
		public uint LongShootMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "long_shoot_mind", 0);}}
 
        /// <summary>
        /// メンタル－ドリブルレンジ
        /// </summary>
		public uint DribbleMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "dribble_mind", 0);}}
 
        /// <summary>
        /// メンタル－ショートパスレンジ
        /// </summary>
		public uint PassMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pass_mind", 0);}}
 
        /// <summary>
        /// メンタル－ロングパスレンジ
        /// </summary>
		public uint FeedMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "feed_mind", 0);}}
 
        /// <summary>
        /// メンタル－クロスレンジ
        /// </summary>
		public uint CrossMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "cross_mind", 0);}}
 
        /// <summary>
        /// メンタル－ダイレクトプレーレンジ
        /// </summary>
		public uint DirectplayMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "directplay_mind", 0);}}
 
        /// <summary>
        /// メンタル－サポートレンジ
        /// </summary>
		public uint SupportMind{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "support_mind", 0);}}
 
        /// <summary>
        /// 精度－シュートレンジ
        /// </summary>
		public uint ShootPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "shoot_precision", 0);}}
 
        /// <summary>
        /// 精度－近距離シュートレンジ
        /// </summary>
		public uint ShortShootPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "short_shoot_precision", 0);}}
 
        /// <summary>
        /// 精度－中距離シュートレンジ
        /// </summary>
		public uint MiddleShootPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "middle_shoot_precision", 0);}}
 
        /// <summary>
        /// 精度－遠距離シュートレンジ
        /// </summary>
		public uint LongShootPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "long_shoot_precision", 0);}}
 
        /// <summary>
        /// 精度－ショートパスレンジ
        /// </summary>
		public uint PassPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pass_precision", 0);}}
 
        /// <summary>
        /// 精度－ロングパスレンジ
        /// </summary>
		public uint FeedPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "feed_precision", 0);}}
 
        /// <summary>
        /// 精度－クロスレンジ
        /// </summary>
		public uint CrossPrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "cross_precision", 0);}}
 
        /// <summary>
        /// 精度－ドリブルレンジ
        /// </summary>
		public uint DribblePrecision{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "dribble_precision", 0);}}
 
        /// <summary>
        /// 技術力補正
        /// </summary>
		public uint Technique{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "technique", 0);}}
 
        /// <summary>
        /// 体力レベルの補正
        /// </summary>
		public uint Physical{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "physical", 0);}}
 
        /// <summary>
        /// コンディション変動耐性補正
        /// </summary>
		public uint ConditionStability{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "condition_stability", 0);}}
 
        /// <summary>
        /// 視野の強さ補正
        /// </summary>
		public uint FieldOfView{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "field_of_view", 0);}}
 
        /// <summary>
        /// 負傷耐性補正
        /// </summary>
		public uint InjuryResist{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "injury_resist", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve1{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve1", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve2{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve2", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve3{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve3", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve4{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve4", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve5{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve5", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve6{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve6", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve7{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve7", 0);}}
 
        /// <summary>
        /// 予備
        /// </summary>
		public uint Reserve8{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "reserve8", 0);}}
        #endregion

        private ReadOnlyDictionary<CSDEF.CARD.EX_PARAM, uint> _GetExParams = null;

        public ReadOnlyDictionary<CSDEF.CARD.EX_PARAM, uint> GetExParams()
        {
            if (_GetExParams != null)
            {
                return _GetExParams;
            }

            var dic = new Dictionary<CSDEF.CARD.EX_PARAM, uint>()
            {
                { CSDEF.CARD.EX_PARAM.SHOOT_RANGE, this.ShootRange }, 
                { CSDEF.CARD.EX_PARAM.SHORT_SHOOT_RANGE, this.ShortShootRange }, 
                { CSDEF.CARD.EX_PARAM.MIDDLE_SHOOT_RANGE, this.MiddleShootRange }, 
                { CSDEF.CARD.EX_PARAM.LONG_SHOOT_RANGE, this.LongShootRange }, 
                { CSDEF.CARD.EX_PARAM.PASS_RANGE, this.PassRange }, 
                { CSDEF.CARD.EX_PARAM.FEED_RANGE, this.FeedRange }, 
                { CSDEF.CARD.EX_PARAM.CROSS_RANGE, this.CrossRange }, 
                { CSDEF.CARD.EX_PARAM.DASH_SPEED, this.DashSpeed }, 
                { CSDEF.CARD.EX_PARAM.DRIBBLE_SPEED, this.DribbleSpeed }, 
                { CSDEF.CARD.EX_PARAM.OFFENSE_SENSE, this.OffenseSense }, 
                { CSDEF.CARD.EX_PARAM.DEFENSE_SENSE, this.DefenseSense }, 
                { CSDEF.CARD.EX_PARAM.GK_SENSE, this.GkSense }, 
                { CSDEF.CARD.EX_PARAM.PK_KICKER_SENSE, this.PkKickerSense }, 
                { CSDEF.CARD.EX_PARAM.PK_SAVING_SENSE, this.PkSavingSense }, 
                { CSDEF.CARD.EX_PARAM.SHOOT_MIND, this.ShootMind }, 
                { CSDEF.CARD.EX_PARAM.SHORT_SHOOT_MIND, this.ShortShootMind }, 
                { CSDEF.CARD.EX_PARAM.MIDDLE_SHOOT_MIND, this.MiddleShootMind }, 
                { CSDEF.CARD.EX_PARAM.LONG_SHOOT_MIND, this.LongShootMind }, 
                { CSDEF.CARD.EX_PARAM.DRIBBLE_MIND, this.DribbleMind }, 
                { CSDEF.CARD.EX_PARAM.PASS_MIND, this.PassMind }, 
                { CSDEF.CARD.EX_PARAM.FEED_MIND, this.FeedMind }, 
                { CSDEF.CARD.EX_PARAM.CROSS_MIND, this.CrossMind }, 
                { CSDEF.CARD.EX_PARAM.DIRECTPLAY_MIND, this.DirectplayMind }, 
                { CSDEF.CARD.EX_PARAM.SUPPORT_MIND, this.SupportMind }, 
                { CSDEF.CARD.EX_PARAM.SHOOT_PRECISION, this.ShootPrecision }, 
                { CSDEF.CARD.EX_PARAM.SHORT_SHOOT_PRECISION, this.ShortShootPrecision }, 
                { CSDEF.CARD.EX_PARAM.MIDDLE_SHOOT_PRECISION, this.MiddleShootPrecision }, 
                { CSDEF.CARD.EX_PARAM.LONG_SHOOT_PRECISION, this.LongShootPrecision }, 
                { CSDEF.CARD.EX_PARAM.PASS_PRECISION, this.PassPrecision }, 
                { CSDEF.CARD.EX_PARAM.FEED_PRECISION, this.FeedPrecision }, 
                { CSDEF.CARD.EX_PARAM.CROSS_PRECISION, this.CrossPrecision }, 
                { CSDEF.CARD.EX_PARAM.DRIBBLE_PRECISION, this.DribblePrecision }, 
                { CSDEF.CARD.EX_PARAM.TECHNIQUE, this.Technique }, 
                { CSDEF.CARD.EX_PARAM.PHYSICAL, this.Physical }, 
                { CSDEF.CARD.EX_PARAM.CONDITION_STABILITY, this.ConditionStability }, 
                { CSDEF.CARD.EX_PARAM.FIELD_OF_VIEW, this.FieldOfView }, 
                { CSDEF.CARD.EX_PARAM.INJURY_RESIST, this.InjuryResist }, 
            };

            _GetExParams = new ReadOnlyDictionary<CSDEF.CARD.EX_PARAM, uint>(dic);

            return _GetExParams;
        }
    }
}
