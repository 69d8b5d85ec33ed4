using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Mode.Gachas
{
	/// <summary>
	/// ガチャに関わるデータ
	/// </summary>
	[Serializable]
	public sealed class GachasWork : WorkNode
	{
		/// <summary> ピックアップカードグループ </summary>
		private WorkNodeDic<PickupCardWork> _pickupcards;
	
		/// <summary> ガチャリスト </summary>
		private WorkNodeDic<GachaWork> _gachas;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public GachasWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public GachasWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public GachasWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ピックアップカードグループ </summary>
		public  WorkNodeDic<PickupCardWork> PickupCards { get { return _pickupcards != null ? _pickupcards : _pickupcards = new WorkNodeDic<PickupCardWork>( this, "PickupCards" ); } }
		/// <summary> ガチャリスト </summary>
		public  WorkNodeDic<GachaWork> Gachas { get { return _gachas != null ? _gachas : _gachas = new WorkNodeDic<GachaWork>( this, "Gachas" ); } }

    }
}
