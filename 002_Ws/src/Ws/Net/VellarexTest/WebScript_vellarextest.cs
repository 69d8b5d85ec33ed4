using Ws.Net;

namespace Ws.Net.VellarexTest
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
		public DataAccessSample() : base("vellarextest.DataAccessSample") {}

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
		public SceneDataAccessSample() : base("vellarextest.SceneDataAccessSample") {}

		//request variables
	}
}
