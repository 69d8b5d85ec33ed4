using Ws.Net;

namespace Ws.Net.Mode
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:ResumeSuspend
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ResumeSuspend : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ResumeSuspend() : base("mode.ResumeSuspend") {}

		//request variables
	}

	//---------------------------------------------------
	//WebApi:GetHomeData
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:GetHomeData
	/// </summary>
	namespace Home
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetHomeData : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetHomeData() : base("mode.home.GetHomeData") {}

			//request variables
			public uint LastResultLeagueNo;		//!< 最終リーグ参加節No.
			public uint LastResultSpLeagueId;	//!< 最終SPリーグ エントリー大会ID.
			public uint LastResultSpLeagueDay;	//!< 最終SPリーグ 参加日N日目.
			/// <summary>
			/// Next section numbers tell the server which upcoming league rounds the client already
			/// knows about.
			/// </summary>
			public uint LeagueNextSecNo;		//!< 次回開催リーグ節No.
			public uint SpLeagueNextSecNo;		//!< 次回開催SPリーグ節No.
		}
	}

	//---------------------------------------------------
	//WebApi:StartStage、EndStage
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:EnterStage
	/// </summary>
	namespace Rtg
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class EnterStage : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EnterStage() : base("mode.rtg.EnterStage") {}

			//request variables
			public uint StageId;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:ResetStage
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class ResetStage : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ResetStage() : base("mode.rtg.ResetStage") {}

			//request variables
			public uint StageId;
		}
		//-----------------------------------------------
		/// <summary>
		/// リクエスト:StartMatch
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class StartMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public StartMatch() : base("mode.rtg.StartMatch") {}

			//request variables
			public uint StageId;
			/// <summary>
			/// UniformSide is an enum, so it travels as whatever representation the serializer
			/// gives enums; reordering CSDEF.UNIFORM.SIDE changes what the server receives.
			/// </summary>
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
		}
		//-----------------------------------------------
		/// <summary>
		/// リクエスト:DoRtgGacha
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoRtgGacha : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoRtgGacha() : base("mode.rtg.DoRtgGacha") {}

			//request variables
		}
	}

	//---------------------------------------------------
	//WebApi:EmのエントリやBtl
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:Entry
	/// </summary>
	namespace Em
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class Entry : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Entry() : base("mode.em.Entry") {}

			//request variables
			public uint EmId;
			public uint Difficulty;
			public ulong UserCardId;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:Polling
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class Polling : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Polling() : base("mode.em.Polling") {}

			//request variables
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:CancelJoin
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class CancelJoin : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CancelJoin() : base("mode.em.CancelJoin") {}

			//request variables
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:GetEntryRates
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetEntryRates : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetEntryRates() : base("mode.em.GetEntryRates") {}

			//request variables
			public uint EmId;
			public uint Difficulty;
		}
	}

	//---------------------------------------------------
	//WebApi:EmRoomのプレイヤー間対戦
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:CreateRoom
	/// </summary>
	namespace Em.Room
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class CreateRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CreateRoom() : base("mode.em.room.CreateRoom") {}

			//request variables
			public uint EmId;
			public uint Difficulty;
			public ulong UserCardId;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:EnterRoom
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class EnterRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EnterRoom() : base("mode.em.room.EnterRoom") {}

			//request variables
			public string RoomCode;
			public ulong UserCardId;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:GetRoomInfo
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetRoomInfo : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetRoomInfo() : base("mode.em.room.GetRoomInfo") {}

			//request variables
			public string RoomCode;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:Polling
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class Polling : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Polling() : base("mode.em.room.Polling") {}

			//request variables
			public string RoomCode;
			public ulong UserCardId;
			/// <summary>
			/// Room polling also carries this player's card, slot and readiness, so each poll
			/// updates the player's state in the room as well as reading it.
			/// </summary>
			public uint PosNum;
			public bool IsReady;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:SearchRooms
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class SearchRooms : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SearchRooms() : base("mode.em.room.SearchRooms") {}

			//request variables
			public uint EmId;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:EmRoomLeaveRoom
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class LeaveRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public LeaveRoom() : base("mode.em.room.LeaveRoom") {}

			//request variables
			public string RoomCode;
		}
	}

	//---------------------------------------------------
	//WebApi:Fmのプレイヤー間対戦
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:CreateRoom
	/// </summary>
	namespace Fm
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class CreateRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CreateRoom() : base("mode.fm.CreateRoom") {}

			//request variables
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:UnlockRoom
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class UnlockRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public UnlockRoom() : base("mode.fm.UnlockRoom") {}

			//request variables
			public CSDEF.USER.SUPPORTER_STATE SupporterState;
			/// <summary>
			/// The invite code must match the room's; InviteCode is reused by EntryRoom,
			/// GetRoomData and LeaveRoom to identify the same room.
			/// </summary>
			public string InviteCode;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:GetUnlockedRooms
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetUnlockedRooms : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetUnlockedRooms() : base("mode.fm.GetUnlockedRooms") {}

			//request variables
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:EntryRoom
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class EntryRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EntryRoom() : base("mode.fm.EntryRoom") {}

			//request variables
			public ulong HostUserId;
			/// <summary>
			/// HostUserId together with InviteCode selects the room to join.
			/// </summary>
			public string InviteCode;
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:GetRoomData
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetRoomData : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetRoomData() : base("mode.fm.GetRoomData") {}

			//request variables
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
			public string InviteCode;
			/// <summary>
			/// Sent on each room data poll, so readiness is re-sent every call rather than set
			/// once.
			/// </summary>
			public bool IsReady;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:LeaveRoom
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class LeaveRoom : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public LeaveRoom() : base("mode.fm.LeaveRoom") {}

			//request variables
			public string InviteCode;
		}
	}

	//---------------------------------------------------
	//WebApi:Spmatch関連
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:StartMatch
	/// </summary>
	namespace SpMatch
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class StartMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public StartMatch() : base("mode.spmatch.StartMatch") {}

			//request variables
			public uint SpMatchId;
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
		}
		    
		//-----------------------------------------------
		/// <summary>
		/// リクエスト:UseSpMatchUnlockItem
		/// </summary>
		[System.Serializable]
		public class UseSpMatchUnlockItem : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public UseSpMatchUnlockItem() : base("mode.spmatch.UseSpMatchUnlockItem") { }

			//request variables
			public uint SpMatchGroupId; //!< SPマッチグループID
		}
	}

	//---------------------------------------------------
	//WebApi:Tmのデッキデータや交流戦
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:
	/// </summary>
	namespace Tm
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class EnterTaikai : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EnterTaikai() : base("mode.tm.EnterTaikai") {}

			//request variables
			public uint TmId;
			public uint TmNo;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetNewInfo : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetNewInfo() : base("mode.tm.GetNewInfo") {}

			//request variables
			public uint TmId;
			public uint TmNo;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetRanking() : base("mode.tm.GetRanking") {}

			//request variables
			public uint TmId;
			public uint TmNo;
			/// <summary>
			/// PageNo and TmDay select which slice of the ranking is returned for the given
			/// tournament and round.
			/// </summary>
			public uint PageNo;
			public uint TmDay;
		}


		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class SetPushNotificationSetting : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SetPushNotificationSetting() : base("mode.tm.SetPushNotificationSetting") {}

			//request variables
			public bool Enabled;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class EnterMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EnterMatch() : base("mode.tm.EnterMatch") {}

			//request variables
			public uint TmId;
			public uint TmNo;
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class CancelMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CancelMatch() : base("mode.tm.CancelMatch") {}

			//request variables
			public uint TmId;
			public uint TmNo;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class Polling : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Polling() : base("mode.tm.Polling") {}

			//request variables
			public uint TmId;
			public uint TmNo;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetReplaySummaryList : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetReplaySummaryList() : base("mode.tm.GetReplaySummaryList") {}

			//request variables
			public uint TmId;
			public uint TmNo;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class ReplayMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ReplayMatch() : base("mode.tm.ReplayMatch") {}

			//request variables
			public uint TmId;
			public uint TmNo;
			public ulong MatchReplayId;
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class GetUserHistory : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetUserHistory() : base("mode.tm.GetUserHistory") {}

			//request variables
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:DoGacha
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoGacha : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoGacha() : base("mode.tm.DoGacha") {}

			//request variables
			public uint TmId;					///<公式大会のID
			public uint TmNo;					///<大会開催回
		}
	}

	//---------------------------------------------------
	//WebApi:PlayerDataの当学校関連
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:
	/// </summary>
	namespace Card
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoTraining : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoTraining() : base("mode.card.DoTraining") {}

			//request variables
			public ulong BaseUserCardId;				///<基盤にするカードのユーザーカードID
			public ulong[] TrainerUserCardIds;			///<育成に使うカードのユーザーカードIDの配列
			public uint[] UseItemIds;					///<使用するアイテムID
			/// <summary>
			/// UseItemIds and UseItemNums are parallel arrays: entry i of one pairs with entry i of
			/// the other, so both must have the same length and order.
			/// </summary>
			public uint[] UseItemNums;					///<使用するアイテムの個数
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoSkillup : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoSkillup() : base("mode.card.DoSkillup") {}

			//request variables
			public ulong UserCardId;				///<スキルアップするカードのユーザーカードID
			/// <summary>
			/// Indexes which special skill to raise, using the CSDEF.CARD.SPSKILL enum values.
			/// </summary>
			public CSDEF.CARD.SPSKILL SpSkillIdx;	///<スキルアップするスキルのインデックス
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class SellCards : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SellCards() : base("mode.card.SellCards") {}

			//request variables
			public ulong[] UserCardIds;				///<売却するカードのユーザーカードIDの配列
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoLimitBreak : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoLimitBreak() : base("mode.card.DoLimitBreak") {}

			//request variables
			public ulong BaseUserCardId;			///<基盤にするカードのユーザーカードID
			public ulong TrainerUserCardId;			///<育成に使うカードのユーザーカードID
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class SelectKnacks : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SelectKnacks() : base("mode.card.SelectKnacks") {}

			//request variables
			public uint[] KnackIds;					///<選んだコツのIDの配列
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoMaxLvUp : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoMaxLvUp() : base("mode.card.DoMaxLvUp") {}

			//request variables
			public ulong UserCardId;				///<基盤にするカードのユーザーカードID
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエスト:
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class SetFavoriteCard : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SetFavoriteCard() : base("mode.card.SetFavoriteCard") {}

			//request variables
			public ulong UserCardId;				///<カードID
			public bool IsFavorite;					///<お気に入りかどうかを示すフラグ
		}
	}

	//---------------------------------------------------
	//WebApi:Missionの報酬
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ReceiveReward
	/// </summary>
	namespace Mission
	{
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class ReceiveReward : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ReceiveReward() : base("mode.mission.ReceiveReward") {}

			//request variables
			public uint MissionId;					///<受け取るミッションID
			public uint NormaNo;					///<受け取る報酬のノルマno.
		}
	}

	namespace Gacha
	{
		/// <summary>
		/// リクエスト:DoGacha
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class DoGacha : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public DoGacha() : base("mode.gacha.DoGacha") { }

			//request variables
			public uint GachaId;                    //!< ガチャID
			public bool UseGachaTicket;				//!< ガチャ券を使うか
		}
	}

	namespace CoinStore
	{
		/// <summary>
		/// リクエスト:BuyCoinStoreItem
		/// </summary>
		[System.Serializable]
		public class BuyCoinStoreItem : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public BuyCoinStoreItem() : base("mode.coinstore.BuyCoinStoreItem") {}

			//request variables
			public uint CoinStoreItemId;			//!< コインショップID
			public uint Value;						//!< 数量
		}
	}

	namespace Store
	{
		//---------------------------------------------------
		/// <summary>
		/// リクエスト:RecoverGp
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class RecoverGp : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public RecoverGp() : base("mode.store.RecoverGp") {}

			//request variables
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:RecoverBp
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class RecoverBp : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public RecoverBp() : base("mode.store.RecoverBp") {}

			//request variables
			public bool IsFull;
			/// <summary>
			/// RecoverNum gives the amount to restore; IsFull asks for a full refill instead.
			/// </summary>
			public uint RecoverNum;
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:リストボックスの拡張(ExtendCardBox)
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class ExtendCardBox : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ExtendCardBox() : base("mode.store.ExtendCardBox") {}

			//request variables
		}
	}

	namespace League
	{
		/// <summary>
		/// リクエスト:GetLeagueData
		/// </summary>
		[System.Serializable]
		public class GetLeagueData : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetLeagueData() : base("mode.league.GetLeagueData") {}

			//request variables
			public uint NextSecNo;			//!< 次回開催節No
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetUserRanking
		/// </summary>
		[System.Serializable]
		public class GetUserRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetUserRanking() : base("mode.league.GetUserRanking") {}

			//request variables
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetPrevUserRanking
		/// </summary>
		[System.Serializable]
		public class GetPrevUserRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetPrevUserRanking() : base("mode.league.GetPrevUserRanking") {}

			//request variables
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetCardRanking
		/// </summary>
		[System.Serializable]
		public class GetCardRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetCardRanking() : base("mode.league.GetCardRanking") {}

			//request variables
			public int LeagueCardRankingCat;					//!< リーグカードランキングカテゴリ
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetPrevCardRanking
		/// </summary>
		[System.Serializable]
		public class GetPrevCardRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetPrevCardRanking() : base("mode.league.GetPrevCardRanking") {}

			//request variables
			public int LeagueCardRankingCat;					//!< リーグカードランキングカテゴリ
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetLeagueDeck
		/// </summary>
		[System.Serializable]
		public class GetLeagueDeck : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetLeagueDeck() : base("mode.league.GetLeagueDeck") {}

			//request variables
			public ulong UserId;		//!< ユーザーID
			/// <summary>
			/// The same endpoint serves normal and special leagues; this flag picks which one's
			/// deck is returned.
			/// </summary>
			public bool IsSpLeague;		//!< スペシャルリーグかどうか
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetReplayData
		/// </summary>
		[System.Serializable]
		public class GetReplayData : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetReplayData() : base("mode.league.GetReplayData") {}

			//request variables
			public uint SecNo;			//!< 当日名簿用の節No.(1～)
			/// <summary>
			/// Both numbers start at 1, so 0 does not name a valid section or round.
			/// </summary>
			public uint LeagueNo;		//!< 開幕目(1～)
		}

	}

	namespace SpLeague
	{
		/// <summary>
		/// リクエスト:EnterSpLeague
		/// </summary>
		[System.Serializable]
		public class EnterSpLeague : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EnterSpLeague() : base("mode.spleague.EnterSpLeague") {}

			//request variables
		}

		//---------------------------------------------------
		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetSpLeagueData
		/// </summary>
		[System.Serializable]
		public class GetSpLeagueData : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetSpLeagueData() : base("mode.spleague.GetSpLeagueData") {}

			//request variables
			public uint NextSecNo;			//!< 次回開催節No
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetUserRanking
		/// </summary>
		[System.Serializable]
		public class GetUserRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetUserRanking() : base("mode.spleague.GetUserRanking") {}

			//request variables
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetPrevUserRanking
		/// </summary>
		[System.Serializable]
		public class GetPrevUserRanking : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetPrevUserRanking() : base("mode.spleague.GetPrevUserRanking") {}

			//request variables
		}

		//---------------------------------------------------
		/// <summary>
		/// リクエスト:GetReplayData
		/// </summary>
		[System.Serializable]
		public class GetReplayData : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetReplayData() : base("mode.spleague.GetReplayData") {}

			//request variables
			public uint SecNo;			//!< 当日名簿用の節No.(1～)
		}

	}

	namespace Vs
	{
		/// <summary>
		/// リクエスト:GetVsInfo
		/// </summary>
		[System.Serializable]
		public class GetVsInfo : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GetVsInfo() : base("mode.vs.GetVsInfo") { }

			//request variables
		}

		[System.Serializable]
		public class EnterMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public EnterMatch() : base("mode.vs.EnterMatch") { }

			//request variables
			public uint DeckId;
			public CSDEF.UNIFORM.SIDE UniformSide;
			/// <summary>
			/// Scarves and BP to spend on entry are sent by the client; the server decides whether
			/// the user has enough.
			/// </summary>
			public uint ConsumeScarf;				//!< 消費するマフラー数
			public uint ConsumeBp;					//!< 消費するBP
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:Polling
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class Polling : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public Polling() : base("mode.vs.Polling") { }
		}

		//-----------------------------------------------
		/// <summary>
		/// リクエストclass:CancelMatch
		/// </summary>
		[System.Serializable]																									//!< システムシリアライズクラス化
		public class CancelMatch : RequestBase
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CancelMatch() : base("mode.vs.CancelMatch") { }
		}
	}
}
