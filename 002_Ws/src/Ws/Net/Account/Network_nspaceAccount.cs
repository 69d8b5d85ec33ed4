using Ws.Net;

namespace Ws.Net.Account
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:GetServerURL
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetServerURL : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetServerURL() : base("account.GetServerURL") {}

		/// <summary>
		/// Sent so the server can pick a server URL per client build; the value is whatever string
		/// the caller assigns, and null is left to the serializer.
		/// </summary>
		public string unity_version;	//!< Unityのバージョン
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
		public Regist() : base("account.Regist") {}

		//request variables
		public string device_id;        ///<デバイスID
		/// <summary>
		/// Unsigned, so a negative language id cannot be expressed here, unlike the int
		/// LanguageText used by SignIn and CreateUser.
		/// </summary>
		public uint disp_lang;          ///<表示言語ID
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:RegistDeviceToken
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class RegistDeviceToken : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RegistDeviceToken() : base("account.RegistDeviceToken") {}

		//request variables
		public string device_token;     ///<デバイストークン
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:UnregistDeviceToken
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class UnregistDeviceToken : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UnregistDeviceToken() : base("account.UnregistDeviceToken") {}
		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SignIn
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SignIn : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SignIn() : base("account.SignIn") {}

		//request variables
		public string token;        	///<トークン
		/// <summary>
		/// Field names are serialized as written, so the mixed casing here (token vs Idfa) is part
		/// of the wire format and must not be normalized.
		/// </summary>
		public string Idfa;        		///<Advertising Identifier
		public int LanguageText;		//!< 選択言語ID(テキスト用)
		public string DeviceName;		//!< デバイス名称
	}
}
