/*
 * Groups the card-mode results for training and limit break. Each child node is built on its first
 * access, with this node as parent and a key equal to the property name, then held in a private
 * field for reuse.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Card
{
	[System.Serializable]
	public sealed class CardWork : WorkNode
	{
		private DoTrainingWork _dotraining;
		private DoLimitBreakWork _dolimitbreak;
		

		//========================================================================
		public CardWork() { }
		public CardWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public CardWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public DoTrainingWork DoTraining	{ get { return _dotraining		?? ( _dotraining = new DoTrainingWork( this, "DoTraining" ) ); } }
		public DoLimitBreakWork DoLimitBreak { get { return _dolimitbreak	?? ( _dolimitbreak = new DoLimitBreakWork( this, "DoLimitBreak" ) ); } }
	}
}
