/*
 * Carries one value, the training result, which GetEnum converts to CSDEF.CARD.TRAINING_RESULT
 * from the TrainingResult entry each time the property is read.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Card
{
	[System.Serializable]
	public sealed class DoTrainingWork : WorkNode
	{
		public DoTrainingWork() { }
		public DoTrainingWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public DoTrainingWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public CSDEF.CARD.TRAINING_RESULT TrainingResult	{ get { return this.GetEnum< CSDEF.CARD.TRAINING_RESULT>( "TrainingResult" ); } }
	}
}
