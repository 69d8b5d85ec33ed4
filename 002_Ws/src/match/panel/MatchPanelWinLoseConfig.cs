/*
 * Asset settings for a WinLosePanel: candidate cut scene IDs for a win and for any other result,
 * from which one is picked at random.
 */
using UnityEngine;

namespace match.panel
{
    //ScriptableObjectとして1ファイルごとにアセット作成可能
    //シーンデータを保持する
    [CreateAssetMenu(fileName = "new - MatchPanelWinLoseConfig", menuName = "Wscs/Match/パネルの設定/WinLose")]
    class MatchPanelWinLoseConfig : MatchPanelConfig
    {
        public cutscene.CutSceneID[] Win;
        public cutscene.CutSceneID[] Lose;
    }
}
