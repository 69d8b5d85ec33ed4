/*
 * Holds the room info result: a room-lost flag read by key and a collection of PosAssignedUserWork
 * entries created lazily with this node as parent. PosAssignedUserWork comes from the Room.Polling
 * namespace, so this result and the room polling result share one entry type.
 */
using System.Collections.Generic;
using Ws.WorkData.Result.Mode.Em.Room.Polling;

namespace Ws.WorkData.Result.Mode.Em.Room.GetRoomInfo
{
	[System.Serializable]
	public sealed class GetRoomInfoWork : WorkNode
	{
		private WorkNodeDic< PosAssignedUserWork> _posassignedusers;

		//========================================================================
		public GetRoomInfoWork() { }
		public GetRoomInfoWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public GetRoomInfoWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public bool IsRoomLost { get { return this.GetBool( "IsRoomLost" ); } }
		
		public WorkNodeDic< PosAssignedUserWork> PosAssignedUsers
		{
			get { return _posassignedusers ?? ( _posassignedusers = new WorkNodeDic< PosAssignedUserWork>( this, "PosAssignedUsers" ) ); }
		}
	}
}
