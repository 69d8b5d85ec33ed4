/** @addtogroup WEBAPI_DEBUG
 * @{
 */
using Ws.Net;

namespace Ws.Net.DebugWscs2.User
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// デバッグリクエストclass:MigrateByPlayerId
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class MigrateByPlayerId : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MigrateByPlayerId() : base("debug.user.MigrateByPlayerId") {}

		//request variables
		public string PlayerId;       //!< プレイヤー番号
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:HealGpFull
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class HealGpFull : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HealGpFull() : base("debug.user.HealGpFull") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:HealBpFull
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class HealBpFull : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HealBpFull() : base("debug.user.HealBpFull") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ConsumeGpFull
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ConsumeGpFull : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConsumeGpFull() : base("debug.user.ConsumeGpBp") {
			// Reuses the shared ConsumeGpBp endpoint with Bp zero, so only GP is spent; the amount
			// is the current GP read when the object is constructed, not when it is sent.
			Bp = 0;
			// The cast to int assumes current GP fits in an int.
			Gp= (int)ExUserWork.GetNowGp(Ws.WorkData.Work.User);
		}

		//request variables
		public int Bp;
		public int Gp;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:ConsumeBpFull
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class ConsumeBpFull : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConsumeBpFull() : base("debug.user.ConsumeGpBp") {
			// Mirror of ConsumeGpFull: GP is zero and BP is the full current amount read at
			// construction time.
			Bp = (int)ExUserWork.GetNowBp(Ws.WorkData.Work.User);
			Gp = 0;
		}

		//request variables
		public int Bp;
		public int Gp;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AddCard
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AddCard : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddCard() : base("debug.user.AddCard") {}

		//request variables
		public int CardId;							//!< カードID
		public bool IsKira;							//!< キラ?
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AddExp
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AddExp : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddExp() : base("debug.user.AddExp") { }

		//request variables
		public int AddValue;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AddPb
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AddPb : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddPb() : base("debug.user.AddPb") { }

		//request variables
		public int AddValue;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AddReward
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AddReward : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddReward() : base("debug.user.AddReward") { }

		//request variables
		public CSDEF.REWARD.CATE RewardCat1;
		public int RewardCat2;
		public int RewardCat3;
		public int Num;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AddItem
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AddItem : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddItem() : base("debug.user.AddItem") { }

		//request variables
		public int ItemCatId;
		public int ItemId;
		public int Num;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:AddMoney
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class AddMoney : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AddMoney() : base("debug.user.AddMoney") { }

		//request variables
		public int AddValue;
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:CreateUserForReview
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class CreateUserForReview : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CreateUserForReview() : base("debug.user.CreateUserForReview") {}


		//request variables
		public string TeamName;                   //!< チーム名
		public string ShortTeamName;              //!< チーム名称（短）
		public int EmblemId;                      //!< エンブレムID
		public uint HomeUniformId;                //!< ホームユニフォームID
		public uint HomeSocksUniformId;           //!< ホームストッキングID
		public uint HomeMainColorId;              //!< ホームメインカラーID
		public uint HomeSubColorId;               //!< ホームサブカラーID
		public uint AwayUniformId;                //!< アウェイユニフォームID
		public uint AwaySocksUniformId;           //!< アウェイストッキングID
		public uint AwayMainColorId;              //!< アウェイメインカラーID
		public uint AwaySubColorId;               //!< アウェイサブカラーID
	}

}

namespace Ws.Net.DebugWscs2.Match
{
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetHomeTeamInfo
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetHomeTeamInfo : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetHomeTeamInfo() : base("debug.match.GetHomeTeamInfo") { }

		//request variables
		public int DeckId;
		/// <summary>
		/// Plain ints here, unlike the enum and ulong types used by the real match requests, so a
		/// user id above int range cannot be expressed.
		/// </summary>
		public int UniformSide;
		public int UserId;	
	}
	/// <summary>
	/// リクエスト:GetEndMatchInfo
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetEndMatchInfo : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetEndMatchInfo() : base("debug.match.GetEndMatchInfo") { }

		//request variables
		public int UserId;	
		public int MatchCategoryId;	
	}

	/// <summary>
	/// リクエスト:GetEndMatchInfoById
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetEndMatchInfoById : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetEndMatchInfoById() : base("debug.match.GetEndMatchInfoById") { }

		//request variables
		public int LogId;
	}


}

namespace Ws.Net.DebugWscs2.Gacha
{
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:DoDebugGacha
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class DoDebugGacha : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DoDebugGacha() : base("debug.gacha.DoDebugGacha") {}

		//request variables
		public uint GachaId;                    //!< ガチャID
		/// <summary>
		/// When false the gacha draw is expected not to write to the database, letting results be
		/// inspected without changing state.
		/// </summary>
		public bool IsWrite;					//!< DBに更新処理を行うかどうか
	}
}
/** @} */ // end of WEBAPI_DEBUG
