/*
 * Root of the Em mode results, linking five result nodes: end of match, polling, entry rates,
 * entry and room. Each is created the first time its property is read, parented to this node with
 * a key equal to the property name, and reused afterwards. A caller that reads only one branch
 * never builds the others.
 */
using System.Collections.Generic;
using Ws.WorkData.Result.Mode.Em.EndMatch;
using Ws.WorkData.Result.Mode.Em.Entry;
using Ws.WorkData.Result.Mode.Em.GetEntryRates;
using Ws.WorkData.Result.Mode.Em.Polling;

namespace Ws.WorkData.Result.Mode.Em
{
	[System.Serializable]
	public sealed class EmWork : WorkNode
	{
		/// <summary>
		/// EndMatchWork here is the Em-mode type imported from Ws.WorkData.Result.Mode.Em.EndMatch,
		/// not the match-level EndMatchWork in Ws.WorkData.Result.EndMatch.
		/// </summary>
		private EndMatchWork _endmatch;
		private PollingWork _polling;
		private GetEntryRatesWork _getentryrates;
		private EntryWork _entry;
		private RoomWork _room;


		//========================================================================
		public EmWork() { }
		public EmWork( Dictionary< string,System.Object> rootDic, string dicKey = null) : base( rootDic, dicKey) { }
		public EmWork( WorkNode parent, string dicKey) : base( parent, dicKey ) { }


		public EndMatchWork	EndMatch		{ get { return _endmatch		?? ( _endmatch = new EndMatchWork( this, "EndMatch" ) ); } }
		/// <summary>
		/// PollingWork resolves to the Em.Polling type through the using directive, not to the room
		/// polling type of the same name.
		/// </summary>
		public PollingWork Polling			{ get { return _polling			?? ( _polling = new PollingWork( this, "Polling" ) ); } }
		public GetEntryRatesWork GetEntryRates { get { return _getentryrates ?? ( _getentryrates = new GetEntryRatesWork( this, "GetEntryRates" ) ); } }
		public EntryWork Entry				{ get { return _entry			?? ( _entry = new EntryWork( this, "Entry" ) ); } }
		public RoomWork Room				{ get { return _room			?? ( _room = new RoomWork( this, "Room" ) ); } }
	}
}
