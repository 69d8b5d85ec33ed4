using UnityEngine;
using System;

namespace Ws
{
    [System.Serializable]
	public class MasterCardFilter : MasterBase
    {
        public MasterCardFilter()
        {
            MsName = "MasterCardFilter";
	    }

//wsファイルから作成
//master_card_filter.ws始まり


        public uint CardFilterGroupId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_filter_group_id",0);
            }
        }	
        public uint CardRarityMin
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_rarity_min",0);
            }
        }	
        public uint CardRarityMax
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_rarity_max",0);
            }
        }	
        public uint CardGradeMin
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_grade_min",0);
            }
        }	
        public uint CardGradeMax
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_grade_max",0);
            }
        }	
        public uint AgeMin
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"age_min",0);
            }
        }	
        public uint AgeMax
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"age_max",0);
            }
        }	
        public uint CardSeriesId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_series_id",0);
            }
        }	
        public uint NationalityId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"nationality_id",0);
            }
        }	
        public uint CardSeasonId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_season_id",0);
            }
        }	
        public CSDEF.CARD.ROLE4 PosCatId
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.CARD.ROLE4>(MsName , idKey,"pos_cat_id");
            }
        }	
        public uint LeagueId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"league_id",0);
            }
        }	
        public uint ClubId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"club_id",0);
            }
        }	
        public CSDEF.CARD.TYPE CardType
        {
            get{
                return MasterData.Manager.Data.GetEnum<CSDEF.CARD.TYPE>(MsName , idKey,"card_type");
            }
        }	
        public uint CardGroupId
        {
            get{
                return MasterData.Manager.Data.GetUint(MsName , idKey,"card_group_id",0);
            }
        }	

/// master_card_filter.ws終わり

    }
}
