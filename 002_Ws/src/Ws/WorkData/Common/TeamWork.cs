using Ws.WorkData;

using System;
using System.Collections.Generic;

namespace Ws.WorkData.Common
{
	/// <summary>
	/// チームデータ
	/// </summary>
	[Serializable]
	public sealed class TeamWork : WorkNode
	{
		/// <summary> ホームユニフォームデータ </summary>
		private UniformWork _homeuniform;
	
		/// <summary> アウェイユニフォームデータ </summary>
		private UniformWork _awayuniform;
	
		/// <summary> 初期化を行わないコンストラクタ </summary>
		public TeamWork() : base() {
		}
	
		/// <summary> コンストラクタ（WebApi） </summary>
		/// <param name="rootDic"> 親が保持するルートの辞書 </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public TeamWork( Dictionary<string, object> rootDic, string dicKey = null ) : base(rootDic, dicKey) {
		}
	
		/// <summary> コンストラクタ（Local） </summary>
		/// <param name="parent"> 親ノード </param>
		/// <param name="dicKey"> 事前構築している場合登録しているキー </param>
		public TeamWork( WorkNode parent, string dicKey ) : base(parent, dicKey) {
		}
	
		/// <summary> ホームユニフォームデータ </summary>
		public  UniformWork HomeUniform { get { return _homeuniform != null ? _homeuniform : _homeuniform = new UniformWork( this, "HomeUniform" ); } }
		/// <summary> アウェイユニフォームデータ </summary>
		public  UniformWork AwayUniform { get { return _awayuniform != null ? _awayuniform : _awayuniform = new UniformWork( this, "AwayUniform" ); } }
		/// <summary> チーム名称 </summary>
		public  string TeamName { get { return GetStr( "TeamName" ); } }
		/// <summary> チーム略称 </summary>
		public  string ShortTeamName { get { return GetStr( "ShortTeamName" ); } }
		/// <summary> エンブレムID </summary>
		public  uint EmblemId { get { return GetUint( "EmblemId" ); } }
		/// <summary> スパイクID </summary>
		public  uint SpikeId { get { return GetUint( "SpikeId" ); } }
		/// <summary> 国ID </summary>
		public  uint CountryId { get { return GetUint( "CountryId" ); } }
	}
}
