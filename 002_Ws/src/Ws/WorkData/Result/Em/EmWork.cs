/*
 * Groups the Em result payloads: the end-of-match, polling and entry-rate nodes. Each is created
 * on first access as a child of this node under its own key and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Em
{
	[Serializable]
	public sealed class EmWork : WorkNode
	{
		public EmWork () : base ()
		{
		}
		
		public EmWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public EmWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		Em.EndMatch.EndMatchWork _endmatch;
		/// <summary>
		/// The Em.EndMatch qualifier is needed because inside this class the simple name EndMatch
		/// would bind to this property rather than to the namespace.
		/// </summary>
		public Em.EndMatch.EndMatchWork EndMatch {
			get {
				if (_endmatch != null) {
					return _endmatch;
				}
				else {
					return _endmatch = new Em.EndMatch.EndMatchWork(this, "EndMatch");
				}
			}
		}

		Em.Polling.PollingWork _polling;
		public Em.Polling.PollingWork Polling {
			get {
				if (_polling != null) {
					return _polling;
				}
				else {
					return _polling = new Em.Polling.PollingWork(this, "Polling");
				}
			}
		}

		Em.GetEntryRates.GetEntryRatesWork _getentryrates;
		public Em.GetEntryRates.GetEntryRatesWork GetEntryRates {
			get {
				if (_getentryrates != null) {
					return _getentryrates;
				}
				else {
					return _getentryrates = new Em.GetEntryRates.GetEntryRatesWork(this, "GetEntryRates");
				}
			}
		}
	}
}
