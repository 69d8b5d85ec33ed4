using System;
#if ENABLE_MONO
#endif
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace Ws {
    /// <summary>
    /// マスタ管理クラス
    /// </summary>
    [System.Serializable]
    public class MasterCardEpLevel : MasterBase {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterCardEpLevel()
        {
            MsName = "MasterCardEpLevel";
        }

        #region プロパティ
        
        /// <summary>
        /// EPレベル
        /// </summary>
		public uint CardEpLevel{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "card_ep_level", 0);}}
 
        /// <summary>
        /// 必要Total経験値
        /// </summary>
		public ulong ReqCardEpp{ get{ return MasterData.Manager.Data.GetUlong(MsName, idKey, "req_card_epp", 0L);}}
 
        /// <summary>
        /// EPボーナス倍率
        /// </summary>
		public uint EpBonusRate{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "ep_bonus_rate", 0);}}
        #endregion

    }
}
