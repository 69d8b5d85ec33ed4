using UnityEngine;
using Ws.Net;
using AssetBundles;

namespace Ws.Net.Systems
{
	//---------------------------------------------------
	//リクエスト
	//---------------------------------------------------
	/// <summary>
	/// リクエストclass:SyncTime
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class SyncTime : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SyncTime() : base("systems.SyncTime") {}

		//request variables
		[SerializeField] private long DeviceEpochTime = (long)(WTTime.DeviceEpochTime() * 1000.0);
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:DetectDrawPerformance
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class DetectDrawPerformance : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DetectDrawPerformance() : base("systems.DetectDrawPerformance") {}

		//request variables
		public uint DisplayHeight;    		//!< 解像度高さ
		/// <summary>
		/// All sizes are uint; the units are whatever the caller measures in, and the class itself
		/// applies no conversion.
		/// </summary>
		public uint DisplayWidth;     		//!< 解像度横幅
		public uint StorageSize;     		//!< 記憶装置サイズ
		public uint MemorySize;       		//!< メモリサイズ
	}

	//---------------------------------------------------
	/// <summary>
	/// リクエスト:GetBundleBuildNo
	/// </summary>
	[System.Serializable]																										//!< システムシリアライズクラス化
	public class GetBundleBuildNo : RequestBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetBundleBuildNo() : base("systems.GetBundleBuildNo") {}

		//request variables
		public string Platform = AssetBundles.Utility.GetPlatformName();     		//!< プラットフォーム情報
	}
}
