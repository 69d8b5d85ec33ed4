using System;
using UnityEngine;
using UnityEngine.Events;
using Ws;
#if MATCH_ENABLE_DEBUG
#endif


namespace match
{
    /// <summary>
    /// 試合データを持つシーンオブジェクト.
    /// </summary>
    [CreateAssetMenu(fileName = "new - MatchConfig", menuName = "Wscs/Match/試合の設定")]
    class MatchConfig : DisposableScriptableObject
    {
        public model3d.BallModelConfig BallModel;
        public model3d.StadiumModelConfig StadiumModel;
        public model3d.PlayerModelConfig[] HomePlayerModels;
        public model3d.PlayerModelConfig[] AwayPlayerModels;
        public MatchPlaybackConfig PlaybackConfig;
        public data.MatchData MatchData;
        [NonSerialized]
        public S2MatchInterface.s2mInitData AI;
        public uint AIVersion;
        public sound.MatchVoiceData VoiceData;
        public sound.MatchChantData ChantData;
        public sound.MatchBGMData BGMData;
        public sound.MatchCheerData CheerData;

        public MatchConfig()
        {
            AI = new S2MatchInterface.s2mInitData();
            AI.Init();
        }

    }
}
