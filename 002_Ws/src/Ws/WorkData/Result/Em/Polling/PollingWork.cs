/*
 * Reports matchmaking poll state. The current user count and the failure flag are read on each
 * access. A start-match node is created under the "StartMatchWork" key on first access and then
 * cached.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Em.Polling
{
	[Serializable]
	public sealed class PollingWork : WorkNode
	{
		public PollingWork () : base ()
		{
		}
		
		public PollingWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public PollingWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		/// <summary>
		/// 現在マッチング人数
		/// </summary>
		public uint CurrentUserNum {
			get {
				return GetUint("CurrentUserNum", 0);
			}
		}

		StartMatch.StartMatchWork _startmatchwork;
		public StartMatch.StartMatchWork StartMatchWork {
			get {
				if (_startmatchwork != null) {
					return _startmatchwork;
				}
				else {
					return _startmatchwork = new StartMatch.StartMatchWork(this, "StartMatchWork");
				}
			}
		}
		
		/// <summary>
		/// 真の場合はマッチング失敗
		/// </summary>
		public bool IsMatchingFailed {
			get {
				// False is passed as the default value for the failure flag.
				return GetBool("IsMatchingFailed", false);
			}
		}
	}
}
