/*
 * Carries the result of entering a room: a single IsFound flag, read by key from this node's data
 * each time the property is accessed.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Em.Room.EnterRoom
{
	[System.Serializable]
	public sealed class EnterRoomWork : WorkNode
	{
		public EnterRoomWork() { }
		public EnterRoomWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public EnterRoomWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public bool IsFound { get { return this.GetBool( "IsFound" ); } }
	}
}
