/*
 * Asset settings for a UIPanelPanel: the UI prefab to instantiate, its layer, the team, player and
 * number the value binder targets, an auto-hide time and tap-to-close.
 */
using UnityEngine;

namespace match.panel
{
    //ScriptableObjectとして1ファイルごとにアセット作成可能
    //シーンデータを保持する
    [CreateAssetMenu(fileName = "new - MatchPanelUIPanelConfig", menuName = "Wscs/Match/パネルの設定/UIパネル")]
    class MatchPanelUIPanelConfig: MatchPanelConfig
    {
        public GameObject UI;

        public PanelLayer Layer;

        public int TargetIndex;

        public match.defines.TeamTarget TargetTeam;
        public match.defines.TeamTarget TargetPlayerSide;
        public int TargetPlayerNo;
        public int TargetNumber;

        /// <summary>
        /// Seconds before the panel hides itself; a value of zero or less keeps it shown.
        /// </summary>
        public float StopTime;

        public bool CloseIfTapped;
    }
}
