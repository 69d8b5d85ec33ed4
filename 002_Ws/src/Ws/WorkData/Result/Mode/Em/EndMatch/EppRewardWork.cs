/*
 * Reports how EPP was awarded for one user card after an Em match. Four criteria (goal difference,
 * average rarity, member count and total card level) each pair a CSDEF.EM.EPP_CALC_GRADE grade
 * with a numeric value, followed by a total grade and a total value. All of these are read by key
 * on every access. The Epps and Campaigns collections hold StrKeyAndValueWork entries and, like
 * other child nodes, are built once and cached.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.Em.EndMatch
{
	[System.Serializable]
	public sealed class EppRewardWork : WorkNode
	{
		private WorkNodeDic< StrKeyAndValueWork> _epps;
		private WorkNodeDic< StrKeyAndValueWork> _campaigns;

		//========================================================================
		public EppRewardWork() { }
		public EppRewardWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public EppRewardWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		/// <summary>
		/// UserCardId is read as a ulong, wider than the uint used by most values below.
		/// </summary>
		public ulong UserCardId								{ get { return this.GetUlong( "UserCardId" ); } }
		public CSDEF.EM.EPP_CALC_GRADE EppCalcGradeGoalDiff	{ get { return this.GetEnum< CSDEF.EM.EPP_CALC_GRADE>( "EppCalcGradeGoalDiff" ); } }
		/// <summary>
		/// EppValueGoalDiff is the only criterion value read with GetInt; the others use GetUint,
		/// so it alone can carry a negative number.
		/// </summary>
		public int EppValueGoalDiff							{ get { return this.GetInt( "EppValueGoalDiff" ); } }
		public CSDEF.EM.EPP_CALC_GRADE EppCalcGradeAvgRarity { get { return this.GetEnum< CSDEF.EM.EPP_CALC_GRADE>( "EppCalcGradeAvgRarity" ); } }
		public uint EppValueAvgRarity						{ get { return this.GetUint( "EppValueAvgRarity" ); } }
		public CSDEF.EM.EPP_CALC_GRADE EppCalcGradeMemberNum	{ get { return this.GetEnum< CSDEF.EM.EPP_CALC_GRADE>( "EppCalcGradeMemberNum" ); } }
		public uint EppValueMemberNum						{ get { return this.GetUint( "EppValueMemberNum" ); } }
		public CSDEF.EM.EPP_CALC_GRADE EppCalcGradeTotalCardLv { get { return this.GetEnum< CSDEF.EM.EPP_CALC_GRADE>( "EppCalcGradeTotalCardLv" ); } }
		public uint EppValueTotalCardLv						{ get { return this.GetUint( "EppValueTotalCardLv" ); } }
		public CSDEF.EM.EPP_CALC_GRADE EppTotalCalcGrade		{ get { return this.GetEnum< CSDEF.EM.EPP_CALC_GRADE>( "EppTotalCalcGrade" ); } }
		public uint EppTotalGetValue						{ get { return this.GetUint( "EppTotalGetValue" ); } }

		/// <summary>
		/// Both collections have the same element type but read from the separate keys Epps and
		/// Campaigns.
		/// </summary>
		public WorkNodeDic< StrKeyAndValueWork> Epps		{ get { return _epps		?? ( _epps		 = new WorkNodeDic< StrKeyAndValueWork>( this, "Epps" ) ); } }
		public WorkNodeDic< StrKeyAndValueWork> Campaigns	{ get { return _campaigns	?? ( _campaigns  = new WorkNodeDic< StrKeyAndValueWork>( this, "Campaigns" ) ); } }
	}
}
