/*
 * Holds one entry result: the time at which the next entry becomes possible, read as a DateTime
 * from the key NextEntryAvailableDt each time the property is read.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Em.Entry
{
	[System.Serializable]
	public sealed class EntryWork : WorkNode
	{
		public EntryWork() { }
		public EntryWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public EntryWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public System.DateTime	NextEntryAvailableDt	{ get { return this.GetDateTime( "NextEntryAvailableDt" ); } }
	}
}
