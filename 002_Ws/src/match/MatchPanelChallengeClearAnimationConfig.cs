/*
 * Config asset, created from the Unity asset menu, that supplies the prefab the challenge-clear
 * animation panel instantiates.
 */
using UnityEngine;

namespace match
{
    namespace panel
    {
        [CreateAssetMenu(fileName = "new - MatchPanelChallengeClearAnimationConfig", menuName = "Dralerix/Match/パネルの設定/チャレンジクリアアニメーション")]
        internal class MatchPanelChallengeClearAnimationConfig : MatchPanelConfig
        {
            public GameObject Panel;

        } // class MatchPanelChallengeClearAnimationConfig
    } // namespace panel
} // namespace match
