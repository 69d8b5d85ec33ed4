using UnityEngine;
using System;

namespace Ws
{
    [System.Serializable]
	public class MasterCardGroup : MasterBase
    {
        public MasterCardGroup()
        {
            MsName = "MasterCardGroup";
	    }

//wsファイルから作成
//master_card_group.ws始まり


        public uint CardGroupId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_group_id",0);
            }
        }	
        public uint CardId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_id",0);
            }
        }	

/// master_card_group.ws終わり

    }
}
