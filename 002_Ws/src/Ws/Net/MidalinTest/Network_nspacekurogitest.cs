using Ws.Net;

namespace Ws.Net.MidalinTest
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:DataAccess
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class DataAccessSample : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DataAccessSample() : base("kurogitest.DataAccessSample") {}

		//request variables
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:SceneDataAccess
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SceneDataAccessSample : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SceneDataAccessSample() : base("kurogitest.SceneDataAccessSample") {}

		//request variables
	}
}
