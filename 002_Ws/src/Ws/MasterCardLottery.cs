using UnityEngine;
using System;

namespace Ws
{
    [System.Serializable]
	public class MasterCardLottery : MasterBase
    {
        public MasterCardLottery()
        {
            MsName = "MasterCardLottery";
	    }

//wsファイルから作成
//master_card_lottery.ws始まり


        public string CardLotteryName
        {
	        get{
                return MasterData.Manager.Data.GetStrByStringMaster(MsName , idKey,"card_lottery_name",string.Empty);
            }
        }
        public uint OrderPriority
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"order_priority",0);
            }
        }	

/// master_card_lottery.ws終わり

    }
}
