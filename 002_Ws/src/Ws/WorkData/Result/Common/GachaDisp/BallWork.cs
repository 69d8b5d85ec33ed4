/*
 * Reads one ball entry's BallId and Prob as unsigned integers, passing 0 as the default value each
 * time. Neither value is cached, so each read goes through GetUint again.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common.GachaDisp
{
	[Serializable]
	public sealed class BallWork : WorkNode
	{
		public BallWork () : base ()
		{
		}
		
		public BallWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public BallWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public uint BallId {
			get {
				return GetUint("BallId", 0);
			}
		}
		
		public uint Prob {
			get {
				return GetUint("Prob", 0);
			}
		}
	}
}
