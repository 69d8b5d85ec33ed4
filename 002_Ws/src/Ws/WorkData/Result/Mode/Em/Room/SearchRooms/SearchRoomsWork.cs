/*
 * Wraps a room search result whose only content is the FollowerRooms collection of
 * FollowerRoomWork entries. The collection is created on first access with this node as parent and
 * the key FollowerRooms, then returned from the field on later reads.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Em.Room.SearchRooms
{
	[System.Serializable]
	public sealed class SearchRoomsWork : WorkNode
	{
		private WorkNodeDic< FollowerRoomWork> _followerrooms;


		//========================================================================
		public SearchRoomsWork() { }
		public SearchRoomsWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public SearchRoomsWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public WorkNodeDic< FollowerRoomWork> FollowerRooms
		{
			get { return _followerrooms ?? ( _followerrooms = new WorkNodeDic< FollowerRoomWork>( this, "FollowerRooms" ) ); }
		}
	}
}
