/*
 * Groups the four room results of Em mode: search, enter, room info and polling. Each child is
 * created when its property is first read, with this node as parent and the property name as key,
 * and cached in a private field.
 */
using System.Collections.Generic;
using Ws.WorkData.Result.Mode.Em.Room.EnterRoom;
using Ws.WorkData.Result.Mode.Em.Room.GetRoomInfo;
using Ws.WorkData.Result.Mode.Em.Room.Polling;
using Ws.WorkData.Result.Mode.Em.Room.SearchRooms;

namespace Ws.WorkData.Result.Mode.Em
{
	[System.Serializable]
	public sealed class RoomWork : WorkNode
	{
		private SearchRoomsWork _searchrooms;
		private EnterRoomWork _enterroom;
		private GetRoomInfoWork _getroominfo;
		/// <summary>
		/// PollingWork here resolves through the using directive to the Room.Polling type, not to
		/// the Em.Polling type that EmWork uses.
		/// </summary>
		private PollingWork _polling;


		//========================================================================
		public RoomWork() { }
		public RoomWork( Dictionary< string,System.Object> rootDic, string dicKey = null) : base( rootDic, dicKey) { }
		public RoomWork( WorkNode parent, string dicKey) : base( parent, dicKey ) { }


		public SearchRoomsWork SearchRooms	{ get { return _searchrooms	?? ( _searchrooms = new SearchRoomsWork( this, "SearchRooms" ) ); } }
		public EnterRoomWork EnterRoom		{ get { return _enterroom	?? ( _enterroom = new EnterRoomWork( this, "EnterRoom" ) ); } }
		public GetRoomInfoWork GetRoomInfo	{ get { return _getroominfo	?? ( _getroominfo = new GetRoomInfoWork( this, "GetRoomInfo" ) ); } }
		public PollingWork Polling			{ get { return _polling		?? ( _polling = new PollingWork( this, "Polling" ) ); } }
	}
}
