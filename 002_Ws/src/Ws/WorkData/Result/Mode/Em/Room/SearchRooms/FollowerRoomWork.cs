/*
 * Describes one room found by a room search: the host's identity, team, card, emblem and country,
 * the room code, its difficulty and how many users are assigned. Every value is fetched by key on
 * each property read. The difficulty is converted through GetEnum to CSDEF.EM.DIFFICULTY.
 */
using System.Collections.Generic;


namespace Ws.WorkData.Result.Mode.Em.Room.SearchRooms
{
	[System.Serializable]
	public sealed class FollowerRoomWork : WorkNode
	{
		public FollowerRoomWork() { }
		public FollowerRoomWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public FollowerRoomWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public ulong HostUserId					{ get { return this.GetUlong( "HostUserId" ); } }
		public string RoomCode					{ get { return this.GetStr( "RoomCode" ); } }
		public string HostTeamName				{ get { return this.GetStr( "HostTeamName" ); } }
		public ulong HostCardId					{ get { return this.GetUlong( "HostCardId" ); } }
		public bool IsHostCardKira				{ get { return this.GetBool( "IsHostCardKira" ); } }
		public uint HostEmblemId				{ get { return this.GetUint( "HostEmblemId" ); } }
		public uint HostCountryId				{ get { return this.GetUint( "HostCountryId" ); } }
		public CSDEF.EM.DIFFICULTY Difficulty	{ get { return this.GetEnum< CSDEF.EM.DIFFICULTY>( "Difficulty" ); } }
		public uint AssignedUserNum				{ get { return this.GetUint( "AssignedUserNum" ); } }
	}
}
