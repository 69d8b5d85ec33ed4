using Ws.Net;

namespace Ws.Net.Match
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:EndMatch
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class EndMatch : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EndMatch() : base("match.EndMatch") {}

		//request variables
		public bool Retired;										//!< 自チームリタイアのフラグ
		/// <summary>
		/// Scores are unsigned, so a negative or sentinel score cannot be sent; retirement is
		/// reported only through Retired.
		/// </summary>
		public uint SelfScore;
		public uint RivalScore;
		public uint SelfPkScore;
		public uint RivalPkScore;
		public uint SelfEp;											//!< 獲得エキスパートポイント
		public uint RivalEp;										//!< SEで表示するために必要
		public uint SelfPlayerEp;									//!< プレイヤーのEP
		public uint SelfPlayerEpRank;								//!< プレイヤーのEPランク
		public S2MatchInterface.s2mResultData.PlayerStats PlayerStats;							//!< エキスパート用統計
		public uint SelfTeamTotalParam;								//!< サーバーで集計したチームパラメータ
		public uint RivalTeamTotalParam;							//!< サーバーで集計したチームパラメータ
		public bool IsSelfVsChallengeCleared;						//!< VSチャレンジをクリアしたか
		public bool IsRivalVsChallengeCleared;						//!< VSチャレンジを受け取る際にエラーにならないか
		public CSDEF.TM.MATCH_POWER_GAP MatchPowerGap;				//!< マッチパワー差
		/// <summary>
		/// The server treats this string as a check on the match start result, so it should be
		/// passed back unchanged from the start call.
		/// </summary>
		public string StartMatchConf;								//!< スタートマッチの結果（これが汚染されていたら、汚染データとみなす。)
		/// <summary>
		/// ushort caps these scores at 65535; larger values wrap on the cast before sending.
		/// </summary>
		public ushort SelfCipherScore;								//!< 候補生スコア
		public ushort RivalCipherScore;								//!< 候補生スコア
		public uint SelfCipherEp;									//!< 候補生EP
		public uint RivalCipherEp;									//!< 候補生EP
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SyncMatchStartPolling
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SyncMatchStartPolling : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SyncMatchStartPolling() : base("match.SyncMatchStartPolling") {}

		//request variables
		public int StepNo;
		public bool IsForcedFailing;
	}
}
