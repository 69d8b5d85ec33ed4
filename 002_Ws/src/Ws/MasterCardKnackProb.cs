using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Ws
{
    [System.Serializable]
	public class MasterCardKnackProb : MasterBase
    {
        public MasterCardKnackProb()
        {
            MsName = "MasterCardKnackProb";
	    }

//wsファイルから作成
//master_card_knack_prob.ws始まり


        public uint KnackProbGroupId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"knack_prob_group_id",0);
            }
        }	
        public uint KnackId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"knack_id",0);
            }
        }	
        public uint Rarity1Prob
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"rarity_1_prob",0);
            }
        }	
        public uint Rarity2Prob
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"rarity_2_prob",0);
            }
        }	
        public uint Rarity3Prob
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"rarity_3_prob",0);
            }
        }	
        public uint Rarity4Prob
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"rarity_4_prob",0);
            }
        }	
        public uint Rarity5Prob
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"rarity_5_prob",0);
            }
        }	

        ReadOnlyCollection<uint> _GetProbs = null;
        public ReadOnlyCollection<uint> GetProbs()
        {
            if (_GetProbs != null) { return _GetProbs; }

            List<uint> list = new List<uint>() {
                Rarity1Prob,
                Rarity2Prob,
                Rarity3Prob,
                Rarity4Prob,
                Rarity5Prob
	    };

            _GetProbs = new ReadOnlyCollection<uint>(list);

            return _GetProbs;
        }



/// master_card_knack_prob.ws終わり

    }
}
