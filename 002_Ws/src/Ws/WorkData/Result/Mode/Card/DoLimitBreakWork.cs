/*
 * Describes a limit-break result: two scalar values read by key on each access, plus two
 * collections of knack ids, one for the base card and one for the trainer card. Each collection is
 * a WorkNodeDic of UintValueWork entries, created once and cached.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.Card
{
	[System.Serializable]
	public sealed class DoLimitBreakWork : WorkNode
	{
		private WorkNodeDic< UintValueWork> _basecardknackids;
		private WorkNodeDic< UintValueWork> _trainercardknackids;


		//========================================================================
		public DoLimitBreakWork() { }
		public DoLimitBreakWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public DoLimitBreakWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		/// <summary>
		/// The card id is read as a ulong while the knack id is a uint, so the two keys are fetched
		/// with different widths.
		/// </summary>
		public ulong BaseUserCardId	{ get { return this.GetUlong( "BaseUserCardId" ); } }
		public uint NewKnackId		{ get { return this.GetUint( "NewKnackId" ); } }
		
		/// <summary>
		/// Both knack collections use the same element type but different keys, so they read
		/// separate entries under this node.
		/// </summary>
		public WorkNodeDic< UintValueWork> BaseCardKnackIds	{ get { return _basecardknackids ?? ( _basecardknackids = new WorkNodeDic< UintValueWork>( this, "BaseCardKnackIds" ) ); } }
		public WorkNodeDic< UintValueWork> TrainerCardKnackIds { get { return _trainercardknackids ?? ( _trainercardknackids = new WorkNodeDic< UintValueWork>( this, "TrainerCardKnackIds" ) ); } }

	}
}
