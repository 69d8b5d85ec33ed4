/*
 * Asset settings for a VoicePanel, holding the voice stage whose commentary the panel plays once.
 */
using UnityEngine;

namespace match.panel
{
    //ScriptableObjectとして1ファイルごとにアセット作成可能
    //シーンデータを保持する
    [CreateAssetMenu(fileName = "new - MatchPanelVoiceConfig", menuName = "Wscs/Match/パネルの設定/実況")]
    class MatchPanelVoiceConfig: MatchPanelConfig
    {
        public VoiceStageType Stage;
    }
}
