using System.Collections.Generic;
using Ws;

/// <summary>
/// 待ち時間に出す Tips の選択.
/// </summary>
public static class TipsWindow
{
	/// <summary>
	/// 試合の待ち時間に出す Tips の ID: マスターの Tips のうち、今のユーザーレベルが対象範囲に入るもの.
	/// </summary>
	public static uint[] CreateMatchTipsIds()
	{
		uint level = Ws.WorkData.Work.User.Level;
		List<uint> ids = new List<uint>();
		foreach( MasterTips tips in MasterData.Tips )
		{
			if( tips.LevelLower <= level && level <= tips.LevelUpper )
			{
				ids.Add( (uint)tips.Id );
			}
		}
		return ids.ToArray();
	}
}
