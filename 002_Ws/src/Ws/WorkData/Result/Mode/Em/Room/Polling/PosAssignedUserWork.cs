/*
 * Describes one user placed at a numbered position in a room, together with that user's team, card
 * and level data. Each value is read from this node's data by key whenever its property is read;
 * no field stores them.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Em.Room.Polling
{
	[System.Serializable]
	public sealed class PosAssignedUserWork : WorkNode
	{
		public PosAssignedUserWork() { }
		public PosAssignedUserWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public PosAssignedUserWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }

		public uint PosNum		 { get { return this.GetUint( "PosNum" ); } }
		/// <summary>
		/// UserId and CardId are read as uint here, while FollowerRoomWork reads the host user and
		/// card ids as ulong.
		/// </summary>
		public uint UserId		 { get { return this.GetUint( "UserId" ); } }
		public string TeamName   { get { return this.GetStr( "TeamName" ); } }
		public uint CardId		 { get { return this.GetUint( "CardId" ); } }
		public bool IsKira		 { get { return this.GetBool( "IsKira" ); } }
		public uint EpLevel		 { get { return this.GetUint( "EpLevel" ); } }
	}
}
