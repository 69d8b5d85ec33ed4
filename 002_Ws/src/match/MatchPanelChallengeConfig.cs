/*
 * Config asset, created from the Unity asset menu, that names the prefab the challenge panel
 * instantiates.
 */
using UnityEngine;

namespace match
{
    namespace panel
    {
        [CreateAssetMenu(fileName = "new - MatchPanelChallengeConfig", menuName = "Dralerix/Match/パネルの設定/チャレンジ")]
        internal class MatchPanelChallengeConfig : MatchPanelConfig
        {
            public GameObject Panel;

        } // class MatchPanelChallengeConfig
    } // namespace panel
} // namespace match
