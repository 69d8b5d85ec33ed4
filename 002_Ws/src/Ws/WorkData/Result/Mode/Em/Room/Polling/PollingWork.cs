/*
 * Holds the polling result for a room. Two failure flags, one for the request and one for
 * matching, are read by key on each access. A collection of users assigned to positions is built
 * on first access and cached. Its entry type, PosAssignedUserWork, is declared in this same
 * namespace.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Em.Room.Polling
{
	[System.Serializable]
	public sealed class PollingWork : WorkNode
	{
		private WorkNodeDic< PosAssignedUserWork> _posassignedusers;

		//========================================================================
		public PollingWork() { }
		public PollingWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public PollingWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public bool IsRequestFailed {get { return this.GetBool( "IsRequestFailed" ); } }
		public bool IsMatchingFailed { get { return this.GetBool( "IsMatchingFailed" ); } }

		public WorkNodeDic< PosAssignedUserWork> PosAssignedUsers
		{
			get { return _posassignedusers ?? ( _posassignedusers = new WorkNodeDic< PosAssignedUserWork>( this, "PosAssignedUsers" ) ); }
		}
	}
}
