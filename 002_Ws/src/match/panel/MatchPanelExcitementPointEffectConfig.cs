/*
 * Editor-creatable asset holding an offset vector and an array of ExcitementPointConfig entries.
 */
namespace match.panel
{
    using UnityEngine;

    [CreateAssetMenu(
        fileName = "new - MatchPanelExcitementPointEffectConfig",
        menuName = "Wscs/Match/エフェクト/エキサイトメントポイント")]
    // ScriptableObject クラスを継承する
    class MatchPanelExcitementPointEffectConfig : ScriptableObject
    {
        public Vector3 EffectOffset;

        public ExcitementPointConfig[] Points;
    }
}
