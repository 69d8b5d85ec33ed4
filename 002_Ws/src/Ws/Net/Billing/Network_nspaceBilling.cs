using Ws.Net;

namespace Ws.Net.Billing
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:Complete
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class Complete : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Complete() : base("billing.Complete") {}

		//request variables
		public string receipt;         ///<レシート情報
		/// <summary>
		/// Sent for records only; the server does not use price or currency when processing the
		/// purchase.
		/// </summary>
		public float price;            ///<商品の値段(課金には無関係のため、受け取るが、処理しない)
		public string currency;        ///<通貨(課金には無関係のため、受け取るが、処理しない)
		public string adid;            //!< Androidの時の広告ID
		public string idfv;            //!< IDFV
		public string idfa;            //!< IDFA
		public string android_id;      //!< Androidの時のandoroidID
		public string gps_adid;        //!< Androidの時の某ID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト： GetPurchases
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetPurchases : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetPurchases() : base("billing.GetPurchases") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:Regist
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class Regist : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Regist() : base("billing.Regist") {}

		//request variables
		public uint purchase_id;        ///<課金ID
		/// <summary>
		/// Like price, these fields are informational and do not affect the purchase itself.
		/// </summary>
		public float price;             ///<商品の値段(課金には無関係のため、受け取るが、処理しない)
		public string currency;         ///<通貨(課金には無関係のため、受け取るが、処理しない)
		public string timezone;         ///<タイムゾーン(課金には無関係のため、受け取るが、処理しない)
		public string syslanguage;      ///<システム言語(課金には無関係のため、受け取るが、処理しない)
	}
	
	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SetUserAge
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SetUserAge : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetUserAge() : base("billing.SetUserAge") {}

		//request variables
		public int birthyear;          ///<生年  
		/// <summary>
		/// Year, month and age are sent separately; the class does not check that they agree with
		/// each other.
		/// </summary>
		public int birthmonth;         ///<生月
		public int age;                ///<年齢
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:VerifyCanBuy
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class VerifyCanBuy : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VerifyCanBuy() : base("billing.VerifyCanBuy") {}

		//request variables
		public uint purchase_id;        ///<課金ID
	}
}
