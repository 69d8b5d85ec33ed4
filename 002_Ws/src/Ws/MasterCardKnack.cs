using UnityEngine;
using System;

namespace Ws
{
    [System.Serializable]
	public class MasterCardKnack : MasterBase
    {
        public MasterCardKnack()
        {
            MsName = "MasterCardKnack";
	    }

//wsファイルから作成
//master_card_knack.ws始まり


        public uint CardKnackRank
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_knack_rank",0);
            }
        }	
        public string CardKnackName
        {
	        get{
                return MasterData.Manager.Data.GetStrByStringMaster(MsName , idKey,"card_knack_name",string.Empty);
            }
        }
        public uint OrderPriority
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"order_priority",0);
            }
        }	
        public CSDEF.SPSKILL.GROUP SpSkillGroup
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.SPSKILL.GROUP>(MsName , idKey,"sp_skill_group");
            }
        }	
        public CSDEF.SPSKILL.RANK SpSkillRank
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.SPSKILL.RANK>(MsName , idKey,"sp_skill_rank");
            }
        }	
        public uint OnMatchCondMatchTime
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"on_match_cond_match_time",0);
            }
        }	
        public uint OnMatchCondScoreDiff
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"on_match_cond_score_diff",0);
            }
        }	
        public uint OnMatchCondSub
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"on_match_cond_sub",0);
            }
        }	
        public CSDEF.KNACK.TOTAL_PARAM BeforeMatchCondTotalParam
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TOTAL_PARAM>(MsName , idKey,"before_match_cond_total_param");
            }
        }	
        public CSDEF.KNACK.SIDE BeforeMatchCondHomeAway
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.SIDE>(MsName , idKey,"before_match_cond_home_away");
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_CAT_1 TargetParam1Cat1
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_CAT_1>(MsName , idKey,"target_param_1_cat_1");
            }
        }	
        public uint TargetParam1Cat2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"target_param_1_cat_2",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_VALUE_CAT TargetParam1ValueCat
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_VALUE_CAT>(MsName , idKey,"target_param_1_value_cat");
            }
        }	
        public int TargetParam1Value
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"target_param_1_value",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_CAT_1 TargetParam2Cat1
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_CAT_1>(MsName , idKey,"target_param_2_cat_1");
            }
        }	
        public uint TargetParam2Cat2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"target_param_2_cat_2",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_VALUE_CAT TargetParam2ValueCat
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_VALUE_CAT>(MsName , idKey,"target_param_2_value_cat");
            }
        }	
        public int TargetParam2Value
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"target_param_2_value",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_CAT_1 TargetParam3Cat1
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_CAT_1>(MsName , idKey,"target_param_3_cat_1");
            }
        }	
        public uint TargetParam3Cat2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"target_param_3_cat_2",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_VALUE_CAT TargetParam3ValueCat
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_VALUE_CAT>(MsName , idKey,"target_param_3_value_cat");
            }
        }	
        public int TargetParam3Value
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"target_param_3_value",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_CAT_1 TargetParam4Cat1
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_CAT_1>(MsName , idKey,"target_param_4_cat_1");
            }
        }	
        public uint TargetParam4Cat2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"target_param_4_cat_2",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_VALUE_CAT TargetParam4ValueCat
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_VALUE_CAT>(MsName , idKey,"target_param_4_value_cat");
            }
        }	
        public int TargetParam4Value
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"target_param_4_value",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_CAT_1 TargetParam5Cat1
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_CAT_1>(MsName , idKey,"target_param_5_cat_1");
            }
        }	
        public uint TargetParam5Cat2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"target_param_5_cat_2",0);
            }
        }	
        public CSDEF.KNACK.TARGET_PARAM_VALUE_CAT TargetParam5ValueCat
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.KNACK.TARGET_PARAM_VALUE_CAT>(MsName , idKey,"target_param_5_value_cat");
            }
        }	
        public int TargetParam5Value
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"target_param_5_value",0);
            }
        }	
        public string Desc
        {
	        get{
                return MasterData.Manager.Data.GetStrByStringMaster(MsName , idKey,"desc",string.Empty);
            }
        }

/// master_card_knack.ws終わり

    }
}
