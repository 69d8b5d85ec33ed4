/*
 * Exposes four read-only values of the match-start polling result. Each property read calls the
 * typed getter again with its key rather than storing the value in a field.
 */
using System.Collections.Generic;

namespace Ws.WorkData.Result.Match.SyncMatchStartPolling
{
	[System.Serializable]
	public sealed class SyncMatchStartPollingWork : WorkNode
	{
		public SyncMatchStartPollingWork() { }
		public SyncMatchStartPollingWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public SyncMatchStartPollingWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public System.DateTime MatchStartDt	{ get { return this.GetDateTime( "MatchStartDt" ); } }
		/// <summary>
		/// Both second counts are read as uint, so neither can carry a negative number.
		/// </summary>
		public uint PollingIntervalSec		{ get { return this.GetUint( "PollingIntervalSec" ); } }
		public bool IsDelaying				{ get { return this.GetBool( "IsDelaying"	); } }
		public uint WaitingSec				{ get { return this.GetUint( "WaitingSec" ); } }
	}
}
