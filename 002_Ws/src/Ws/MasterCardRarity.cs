using UnityEngine;
using System;

namespace Ws
{
    [System.Serializable]
	public class MasterCardRarity : MasterBase
    {
        public MasterCardRarity()
        {
            MsName = "MasterCardRarity";
	    }

//wsファイルから作成
//master_card_rarity.ws始まり


        public uint MaxCardLevel
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"max_card_level",0);
            }
        }	
        public uint MaxCardEpLevel
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"max_card_ep_level",0);
            }
        }	
        public uint MaxKnackNum
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"max_knack_num",0);
            }
        }	
        public uint KiraParamUpRate
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"kira_param_up_rate",0);
            }
        }	
        public uint TrainerBaseExp
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"trainer_base_exp",0);
            }
        }	
        public uint BaseTrainingMoney
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"base_training_money",0);
            }
        }	
        public uint BaseSellMoney
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"base_sell_money",0);
            }
        }	
        public uint BallId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"ball_id",0);
            }
        }	
        public uint GloryCardBallId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"glory_card_ball_id",0);
            }
        }	

/// master_card_rarity.ws終わり

    }
}
