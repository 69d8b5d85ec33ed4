/*
 * Holds the EPP gain result for one user card. The card id is read as a 64-bit value on each
 * access. Four lists (EP values, EPP values, campaigns and achieved mission ids) are collections
 * created on first access and then cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Em.EndMatch
{
	[Serializable]
	public sealed class EppGetWork : WorkNode
	{
		public EppGetWork () : base ()
		{
		}
		
		public EppGetWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public EppGetWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public ulong UserCardId {
			get {
				return GetUlong("UserCardId", 0);
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _eps;
		/// <summary>
		/// Eps and Epps both use StrKeyAndValueWork entries but different keys, "Eps" and "Epps".
		/// Swapping the key strings would quietly read the other list.
		/// </summary>
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> Eps {
			get {
				if (_eps != null) {
					return _eps;
				}
				else {
					return _eps = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "Eps");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _epps;
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> Epps {
			get {
				if (_epps != null) {
					return _epps;
				}
				else {
					return _epps = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "Epps");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> _campaigns;
		/// <summary>
		/// Each list has its own cache field, so reading Campaigns does not build Eps or Epps.
		/// </summary>
		public WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork> Campaigns {
			get {
				if (_campaigns != null) {
					return _campaigns;
				}
				else {
					return _campaigns = new WorkNodeDic<global::Ws.WorkData.Common.StrKeyAndValueWork>(this, "Campaigns");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.UintValueWork> _achievedmissionids;
		/// <summary>
		/// Mission ids are wrapped as UintValueWork entries, one per id, rather than as key/value
		/// pairs.
		/// </summary>
		public WorkNodeDic<global::Ws.WorkData.Common.UintValueWork> AchievedMissionIds {
			get {
				if (_achievedmissionids != null) {
					return _achievedmissionids;
				}
				else {
					return _achievedmissionids = new WorkNodeDic<global::Ws.WorkData.Common.UintValueWork>(this, "AchievedMissionIds");
				}
			}
		}
	}
}
