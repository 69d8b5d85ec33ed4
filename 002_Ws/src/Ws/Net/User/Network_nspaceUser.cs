using Ws.Net;

namespace Ws.Net.User
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:CreateUser
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class CreateUser : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CreateUser() : base("user.CreateUser") {}

		//request variables
		public string TeamName;                   ///<チーム名
		public string ShortTeamName;              ///<チーム名称（短）
		public int EmblemId;                      ///<エンブレムID
		public uint HomeUniformId;                ///<ホームユニフォームID
		public uint HomeSocksUniformId;           ///<ホームストッキングID
		public uint HomeMainColorId;              ///<ホームメインカラーID
		public uint HomeSubColorId;               ///<ホームサブカラーID
		public uint AwayUniformId;                ///<アウェイユニフォームID
		public uint AwaySocksUniformId;           ///<アウェイストッキングID
		public uint AwayMainColorId;              ///<アウェイメインカラーID
		public uint AwaySubColorId;               ///<アウェイサブカラーID
		public int GraphicMatch;                  ///<グラフィック設定
		public int GraphicCard;                   ///<グラフィック設定
		public int LanguageVoiceId;               ///<選択言語ID(ボイス用)
		public string Idfa;			              ///<IDFA
		public int LanguageText;                  ///<選択言語ID(テキスト用)
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:DoDailyLogin
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class DoDailyLogin : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DoDailyLogin() : base("user.DoDailyLogin") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetMyInfo
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetMyInfo : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetMyInfo() : base("user.GetMyInfo") {}

		//request variables
		public uint LastResultLeagueNo;		//!< 最終リーグ参加節No.
		/// <summary>
		/// These last-result markers let the server tell which league and special league results
		/// this client has already seen.
		/// </summary>
		public uint LastResultSpLeagueId;	//!< 最終SPリーグ エントリー大会ID.
		public uint LastResultSpLeagueDay;	//!< 最終SPリーグ 参加日N日目.
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetStampDeck
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetStampDeck : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetStampDeck() : base("user.SetStampDeck") {}

		//request variables
		public uint[] StampIds;                   ///<スタンプIDの配列
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:DoSupport
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class DoSupport : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DoSupport() : base("user.DoSupport") {}

		//request variables
		public ulong UserId;                    //!< ユーザーID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:CancelSupport
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class CancelSupport : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CancelSupport() : base("user.CancelSupport") {}

		//request variables
		public ulong UserId;                    //!< ユーザーID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SearchUser
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SearchUser : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SearchUser() : base("user.SearchUser") {}

		//request variables
		public string PlayerId;                    //!< プレイヤーID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetSupportListCache
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetSupportListCache : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetSupportListCache() : base("user.GetSupportListCache") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetSupportListDetail
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetSupportListDetail : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetSupportListDetail() : base("user.GetSupportListDetail") {}

		//request variables
		public ulong[] UserIds;                    //!< ユーザーID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetCurrentDeckId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetCurrentDeckId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetCurrentDeckId() : base("user.SetCurrentDeckId") {}

		//request variables
		public uint CurrentDeckId;				///<現在のデッキID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ResetDeck
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ResetDeck : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ResetDeck() : base("user.ResetDeck") {}

		//request variables
		public uint DeckId;				///<デッキID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetDeck
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetDeck : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetDeck() : base("user.SetDeck") {}

		//request variables
		public uint DeckId;                   //!< デッキID
		/// <summary>
		/// Plan and set-piece fields pick entries in this deck; the PosIndex values index into
		/// PosUserCardIds.
		/// </summary>
		public uint FormationId;              //!< フォーメーションID
		public uint ChPlanBtl;                //!< プレイスタイル
		public uint ChPlanAgg;                //!< プレイスタイル
		/// <summary>
		/// Starting lineup card ids, in position order for the chosen formation.
		/// </summary>
		public ulong[] PosUserCardIds;        //!< スタメン カードID
		public uint CpPosIndex;               //!< 最強キッカー
		public uint FkPosIndex;               //!< FKスペシャリスト
		public uint CkPosIndex;               //!< CKスペシャリスト
		public uint PkPosIndex;               //!< PKスペシャリスト	
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetDeckName
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetDeckName : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetDeckName() : base("user.SetDeckName") {}

		//request variables
		public uint DeckId;                   //!< デッキID
		public string DeckName;               //!< デッキ名
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SellItem
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SellItem : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SellItem() : base("user.SellItem") {}

		//request variables
		public uint ItemCat;                    //!< アイテムカテゴリ
		public uint ItemId;                     //!< アイテムID
		/// <summary>
		/// Count to sell from the item picked by ItemCat and ItemId.
		/// </summary>
		public uint ItemNum;					//!< アイテム個数
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:UseRecoveryItem
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class UseRecoveryItem : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UseRecoveryItem() : base("user.UseRecoveryItem") {}

		//request variables
		public uint ItemId;                     //!< アイテムID
		public uint ItemNum;					//!< アイテム個数
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:OpenMails
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class OpenMails : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OpenMails() : base("user.OpenMails") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:OpenMail
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class OpenMail : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OpenMail() : base("user.OpenMail") {}

		//request variables
		public ulong UserMailId;		///<ユーザーメールID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetCardBook
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetCardBook : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetCardBook() : base("user.GetCardBook") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:CheckNgWord
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class CheckNgWord : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CheckNgWord() : base("user.CheckNgWord") {}

		//request variables
		public string CheckWord;			///<チェック用の文字
		/// <summary>
		/// Set only to check the word under a language other than the current one.
		/// </summary>
		public int Lang;					///<カスタムで言語を指定する場合の言語ID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetOption
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetOption : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetOption() : base("user.SetOption") {}

		//request variables
		public bool PushGp;                  ///<プッシュ通知設定:全般
		public bool PushBp;                  ///<プッシュ通知設定:バトルポイント
		public bool PushMatch;               ///<プッシュ通知設定:対戦・交流
		public bool PushTm;                  ///<プッシュ通知設定:公式大会
		public bool PushEvent;               ///<プッシュ通知設定:イベント
		public bool PushLeague;              ///<プッシュ通知設定:リーグ戦
		public bool PushOther;               ///<プッシュ通知設定:その他
		public bool PushTimeEnabled;         ///<プッシュ通知設定:有効フラグ
		/// <summary>
		/// Hours run 1 to 24: midnight is sent as 24, not 0, so 0 is not a valid start hour.
		/// </summary>
		public uint PushTimeStart;           ///<プッシュ通知設定:開始時刻（例：0時を渡したい場合は24）
		/// <summary>
		/// End hour uses the same scale as the start, e.g. a quiet window from midnight to 6 is
		/// sent as start 24, end 6.
		/// </summary>
		public uint PushTimeEnd;             ///<プッシュ通知設定:終了時刻（例：6時を渡したい場合は6）
		public bool SoundBgmMute;            ///<サウンド設定:BGMミュートON-OFF
		public uint SoundBgmVolume;          ///<サウンド設定:BGMボリューム
		public bool SoundSystemMute;         ///<サウンド設定:システム音ミュートON-OFF
		public uint SoundSystemVolume;       ///<サウンド設定:システム音ボリューム
		public bool SoundStadiumMute;        ///<サウンド設定:歓声ミュートON-OFF
		public uint SoundStadiumVolume;      ///<サウンド設定:歓声音ボリューム
		public bool SoundVoiceMute;          ///<サウンド設定:ボイスミュートON-OFF
		public uint SoundVoiceVolume;        ///<サウンド設定:ボイスボリューム
		public int LanguageText;             ///<言語設定:テキスト
		public uint LanguageVoiceId;         ///<言語設定:音声
		public int GraphicMatch;             ///<グラフィック設定ID:マッチ
		public int GraphicCard;              ///<グラフィック設定ID:カード
		public bool CardLock;              ///<カードロック設定
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetGameCenterId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetGameCenterId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetGameCenterId() : base("user.SetGameCenterId") {}

		//request variables
		public string GameCenterId;           //!< ゲームセンターID
		/// <summary>
		/// When false, linking an id already bound to another account is rejected rather than
		/// replacing the existing link.
		/// </summary>
		public bool AllowOverwrite;           //!< ゲームセンターIDが紐づけ済みの場合、上書きを許可する。
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:MigrateByGameCenterId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class MigrateByGameCenterId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MigrateByGameCenterId() : base("user.MigrateByGameCenterId") {}

		//request variables
		public string GameCenterId;           //!< ゲームセンターID
		public string Idfa;			          //!< IDFA
		public int LanguageText;              //!< 選択言語ID(テキスト用)
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ClearGameCenterId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ClearGameCenterId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ClearGameCenterId() : base("user.ClearGameCenterId") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetGoogleId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetGoogleId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetGoogleId() : base("user.SetGoogleId") {}

		//request variables
		public string GoogleId;           	//!< GoogleID
		/// <summary>
		/// Same overwrite rule as SetGameCenterId.AllowOverwrite, applied to the Google link.
		/// </summary>
		public bool AllowOverwrite;			//!< GoogleIDが紐づけ済みの場合、上書きを許可する。
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:MigrateByGoogleId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class MigrateByGoogleId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MigrateByGoogleId() : base("user.MigrateByGoogleId") {}

		//request variables
		public string GoogleId;           //!< GoogleID
		public string Idfa;			          //!< IDFA
		public int LanguageText;              //!< 選択言語ID(テキスト用)
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ClearGoogleId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ClearGoogleId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ClearGoogleId() : base("user.ClearGoogleId") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AuthGarvetraId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AuthGarvetraId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AuthGarvetraId() : base("user.AuthGarvetraId") {}

		//request variables
		public string Code;           //!< ユーザー認証コード
		/// <summary>
		/// Same overwrite rule as the other account link requests, for the account bound to this
		/// code.
		/// </summary>
		public bool AllowOverwrite;           //!< ユーザーIDが紐づけ済みの場合、上書きを許可する。
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:MigrateByGarvetraId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class MigrateByGarvetraId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MigrateByGarvetraId() : base("user.MigrateByGarvetraId") {}

		//request variables
		public string Code;           //!< ユーザー認証コード
		public string Idfa;			  //!< IDFA
		public int LanguageText;      //!< 選択言語ID(テキスト用)
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetMigrationInfo
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetMigrationInfo : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetMigrationInfo() : base("user.GetMigrationInfo") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetUserTeamName
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetUserTeamName : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetUserTeamName() : base("user.SetUserTeamName") {}

		//request variables
		public string TeamName;                   //!< チーム名
		public string ShortTeamName;              //!< チーム名（短）
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetUserEmblem
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetUserEmblem : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetUserEmblem() : base("user.SetUserEmblem") {}

		//request variables
		public int EmblemId;                      //!< エンブレムID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetUserUniform
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetUserUniform : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetUserUniform() : base("user.SetUserUniform") {}

		//request variables
		public uint HomeUniformId;                //!< ホームユニフォームID
		public uint HomeSocksUniformId;           //!< ホームストッキングID
		public uint HomeMainColorId;              //!< ホームメインカラーID
		public uint HomeSubColorId;               //!< ホームサブカラーID
		public uint AwayUniformId;                //!< アウェイユニフォームID
		public uint AwaySocksUniformId;           //!< アウェイストッキングID
		public uint AwayMainColorId;              //!< アウェイメインカラーID
		public uint AwaySubColorId;               //!< アウェイサブカラーID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetUserCountryId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetUserCountryId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetUserCountryId() : base("user.SetUserCountryId") {}

		//request variables
		public uint CountryId;                    //!< 国ID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetUserStats
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetUserStats : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetUserStats() : base("user.GetUserStats") {}

		//request variables
	}
		
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetOtherUserData
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetOtherUserData : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetOtherUserData() : base("user.GetOtherUserData") {}

		//request variables
		public ulong[] UserIds;                   //!< ユーザーID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ReceiveMails
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ReceiveMails : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ReceiveMails() : base("user.ReceiveMails") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetDownloadMethod
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetDownloadMethod : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetDownloadMethod() : base("user.SetDownloadMethod") {}

		//request variables
		public uint selectMethod;                   ///<プレイヤー情報：選択したダウンロード方法
	}


	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetTutorialProgress
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetTutorialProgress : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetTutorialProgress() : base("user.SetTutorialProgress") {}

		//request variables
		public uint checkPoint;                   ///<プレイヤー情報：進捗状態
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:DeleteClientData
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class DeleteClientData : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DeleteClientData() : base("user.DeleteClientData") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:RecoverClientData
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class RecoverClientData : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RecoverClientData() : base("user.RecoverClientData") {}

		//request variables
		public string PlayerId;                   //!< プレイヤーID
		/// <summary>
		/// Player id and token together identify the data to recover; GetRecoverUserInfo takes the
		/// same pair to preview it first.
		/// </summary>
		public string Token;                      //!< トークン
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetRecoverUserInfo
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetRecoverUserInfo : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetRecoverUserInfo() : base("user.GetRecoverUserInfo") {}

		//request variables
		public string PlayerId;                   //!< プレイヤーID
		public string Token;                      //!< トークン
	}
}
