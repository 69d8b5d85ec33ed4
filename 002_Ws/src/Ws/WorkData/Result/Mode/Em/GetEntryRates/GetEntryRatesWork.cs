/*
 * Returns the Em mode entry rate data as two lazily built collections: thresholds held as
 * UintValueWork entries and per-role rates held as RoleEntryRatesWork entries. Each collection is
 * created on first access with this node as parent, then cached in its field.
 */
using System.Collections.Generic;
using Ws.WorkData.Common;


namespace Ws.WorkData.Result.Mode.Em.GetEntryRates
{
	[System.Serializable]
	public sealed class GetEntryRatesWork : WorkNode
	{
		private WorkNodeDic< UintValueWork> _ratethreshold;
		private WorkNodeDic< RoleEntryRatesWork> _roleentryrates;


		//========================================================================
		public GetEntryRatesWork() { }
		public GetEntryRatesWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public GetEntryRatesWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }


		public WorkNodeDic< UintValueWork> RateThreshold
		{
			get { return _ratethreshold ?? ( _ratethreshold = new WorkNodeDic< UintValueWork>( this, "RateThreshold" ) ); }
		}

		public WorkNodeDic< RoleEntryRatesWork> RoleEntryRates
		{
			get { return _roleentryrates ?? ( _roleentryrates = new WorkNodeDic< RoleEntryRatesWork>( this, "RoleEntryRates" ) ); }
		}
	}
}
