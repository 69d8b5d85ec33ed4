/*
 * Asset values read by SpeedChangerPanel: the ball line that triggers slow speed, the damping time
 * and rate, and the slow hold after a set-play.
 */
using UnityEngine;

namespace match.panel
{
/// このパネルはスロー演出の条件を管理するパネル
/// セットプレイ
/// 着弾位置によってスロー演出
[CreateAssetMenu(fileName = "new - MatchPanelSpeedChangerConfig", menuName = "Wscs/Match/パネルの設定/速度調整")]
internal class MatchPanelSpeedChangerConfig: MatchPanelConfig
{
	/// <summary>
	/// Offset back from 52.63 along the attacking direction; a ball past 52.63 minus this value
	/// switches the speed to slow.
	/// </summary>
	public float LineX;
	public float SpeedDampingTime;
	public float MaxSpeedDamping;
	public float SetplaySlowTime;
};

}
