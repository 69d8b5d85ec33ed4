/*
 * Data passed between the simulator views. ServerInfo holds three lists indexed by match:
 * simulator init data with the user's side, the server's end result, and the IDs used to fetch it.
 * ClientInfo holds one locally simulated result. SharedParam bundles these with the selected match
 * index and counts as valid once any server result exists.
 */
namespace match_simulator
{
	using UnityEngine;
	using Ws.Net;

	public class MatchSimulatorDefine
	{
		public static int SERVER_DATA_MAX = 5;
	}

	/// <summary>
	/// 試合設定情報
	/// </summary>
	public class MatchSettingInfo
	{
		public MatchSettingInfo()
        {

        }

		public MatchSettingInfo( int userId, int matchSettingId, int logId )
		{
			UserId = userId;
			MatchSettingId = matchSettingId;
			LogId = logId;
		}

		public int UserId{ get; private set; } = 0;
		public int MatchSettingId{ get; private set; } = 0;
		public int LogId{ get; private set; } = 0;
		
		/// <summary>
		/// Equality compares the three IDs by value.
		/// </summary>
		public static bool operator ==( MatchSettingInfo lhs, MatchSettingInfo rhs )
		{
			return lhs.Equals( rhs );
		}

		public static bool operator !=( MatchSettingInfo lhs, MatchSettingInfo rhs )
		{
			return ! lhs.Equals( rhs );
		}

		public override bool Equals(object obj)
		{
			if ( obj == null ) return false;

			if ( this.GetType() != obj.GetType() ) return false;

			var other = ( MatchSettingInfo ) obj;

			if ( UserId != other.UserId ) return false;
			if ( MatchSettingId != other.MatchSettingId ) return false;
			if ( LogId != other.LogId ) return false;
			
			return true;
		}

		public override int GetHashCode()
		{
			// The hash is the sum of the IDs, so equal settings hash alike. Different settings can
			// also collide: (1, 2, 3) and (3, 2, 1) both give 6.
			return UserId + MatchSettingId + LogId;
		}
	}

	public class ServerInfo
	{
		public class InitData
		{
			public S2MatchInterface.s2mInitData init = default(S2MatchInterface.s2mInitData);
			public bool isUserHome = false;
		}

		public System.Collections.Generic.List<InitData>			inits		= new System.Collections.Generic.List<InitData>();
		public System.Collections.Generic.List<Ws.Net.Match.EndMatch>	results		= new System.Collections.Generic.List<Ws.Net.Match.EndMatch>();
		public System.Collections.Generic.List<MatchSettingInfo>	settings	= new System.Collections.Generic.List<MatchSettingInfo>();
	}

	// sim側のクライアントの中で

	public class ClientInfo
	{
		public S2MatchInterface.s2mResultData result = default(S2MatchInterface.s2mResultData);
	}

	public class SharedParam
	{
		/// <summary>
		/// Index into serverInfo and clientResults. It is set to 0 after a fetch and moved by
		/// ResultView.
		/// </summary>
		public int matchIndex = 0;

		// シリアライズしたのを突っ込みサーバーのレスポンスを模倣して作ったもの
		public ServerInfo serverInfo = new ServerInfo();

		// clientResultsのインデックスはserverInfoと同じ（serverInfoを作る時に同時に作る）
		public System.Collections.Generic.List<ClientInfo> clientResults = new System.Collections.Generic.List<ClientInfo>();

		/// <summary>
		/// ResultView and MatchView check this before reading serverInfo by index.
		/// </summary>
		public bool IsValid()
		{
			return serverInfo.results.Count > 0;
		}
	}
}
