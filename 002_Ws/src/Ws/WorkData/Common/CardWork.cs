/*
 * Typed read-only accessors over one user card record, each reading the WorkNode key of the same
 * name. The constructors bind it to a root dictionary or nest it under a parent node, as
 * OtherUserWork does for its main card. The two getters gather the numbered special-skill levels
 * and knack ids into three-element read-only lists.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class CardWork : WorkNode {
		//USERCARD.USERCARD_OID
		public ulong UserCardId{get{ return GetUlong("UserCardId", 0);}}
		//USERCARD.CARD_ID
		public uint CardId{get{ return GetUint("CardId", 0);}}
		//USERCARD.EXP
		public uint Exp{get{ return GetUint("Exp", 0);}}
		//USERCARD.LEVEL
		public uint Level{get{ return GetUint("Level", 0);}}
		//USERCARD.EPP
		public uint Epp{get{ return GetUint("Epp", 0);}}
		//USERCARD.EP_LEVEL
		public uint EpLevel{get{ return GetUint("EpLevel", 0);}}
		//USERCARD.LB_CNT
		public uint LbCnt{get{ return GetUint("LbCnt", 0);}}
		//USERCARD.KNACK_ADD_CNT
		public uint KnackAddCnt{get{ return GetUint("KnackAddCnt", 0);}}
		//USERCARD.SPSKILL1_LV
		public uint SpSkill1Lv{get{ return GetUint("SpSkill1Lv", 0);}}
		//USERCARD.SPSKILL2_LV
		public uint SpSkill2Lv{get{ return GetUint("SpSkill2Lv", 0);}}
		//USERCARD.SPSKILL3_LV
		public uint SpSkill3Lv{get{ return GetUint("SpSkill3Lv", 0);}}
		//USERCARD.KNACK1_ID
		public uint Knack1Id{get{ return GetUint("Knack1Id", 0);}}
		//USERCARD.KNACK2_ID
		public uint Knack2Id{get{ return GetUint("Knack2Id", 0);}}
		//USERCARD.KNACK3_ID
		public uint Knack3Id{get{ return GetUint("Knack3Id", 0);}}
		//USERCARD.LOCKED
		public bool Locked{get{ return GetBool("Locked", false);}}
		//USERCARD.BIRTH_DT
		public System.DateTime BirthDt{get{ return GetDateTime("BirthDt");}}
		//USERCARD.IS_KIRA
		public bool IsKira{get{ return GetBool("IsKira", false);}}
	
		public CardWork(){}
        public CardWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public CardWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
	
		/// <summary>
		/// Element 0 is slot 1. Each call builds a new list from the current property values, so a
		/// list already returned does not change later.
		/// </summary>
		public ExtReadOnlyCollection<uint> GetSpSkillLvs(){
			var list = new List<uint>{
				this.SpSkill1Lv,
				this.SpSkill2Lv,
				this.SpSkill3Lv,
			};
			return new ExtReadOnlyCollection<uint>( list );
		}
		
		/// <summary>
		/// Uses the same ordering as GetSpSkillLvs, with Knack1Id at index 0.
		/// </summary>
		public ExtReadOnlyCollection<uint> GetKnackIds(){
			var list = new List<uint>{
				this.Knack1Id,
				this.Knack2Id,
				this.Knack3Id,
			};
			return new ExtReadOnlyCollection<uint>( list );
		}
	}
}
