using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Ws
{
    [System.Serializable]
	public class MasterCardKnackRank : MasterBase
    {
        public MasterCardKnackRank()
        {
            MsName = "MasterCardKnackRank";
	    }

//wsファイルから作成
//master_card_knack_rank.ws始まり


        public uint LightSProb
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"light_s_prob",0);
            }
        }	
        public uint LightMProb
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"light_m_prob",0);
            }
        }	
        public uint LightLProb
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"light_l_prob",0);
            }
        }	
        public uint ChanceProb
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"chance_prob",0);
            }
        }	

        ReadOnlyCollection<uint> _GetLightProbs = null;
        public ReadOnlyCollection<uint> GetLightProbs()
        {
            if (_GetLightProbs != null) { return _GetLightProbs; }

            List<uint> list = new List<uint>() {
                LightSProb,
                LightMProb,
                LightLProb
	    };

            _GetLightProbs = new ReadOnlyCollection<uint>(list);

            return _GetLightProbs;
        }



/// master_card_knack_rank.ws終わり

    }
}
