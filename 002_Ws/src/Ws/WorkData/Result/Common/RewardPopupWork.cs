/*
 * Describes a reward popup. Its Id is read as a REWARDPOPUPID enum and its Index as an unsigned
 * integer. The title, message, button label and reward list are child nodes built on first access
 * and kept in private fields.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
{
	[Serializable]
	public sealed class RewardPopupWork : WorkNode
	{
		public RewardPopupWork () : base ()
		{
		}
		
		public RewardPopupWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public RewardPopupWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public CSDEF.RESULT_LOADER.REWARDPOPUPID Id {
			get {
				// This GetEnum call gets only the key and no explicit default value, unlike the
				// uint getters, which pass 0.
				return GetEnum<CSDEF.RESULT_LOADER.REWARDPOPUPID>("Id");
			}
		}

		public uint Index {
			get {
				return GetUint("Index", 0);
			}
		}

		global::Ws.WorkData.Common.DispStringWork _title;
		public global::Ws.WorkData.Common.DispStringWork Title {
			get {
				if (_title != null) {
					return _title;
				}
				else {
					return _title = new global::Ws.WorkData.Common.DispStringWork(this, "Title");
				}
			}
		}

		global::Ws.WorkData.Common.DispStringWork _message;
		public global::Ws.WorkData.Common.DispStringWork Message {
			get {
				if (_message != null) {
					return _message;
				}
				else {
					return _message = new global::Ws.WorkData.Common.DispStringWork(this, "Message");
				}
			}
		}
		
		WorkNodeDic<global::Ws.WorkData.Common.RewardWork> _rewards;
		public WorkNodeDic<global::Ws.WorkData.Common.RewardWork> Rewards {
			get {
				if (_rewards != null) {
					return _rewards;
				}
				else {
					// Holds the shared Ws.WorkData.Common.RewardWork entries found under the
					// "Rewards" key. Once created, this collection is reused for the lifetime of
					// this object.
					return _rewards = new WorkNodeDic<global::Ws.WorkData.Common.RewardWork>(this, "Rewards");
				}
			}
		}
		
		global::Ws.WorkData.Common.DispStringWork _btnlabel;
		public global::Ws.WorkData.Common.DispStringWork BtnLabel {
			get {
				if (_btnlabel != null) {
					return _btnlabel;
				}
				else {
					return _btnlabel = new global::Ws.WorkData.Common.DispStringWork(this, "BtnLabel");
				}
			}
		}
	}
}
