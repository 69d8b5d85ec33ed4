/*
 * Describes one entry in RoleEntryRates: a role that GetEnum reads as CSDEF.CARD.ROLE and an
 * unsigned rate, both fetched by key on each access.
 */
using System.Collections.Generic;


namespace Ws.WorkData.Result.Mode.Em.GetEntryRates
{
	[System.Serializable]
	public sealed class RoleEntryRatesWork : WorkNode
	{
		public RoleEntryRatesWork(){}
		public RoleEntryRatesWork( Dictionary< string,System.Object> rootDic, string dicKey = null ) : base( rootDic, dicKey ) { }
		public RoleEntryRatesWork( WorkNode parent, string dicKey ) : base( parent, dicKey ) { }
		

		public CSDEF.CARD.ROLE Role	{ get { return this.GetEnum< CSDEF.CARD.ROLE>( "Role" ); } }
		public uint Rate			{ get { return this.GetUint( "Rate" ); } }
	}
}
