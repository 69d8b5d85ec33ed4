//////////////////////////////////////////////////////////////////
// マスタ「サウンドチャント」.
//////////////////////////////////////////////////////////////////

namespace Ws {

	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// クラス定義
	/// </summary>
	//////////////////////////////////////////////////////////////////
	[System.Serializable]
	public class MasterSoundChant : MasterBase
	{	
		/// <summary>
		/// The table name passed with idKey by both getters below.
		/// </summary>
		public MasterSoundChant()
		{
			// マスター名を設定
			MsName = "MasterSoundChant";
		}
		
		/// <summary>
		/// チャント名
		/// </summary>
		public string Label {
			// Plain GetStr, so the label is returned as stored, not resolved through the string
			// master.
			get { return MasterData.Manager.Data.GetStr(MsName, idKey, "label", string.Empty); }
		}
		
		/// <summary>
		/// 再生開始までの遅延時間
		/// </summary>
		public uint StartDelayTime {
			// A uint with 0 as the fallback; this code does not fix the unit of the delay.
			get { return MasterData.Manager.Data.GetUint(MsName, idKey, "start_delay_time", 0); }
		}
	}
}
