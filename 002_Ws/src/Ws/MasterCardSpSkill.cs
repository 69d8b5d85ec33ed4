using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Ws
{
    [System.Serializable]
	public class MasterCardSpSkill : MasterBase
    {
        public MasterCardSpSkill()
        {
            MsName = "MasterCardSpSkill";
	    }

//wsファイルから作成
//master_card_sp_skill.ws始まり


        public uint OriginalId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"original_id",0);
            }
        }	
        public CSDEF.SPSKILL.GROUP SpSkillGroup
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.SPSKILL.GROUP>(MsName , idKey,"sp_skill_group");
            }
        }	
        public uint SpSkillCat
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_cat",0);
            }
        }	
        public string SpSkillName
        {
	        get{
                return MasterData.Manager.Data.GetStrByStringMaster(MsName , idKey,"sp_skill_name",string.Empty);
            }
        }
        public string SpSkillDesc
        {
	        get{
                return MasterData.Manager.Data.GetStrByStringMaster(MsName , idKey,"sp_skill_desc",string.Empty);
            }
        }
        public CSDEF.SPSKILL.RANK SpSkillRank
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.SPSKILL.RANK>(MsName , idKey,"sp_skill_rank");
            }
        }	
        public uint SpSkillEffectivenessOffense
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_effectiveness_offense",0);
            }
        }	
        public uint SpSkillEffectivenessTechnique
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_effectiveness_technique",0);
            }
        }	
        public uint SpSkillEffectivenessDefense
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_effectiveness_defense",0);
            }
        }	
        public uint SpSkillEffectivenessPower
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_effectiveness_power",0);
            }
        }	
        public uint SpSkillEffectivenessSpeed
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_effectiveness_speed",0);
            }
        }	
        public uint SpSkillCoolTimeBase
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_cool_time_base",0);
            }
        }	
        public uint SpSkillEpBase
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_ep_base",0);
            }
        }	
        public uint SpSkillActivateRateBase
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"sp_skill_activate_rate_base",0);
            }
        }	
        public int SpSkillEffectivenessAdd
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_effectiveness_add",0);
            }
        }	
        public int SpSkillCoolTimeBaseAdd
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_cool_time_base_add",0);
            }
        }	
        public int SpSkillEpBaseAdd
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_ep_base_add",0);
            }
        }	
        public int SpSkillActivateRateBaseAdd
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_activate_rate_base_add",0);
            }
        }	
        public int SpSkillEffectivenessAdd2
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_effectiveness_add_2",0);
            }
        }	
        public int SpSkillCoolTimeBaseAdd2
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_cool_time_base_add_2",0);
            }
        }	
        public int SpSkillEpBaseAdd2
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_ep_base_add_2",0);
            }
        }	
        public int SpSkillActivateRateBaseAdd2
        {
            get{
                return (int)MasterData.Manager.Data.GetInt(MsName , idKey,"sp_skill_activate_rate_base_add_2",0);
            }
        }	
        public uint UnlockSpSkillMaterialId1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_material_id_1",0);
            }
        }	
        public uint UnlockSpSkillMaterialNum1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_material_num_1",0);
            }
        }	
        public uint UnlockSpSkillMaterialId2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_material_id_2",0);
            }
        }	
        public uint UnlockSpSkillMaterialNum2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_material_num_2",0);
            }
        }	
        public uint UnlockSpSkillMaterialId3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_material_id_3",0);
            }
        }	
        public uint UnlockSpSkillMaterialNum3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_material_num_3",0);
            }
        }	
        public uint UnlockSpSkillMoney
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"unlock_sp_skill_money",0);
            }
        }	
        public uint LvUpSpSkillMaterialId1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_material_id_1",0);
            }
        }	
        public uint LvUpSpSkillMaterialNum1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_material_num_1",0);
            }
        }	
        public uint LvUpSpSkillMaterialId2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_material_id_2",0);
            }
        }	
        public uint LvUpSpSkillMaterialNum2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_material_num_2",0);
            }
        }	
        public uint LvUpSpSkillMaterialId3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_material_id_3",0);
            }
        }	
        public uint LvUpSpSkillMaterialNum3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_material_num_3",0);
            }
        }	
        public uint LvUpSpSkillMoney
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_sp_skill_money",0);
            }
        }	
        public uint LvUp2SpSkillMaterialId1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_material_id_1",0);
            }
        }	
        public uint LvUp2SpSkillMaterialNum1
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_material_num_1",0);
            }
        }	
        public uint LvUp2SpSkillMaterialId2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_material_id_2",0);
            }
        }	
        public uint LvUp2SpSkillMaterialNum2
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_material_num_2",0);
            }
        }	
        public uint LvUp2SpSkillMaterialId3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_material_id_3",0);
            }
        }	
        public uint LvUp2SpSkillMaterialNum3
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_material_num_3",0);
            }
        }	
        public uint LvUp2SpSkillMoney
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"lv_up_2_sp_skill_money",0);
            }
        }	


        ReadOnlyCollection<uint> _GetUnlockSpSkillMaterialIds=null;
        public ReadOnlyCollection<uint> GetUnlockSpSkillMaterialIds()
        {
            if (_GetUnlockSpSkillMaterialIds != null) { return _GetUnlockSpSkillMaterialIds; }

            List<uint> list = new List<uint>(){
                UnlockSpSkillMaterialId1,
                UnlockSpSkillMaterialId2,
                UnlockSpSkillMaterialId3
	    };

            _GetUnlockSpSkillMaterialIds = new ReadOnlyCollection<uint>(list);

            return _GetUnlockSpSkillMaterialIds;
        }


        ReadOnlyCollection<uint> _GetUnlockSpSkillMaterialNums=null;
        public ReadOnlyCollection<uint> GetUnlockSpSkillMaterialNums()
        {
            if (_GetUnlockSpSkillMaterialNums != null) { return _GetUnlockSpSkillMaterialNums; }

            List<uint> list = new List<uint>(){
                UnlockSpSkillMaterialNum1,
                UnlockSpSkillMaterialNum2,
                UnlockSpSkillMaterialNum3
            };

            _GetUnlockSpSkillMaterialNums = new ReadOnlyCollection<uint>(list);

            return _GetUnlockSpSkillMaterialNums;
        }


        ReadOnlyCollection<uint> _GetLvUpSpSkillMaterialIds=null;
        public ReadOnlyCollection<uint> GetLvUpSpSkillMaterialIds()
        {
            if (_GetLvUpSpSkillMaterialIds != null) { return _GetLvUpSpSkillMaterialIds; }

            List<uint> list = new List<uint>(){
                LvUpSpSkillMaterialId1,
                LvUpSpSkillMaterialId2,
                LvUpSpSkillMaterialId3
	    };
            _GetLvUpSpSkillMaterialIds = new ReadOnlyCollection<uint>(list);

            return _GetLvUpSpSkillMaterialIds;
        }


        ReadOnlyCollection<uint> _GetLvUpSpSkillMaterialNums=null;
        public ReadOnlyCollection<uint> GetLvUpSpSkillMaterialNums()
        {
            if (_GetLvUpSpSkillMaterialNums != null) { return _GetLvUpSpSkillMaterialNums; }

            List<uint> list = new List<uint>(){
                LvUpSpSkillMaterialNum1,
                LvUpSpSkillMaterialNum2,
                LvUpSpSkillMaterialNum3
            };

            _GetLvUpSpSkillMaterialNums = new ReadOnlyCollection<uint>(list);

            return _GetLvUpSpSkillMaterialNums;
        }


        ReadOnlyCollection<uint> _GetLvUp2SpSkillMaterialIds=null;
        public ReadOnlyCollection<uint> GetLvUp2SpSkillMaterialIds()
        {
            if (_GetLvUp2SpSkillMaterialIds != null) { return _GetLvUp2SpSkillMaterialIds; }

            List<uint> list = new List<uint>(){
                LvUp2SpSkillMaterialId1,
                LvUp2SpSkillMaterialId2,
                LvUp2SpSkillMaterialId3
	    };

            _GetLvUp2SpSkillMaterialIds = new ReadOnlyCollection<uint>(list);

            return _GetLvUp2SpSkillMaterialIds;
        }


        ReadOnlyCollection<uint> _GetLvUp2SpSkillMaterialNums=null;
        public ReadOnlyCollection<uint> GetLvUp2SpSkillMaterialNums()
        {
            if (_GetLvUp2SpSkillMaterialNums != null) { return _GetLvUp2SpSkillMaterialNums; }

            List<uint> list = new List<uint>(){
                LvUp2SpSkillMaterialNum1,
                LvUp2SpSkillMaterialNum2,
                LvUp2SpSkillMaterialNum3
	    };

            _GetLvUp2SpSkillMaterialNums = new ReadOnlyCollection<uint>(list);

            return _GetLvUp2SpSkillMaterialNums;
        }


/// master_card_sp_skill.ws終わり

    }
}
