/*
 * Holds the polling result of Em matchmaking. The current user count and a failure flag are read
 * by key on each access. The StartMatchWork child node is created once on first read and then
 * cached.
 */
using System.Collections.Generic;
using Ws.WorkData.Result.StartMatch;

namespace Ws.WorkData.Result.Mode.Em.Polling
{
	[System.Serializable]
	public sealed class PollingWork : WorkNode
	{
		private StartMatchWork _startmatchwork;


		//========================================================================
		public PollingWork() { }
		public PollingWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public PollingWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public uint CurrentUserNum				{ get { return this.GetUint( "CurrentUserNum" ); } }
		public bool IsMatchingFailed			{ get { return this.GetBool( "IsMatchingFailed" ); } }
		/// <summary>
		/// The property shares its name with its type, and its key is StartMatchWork rather than
		/// StartMatch.
		/// </summary>
		public StartMatchWork StartMatchWork	{ get { return _startmatchwork ?? ( _startmatchwork = new StartMatchWork( this, "StartMatchWork" ) ); } }
	}
}
