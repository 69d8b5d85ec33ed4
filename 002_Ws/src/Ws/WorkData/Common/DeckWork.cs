/*
 * Read-only view of one deck record: id, category, name, formation, plans, the user card id in
 * each of 18 positions, and the position indexes of the captain and set-piece takers. All are read
 * from same-named keys through WorkNode. GetPosUserCardIds gathers the 18 position properties into
 * one ordered list, so callers can loop over positions instead of naming each property.
 */
using System;
using System.Collections.Generic;
using Ws;
namespace Ws.WorkData.Common{
	[Serializable()]
	public sealed class DeckWork : WorkNode {
		//データベースキー
		public uint DeckId{get{ return GetUint("DeckId", 0);}}
		//列挙型：デッキカテゴリ（1:チーム,2:アシスト1,3:アシスト2,4:特訓,5:バトル,6:アグレッシブ）
		public CSDEF.DECK.CAT DeckCat{get{ return GetEnum<CSDEF.DECK.CAT>("DeckCat", CSDEF.DECK.CAT.NONE);}}
		//デッキ名
		public string DeckName{get{ return GetStr("DeckName", null);}}
		//フォーメーションのインデックス
		public uint FormationId{get{ return GetUint("FormationId", 0);}}
		//チーム作戦番号blow
		public uint ChPlanBtl{get{ return GetUint("ChPlanBtl", 0);}}
		//チーム作戦番号アグレ
		public uint ChPlanAgg{get{ return GetUint("ChPlanAgg", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos1UserCardId{get{ return GetUlong("Pos1UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos2UserCardId{get{ return GetUlong("Pos2UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos3UserCardId{get{ return GetUlong("Pos3UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos4UserCardId{get{ return GetUlong("Pos4UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos5UserCardId{get{ return GetUlong("Pos5UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos6UserCardId{get{ return GetUlong("Pos6UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos7UserCardId{get{ return GetUlong("Pos7UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos8UserCardId{get{ return GetUlong("Pos8UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos9UserCardId{get{ return GetUlong("Pos9UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos10UserCardId{get{ return GetUlong("Pos10UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos11UserCardId{get{ return GetUlong("Pos11UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos12UserCardId{get{ return GetUlong("Pos12UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos13UserCardId{get{ return GetUlong("Pos13UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos14UserCardId{get{ return GetUlong("Pos14UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos15UserCardId{get{ return GetUlong("Pos15UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos16UserCardId{get{ return GetUlong("Pos16UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos17UserCardId{get{ return GetUlong("Pos17UserCardId", 0);}}
		//「JSON](CS：ユーザーデータ一覧)参照
		public ulong Pos18UserCardId{get{ return GetUlong("Pos18UserCardId", 0);}}
		//キャプテンのポジションインデックス
		public uint CpPosIndex{get{ return GetUint("CpPosIndex", 0);}}
		//FreeKickのポジションインデックス
		public uint FkPosIndex{get{ return GetUint("FkPosIndex", 0);}}
		//CornerKickのポジションインデックス
		public uint CkPosIndex{get{ return GetUint("CkPosIndex", 0);}}
		//PenaltyKickのポジションインデックス
		public uint PkPosIndex{get{ return GetUint("PkPosIndex", 0);}}
	
		/// <summary>
		/// The dictionary and parent-node constructors pass their arguments straight to WorkNode,
		/// which decides where this deck's data is read from.
		/// </summary>
		public DeckWork(){}
        public DeckWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey){}
		public DeckWork(WorkNode parent, string dicKey) : base(parent, dicKey){}
	
		/// <summary>
		/// Element 0 is Pos1UserCardId and element 17 is Pos18UserCardId, so a list index is one
		/// less than the position number in the property name. The ids are copied in at call time,
		/// so a list already returned does not reflect later changes to the underlying data.
		/// </summary>
		public ExtReadOnlyCollection<ulong> GetPosUserCardIds(){
			var list = new List<ulong>{
				this.Pos1UserCardId,
				this.Pos2UserCardId,
				this.Pos3UserCardId,
				this.Pos4UserCardId,
				this.Pos5UserCardId,
				this.Pos6UserCardId,
				this.Pos7UserCardId,
				this.Pos8UserCardId,
				this.Pos9UserCardId,
				this.Pos10UserCardId,
				this.Pos11UserCardId,
				this.Pos12UserCardId,
				this.Pos13UserCardId,
				this.Pos14UserCardId,
				this.Pos15UserCardId,
				this.Pos16UserCardId,
				this.Pos17UserCardId,
				this.Pos18UserCardId,
			};
			// Wrapping keeps callers from changing the list and allows lookup by uint index.
			return new ExtReadOnlyCollection<ulong>( list );
		}
	}
}
