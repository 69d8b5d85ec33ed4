/*
 * Holds the match result, whose only child is the start-polling data. That child is created on the
 * first read of SyncMatchStartPolling, with this node as parent and the key SyncMatchStartPolling,
 * and is reused afterwards.
 */
using System.Collections.Generic;
using Ws.WorkData.Result.Match.SyncMatchStartPolling;

namespace Ws.WorkData.Result.Match
{
	[System.Serializable]
	public sealed class MatchWork : WorkNode
	{
		private SyncMatchStartPollingWork _syncmatchstartpolling;


		//========================================================================
		public MatchWork() { }
		public MatchWork(Dictionary<string, System.Object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
		public MatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }


		public SyncMatchStartPollingWork SyncMatchStartPolling
		{
			get { return _syncmatchstartpolling ?? (_syncmatchstartpolling = new SyncMatchStartPollingWork(this, "SyncMatchStartPolling")); }
		}
	}
}
