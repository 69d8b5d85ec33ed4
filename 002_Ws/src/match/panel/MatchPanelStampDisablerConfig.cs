using UnityEngine;

namespace match.panel
{
/// <summary>
/// Has no fields; the asset only marks that stamps are disabled.
/// </summary>
[CreateAssetMenu(fileName = "new - MatchPanelStampDisablerConfig", menuName = "Wscs/Match/パネルの設定/スタンプ禁止")]
internal class MatchPanelStampDisablerConfig: MatchPanelConfig
{
}

}
