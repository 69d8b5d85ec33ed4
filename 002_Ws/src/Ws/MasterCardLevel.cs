using UnityEngine;
using System;

namespace Ws
{
    [System.Serializable]
	public class MasterCardLevel : MasterBase
    {
        public MasterCardLevel()
        {
            MsName = "MasterCardLevel";
	    }

//wsファイルから作成
//master_card_level.ws始まり


        public uint CardRarityId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_rarity_id",0);
            }
        }	
        public uint CardLevel
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_level",0);
            }
        }	
        public ulong ReqCardExp
        {
            get{
                return MasterData.Manager.Data.GetUlong(MsName , idKey,"req_card_exp",0);
            }
        }	
        public uint TrainerExpRate
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"trainer_exp_rate",0);
            }
        }	
        public uint SellMoneyRate
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sell_money_rate",0);
            }
        }	

/// master_card_level.ws終わり

    }
}
