using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ回し時のSE設定
/// </summary>
public class GachaSoundConfigs : ScriptableObject
{
	#region serializable classes
	/// <summary>
	/// SEクリップでくくる単位
	/// </summary>
	[Serializable]
	public class GachaSoundConfig
	{
		//停止と再生で必要になる名前
		public string Name;

		//再生したいSE、ラベル
		public GachaSoundLabels[] Labels;
	}

	/// <summary>
	/// SEラベル名をいくつかグループに
	/// 起動停止したいSEをくくる単位
	/// </summary>
	[Serializable]
	public class GachaSoundLabels
	{
		//SE名候補をランダム再生させたいことが今回あったので配列で
		//やってみたら、sheetデータにすれば必要なくなる
		public string[] RandomLabels;
	}
	#endregion serializable classes
	
	#region public variables
	/// <summary>
	/// Entries are looked up by Name with the first match winning, so duplicate names shadow later
	/// entries.
	/// </summary>
	public List<GachaSoundConfig> Configs;
	#endregion public variables
}
