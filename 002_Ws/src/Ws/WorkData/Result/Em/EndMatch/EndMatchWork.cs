/*
 * Collects the data shown after a match ends: EP, experience, EPP reward and EPP gain data, store
 * coin rewards and a list of suggested support users. Every member is a child node or collection
 * created with this node as parent under its own key. It is then cached in a private field, so
 * repeat reads return the same object.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Em.EndMatch
{
	/// <summary>
	/// ゲーム終了演出用パック
	/// </summary>
	[Serializable]
	public sealed class EndMatchWork : WorkNode
	{
		public EndMatchWork () : base ()
		{
		}
		
		public EndMatchWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public EndMatchWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		Result.Common.EpRewardWork _epreward;
		/// <summary>
		/// The Result.Common qualifier selects the reward types from that namespace. EppRewardWork
		/// and EppGetWork below are unqualified and bind to this EndMatch namespace.
		/// </summary>
		public Result.Common.EpRewardWork EpReward {
			get {
				if (_epreward != null) {
					return _epreward;
				}
				else {
					return _epreward = new Result.Common.EpRewardWork(this, "EpReward");
				}
			}
		}

		Result.Common.ExpRewardWork _expreward;
		public Result.Common.ExpRewardWork ExpReward {
			get {
				if (_expreward != null) {
					return _expreward;
				}
				else {
					return _expreward = new Result.Common.ExpRewardWork(this, "ExpReward");
				}
			}
		}
		
		EppRewardWork _eppreward;
		public EppRewardWork EppReward {
			get {
				if (_eppreward != null) {
					return _eppreward;
				}
				else {
					return _eppreward = new EppRewardWork(this, "EppReward");
				}
			}
		}
		
		EppGetWork _eppget;
		public EppGetWork EppGet {
			get {
				if (_eppget != null) {
					return _eppget;
				}
				else {
					return _eppget = new EppGetWork(this, "EppGet");
				}
			}
		}

		Result.Common.StoreCoinRewardWork _storecoinreward;
		public Result.Common.StoreCoinRewardWork StoreCoinReward {
			get {
				if (_storecoinreward != null) {
					return _storecoinreward;
				}
				else {
					return _storecoinreward = new Result.Common.StoreCoinRewardWork(this, "StoreCoinReward");
				}
			}
		}

		WorkNodeDic<global::Ws.WorkData.Common.OtherUserWork> _supportsuggests;
		/// <summary>
		/// The entries use the shared OtherUserWork type and are read from the "SupportSuggests"
		/// list key.
		/// </summary>
		public WorkNodeDic<global::Ws.WorkData.Common.OtherUserWork> SupportSuggests {
			get {
				if (_supportsuggests != null) {
					return _supportsuggests;
				}
				else {
					return _supportsuggests = new WorkNodeDic<global::Ws.WorkData.Common.OtherUserWork>(this, "SupportSuggests");
				}
			}
		}
	}
}
