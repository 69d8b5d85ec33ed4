using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Ws
{
    [System.Serializable]
	public class MasterCardLimitBreakCost : MasterBase
    {
        public MasterCardLimitBreakCost()
        {
            MsName = "MasterCardLimitBreakCost";
	    }

//wsファイルから作成
//master_card_limit_break_cost.ws始まり


        public uint BaseCardRarityId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"base_card_rarity_id",0);
            }
        }	
        public uint TrainerCardRarityId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"trainer_card_rarity_id",0);
            }
        }	
        public uint LimitBreakCost1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_1",0);
            }
        }	
        public uint LimitBreakCost2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_2",0);
            }
        }	
        public uint LimitBreakCost3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_3",0);
            }
        }	
        public uint LimitBreakCost4
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_4",0);
            }
        }	
        public uint LimitBreakCost5
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_5",0);
            }
        }	
        public uint LimitBreakCost6
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_6",0);
            }
        }	
        public uint LimitBreakCost7
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_7",0);
            }
        }	
        public uint LimitBreakCost8
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_8",0);
            }
        }	
        public uint LimitBreakCost9
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_9",0);
            }
        }	
        public uint LimitBreakCost10
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"limit_break_cost_10",0);
            }
        }	
        public uint KnackAddCost
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"knack_add_cost",0);
            }
        }	

            ReadOnlyCollection<uint> _GetLimitBreakCosts=null;
        public ReadOnlyCollection<uint> GetLimitBreakCosts()
        {
            if (_GetLimitBreakCosts != null) {return _GetLimitBreakCosts;}

            List<uint> list = new List<uint>() {
                LimitBreakCost1,
                LimitBreakCost2,
                LimitBreakCost3,
                LimitBreakCost4,
                LimitBreakCost5,
                LimitBreakCost6,
                LimitBreakCost7,
                LimitBreakCost8,
                LimitBreakCost9,
                LimitBreakCost10
            };

            _GetLimitBreakCosts = new ReadOnlyCollection<uint>(list);

            return _GetLimitBreakCosts;
        }



/// master_card_limit_break_cost.ws終わり

    }
}
