/*
 * Field-less asset type given to SetplayCameraChangerPanel's constructor, which reads nothing from
 * it.
 */
using UnityEngine;

namespace match.panel
{
[CreateAssetMenu(fileName = "new - MatchPanelSetplayCameraChangerConfig", menuName = "Wscs/Match/パネルの設定/セットプレイカメラ")]
internal class MatchPanelSetplayCameraChangerConfig: MatchPanelConfig
{
}

}
