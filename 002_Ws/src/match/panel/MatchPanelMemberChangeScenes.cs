/*
 * Holds six arrays of cut-scene IDs, One, Two and Three plus their HalfTime counterparts, and each
 * array may list any number of IDs, including none.
 */
using UnityEngine;
using cutscene = match.cutscene;

namespace match.panel
{
    /// <summary>
    /// 選手交代シーンの定義
    /// </summary>
    [System.Serializable]
    internal struct MatchPanelMemberChangeScenes
    {
        public cutscene.CutSceneID[] One;
        public cutscene.CutSceneID[] Two;
        public cutscene.CutSceneID[] Three;

        public cutscene.CutSceneID[] HalfTimeOne;
        public cutscene.CutSceneID[] HalfTimeTwo;
        public cutscene.CutSceneID[] HalfTimeThree;
    }
}
